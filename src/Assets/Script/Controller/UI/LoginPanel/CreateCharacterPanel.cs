/*
 * Drives the create-character screen. Start wires the return, create and random-name buttons and
 * subscribes to LoginManager's create-player result event, and OnDestroy removes that
 * subscription. CreatePlayer checks the typed name locally and passes it to LoginManager. The
 * answer comes back later through OnFinishCreatePlayer, which shows a tip only for known failures.
 * Going back asks LoginManager to reconnect and hands control to LoginMainPanel to reopen the
 * login panel.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class CreateCharacterPanel : MonoBehaviour
{
    public UIButton createCharacterButton;
    public UIButton returnButton;
    public UIButton randomNameButton;
    public UIInput nameInput;
    public LoginMainPanel loginPanelManager;

    private OpenClosePanel _selfOpenClosePanel;

    // Use this for initialization
    void Start()
    {
        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        EventDelegate.Add(returnButton.onClick, ReturnToLoginPanel);
        EventDelegate.Add(createCharacterButton.onClick, CreatePlayer);
        EventDelegate.Add(randomNameButton.onClick, GenerateRandomName);
        // The outcome of LoginManager.CreatePlayer comes back through this event rather than a
        // return value, so the subscription must exist before any create request is sent.
        Singleton<LoginManager>.Instance.OnFinishCreatePlayerEvent += OnFinishCreatePlayer;

		HttpLogMgr.SendLog (1, "创建角色面板打开完成!");
    }

    private void OnDestroy()
    {
        LoginManager loginMgr = Singleton<LoginManager>.Instance;
        if (loginMgr != null)
        { 
            loginMgr.OnFinishCreatePlayerEvent -= OnFinishCreatePlayer;
        }
    }

    public void ReturnToLoginPanel()
    {
        LoginManager loginMgr = Singleton<LoginManager>.Instance;
        loginMgr.ForceConnect();
        _selfOpenClosePanel.Close(false);
        loginPanelManager.OpenLoginPanel();
    }

    public void CreatePlayer()
    {
        string name = nameInput.value;
        // The length check runs before the empty check. An over-long name shows tip 19, an empty
        // one shows tip 20, and only a name that passes both is sent.
        if (nameInput.IsValueTooLong(nameInput.value))
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(19));
            return;
        }
        if (string.IsNullOrEmpty(name))
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(20));
            return;
        }
        LoginManager loginMgr = Singleton<LoginManager>.Instance;
        loginMgr.CreatePlayer(name);
    }

    void OnFinishCreatePlayer(CreatePlayerResult result)
    {
        if (Global.LOG)
            Debug.Log ("处理创建角色结果");

        // Only these three results show a tip. Any other result, including success, gets no
        // handling in this panel.
        if (result == CreatePlayerResult.ExistName)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(5611));
        }
        else if (result == CreatePlayerResult.IllegalCharacter)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(5624));
        }
        else if (result == CreatePlayerResult.UnknowError)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(5614));
        }
		else
		{
		}
    }

    private void GenerateRandomName()
    {
        RandomNamesConfig randomNamesConfig = Singleton<ConfigManager>.Instance.RandomNames;
        // If the random-name config has not loaded, the button does nothing and the input keeps
        // its current text.
        if (randomNamesConfig == null)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning("RandomNames not loaded!");
            }
            return;
        }
        string name = randomNamesConfig.GetRandomName();
        nameInput.value = name;
    }
}
