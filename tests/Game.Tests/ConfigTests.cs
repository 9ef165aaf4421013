/*
 * Checks that the shipped configuration tables load through the ConfigManager singleton, and that
 * ConfigLoader's static helpers split and convert raw cell text.
 */
using Xunit;

namespace Game.Tests
{
    // the configuration tables load from the data files shipped under src/Resources
    public class ConfigTests
    {
        [Fact]
        public void ConfigManagerLoadsShippedTables()
        {
            ConfigManager config = Singleton<ConfigManager>.Instance;
            // Preload and then Load both run before IsLoaded or any table is read.
            config.Preload();
            config.Load();

            Assert.True(config.IsLoaded);
            Assert.NotNull(config.ResourcePath);
            Assert.True(config.GlobalSetting.GetConfigById(1).GameVersion > 0);

            CharacterConfig character = config.Character.GetConfigById(1001);
            Assert.Equal(1001, character.Id);
            // Round trip: the character's PiecesId maps back to its own id, 1001.
            Assert.Equal(1001, config.Character.GetSoulPieceCharacterId(character.PiecesId));
            Assert.Equal(new[] { 101, 102, 103 }, config.Scene.GetConfigById(1).Level);
            Assert.False(string.IsNullOrEmpty(config.RandomNames.GetRandomName()));

            // An id missing from a table gives null rather than an exception.
            Assert.Null(config.Character.GetConfigById(999999));
            Assert.Null(config.Item.GetConfigById(999999));
        }

        [Fact]
        public void ConfigLoaderParsesCells()
        {
            Assert.Equal(new[] { 3, 5, 8 }, ConfigLoader.Split("3;5;8", ';'));
            Assert.Equal(0, ConfigLoader.ParseInt(""));

            // Semicolons separate entries and commas separate fields, so "1001,5;2,100" gives
            // itemId 1001 with count 5, then itemId 2 with count 100.
            RewardItem[] rewards = ConfigLoader.ParseArrayOfStruct<RewardItem>("1001,5;2,100");
            Assert.Equal(2, rewards.Length);
            Assert.Equal(1001, rewards[0].itemId);
            Assert.Equal(100, rewards[1].itemCount);
        }
    }
}
