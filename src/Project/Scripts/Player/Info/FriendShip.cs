/*
 * Holds a friendship level id and the attribute bonus looked up for it in the friendship level
 * config; setting Id reloads the bonus.
 */
using LitJson;

public class FriendShip
{
    private int id;

    public FriendShip(int id)
    {
        Id = id;
    }

    public int Id
    {
        get { return id; }
        set
        {
            // Equal values return early, so constructing with 0 leaves attributes unset; an id
            // missing from the config keeps the previous bonus.
            if (id == value)
            {
                return;
            }
            id = value;
            FriendshipLevelConfigs config = Singleton<ConfigManager>.Instance.FriendshipLevel;
            FriendshipLevelConfig friendshipConfig = config.GetConfigById(id);
            if (friendshipConfig == null)
            {
                return;
            }
            attributes = friendshipConfig.AttributeAdditive;
        }
    }

    private CharacterAttributes attributes;

    public CharacterAttributes Attributes
    {
        get { return attributes; }
    }
}
