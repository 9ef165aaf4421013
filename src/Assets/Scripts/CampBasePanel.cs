/*
 * Base for camp sub-panels, holding the shared group keys and the OpenClosePanel handle;
 * subclasses override the virtual Init, UpdateInfo, FindCampItem and SubPanelType as they need.
 */
using UnityEngine;

/// <summary>
/// 荣耀之城基础面板
/// </summary>
public class CampBasePanel : MonoBehaviour
{
    protected OpenClosePanel _openClosePanel;
    protected int _mainGroup;
    protected int _subGroup;
    protected CampEntranceType _entranceType;

    public virtual void Init(int mainGroup, int subGroup)
    {
        
    }

    public virtual void Init(CampEntranceType entranceType)
    {
        
    }

    public virtual void UpdateInfo(CampVo info)
    {
        
    }

    public virtual void UpdateInfo(CampVoExtend info)
    {

    }

    public virtual CampBaseItem FindCampItem(int id) { return null; }

    public virtual CampSubPanelType SubPanelType { get { return CampSubPanelType.None; } }

    public void ClosePanel()
    {
        // Nothing in this class assigns _openClosePanel; subclasses set it in their Awake, so
        // OpenPanel and ClosePanel depend on that having run.
        _openClosePanel.ClosePanel();
    }

    public void OpenPanel()
    {
        _openClosePanel.OpenPanel();
    }
}
