/// <summary>
/// Declares contracts for deep cloning, explicit teardown, stream-based message serialization and a
/// platform SDK connector. It also defines the scene kinds and two landscape directions.
/// </summary>
public interface IDeepCloneable<T>
{
    T DeepClone();
}

public interface IDestroy
{
    void Destroy();
}

public interface IMessageSerialize
{
    void Serialize(System.IO.Stream stream);
    void Deserialize(System.IO.Stream stream);
}

public interface SDKConnectorInterface
{
    void Init();
    void Login(string customparams);
    void Logout(string reason);
    void Exit();
    void ReleaseResource();
    string GetChannelLabel();
    void ShowUserCenter();
    bool CanPurchase();
    int GetPlatform();
    string GetNickName();
    void OpenAppSorceUrl();
    void OpenFaceBookUrl();
}

public enum SceneType
{
    Home,
    Prepare,
    BattleScene,
	Arena,
    Butterfly,
    MemoryRoad,
    GangBattle,
    TopArena,
    Escort,
    Warriors,
    /// <summary>
    /// Max is 10, the number of scene kinds above it.
    /// </summary>
    Max
}

public enum ScreenLandscapeDirectory
{
    /// <summary>
    /// Values are 3 and 4, so a zero-initialised field matches neither.
    /// </summary>
    LandscapeRight = 3,
    LandscapeLeft = 4,
}
