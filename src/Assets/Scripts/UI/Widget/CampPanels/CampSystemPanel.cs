/*
 * Sub panel of type System that shows one camp row. Init takes the first CampVo of CampMgr's list
 * for the main and sub group, fills the name and description, points the link group at the row's
 * target system and writes the time text. The list must hold at least one row.
 */
using System.Collections.Generic;
using UnityEngine;

public class CampSystemPanel : CampBasePanel
{
    public UILabel labelName;
    public UILabel labelTime;
    public UILabel labelDes;

    public CampLinkGroup linkGroup;

    void Awake()
    {
        if (labelName == null || labelDes == null || linkGroup == null || labelTime == null)
        {
            if (Global.DEBUG)
                Debug.LogError("CampSystemPanel component not bind!");
        }

        // Fills the base class's _openClosePanel from this object's component.
        _openClosePanel = this.GetComponent<OpenClosePanel>();
    }

    public override CampSubPanelType SubPanelType { get { return CampSubPanelType.System; } }

    public override void Init(int mainGroup, int subGroup)
    {
        List<CampVo> VoList = Singleton<GameManager>.Instance.CampMgr.GetCampVoList(mainGroup, subGroup);
        var vo = VoList[0];
        labelName.text = vo.Name;
        labelDes.text = vo.Describe;

        if (linkGroup != null)
        {
            linkGroup.Init(vo.TargetSystem);
        }

        // A start time of 0 shows a fixed localized text; any other value shows the start and over
        // times formatted as a range.
        if (vo.StartTime == 0)
            labelTime.text = string.Format(LanUtil.GetLanStr(129506), LanUtil.GetLanStr(129502));
        else
        {
            string startTime = StringBuilderExtension.GetTimeFormat1(vo.StartTime);
            string overTime = StringBuilderExtension.GetTimeFormat1(vo.OverTime);
            labelTime.text = string.Format(LanUtil.GetLanStr(129503), startTime, overTime);
        }
    }
}
