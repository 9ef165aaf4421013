using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // a story level as the game plays it: started through MissionMgr as a Mission battle, finished by BattleMgr
    public class MissionTests
    {
        [Fact]
        public void OnlyAWonStoryLevelAdvancesTheLevelRecord()
        {
            ConfigManager configMgr = Singleton<ConfigManager>.Instance;
            configMgr.Preload();
            configMgr.Load();
            GameManager gameMgr = Singleton<GameManager>.Instance;
            gameMgr.OnGameLogin(true, false);
            MissionMgr mission = gameMgr.Mission;
            BattleMgr battle = gameMgr.Battle;
            // The first level of the first scene needs no earlier level won, so a fresh login may
            // start it.
            int first = configMgr.Scene.GetFirstScene().GetFirstLevel().Id;
            bool? finished = null;
            Callback<bool> onFinished = isSuccess => finished = isSuccess;
            mission.OnLevelFinishedEvent += onFinished;
            try
            {
                mission.PrepareLevel(first, LevelDifficulty.Normal);
                Assert.Equal(StartLevelResult.Success, mission.StartLevel());
                Assert.Equal(BattleSystemType.Mission, battle.CurBattleSystemType);
                Assert.Equal(StartLevelResult.InMissionIgnored, mission.StartLevel()); // one battle at a time

                // A lost battle reports false to the listener and leaves no clear record for the
                // level.
                battle.FinishBattle(false);
                Assert.False(finished.Value);
                Assert.False(mission.IsCompleteFirstLevel());
                Assert.Null(mission.GetLevelClearInfo(first, LevelDifficulty.Normal));

                // The battle is ended before the next start, which otherwise is refused as
                // InMissionIgnored. The flag is reset so the next event is seen on its own.
                battle.EndBattle(false);
                finished = null;
                Assert.Equal(StartLevelResult.Success, mission.StartLevel());
                battle.FinishBattle(true);
                battle.FinishBattle(false); // a finished battle stays won
                Assert.True(finished.Value);
                Assert.True(mission.IsLevelSuccess);
                Assert.True(mission.IsLastLevelChanged);
                Assert.True(mission.IsCompleteFirstLevel());
                Assert.NotNull(mission.GetLevelClearInfo(first, LevelDifficulty.Normal));
                // The fixed reward's experience is exactly the difficulty's experience.
                Assert.Equal(mission.DifficultyConfig.Exp, mission.LevelPassedReward.FixedRewardInfo.Exp);

                battle.EndBattle(false);
                mission.StartLevel();
                battle.FinishBattle(true);
                Assert.False(mission.IsLastLevelChanged); // a level won again moves the record no further
            }
            finally
            {
                mission.OnLevelFinishedEvent -= onFinished;
                // The battle is also ended here, so a failed assert does not leave a Mission
                // battle running into the next test.
                battle.EndBattle(false);
                gameMgr.OnGameLogout(false);
                for (int i = 0; i < 10; i++) PlayerLoop.Update(); // the levels started here finish loading before the next test
                // the game systems reached for the game's initializer, which the game itself creates first: it goes, so the next boot's is the one
                GameInitializer init = Object.FindObjectOfType<GameInitializer>();
                if (init != null) Object.DestroyImmediate(init.gameObject);
            }
        }
    }
}
