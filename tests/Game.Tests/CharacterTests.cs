using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests
{
    // characters against the stand-in server: the character list (the pick of the fighting character, a character unlocked
    // from its pieces, rank up), the weapon, soul abilities and skill points, the knife, Shuluoling
    public class CharacterTests
    {
        /// <summary>
        /// False when the condition never held. Every caller wraps it in Assert.True, so a wait
        /// that runs out fails the test.
        /// </summary>
        static bool Until(System.Func<bool> condition)
        {
            return TestGame.Until(condition);
        }

        /// <summary>
        /// The property is not cached, so each use reads whatever instance the singleton holds at
        /// that moment.
        /// </summary>
        static GameManager Game { get { return Singleton<GameManager>.Instance; } }

        // the Main scene's character button opens the character list: its heads, the rank-up board and the lock info of the selected one
        static SelectCharacterPanel1 OpenCharacterList()
        {
            // Inactive buttons are searched too. Array.Find gives null if no button of that type
            // exists, and Click then gets null.
            TestGame.Click(System.Array.Find(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true), b => b.systemType == SystemType.Character));
            SelectCharacterPanel1 list = null;
            // FindObjectOfType returns only active objects, so the wait ends once the panel is
            // active. The assignment inside the lambda hands the found panel out.
            Assert.True(Until(() => (list = Object.FindObjectOfType<SelectCharacterPanel1>()) != null));
            // Being present is not the same as being opened, so the panel must also report open
            // before it is returned.
            Assert.True(TestGame.Opened(list));
            return list;
        }

        static SelectHeadInfo1 Head(SelectCharacterPanel1 list, int charId)
        {
            // Inactive heads are included. First throws if no head has that id.
            return list.headGrid.GetComponentsInChildren<SelectHeadInfo1>(true).First(head => head.Info.CharId == charId);
        }

        static AlertMessage OpenedAlert()
        {
            AlertMessage alert = null;
            // An alert object can exist while closed, so presence alone is not enough and the wait
            // also requires IsOpened.
            Assert.True(Until(() => (alert = Object.FindObjectOfType<AlertMessage>()) != null && alert.GetComponent<OpenClosePanel>().IsOpened));
            return alert;
        }

        // in the character list a locked character shows its pieces; with all of them its unlock button takes them and unlocks it
        // (one short of pieces stays locked), and the fight button makes it the fighting character
        [Fact]
        public void PicksASecondCharacterUnlockedFromItsPiecesToFight()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "picker", "Picker");
                // Exactly enough for 1002, whose unlock takes all 30. 1003's 50 pieces are never
                // given.
                server.GiveItems(Singleton<LoginManager>.Instance.CurServer.id, "Picker", 21002, 30); // 1002's pieces, as the lottery draws them
                // The list is opened only once the client sees the pieces, so it shows them from
                // the start.
                Assert.True(Until(() => Game.ItemMgr.GetItemCount(21002) == 30));
                SelectCharacterPanel1 list = OpenCharacterList();
                // The heads appear in this order, inactive ones included.
                Assert.Equal(new[] { 1001, 1002, 1003 }, list.headGrid.GetComponentsInChildren<SelectHeadInfo1>(true).Select(head => head.Info.CharId));
                Assert.True(Head(list, 1001).unlockHead.gameObject.activeSelf);
                LockCharacterInfo locked = list.GetComponentInChildren<LockCharacterInfo>(true);
                TestGame.Click(Head(list, 1003).btnSelect);
                // 1003 has none of its pieces, so neither unlock nor fight is possible.
                Assert.False(locked.unlockBtn.isEnabled); // none of its 50 pieces
                Assert.False(list.selectFightingBtn.isEnabled);

                SelectHeadInfo1 second = Head(list, 1002);
                Assert.True(second.chipHead.gameObject.activeSelf);
                TestGame.Click(second.btnSelect);
                Assert.True(locked.unlockBtn.isEnabled);
                TestGame.Click(locked.unlockBtn);
                // These arrive asynchronously, so the three are awaited together. The unlock takes
                // exactly the 30 pieces given, leaving 0.
                Assert.True(Until(() => Game.MainPlayer.IsCharacterUnlocked(1002) && Game.ItemMgr.GetItemCount(21002) == 0 && second.unlockHead.gameObject.activeSelf));
                // The fight button is checked after 1002 is selected again, after 1001. The
                // assertion therefore does not depend on the unlock itself refreshing the button.
                TestGame.Click(Head(list, 1001).btnSelect);
                TestGame.Click(second.btnSelect);
                Assert.True(list.selectFightingBtn.isEnabled);
                TestGame.Click(list.selectFightingBtn);
                TestGame.Click(OpenedAlert().btnYesChoice);
                Assert.True(Until(() => Game.Mission.FightingCharacter == 1002 && !list.selectFightingBtn.isEnabled && list.labelFightState.text == "Fighting"));
                // The pieces of 1002 unlock only 1002.
                Assert.False(Game.MainPlayer.IsCharacterUnlocked(1003));
            });
        }

        // the list's rank-up board: its button takes the cost of the current stage and raises the attributes; without
        // the gold it is refused (the gold exchange offered), without the soul too
        [Fact]
        public void RanksACharacterUpFromItsBoardForItsCost()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "ranker", "Ranker");
                MainPlayer player = Game.MainPlayer;
                Character character = player.GetCharacterById(1001);
                float atk = character.FinalAttributes.atk;
                int gold = player.PlayerInfo.Gold;
                Assert.True(atk > 0);
                CharacterRankUpPanel rankUp = OpenCharacterList().boardRoot.GetComponent<CharacterRankUpPanel>();
                Assert.True(TestGame.Opened(rankUp)); // the fighting character's

                TestGame.Click(rankUp.btnRankUp);
                // Stage 0 to 1 costs 500. A new player here has 1000 gold, so 500 remain, which is
                // short of the next stage's 1000.
                Assert.True(Until(() => character.Stage == 1 && player.PlayerInfo.Gold == gold - 500));
                Assert.True(character.FinalAttributes.atk > atk);
                // PreStageUpAttributes keeps the attack from before the rank-up, equal to the
                // value read before the click.
                Assert.Equal(atk, player.PreStageUpAttributes.atk);

                TestGame.Click(rankUp.btnRankUp); // 1000 gold, 500 left
                AlertMessage alert = OpenedAlert();
                Assert.Equal(LanUtil.GetLanStr(2101), alert.labChoice.text);
                TestGame.Click(alert.btnNoChoice);
                server.SetPlayerAttribute(1, "Ranker", PlayerAttributeType.Gold, 5000);
                server.SetPlayerAttribute(1, "Ranker", PlayerAttributeType.Soul, 0);
                // The wait also requires the gold-exchange alert to be closed. Otherwise
                // OpenedAlert below could return this same alert instead of the soul refusal.
                Assert.True(Until(() => player.PlayerInfo.Gold == 5000 && player.PlayerInfo.Soul == 0 && !alert.GetComponent<OpenClosePanel>().IsOpened));
                TestGame.Click(rankUp.btnRankUp); // 50 soul
                // Gold is now ample and soul is zero, so the refusal is for the soul alone;
                // neither the stage nor the gold moves.
                Assert.Equal(LanUtil.GetLanStr(2415), OpenedAlert().labMessage.text);
                Assert.Equal(1, character.Stage);
                Assert.Equal(5000, player.PlayerInfo.Gold);
            });
        }
    
        // from the character list the equipment button (from level 10) upgrades the weapon, and the soul ability button (from
        // level 20) opens the fighting character's soul abilities, whose upgrade takes gold and a skill point up to what the
        // weapon's level allows; the second activates at stage 1; spent points recover on the stand-in's clock; points are
        // bought for soul while not full
        [Fact]
        public void UpgradesTheWeaponAndASoulAbilityFromTheCharacterList()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "souler", "Souler");
                SoulAbilityMgr soul = Game.SoulAbilityMgr;
                MainPlayer player = Game.MainPlayer;
                // Points start full at 10, which is why buying is refused before any is spent.
                Assert.True(Until(() => soul.SkillPoint == 10 && soul.FindSoulAbilityInfo(1001, 1) != null));
                Assert.NotNull(soul.FindSoulAbilityInfo(1001, 3)); // its support ability
                Assert.Equal(UpgradeSoulAbilityResult.NotActive, soul.CanUpgradeSoulAbility(1001, 2));
                Assert.Equal(BuySkillPointResult.ExceedMaxSkillPoint, soul.CanBuySkillPoint());
                SelectCharacterPanel1 list = OpenCharacterList();
                SystemButton equipButton = list.GetComponentsInChildren<SystemButton>(true).First(b => b.systemType == SystemType.Equip);
                SystemButton soulButton = list.GetComponentsInChildren<SystemButton>(true).First(b => b.systemType == SystemType.SoulAbility);
                // At a new player's level both buttons are hidden. Raising the level to 20 below
                // shows both.
                Assert.False(equipButton.gameObject.activeSelf || soulButton.gameObject.activeSelf);

                // the weapon to level 10 (its breach at level 3 with the breach item), then 1000 gold left
                int serverId = Singleton<LoginManager>.Instance.CurServer.id;
                server.SetPlayerAttribute(serverId, "Souler", PlayerAttributeType.Level, 20);
                server.SetPlayerAttribute(serverId, "Souler", PlayerAttributeType.Gold, 100000);
                server.GiveItems(serverId, "Souler", 31002, 1);
                Assert.True(Until(() => player.PlayerInfo.PlayerLevel == 20 && player.PlayerInfo.Gold == 100000 && Game.ItemMgr.GetItemCount(31002) == 1));
                Assert.True(equipButton.gameObject.activeSelf && soulButton.gameObject.activeSelf);
                TestGame.Click(equipButton);
                EquipUpgradePanel equip = null;
                Assert.True(Until(() => (equip = Object.FindObjectOfType<EquipUpgradePanel>()) != null));
                Assert.True(TestGame.Opened(equip));
                // The lambda captures the loop's single level variable. That is sound only because
                // each Until finishes within its own iteration. Each click also waits for the next
                // level, so nine clicks take the weapon from 1 to 10 one step at a time.
                for (int level = 1; level < 10; level++)
                {
                    TestGame.Click(equip.btnUpgrade);
                    Assert.True(Until(() => player.GetCharacterById(1001).EquipmentList[0].Level == level + 1));
                }
                server.SetPlayerAttribute(serverId, "Souler", PlayerAttributeType.Gold, 1000);
                Assert.True(Until(() => player.PlayerInfo.Gold == 1000));
                TestGame.Click(equip.transform.Find("backBtn"));
                Assert.True(TestGame.Opened(list));

                TestGame.Click(soulButton);
                SoulAbilityPanel panel = null;
                Assert.True(Until(() => (panel = Object.FindObjectOfType<SoulAbilityPanel>()) != null));
                Assert.True(TestGame.Opened(panel));
                // Only active items are listed, and the first is the first ability.
                SoulAbilityItem first = panel.soulAbilityItemGrid.GetComponentsInChildren<SoulAbilityItem>()[0];
                Assert.Equal("Lv.1", first.levelLabel.text);
                TestGame.Click(first.upgradeBtnBack);
                Assert.True(Until(() => soul.FindSoulAbilityInfo(1001, 1).SoulAbilityLevel == 2 && soul.SkillPoint == 9 && first.levelLabel.text == "Lv.2"));
                // The gold arrives separately from the level and points. One upgrade costs 100 of
                // the 1000.
                Assert.True(Until(() => player.PlayerInfo.Gold == 900));
                // Spending a point starts the recovery count-down.
                Assert.True(soul.RefreshSkillPointCD > 0);
                TestGame.Click(first.upgradeBtnBack);
                Assert.True(Until(() => soul.FindSoulAbilityInfo(1001, 1).SoulAbilityLevel == 3 && soul.SkillPoint == 8));
                TestGame.Click(first.upgradeBtnBack); // level 15 > weapon 10
                AlertMessage alert = OpenedAlert();
                Assert.Equal(LanUtil.GetLanStr(2410), alert.labMessage.text);
                TestGame.Click(alert.btnYesHint);

                TestGame.Click(panel.transform.Find("backBtn")); // the list's rank-up board: stage 1 activates the second
                Assert.True(TestGame.Opened(list));
                TestGame.Click(list.boardRoot.GetComponent<CharacterRankUpPanel>().btnRankUp);
                // The second ability's info exists only once stage 1 is reached.
                Assert.True(Until(() => soul.FindSoulAbilityInfo(1001, 2) != null));
                TestGame.Click(soulButton);
                Assert.True(TestGame.Opened(panel));

                server.NextDay();
                // The clock is moved a day on, and the points must climb back from 8 to the full
                // 10.
                Assert.True(PlayerLoop.RunUntil(() => soul.SkillPoint == 10, 2000)); // asked when the count-down ends

                TestGame.Click(panel.soulAbilityItemGrid.GetComponentsInChildren<SoulAbilityItem>()[1].upgradeBtnBack);
                Assert.True(Until(() => soul.SkillPoint == 9));
                TestGame.Click(panel.skillPoint.AddSkillPointBtn); // bought for soul
                BuySkillPointPanel buy = panel.skillPoint.buySkillPointPanel.GetComponent<BuySkillPointPanel>();
                Assert.True(TestGame.Opened(buy));
                TestGame.Click(buy.okBtn);
                // Buying takes the points from 9 to 19, past the 10 they recover to, and the wait
                // pins soul at 80. It is allowed here only because one point was spent first; at
                // 10 the purchase was refused.
                Assert.True(Until(() => soul.SkillPoint == 19 && player.PlayerInfo.Soul == 80));

                // the panel's upgrade-all takes the free privilege card first; with it, what the weapon allows goes up a level
                Assert.Equal(UpgradeSoulAbilityResult.NoPriviligeCard, soul.UpAllSoulAbility());
                TestGame.Click(panel.allUpArrowBtn); // shows the upgrade-all button
                TestGame.Click(panel.allUpBtn);
                // The first click of the panel's upgrade-all uses the free card and opens
                // upgrade-all.
                Assert.True(Until(() => soul.CanOneKeyUpAll));
                // Gold is reset to a known 1000 so that the cost returned below can be checked
                // exactly after the upgrade.
                server.SetPlayerAttribute(serverId, "Souler", PlayerAttributeType.Gold, 1000);
                Assert.True(Until(() => player.PlayerInfo.Gold == 1000));
                int requireSkillPoint = 0;
                bool isWeaponEnough = true;
                // Both ref arguments must be assigned before the call; their values afterwards are
                // the ones asserted.
                int gold = soul.GetAllSoulAllSoulAbilityUpMoney(ref requireSkillPoint, ref isWeaponEnough);
                Assert.Equal(2, requireSkillPoint); // the second and the support ability; the first waits for the weapon
                Assert.False(isWeaponEnough);
                TestGame.Click(panel.allUpBtn);
                TestGame.Click(OpenedAlert().btnYesChoice);
                // Upgrade-all spends the two points counted above, taking 19 to 17. It takes
                // exactly the gold that was predicted from 1000, and the second ability goes from
                // 2 to 3.
                Assert.True(Until(() => soul.FindSoulAbilityInfo(1001, 2).SoulAbilityLevel == 3 && soul.SkillPoint == 17 && player.PlayerInfo.Gold == 1000 - gold));
            });
        }
    
        // the Main scene's knife button opens the knife panel, whose upgrade button takes the gold of the level;
        // a skin is bought for soul for some days and put in use
        [Fact]
        public void UpgradesTheKnifeFromItsPanelAndChangesItsSkin()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "blade", "Blade");
                KnifeMgr knife = Game.KnifeMgr;
                Assert.True(Until(() => knife.IsSystemUnlock));
                SystemButton button = System.Array.Find(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true), b => b.systemType == SystemType.Knife);
                Assert.True(button.gameObject.activeSelf);
                TestGame.Click(button);
                KnifePanel panel = null;
                Assert.True(Until(() => (panel = Object.FindObjectOfType<KnifePanel>()) != null));
                Assert.True(TestGame.Opened(panel));

                Assert.Equal(100, knife.CurKnifeId);
                TestGame.Click(panel.btnUpgrade);
                // Each knife level costs 300 here: 1000 to 700, then to 400. The third level costs
                // 600 and is refused.
                Assert.True(Until(() => knife.CurKnifeId == 101 && Game.MainPlayer.PlayerInfo.Gold == 700));
                TestGame.Click(panel.btnUpgrade);
                Assert.True(Until(() => knife.CurKnifeId == 102 && Game.MainPlayer.PlayerInfo.Gold == 400));
                Assert.Equal(KnifeUpResult.ItemNotEnough, knife.CanUpgradeKnife()); // 600 gold

                Assert.Equal(1, knife.CurKnifeSkinId);
                // A skin that has not been bought cannot be put in use.
                Assert.Equal(KnifeSkinChangeResult.NotActivated, knife.ChangeKnifeSkin(2));
                TestGame.Click(panel.btnChageSkin); // the skin panel: the second skin's button buys it (its first offer: 7 days, 30 soul)
                KnifeChosePanel skins = panel.chosePanel.GetComponent<KnifeChosePanel>();
                Assert.True(TestGame.Opened(skins));
                KnifeSkinItem second = skins.rankContent.GetComponentsInChildren<KnifeSkinItem>()[1];
                TestGame.Click(second.useStateBtn);
                KnifeControl buy = skins.buyPanel.GetComponent<KnifeControl>();
                Assert.True(TestGame.Opened(buy));
                TestGame.Click(buy.BuyButton);
                // The first offer costs 30 soul, taking 100 to 70.
                Assert.True(Until(() => knife.IsSkinActive(2) && Game.MainPlayer.PlayerInfo.Soul == 70));
                Assert.Equal(KnifeMgr.TimeMode.TimeBond, knife.GetSkin(2).TimeMode);
                // The same button now puts the skin in use instead of buying it again, because the
                // skin is active.
                TestGame.Click(second.useStateBtn); // now put in use
                Assert.True(Until(() => knife.CurKnifeSkinId == 2));
            });
        }
    
        // the knife's screen shows the knife on the Main scene's preview stage with its stars; its skin panel lists the
        // skins; the screen closed with its skin panel open, the next level starts (closing the skin panel as it does)
        [Fact]
        public void TheKnifeScreenClosedWithItsSkinPanelLeavesTheNextLevelStarting()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "blade", "Blade");
                Assert.True(Until(() => Game.KnifeMgr.IsSystemUnlock));
                TestGame.Click(System.Array.Find(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true), b => b.systemType == SystemType.Knife));
                KnifePanel panel = null;
                Assert.True(Until(() => (panel = Object.FindObjectOfType<KnifePanel>()) != null));
                Assert.True(TestGame.Opened(panel));
                // The stars shown match the current stage's maximum.
                Assert.Equal(Game.KnifeMgr.CurStageMaxStar, panel.knifeStar.starList.Count(star => star.gameObject.activeSelf));
                TestGame.Click(panel.btnChageSkin);
                KnifeChosePanel skins = panel.chosePanel.GetComponent<KnifeChosePanel>();
                Assert.True(TestGame.Opened(skins));
                Assert.Equal(3, skins.rankContent.GetComponentsInChildren<KnifeSkinItem>().Length);
                // The screen is closed over its still-open skin panel. The level fight below must
                // still start.
                TestGame.Click(panel.btnClose); // the skin panel still open
                Assert.True(Until(() => !panel.GetComponent<OpenClosePanel>().IsOpened));

                StoryLevelTests.FightFirstLevel(StoryLevelTests.OpenLevel(0));
            });
        }

        // the Main scene's Shuluoling button opens its panel; a search rewards gold and cools down, a level up takes gold
        [Fact]
        public void SearchesAndLevelsUpShuluolingFromItsPanel()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "seeker", "Seeker");
                ShuluolingMgr shuluoling = Game.ShuluolingMgr;
                Assert.True(Until(() => shuluoling.LeftTimes == 5));
                SystemButton button = System.Array.Find(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true), b => b.systemType == SystemType.ShuLuoLing);
                TestGame.Click(button);
                ShuluolingPanel panel = null;
                Assert.True(Until(() => (panel = Object.FindObjectOfType<ShuluolingPanel>()) != null));
                Assert.True(TestGame.Opened(panel));

                int gold = Game.MainPlayer.PlayerInfo.Gold;
                TestGame.Click(panel.serch); // the search panel's search
                ShuluoSerchPanel search = panel.chosePanel.GetComponent<ShuluoSerchPanel>();
                Assert.True(TestGame.Opened(search));
                TestGame.Click(search.SerchBtn);
                Assert.True(Until(() => shuluoling.LeftTimes == 4 && Game.MainPlayer.PlayerInfo.Gold > gold));
                // Right after a search it is refused for time, not for the count of four left.
                Assert.Equal(ShuluoSerchResult.TimeNotEnough, shuluoling.CanSerch()); // cooling down

                TestGame.Click(search.home_btn);
                TestGame.Click(panel.btnUpgrade);
                // One level up takes the press from 100 to 101.
                Assert.True(Until(() => shuluoling.CurSoulPressId == 101));
            });
        }

        // death power climbs a level for the stars won on the story levels; with too few stars the panel points at a
        // level short of three stars; the fast upgrade first takes the free privilege card
        [Fact]
        public void UpgradesDeathPowerWithTheStarsOfTheStoryLevels()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "killer", "Killer");
                DeathPowerMgr death = Game.DeathPowerMgr;
                Assert.False(death.CanUpgradeDeathPower); // no stars yet
                StoryLevelTests.FightFirstLevel(StoryLevelTests.OpenLevel(0));
                TestGame.AutoBattle();
                // The first level is fought by auto battle until its three stars count.
                Assert.True(PlayerLoop.RunUntil(() => death.Star == 3, 1200)); // won with three stars
                // Auto battle is turned off once the win is in, so it does not drive the following
                // steps.
                Singleton<BattleConfigManager>.Instance.IsAutoBattleEnabled = false;
                MissionWinController settlement = Object.FindObjectOfType<MissionWinController>();
                Assert.True(TestGame.Opened(settlement.starsPanel));
                TestGame.Click(settlement.starsPanel.closeTrigger);
                Assert.True(TestGame.Opened(settlement.buttonAreaPanel));
                TestGame.Click(settlement.buttonAreaPanel.homeBtn);
                SystemButton button = null;
                // After returning home the Main scene's buttons appear again, so the wait finds
                // the first one of this type.
                Assert.True(Until(() => (button = Object.FindObjectsOfType<SystemButton>().FirstOrDefault(b => b.systemType == SystemType.DeathPower)) != null));
                TestGame.Click(button);
                DeathPowerPanel panel = null;
                Assert.True(Until(() => (panel = Object.FindObjectOfType<DeathPowerPanel>()) != null));
                Assert.True(TestGame.Opened(panel));

                TestGame.Click(panel.upgradeBtn);
                Assert.True(TestGame.Opened(panel.upgradeCompletePanel)); // after the stars fly
                Assert.Equal(1, death.CurDeathPowerId);
                // The upgrade took two of the three stars won: 3 - 2 = 1. With one star the next
                // level's 3 are out of reach, so the second click is refused.
                Assert.Equal(1, death.Star);
                Assert.Equal(10f, death.TotalAttributes.atk);
                GameObject close = panel.upgradeCompletePanel.GetComponent<DeathPowerUpgradeResultPanel>().closeBtn;
                // The close button is shown only after the result is displayed, so it is awaited
                // before clicking.
                Assert.True(Until(() => close.activeSelf));
                TestGame.Click(close.transform);
                Assert.True(Until(() => !panel.upgradeCompletePanel.IsOpened));

                TestGame.Click(panel.upgradeBtn); // the next level takes 3 stars
                AlertMessage alert = null;
                Assert.True(Until(() => (alert = Object.FindObjectOfType<AlertMessage>()) != null && alert.GetComponent<OpenClosePanel>().IsOpened));
                // 102 is the first story level short of three stars, the one the refusal points
                // at.
                Assert.Equal(102, Game.Mission.GetFirstNotReachThreeStarLevel());
                TestGame.Click(alert.btnNoChoice);
                Assert.Equal(1, death.CurDeathPowerId);

                TestGame.Click(panel.btnFastUpgrade);
                // The fast upgrade uses the free privilege card first.
                Assert.True(Until(() => Game.MonthCardMgr.IsUsedFreePrivilegeCard && death.CanFastUpgrade));
            });
        }

        // a head on the character list's rank-up board opens the character's details (name, stage, attributes), closed by its button
        [Fact]
        public void AHeadOnTheBoardShowsTheCharactersDetails()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "viewer", "Viewer");
                SelectCharacterPanel1 list = OpenCharacterList();
                CharacterRankUpPanel rankUp = list.boardRoot.GetComponent<CharacterRankUpPanel>();
                Assert.True(TestGame.Opened(rankUp));
                TestGame.Click(rankUp.GetComponentsInChildren<StageItemInfo>().First().characterHead.headIcon);
                CharacterDetailPanel detail = null;
                Assert.True(Until(() => (detail = Object.FindObjectOfType<CharacterDetailPanel>()) != null));
                Assert.True(TestGame.Opened(detail));
                Character character = Game.MainPlayer.GetCharacterById(1001);
                Assert.Equal(LanUtil.GetLanStr(Singleton<ConfigManager>.Instance.Character.GetConfigById(1001).Name), detail.labName.text);
                // The attack is shown rounded up to a whole number.
                Assert.Equal(string.Format(LanUtil.GetLanStr(250), Mathf.CeilToInt(character.FinalAttributes.atk)), detail.labAttack.text);
                TestGame.Click(detail.transform.Find("closeBtn"));
                Assert.True(Until(() => !detail.GetComponent<OpenClosePanel>().IsOpened));
                // Closing the details leaves the character list open.
                Assert.True(list.GetComponent<OpenClosePanel>().IsOpened);
            });
        }
    }
}
