/*
 * Shows store-review and social-page prompts when the server asks for them. ResGuideScore opens
 * the prompt immediately in the main level; otherwise it queues the request, and HomeSceneLoaded
 * later pops at most one queued prompt per call. Each prompt's answer is reported back with the
 * guide type and the chosen action, and a positive answer first opens the matching page through
 * PlatformUtil.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 引导分享 只在玩家登录后第一次打开手游，加载完成欢迎弹出窗口以后
/// </summary>
public class AppNoticHelpMgr : GameSystem
{
    enum GuideSorceType
    {
        APP_SOURCE = 1,
        FACE_BOOK_DIG = 2,
    }

    /// <summary>
    /// Holds prompt requests that arrived outside the main level; it is created in Init, so
    /// HomeSceneLoaded needs Init to have run.
    /// </summary>
    Queue<GuideSorceType> gsQueue;

    public override void Init()
    {
        gsQueue = new Queue<GuideSorceType>();
        var unNt = Singleton<UnityNetWork>.Instance;
        Protocol pro = unNt.Protocol;
        pro.OnResGuideScoreMessage += ResGuideScore;
    }


    public override void Destroy()
    {   
        UnityNetWork unityNetWork = Singleton<UnityNetWork>.Instance;
        if( unityNetWork != null )
        {
            unityNetWork.Protocol.OnResGuideScoreMessage -= ResGuideScore;
        }
    }

    public void HomeSceneLoaded()
    {
        // Only one queued prompt is shown per scene load, so several queued requests appear across
        // successive loads.
        if( gsQueue.Count > 0 )
        {
            PopWindow( gsQueue.Dequeue() );
        }
    }

    void PopWindow(GuideSorceType type)
    {
        if( type == GuideSorceType.APP_SOURCE )
        {
            OpenAppSorceWindows();
        }
        else if( type == GuideSorceType.FACE_BOOK_DIG )
        {
            OpenFaceBookDigWindows();
        }
    }



    //===============================================
    // 接受服务器弹不弹应用商店和facebok评论窗口
    //===============================================
    void ResGuideScore(Message arg)
    {
        ResGuideScoreMessage guMs = arg as ResGuideScoreMessage;

        // The server's integer is cast straight to the enum, so values other than 1 and 2 match
        // neither branch in PopWindow and show nothing.
        GuideSorceType gs = (GuideSorceType)guMs.Type;

        Debug.Log(string.Format( "收到 ResGuideScoreMessage  type -> {0} ", gs ));

        if (Singleton<LevelManager>.Instance.IsMainLevel)
        {
            PopWindow( gs );
        }
        else
        {
            gsQueue.Enqueue( gs );
        }
    }

    /// <summary>
    /// 显示应用商店评论窗口
    /// </summary>
    void OpenAppSorceWindows()
    {
        Singleton<AlertMgr>.Instance.OpenYesNoCancelPanel(LanUtil.GetLanStr(100801052), LanUtil.GetLanStr(100801053),LanUtil.GetLanStr(100801054),LanUtil.GetLanStr(100801055),AppSorceBack);
    }

    /// <summary>
    /// 显示faceBook评论窗口
    /// </summary>
    void OpenFaceBookDigWindows()
    {
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(100801056),FaceBookDigBak,LanUtil.GetLanStr(100801057), LanUtil.GetLanStr(100801058),true);
    }

    /// <summary>
    /// A Yes answer both opens the page and reports STORE; any other answer reports WEALONG.
    /// </summary>
    void FaceBookDigBak(bool isYes)
    {
        ReqSaveGuideScoreInfoMessage msg = new ReqSaveGuideScoreInfoMessage();

        if( isYes )
        {
            PlatformUtil.HandleOpenUrl( (int)GuideSorceType.FACE_BOOK_DIG );
            msg.OperationType = (int)AppNoticAction.STORE;
        }
        else
        {
            msg.OperationType = (int)AppNoticAction.WEALONG;
        }
        msg.GuideType = (int)GuideSorceType.FACE_BOOK_DIG;
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }

    /// <summary>
    /// 评论返回
    /// </summary>
    /// <param name="type"></param>
    void AppSorceBack(AlertClickType type)
    {
        // This prompt has three outcomes: Yes reports STORE, No reports WEALONG, and any other
        // click, such as cancel, reports BET_TIME.
        ReqSaveGuideScoreInfoMessage msg = new ReqSaveGuideScoreInfoMessage();
        if (type == AlertClickType.Yes)
        {
            PlatformUtil.HandleOpenUrl( (int)GuideSorceType.APP_SOURCE );
            msg.OperationType = (int)AppNoticAction.STORE;
        }
        else if (type == AlertClickType.No)
        {
            msg.OperationType = (int)AppNoticAction.WEALONG;
        }
        else
        {
            msg.OperationType = (int)AppNoticAction.BET_TIME;
        }
        msg.GuideType = (int)GuideSorceType.APP_SOURCE;
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }

    //==============================================
    // 处理跳转
    //==============================================
    void HandleToOpenUrl(GuideSorceType type)
    {
        PlatformUtil.HandleOpenUrl((int)type);
    }

}
