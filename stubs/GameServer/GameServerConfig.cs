// Stand-in for the game server's copy of the game's config tables: the same data file the client reads
// (ConfigObj), loaded once when the server starts; the areas answer from it (costs, prices, recipes, pools).
public partial class GameServerState
{
    private ConfigObject _config;

    public ConfigObject Config
    {
        get { return _config; }
    }

    /// <summary>Loads the tables; called by GameServer.Start on the starting thread, before any client connects.</summary>
    public void LoadConfig()
    {
        _config = UnityEngine.Resources.Load<ConfigObject>(ConfigManager.CONFIG_OBJECT);
    }
}
