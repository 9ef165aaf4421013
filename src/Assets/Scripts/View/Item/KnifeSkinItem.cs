/*
 * Shows one knife skin in a list: UpdateRankInfo fills the icon, name, level-limit badge, button
 * sprite and effect text from KnifeMgr data for a given skin id. ShowTime is subscribed to
 * KnifeMgr.TickEvent in Awake and removed in OnDestroy. On each tick it refreshes the
 * remaining-time label, and asks the manager to time the skin out once its time has run out.
 * Clicks on the button raise SelectEvent with the bound skin id.
 */
using System;
using System.Text;
using UnityEngine;

public class KnifeSkinItem : MonoBehaviour
{
    public UILabel titleName;
    public UIButton useStateBtn;
    public UISprite uiSkin;
    public UISprite uiLimit;
    public UILabel timeLabel;
    public UILabel effectLabel;

    /// <summary>
    /// These four strings are sprite names that SprName assigns to the button's normalSprite, one
    /// per skin state.
    /// </summary>
    public string shiyong;
    public string goumai;
    public string jihuo;
    public string shiyongzhong;

    /// <summary>
    /// Zero means no skin is bound yet, and ShowTime does nothing until UpdateRankInfo sets it.
    /// </summary>
    private int _skinId;

    public event Callback<int> SelectEvent;

    private void Awake()
    {
        // The binding check only logs under Global.DEBUG and does not stop the subscriptions
        // below.
        if(titleName == null || useStateBtn == null || uiSkin == null || timeLabel == null || effectLabel == null)
        {
            if(Global.DEBUG)
            {
                Debug.LogWarning("KnifeSkinItem bind error");
            }
        }
         GameManager  gameManager = Singleton<GameManager>.Instance;

         gameManager.KnifeMgr.TickEvent += ShowTime;

         EventDelegate.Add(useStateBtn.onClick, OnUseBtnClick);
    }

    private void OnDestroy()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        // Both are null-checked so the unsubscribe is skipped when the manager or its KnifeMgr is
        // gone.
        if (gameManager != null && gameManager.KnifeMgr != null)
        {
            gameManager.KnifeMgr.TickEvent -= ShowTime;
        }
    }

    void ShowTime()
    {
        if (_skinId != 0)
        {
            KnifeMgr knifeMgr = Singleton<GameManager>.Instance.KnifeMgr;
            KnifeMgr.PlayerKnifeSkinInfo skinInfo = knifeMgr.GetSkin(_skinId);
            float overTime = skinInfo.OverTimeLeft;

            // Permanent skins get a fixed text and skip both the countdown and the timeout
            // request.
            if (skinInfo.TimeMode == KnifeMgr.TimeMode.Permanent)
            {
                timeLabel.text = LanUtil.GetLanStr(101324);
                return;
            }

            if (skinInfo.State == KnifeMgr.SkinState.Activated || skinInfo.State ==  KnifeMgr.SkinState.Using)
            {
                timeLabel.enabled = true;
                timeLabel.text = string.Format(LanUtil.GetLanStr(101325), StringBuilderExtension.TimeToString4(overTime));
                // ShowTime runs on every tick, so this request repeats each tick for as long as
                // the state stays Activated or Using and overTime stays at or below zero.
                if (overTime <= 0)
                {
                    knifeMgr.ReqKnifeTimeOut(_skinId);
                }
            }
            else
            {
                timeLabel.text = LanUtil.GetLanStr(101327);
            }
        }
    }

    /// <summary>
    /// Only the level limit comes from index i in KnifeSkinConfigList; everything else comes from
    /// skinId. If i is out of range, _skinId is still set but no widget is updated.
    /// </summary>
    public void UpdateRankInfo(int skinId, int i)
    {
        _skinId = skinId;

        KnifeMgr knifeMgr = Singleton<GameManager>.Instance.KnifeMgr;
        if(i >= knifeMgr.KnifeSkinConfigList.Count)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("KnifeSkinConfigList Is Error:{0}", knifeMgr.KnifeSkinConfigList.Count));
            }
            return;
        }
        int levelLimit = knifeMgr.KnifeSkinConfigList[i].Level;

        KnifeMgr.PlayerKnifeSkinInfo knifeInfo = knifeMgr.GetSkin(skinId);

        KnifeSkinConfig skinConfig = KnifeMgr.GetKnifeSkinConfig(skinId);        
        ResourceConfig resourceConfig = null;
        // The icon is set only when a resource config is found; otherwise uiSkin keeps its
        // previous state.
        ResourceConfig.Resource resouce = ResourceConfig.GetResource(ResourceConfig.ResourceType.Knife, skinConfig.Modlespr, out resourceConfig);
        if (resourceConfig != null)
        {
            uiSkin.gameObject.SetActive(true);
            uiSkin.atlas = resourceConfig.IconAtlas;
            uiSkin.spriteName = resouce.iconSprite;
        }

        titleName.text = LanUtil.GetLanStr(skinConfig.Name);

        ResourceConfig resourceConfig1 = null;
        // The level limit itself is used as the resource key for the badge icon.
        ResourceConfig.Resource resouce1 = ResourceConfig.GetResource(ResourceConfig.ResourceType.Knife, levelLimit, out resourceConfig1);
        if (resourceConfig1 != null)
        {
            // For example, a limit of 5 shows the badge when CurStage is 3 and hides it when
            // CurStage is 5.
            if (levelLimit > Singleton<GameManager>.Instance.KnifeMgr.CurStage)
            {
                uiLimit.gameObject.SetActive(true);
                uiLimit.atlas = resourceConfig1.IconAtlas;
                uiLimit.spriteName = resouce1.iconSprite;
            }
            else
            {
                uiLimit.gameObject.SetActive(false);
            }
        }

        // SprName also enables or disables the button and its collider as a side effect.
        useStateBtn.normalSprite = SprName(knifeInfo.State);


        // The builder is shared through Global, so it is cleared before use.
        StringBuilder sb = Global.defaultStringBuilder;
        sb.Clear();
        sb.Append(LanUtil.GetLanStr(KnifeMgr.GetKnifeSkinConfig(knifeInfo.Id).Txt));
        effectLabel.text = sb.ToString();
    }

    /// <summary>
    /// Activated maps to shiyong with the button enabled, and Using maps to shiyongzhong with it
    /// disabled. DeActivated maps to jihuo when Deathskin is 1, leaving the button untouched, and
    /// otherwise to goumai with the button enabled. Any other state returns the literal "null".
    /// </summary>
    string SprName(KnifeMgr.SkinState state)
    {
        if (state == KnifeMgr.SkinState.Activated)
        {
            useStateBtn.isEnabled = true;
            useStateBtn.gameObject.GetComponent<BoxCollider>().enabled = true;
            return shiyong;
        }
        if (state == KnifeMgr.SkinState.Using)
        {
            useStateBtn.isEnabled = false;
            useStateBtn.gameObject.GetComponent<BoxCollider>().enabled = false;
            return shiyongzhong;
        }

        if (state == KnifeMgr.SkinState.DeActivated)
        {
            if (KnifeMgr.GetKnifeSkinConfig(_skinId).Deathskin == 1)
            {//死亡皮肤
                return jihuo;
            }

            useStateBtn.isEnabled = true;
            useStateBtn.gameObject.GetComponent<BoxCollider>().enabled = true;
            return goumai;
    }
        return "null";
    }

    void OnUseBtnClick()
    {
        if (SelectEvent != null)
        {
            SelectEvent(_skinId);
        }
    }
}
