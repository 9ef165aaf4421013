/*
 * Base for list items in the camp panels. It holds the id and group keys that subclasses fill in
 * Init, and Id lets a panel find an item by it.
 */
using UnityEngine;

public class CampBaseItem : MonoBehaviour
{
    protected int _id;
    protected int _mainGroup;
    protected int _group;

    void Awake()
    {
        
    }

    public int Id { get { return _id; } }

    public virtual void Init(CampVo campVo)
    {
        
    }

    public virtual void Init(CampVoExtend campVo)
    {
        
    }

    public virtual void UpdateInfo(CampVo campVo)
    {

    }

    public virtual void UpdateInfo(CampVoExtend campVo)
    {
        
    }
}
