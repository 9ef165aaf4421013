/*
 * Builds a UIManager and a panel by hand instead of from the game's prefab, then walks the panel
 * through registration, hiding on its first frame, an animated open with a parameter, an immediate
 * close, and removal from the manager on destroy. Events on both the panel and the manager are
 * recorded, so each step checks the panel's own state and the manager's view of it.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // UIManager opens and closes a screen through the OpenClosePanel on it
    public class UIManagerTests
    {
        [Fact]
        public void OpensAndClosesAPanelAndRaisesItsEvents()
        {
            // the UIManager of the first scene, with its inspector values
            GameObject uiObject = new GameObject("UIManager");
            // The object stays inactive while its fields are filled, because Unity delays Awake
            // and OnEnable until activation; activating first would run them before the root and
            // lists are set.
            uiObject.SetActive(false);
            UIManager uiMgr = uiObject.AddComponent<UIManager>();
            GameObject uiRoot = new GameObject("UI Root");
            uiMgr.mainUIRoot = uiRoot.AddComponent<UIRoot>();
            uiMgr.panelPrefabConfigList = new List<UIManager.PanelPrefabConfig>();
            uiMgr.mainPreloadPanelList = new List<PanelType>();
            uiMgr.mainOtherPanelList = new List<PanelType>();
            uiObject.SetActive(true);

            // a screen in the UI group: registers itself with the UIManager on Awake, closes on Start
            GameObject panelObject = new GameObject("AchievementPanel");
            // The panel is parented under the root and given its type before activation, so its
            // Awake sees both.
            panelObject.SetActive(false);
            panelObject.transform.SetParent(uiRoot.transform);
            OpenClosePanel panel = panelObject.AddComponent<OpenClosePanel>();
            panel.panelType = PanelType.AchievementPanel;
            panelObject.SetActive(true);
            Assert.Same(panel, uiMgr.GetPanel(PanelType.AchievementPanel));
            object openParam = null;
            int openFinished = 0, closeStarted = 0, closeFinished = 0;
            panel.OnOpenStartEvent += param => openParam = param;
            panel.OnOpenFinishedEvent += () => openFinished++;
            panel.OnCloseStartEvent += () => closeStarted++;
            panel.OnCloseFinishedEvent += () => closeFinished++;
            List<PanelType> managerEvents = new List<PanelType>();
            uiMgr.OnPanelFinishOpenEvent += type => managerEvents.Add(type);
            uiMgr.OnPanelFinishCloseEvent += type => managerEvents.Add(type);
            // One frame runs Start, which hides the panel; only after that is it ready to open.
            PlayerLoop.Update();
            Assert.False(panelObject.activeSelf);
            Assert.True(panel.IsValidToOpen);

            // It is opened with false and closed below with true. The asserts show the open
            // finishing only after later frames, while the close completes within the call.
            Assert.True(uiMgr.OpenPanel(PanelType.AchievementPanel, false, "param"));
            Assert.True(panelObject.activeSelf);
            Assert.Equal("param", openParam);
            Assert.Equal(0, openFinished); // the open tween runs over the next frames
            // Ten frames are enough here for the open tween to finish.
            for (int i = 0; i < 10; i++) PlayerLoop.Update();
            Assert.Equal(1, openFinished);
            Assert.True(uiMgr.IsPanelOpend(PanelType.AchievementPanel));
            Assert.Contains(panel, uiMgr.CurOpenedPanelList);

            Assert.True(uiMgr.ClosePanel(PanelType.AchievementPanel, true));
            Assert.False(panel.IsOpened);
            Assert.False(panelObject.activeSelf);
            Assert.Equal(1, closeStarted);
            Assert.Equal(1, closeFinished);
            Assert.False(uiMgr.HasPanelOpened());
            // The manager raised one finish-open and then one finish-close, both into the same
            // list.
            Assert.Equal(new[] { PanelType.AchievementPanel, PanelType.AchievementPanel }, managerEvents);

            Object.DestroyImmediate(panelObject);
            // Destroying the panel takes it out of the manager's lookup.
            Assert.Null(uiMgr.GetPanel(PanelType.AchievementPanel));
            Object.DestroyImmediate(uiObject); // the game's own UIManager comes from its prefab in later tests
            Object.DestroyImmediate(uiRoot);
        }
    }
}
