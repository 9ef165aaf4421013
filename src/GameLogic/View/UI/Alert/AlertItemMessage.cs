/*
 * Sets the tip text and both button captions. A null caption falls back to a default language
 * string, while an empty string is kept as given.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 带物品列表的确定/取消提示框(AlertType.ItemsYesOrNoMessage)，由 AlertMessage 打开。
/// </summary>
public class AlertItemMessage : MonoBehaviour
{
    public UILabel labChoice;
    public UILabel labYesChoice;
    public UILabel labNoChoice;

    public void UpdateItemYesOrNoPanel(string tips, string yesText, string noText, List<RewardItem> itemList)
    {
        labChoice.text = tips;
        labYesChoice.text = yesText != null ? yesText : LanUtil.GetLanStr(2109);
        labNoChoice.text = noText != null ? noText : LanUtil.GetLanStr(2110);
    }
}
