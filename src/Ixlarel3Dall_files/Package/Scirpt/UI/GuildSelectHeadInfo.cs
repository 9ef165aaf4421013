/*
 * Holds one selectable character head. UpdateCharacterHead stores the character data and moves the
 * object onto a target slot at its local origin, and a click raises ChoseEvent with that
 * character's id.
 */
using UnityEngine;


public class GuildSelectHeadInfo : MonoBehaviour
{
    private SelectCharacter _info;

    private Transform _cachedTransform;

    public event Callback<int> ChoseEvent;

    public int CharId
    {
        // Yields 0 until UpdateCharacterHead has supplied data.
        get
        {
            if (_info == null)
            {
                return 0;
            }
            return _info.CharId;
        }
    }

    void Awake()
    {
        _cachedTransform = this.transform;
    }

    public void UpdateCharacterHead(SelectCharacter selectCharacter, Transform target)
    {
        _info = selectCharacter;
        _cachedTransform.parent = target;
        _cachedTransform.localPosition = Vector3.zero;
    }

    public void OnSelectClick()
    {
        if (ChoseEvent != null)
        {
            ChoseEvent(_info.CharId);
        }
    }
}
