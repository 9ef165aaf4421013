/*
 * Fills an announcement sub-panel from the first CampVo of a main/sub group: its name, its
 * description, a time line and the row of links built by CampLinkGroup. Init does all the work,
 * and UpdateInfo is left empty.
 */
using System.Collections.Generic;

using UnityEngine;

public class CampAnnouncementPanel : CampBasePanel
{
    public UILabel labelName;
    public UILabel labelTime;
    public UILabel labelDes;

    public CampLinkGroup linkGroup;

    void Awake()
    {
        if (labelName == null || labelDes == null || labelTime == null || linkGroup == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("CampAnnouncementPanel component not bind!");
            }
        }
        _openClosePanel = GetComponent<OpenClosePanel>();
    }

    public override CampSubPanelType SubPanelType { get { return CampSubPanelType.Announcement; } }

    public override void Init(int mainGroup, int subGroup)
    {
        List<CampVo> voList = Singleton<GameManager>.Instance.CampMgr.GetCampVoList(mainGroup, subGroup);
        // Only the first entry is used, so the list for this group must hold at least one CampVo
        // or the indexing throws.
        CampVo campVo = voList[0];

        labelName.text = campVo.Name;
        labelDes.text = campVo.Describe;
        // A StartTime of 0 selects a single fixed string instead of a formatted start–end range
        // built with GetTimeFormat1.
        if (campVo.StartTime == 0)
        {
            labelTime.text = string.Format(LanUtil.GetLanStr(129506), LanUtil.GetLanStr(129502));
        }
        else
        {
            string start = StringBuilderExtension.GetTimeFormat1(campVo.StartTime);
            string end = StringBuilderExtension.GetTimeFormat1(campVo.OverTime);
            labelTime.text = string.Format(LanUtil.GetLanStr(129503), start, end);
        }

        if(linkGroup != null)
        linkGroup.Init(campVo.TargetSystem);
    }

    public override void UpdateInfo(CampVo info)
    {
        
    }
}
