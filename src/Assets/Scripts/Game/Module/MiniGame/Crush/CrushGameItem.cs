/*
 * Drives the view of a 7×7 match-and-clear board: it builds the cell objects once, turns clicks
 * into swap requests for the CrushMgr singleton, and replays the manager's reply as animation. An
 * adjacent pair is animated first, and the request is sent only once both moves have finished. The
 * reply then runs either a swap-back or the OneStep coroutine, which for each step bursts cells,
 * drops the cells above into the gaps and refills from a pool of hidden cells. itemArr maps row
 * and column to a slot whose item is null while a cell is in flight or pooled in disableList.
 * _swapBoomLock blocks clicks until the cycle ends, _booming holds off map redraws, and three
 * counters track pending animations, each wound down to zero by cell callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrushGameItem : MonoBehaviour
{
    public GameObject itemParentObj;
    public GameObject itemPrefabs;
    public OpenClosePanel _openClosePanel;
    public UILabel stepNumLabel;
    public UILabel sourceNumLabel;

    /// <summary>
    /// Cell type that, when clicked, is sent to the manager alone at once instead of waiting for a
    /// second, adjacent pick.
    /// </summary>
    public int specialType;

    public Transform startTrans;
    /// <summary>
    /// Spacing between cells in local units; each column sits size further right and each row size
    /// lower than startTrans.
    /// </summary>
    public float size;
    /// <summary>
    /// When set, a click on a cell only opens a notice whose confirm closes the crush panel.
    /// </summary>
    public bool IsClose;

    private const int RowNum = 7;

    /// <summary>
    /// Slot table indexed [row, column]; Awake fills only the first RowNum rows. Each slot keeps a
    /// fixed position and flat index, while its item changes as cells move, burst and refill.
    /// </summary>
    private GridInfo[,] itemArr = new GridInfo[14, 7];

    /// <summary>
    /// Pool of burst cells, hidden and detached from the grid; refills take from its front.
    /// </summary>
    private List<CrushItem> disableList;

    /// <summary>
    /// Set from the moment an adjacent swap is committed or a special cell is sent until the reply
    /// has played out; while set, clicks are ignored.
    /// </summary>
    private bool _swapBoomLock = false;
    /// <summary>
    /// True while the manager's reply is being animated; OnCrushMapUpdate then refreshes only the
    /// labels, so it does not overwrite cells mid-animation.
    /// </summary>
    private bool _booming;

    /// <summary>
    /// Picked cells, at most two; cleared after each reply.
    /// </summary>
    private List<CrushItem> _choiceList = new List<CrushItem>();
    /// <summary>
    /// Flat indices sent to the manager, rebuilt from _choiceList by GetSwapeList.
    /// </summary>
    private List<int> _sendChosiceList = new List<int>();

    /// <summary>
    /// Swap moves still running; the request goes out when this reaches zero.
    /// </summary>
    private int _moveCount;
    /// <summary>
    /// Set when an adjacent pair is committed, so that the last move's completion sends it; the
    /// swap-back moves leave it false.
    /// </summary>
    private bool _needSendSwap;

    public bool IsInSwapBoom { get { return _swapBoomLock; } }

    /// <summary>
    /// Burst, drop or refill animations still pending in the current phase of OneStep.
    /// </summary>
    private int _animationCount = 0;

    /// <summary>
    /// Score effects still flying toward the score label; OneStep waits for them before adding the
    /// step's score.
    /// </summary>
    private int _sourceFollowCount;

    /// <summary>
    /// Columns already handled during one Drop pass.
    /// </summary>
    private List<int> dropColTemp;

    /// <summary>
    /// One board slot: the fixed local position and flat index (row * 7 + column) taken from the
    /// cell first placed there, plus the cell now occupying it, or null.
    /// </summary>
    public class GridInfo
    {
        public CrushItem item;
        public Vector3 postion;
        public int index;

        public GridInfo(CrushItem i, int index)
        {
            item = i;
            postion = i.Postion;
            this.index = index;
        }

        public override string ToString()
        {
            return string.Format(" index -> {2},item is null -> {0} , postion -> {1}", item == null, postion, index);
        }
    }

    void Awake()
    {
        // Missing bindings are only logged in debug builds; setup continues regardless.
        if (itemParentObj == null || itemPrefabs == null || startTrans == null || size == 0 || _openClosePanel == null || stepNumLabel == null
            || sourceNumLabel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogErrorFormat("CrushGameItem component not bind!:{0}", ComponentUtil.GetFullPrefabHierarchy(this.transform));
            }
        }
        var crushMgr = Singleton<GameManager>.Instance.CrushMgr;
        crushMgr.OnCrushMapUpdateEvent += OnCrushMapUpdate;
        crushMgr.OnSwapeResultEvent += OnSwapeResult;
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        _openClosePanel.OnCloseStartEvent += OnPanelClose;
        disableList = new List<CrushItem>();
        dropColTemp = new List<int>();

        // Row 0 is the top row, because y falls by size per row while x grows by size per column.
        // With size 100, cell (2, 3) sits at start + (300, -200) and gets index 17.
        for (int row = 0; row < RowNum; row++)
        {
            float y = startTrans.localPosition.y - size * row;
            for (int col = 0; col < RowNum; col++)
            {
                float x = startTrans.localPosition.x + size * col;
                Vector3 postion = new Vector3(x, y, 0);
                int i = row * RowNum + col;
                GameObject obj = NGUITools.AddChild(itemParentObj, itemPrefabs);
                obj.transform.localPosition = postion;
                CrushItem item = obj.GetComponent<CrushItem>();
                // Setting Index also sets RowIdex and ColumnIndex, which key the slot below.
                item.Index = i;
                item.sourcePoint = sourceNumLabel.transform;
                itemArr[item.RowIdex, item.ColumnIndex] = new GridInfo(item, i);
                item.OnClickBtnEvent += OnClickBtn;
                item.OnMoveComplateEvent += OnMoveComplate;
                item.OnDropComplateEvent += OnDropComplate;
                item.OnBoomComplateEvent += OnBoomComplate;
                item.OnNewRestComplateEvent += OnNewRestComplate;
                item.OnSourceFollowComplateEvent += OnSourceFollowComplate;
            }
        }

        var info = crushMgr.CrushInfomation;
        stepNumLabel.text = info._stepNum.ToString();
        sourceNumLabel.text = info._score.ToString(); ;
    }

    /// <summary>
    /// Removes only the two manager handlers added in Awake.
    /// </summary>
    void OnDestroy()
    {
        var crushMgr = Singleton<GameManager>.Instance.CrushMgr;
        crushMgr.OnCrushMapUpdateEvent -= OnCrushMapUpdate;
        crushMgr.OnSwapeResultEvent -= OnSwapeResult;
    }

    /// <summary>
    /// Redraws the grid and labels from the manager's current data whenever the panel starts to
    /// open.
    /// </summary>
    void OnPanelOpenStart(object param)
    {
        OnCrushMapUpdate();
        var info = Singleton<GameManager>.Instance.CrushMgr.CrushInfomation;
        this.stepNumLabel.text = info._stepNum.ToString();
        this.sourceNumLabel.text = info._score.ToString();

    }

    /// <summary>
    /// Drops any pending pick and makes every cell stop its tweens, timer and effects. Close calls
    /// the completion handlers of the tweens it kills, so the counters here are wound down too.
    /// </summary>
    void OnPanelClose()
    {
        _choiceList.Clear();
        var data = Singleton<GameManager>.Instance.CrushMgr;
        var mapInfo = data.CrushInfomation._mapInfo;
        for (int i = 0; i < mapInfo.Count; i++)
        {
            int type = mapInfo[i];
            int rowIndex = i / RowNum;
            int colIndex = i % RowNum;

            if (itemArr[rowIndex, colIndex].item != null)
            {
                itemArr[rowIndex, colIndex].item.Close();
            }
        }
    }

    /// <summary>
    /// The bool parameter fits an alert callback, so this can serve as the confirm for the
    /// dead-board notice; it redraws and releases the click lock.
    /// </summary>
    private void FlushCrushMap(bool ok = true)
    {
        OnCrushMapUpdate();
        _swapBoomLock = false;
    }


    /// <summary>
    /// Labels are refreshed even mid-animation, but cells are rebuilt only when nothing is
    /// animating. Map entry i goes to row i / 7, column i % 7, so 17 maps to (2, 3), and its value
    /// picks both the sprite suffix and the cell type.
    /// </summary>
    void OnCrushMapUpdate()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        var crushInfo = Singleton<GameManager>.Instance.CrushMgr.CrushInfomation;
        sourceNumLabel.text = crushInfo._score.ToString();
        stepNumLabel.text = crushInfo._stepNum.ToString();
        if (_booming)
        {
            return;
        }
        var mapInfo = crushInfo._mapInfo;

        for (int i = 0; i < mapInfo.Count; i++)
        {
            int type = mapInfo[i];
            int rowIndex = i / RowNum;
            int colIndex = i % RowNum;

            if (itemArr[rowIndex, colIndex].item == null)
            {
                // An empty slot is refilled from the pool; if the pool is empty, the redraw stops
                // at this entry and later cells keep their old look.
                if (disableList.Count == 0)
                {
                    if (Global.DEBUG)
                    {
                        Debug.LogWarning("some crushItem is null but disableList is empty!");
                    }
                    return;
                }
                itemArr[rowIndex, colIndex].item = disableList[0];
                disableList.RemoveAt(0);
            }
            itemArr[rowIndex, colIndex].item.initValue(string.Format("ico_xiaoxiaole{0}", type), type, sourceNumLabel.transform);
        }
    }

    /// <summary>
    /// MoveTo already set the cell's Index to its destination, so this stores the cell in the slot
    /// it moved into. The request is sent only once both moves of a committed swap are done.
    /// </summary>
    void OnMoveComplate(CrushItem item)
    {
        _moveCount--;
        itemArr[item.RowIdex, item.ColumnIndex].item = item;

        if (_moveCount == 0 && _needSendSwap)
        {
            _needSendSwap = false;
            GetSwapeList();
            Singleton<GameManager>.Instance.CrushMgr.SendSwapMessage(_sendChosiceList);
        }
    }

    /// <summary>
    /// This runs after the moves, so the indices are already swapped: if cells 17 and 18 were
    /// picked in that order, the list becomes [18, 17].
    /// </summary>
    private void GetSwapeList()
    {
        _sendChosiceList.Clear();
        for (int i = 0; i < _choiceList.Count; i++)
        {
            _sendChosiceList.Add(_choiceList[i].Index);
        }
    }

    /// <summary>
    /// Clicks are ignored while a swap or its reply is in progress.
    /// </summary>
    void OnClickBtn(CrushItem cur)
    {
        if (_swapBoomLock) { return; }
        if (IsClose) {
            Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(101311), GoHome, null);
            return;
        }
        SetSwapChoice(cur);
    }

    void GoHome(bool ok)
    {
        MainSceneUIManager mainSceneMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (mainSceneMgr != null) { mainSceneMgr.ClosePanel(PanelType.CrushPanel); }
    }


    /// <summary>
    /// Both outcomes start BoomOk. On success it waits for OneStep to clear _booming. On failure
    /// _booming is already false, so BoomOk runs to its end within this call, clearing choices,
    /// checking for a dead board, redrawing and releasing the lock.
    /// </summary>
    void OnSwapeResult(CrushMgr.SwapeResult result)
    {
        var data = Singleton<GameManager>.Instance.CrushMgr;
        stepNumLabel.text = data.CrushInfomation._stepNum.ToString();
        _booming = true;
        if (result == CrushMgr.SwapeResult.Success)
        {
            var stepList = Singleton<GameManager>.Instance.CrushMgr.SwapeResultStepList;
            StartCoroutine(OneStep(stepList));
        }
        else
        {
            // Must run before the choices are cleared, since it reads them; _needSendSwap is
            // false, so these moves only put the cells back in their slots.
            ShowSwapBackEffect();
            _choiceList.Clear();
            _booming = false;
            switch (result)
            {
                // StepLess offers a recharge, Faild redraws the map from the manager, and any
                // other failure only unlocks.
                case CrushMgr.SwapeResult.StepLess:
                    Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(101111), OpenRechargeSoulCallBack,
                        LanUtil.GetLanStr(2104));
                    break;
                case CrushMgr.SwapeResult.Faild:
                    FlushCrushMap();
                    break;
                default:
                    _swapBoomLock = false;
                    break;
            }
        }
        StartCoroutine(BoomOk());
    }

    void OpenRechargeSoulCallBack(bool yesOrNo)
    {
        if (yesOrNo)
        {
            Singleton<AlertMgr>.Instance.OpenRechargeSoul();
        }
        _swapBoomLock = false;
    }

    /// <summary>
    /// Runs once the reply has finished animating; if the manager reports a dead board, a notice is
    /// shown whose confirm redraws the map and unlocks again.
    /// </summary>
    IEnumerator BoomOk()
    {
        while (_booming)
        {
            yield return null;
        }
        _choiceList.Clear();
        if (Singleton<GameManager>.Instance.CrushMgr.IsDie)
        {
            Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(101113), FlushCrushMap, LanUtil.GetLanStr(2109));
        }
        sourceNumLabel.text = Singleton<GameManager>.Instance.CrushMgr.CrushInfomation._score.ToString();
        OnCrushMapUpdate();
        _swapBoomLock = false;
    }

    /// <summary>
    /// Plays the reply step by step, and each step has three phases that wait for _animationCount
    /// to reach zero: burst the cleared cells, drop the cells above into the gaps, then place the
    /// generated cells. The shown score grows by each step's AddScore once that step's score
    /// effects have all arrived; with 120 shown and steps adding 30 and 50, it reads 150, then 200.
    /// </summary>
    IEnumerator OneStep(List<PopStepInfo> stepList)
    {
        int sourceTemp = int.Parse(sourceNumLabel.text);
        _animationCount = 0;
        for (int i = 0; i < stepList.Count; i++)
        {
            var info = stepList[i];
            Boom(info.GetClearElementIndexList());
            while (_animationCount > 0)
            {
                yield return null;
            }
            Drop();
            while (_animationCount > 0)
            {
                yield return null;
            }
            while (_sourceFollowCount > 0)
            {
                yield return null;
            }
            sourceTemp += info.AddScore;
            sourceNumLabel.text = sourceTemp.ToString();
            ReSetNewItem(info.GetGeneratedElementList());
            while (_animationCount > 0)
            {
                yield return null;
            }
        }

        _booming = false;
    }

    /// <summary>
    /// Takes one pooled cell per generated element, gives it the element's index and type, and
    /// shows it at that slot. ShowAtPostion raises its completion at once, so the count set here is
    /// back to zero when the loop ends. The pool must hold at least list.Count cells.
    /// </summary>
    void ReSetNewItem(List<PopElementInfo> list)
    {
        _animationCount = list.Count;
        for (int j = 0; j < list.Count; j++)
        {
            var info = list[j];
            var item = disableList[0];
            item.ReSetInfo(info);
            itemArr[item.RowIdex, item.ColumnIndex].item = item;
            item.ShowAtPostion(itemArr[item.RowIdex, item.ColumnIndex].postion);
            disableList.RemoveAt(0);
        }
    }

    /// <summary>
    /// Sorting by descending Index makes the first pooled cell met in each column the lowest hole
    /// there. From just above that hole, each cell is moved, bottom-up, to the lowest empty slot
    /// below it. If column 3 was emptied at rows 5 and 6 with cells at rows 0–4, row 4 falls to 6,
    /// row 3 to 5, and so on, leaving rows 0 and 1 free for the refill.
    /// </summary>
    void Drop()
    {
        _animationCount = 0;
        dropColTemp.Clear();
        disableList.Sort(SortDisabale);
        for (int i = 0; i < disableList.Count; i++)
        {
            var item = disableList[i];
            if (!dropColTemp.Contains(item.ColumnIndex))
            {
                dropColTemp.Add(item.ColumnIndex);
            }
            else
            {
                continue;
            }
            for (int row = item.RowIdex - 1; row >= 0; row--)
            {
                if (itemArr[row, item.ColumnIndex].item != null)
                {
                    CrushItem temp = itemArr[row, item.ColumnIndex].item;
                    itemArr[row, item.ColumnIndex].item = null;
                    int rowId = FindeDropRowId(row, item.ColumnIndex);
                    if (rowId == -1)
                    {
                        if (Global.DEBUG)
                        {
                            Debug.LogWarning("can not drop!");
                        }
                        return;
                    }
                    _animationCount++;
                    var info = itemArr[rowId, item.ColumnIndex];
                    temp.DropTo(info.postion, info.index);
                    itemArr[rowId, item.ColumnIndex].item = temp;
                }
            }
        }
    }

    /// <summary>
    /// Comparison for List.Sort that gives descending Index, for example 45, 38, 17.
    /// </summary>
    private int SortDisabale(CrushItem left, CrushItem right)
    {
        return right.Index.CompareTo(left.Index);
    }

    void OnDropComplate()
    {
        _animationCount--;
    }

    void OnBoomComplate()
    {
        _animationCount--;
    }

    void OnNewRestComplate()
    {
        _animationCount--;
    }

    void OnSourceFollowComplate()
    {
        _sourceFollowCount--;
    }

    /// <summary>
    /// Walks down from the row below while slots are empty and returns the lowest row of that run.
    /// It returns -1 when the row below is occupied or row is the bottom row. With rows 4 and 5
    /// empty and row 6 filled, row 3 gives 5.
    /// </summary>
    int FindeDropRowId(int row, int col)
    {
        int rowId = -1;
        for (int i = row + 1; i < RowNum; i++)
        {
            if (itemArr[i, col].item == null)
            {
                rowId = i;
            }
            else {
                break;
            }
        }
        return rowId;
    }

    /// <summary>
    /// Each burst cell leaves its slot and joins the pool right away. Both counters start at the
    /// cell count, and each cell's burst and score-effect completions decrement them.
    /// </summary>
    private void Boom(List<int> boomList)
    {
        _animationCount = boomList.Count;
        _sourceFollowCount = _animationCount;
        for (int i = 0; i < boomList.Count; i++)
        {
            int index = boomList[i];
            int rowIndex = index / RowNum;
            int colIndex = index % RowNum;
            var item = itemArr[rowIndex, colIndex].item;
            itemArr[rowIndex, colIndex].item = null;
            item.Boom();
            disableList.Add(item);
        }
    }

    /// <summary>
    /// Marks both moves as pending and empties the two slots, since OnMoveComplate stores each cell
    /// back into its destination slot. Only the first cell is passed isback, which changes its draw
    /// depth during the move.
    /// </summary>
    private void ShowSwapEffect()
    {
        if (_choiceList.Count != 2)
            return;
        _moveCount = 2;
        DeleteItemInMove();

        Vector3 temp = _choiceList[0].Postion;
        int tempIndex = _choiceList[0].Index;
        _choiceList[0].MoveTo(_choiceList[1].Postion, _choiceList[1].Index, true);
        _choiceList[1].MoveTo(temp, tempIndex);
    }

    /// <summary>
    /// Same exchange as ShowSwapEffect; after a rejected swap the two cells hold each other's
    /// positions, so swapping them again returns both.
    /// </summary>
    private void ShowSwapBackEffect()
    {
        if (_choiceList.Count != 2)
            return;
        _moveCount = 2;

        DeleteItemInMove();

        Vector3 temp = _choiceList[0].Postion;
        int index = _choiceList[0].Index;
        _choiceList[0].MoveTo(_choiceList[1].Postion, _choiceList[1].Index, true);
        _choiceList[1].MoveTo(temp, index);
    }

    private void DeleteItemInMove()
    {
        for (int i = 0; i < _choiceList.Count; i++)
        {
            var item = _choiceList[i];
            itemArr[item.RowIdex, item.ColumnIndex].item = null;
        }
    }

    /// <summary>
    /// A special cell is sent alone at once and locks clicks. Otherwise the first pick is stored,
    /// and picking it again does nothing. A second pick that is not adjacent becomes the new first
    /// pick, while an adjacent one locks clicks and starts the swap animation, whose end sends the
    /// request.
    /// </summary>
    public void SetSwapChoice(CrushItem item)
    {
        if (item.Type == specialType)
        {
            _choiceList.Clear();
            _choiceList.Add(item);
            _swapBoomLock = true;
            GetSwapeList();
            Singleton<GameManager>.Instance.CrushMgr.SendSwapMessage(_sendChosiceList);
            return;
        }
        if (_choiceList.Count == 0)
        {
            _choiceList.Add(item);
            return;
        }
        else if (_choiceList.Count == 1)
        {
            if (_choiceList[0].Index == item.Index)
            {
                return;
            }
            _choiceList.Add(item);
            if (isExchangeElement())
            {
                _needSendSwap = true;
                _swapBoomLock = true;
                ShowSwapEffect();
            }
            else
            {
                _choiceList.Clear();
                _choiceList.Add(item);
            }

        }
    }

    private bool isExchangeElement()
    {
        if (_choiceList.Count != 2)
            return false;
        return _choiceList[0].Isneighbor(_choiceList[1]);
    }
}
