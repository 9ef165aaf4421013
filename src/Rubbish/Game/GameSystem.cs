/// <summary>
/// Base class whose virtual lifecycle hooks all do nothing, so each derived system overrides only
/// the steps it needs.
/// </summary>
public abstract class GameSystem
{
    public virtual void Init()
    {
    }

    public virtual void OnLogin(bool isInit)
    {
    }

    public virtual void OnStart(bool isInit)
    {
    }

    public virtual void OnLogout()
    {
    }

    public virtual void Unit()
    {
    }

    public virtual void Save()
    {
    }

	public virtual void Destroy()
	{
	}
}
