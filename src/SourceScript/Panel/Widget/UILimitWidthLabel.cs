/*
 * Sizes a label to fit its text up to maxWidth and wraps the text beyond that. Setting Text stores
 * the string, and UpdateText measures it unwrapped with NGUIText, picks the width and overflow
 * mode, then hands the same string to the emoji label.
 */
using UnityEngine;

/// <summary>
/// 让label设置文本后宽度不超过指定宽度,超出时自动换行
/// </summary>
public class UILimitWidthLabel : MonoBehaviour
{
    public int maxWidth; 

    public UILabel lab;
    public UILabelEmoji labelEmoji;
    private string _contentText; 

    /// <summary>
    /// Missing bindings are only logged; setup continues and later Text sets use the fields as they
    /// are.
    /// </summary>
    private void Awake()
    {
        if (lab == null || labelEmoji == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("UILimitWidthLabel bind error");
            }
        }
    }

    public string Text
    {
        // Returns the label's text, not the stored _contentText.
        get { return lab.text; }
        set
        {
            _contentText = value;
            UpdateText();
        }
    }

    private void UpdateText()
    {
        // Loads this label's settings into NGUIText's shared state, then widens the region so the
        // measurement gives the width of the text without wrapping.
        lab.UpdateNGUIText();
        NGUIText.rectWidth = 1000000;
        NGUIText.regionWidth = 1000000;
        Vector2 size = NGUIText.CalculatePrintedSize(_contentText);
        Transform trans = lab.transform;
        Vector3 pos = trans.localPosition;
        // For example, with maxWidth 300, text measuring 420 gets width 300 and grows in height to
        // wrap. Text measuring 180.4 gets width 180 and stays on one line.
        if (size.x > maxWidth)
        {
            lab.overflowMethod = UILabel.Overflow.ResizeHeight;
            lab.width = maxWidth;
        }
        else
        {
            lab.overflowMethod = UILabel.Overflow.ResizeFreely;
            lab.width = Mathf.RoundToInt(size.x);
        }
        trans.localPosition = pos; // 设置坐标是为了刷新布局
        // The emoji label receives the raw stored string.
        labelEmoji.InitLabel(_contentText);
    }
}
