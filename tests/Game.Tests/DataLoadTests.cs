/*
 * These tests check what the start scene loads and the rules its callers depend on: settings, a
 * fallback to bundled copies, version gating, stats, skills, owned-class masks, a word filter and
 * flag sync. Most tests start the engine, load data through DownloadManager or the DB initData
 * calls, and then assert results through the static DB and statHold methods. Loaded texts and
 * settings are static, so each test starts from the reset done in the constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Database;
using StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The start scene's data load (StartSceneManager, DownloadManager, the settings and the Database
    /// classes) and rules of the core classes that the game's callers rely on.
    /// </summary>
    [Collection("engine")]
    public class DataLoadTests
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so this reset runs before each one.
        /// </summary>
        public DataLoadTests()
        {
            Engine.Reset();
            Engine.UseDataFolder(Path.Combine(Path.GetTempPath(), "hexgame-tests-data-" + Guid.NewGuid().ToString("N")));
            // The loaded texts are static and survive between tests (the reset test below shows
            // getTextFromFile returning null afterwards), so they are cleared here.
            DownloadManager.reset();
        }

        [Fact]
        public void StartSceneLoadsTheSettingsAndEveryListedDataFile()
        {
            Engine.AddScene("startScene", "StartSceneManager");
            Assert.True(Engine.LoadScene("startScene"));
            Engine.RunFor(5f);

            // The settings download answers offline; the copy that ships with the game is read instead.
            Assert.Equal("127.0.0.1", HostInfo.getHostData().host);
            Assert.Equal(9933, HostInfo.getHostData().port);
            Assert.Equal("127.0.0.1", GameSettings.sfsHost);

            Dictionary<int, Unit_ExternalData> all = Unit_ExternalDataDB.getAllData();
            // Only entries whose resource type is json are checked, and the count must be above
            // zero so an empty list cannot pass.
            int jsonFiles = 0;
            foreach (Unit_ExternalData e in all.Values)
            {
                if (e.resourceType != "json") continue;
                jsonFiles++;
                Assert.False(string.IsNullOrEmpty(DownloadManager.getTextFromFile(e.resourceName)), e.resourceName + " not loaded");
            }
            Assert.True(jsonFiles > 0);
            Assert.True(DownloadManager.areAllFilesDoneDownloading());

            // The Database classes read what the start scene loaded.
            Assert.Equal("Summer Fields", MapDB.getData(58).name);
            Assert.Equal("Hero", Unit_ClassDB.getData(ClassIds.HERO).name);
            Assert.NotNull(SkillDB.getData(1));
        }

        [Fact]
        public void ClientOlderThanTheSettingsMinimumOpensTheUpdateScene()
        {
            // The settings kept from an earlier download ask for version 9.0.
            File.WriteAllText(Path.Combine(Engine.PersistentDataPath, "settings.json"),
                File.ReadAllText(Path.Combine(Engine.ResourcesPath, "Battle/Files/settings.json.txt")).Replace("\"0.0\"", "\"9.0\""));
            // Here all scenes are installed, unlike the first test, which adds only startScene, so
            // the scene the start scene moves on to can be loaded.
            Scenes.Install();
            Assert.True(Engine.LoadScene("startScene"));
            Engine.RunFor(2f);
            Assert.Equal("RequestUpdateScene", Engine.LoadedScene);
        }

        [Fact]
        public void ClientNewerThanTheSettingsMinimumByItsMinorPartIsNotSentToTheUpdateScene()
        {
            // Client 1.10 is newer than the minimum 1.9 (minor part 10 against 9).
            File.WriteAllText(Path.Combine(Engine.PersistentDataPath, "settings.json"),
                File.ReadAllText(Path.Combine(Engine.ResourcesPath, "Battle/Files/settings.json.txt")).Replace("\"0.0\"", "\"1.9\""));
            // The game version is static and shared with later tests, so it is saved and restored
            // in finally.
            string version = GameSettings.gameVersion;
            // The minor part is compared as a number. Compared as text or as a decimal, 1.10 would
            // rank below 1.9 and the client would be sent to the update scene.
            GameSettings.gameVersion = "1.10";
            try
            {
                Scenes.Install();
                Assert.True(Engine.LoadScene("startScene"));
                Engine.RunFor(2f);
                // It logs in as a new player, who is shown the story intro.
                Assert.Equal("storyIntro", Engine.LoadedScene);
            }
            finally
            {
                GameSettings.gameVersion = version;
            }
        }

        [Fact]
        public void AFailedDownloadWithNoCopyIsDoneButNotDownloaded()
        {
            // The request has no answer and no bundled copy exists.
            DownloadManager.Instance.downloadFile("https://cdn.game-host.example/json/nothing.json", "nothing", 3, "nothing.json");
            // Right after the request, the file counts as pending.
            Assert.False(DownloadManager.areAllFilesDoneDownloading());
            // Three frames give the download time to fail. A failed file is then done but not
            // downloaded, and it has no text.
            Engine.RunFrames(3);

            Assert.True(DownloadManager.isDone("nothing"));
            Assert.False(DownloadManager.isFileDownloaded("nothing"));
            Assert.Null(DownloadManager.getTextFromFile("nothing"));
            Assert.True(DownloadManager.areAllFilesDoneDownloading());
        }

        [Fact]
        public void ALoadedFileIsNotReplacedByTheBundledOneUntilReset()
        {
            DownloadManager.loadResourceFile("Battle/Files/mapData.json", "mapData");
            string first = DownloadManager.getTextFromFile("mapData");
            // A second load under the same key is ignored. The first text stays until reset, even
            // when the source file differs.
            DownloadManager.loadResourceFile("Battle/Files/skillData.json", "mapData");
            Assert.Equal(first, DownloadManager.getTextFromFile("mapData"));

            DownloadManager.reset();
            Assert.Null(DownloadManager.getTextFromFile("mapData"));
        }

        [Fact]
        public void UnitStatsAreTheClassStatsForItsLevelPlusBonusAndItems()
        {
            classDB.initData();
            itemDB.initData();
            fuseBonusDB.initData();
            passiveSkillDB.initData();

            int rank = classDB.GetClassInfoByID(ClassIds.HERO).rank;
            // The exp needed after level 4 for this class's rank is used. The level is then taken
            // from GetCappedLevel rather than assumed, so byLevel matches whatever level that exp
            // maps to.
            int exp = (int)taldavio.Battle.Characters.CharAttributes.GetExpNeededForNext(4, rank);
            // Item 101 here is the one the HasItem check below finds.
            UnitStruct u = new UnitStruct(7, "Aldric", ClassIds.HERO, 5, exp, 101, 201, 0, 0, 1);
            int lvl = statHold.GetCappedLevel(exp, rank);
            StatStruct byLevel = classDB.GetClassInfoByID(ClassIds.HERO).GetUnitStatsByLevel(lvl);

            Assert.Equal(byLevel.att, u.GetStatsForMyLevel().att);
            Assert.Equal(byLevel.att + 5, u.GetStatsWithItems().att);      // Iron Sword: strength 5
            Assert.Equal(byLevel.def + 3, u.GetStatsWithItems().def);      // Leather Armor: defense 3

            // The second value adds 2 attack and the first adds 10 max HP. For example, attack
            // with items becomes byLevel.att + 2 bonus + 5 from the sword.
            u.AddStats(new StatStruct(10, 2, 0, 0, 0, 0, 0, 0f, 0f, 0f, 0f, 0f));
            Assert.Equal(byLevel.att + 2 + 5, u.GetStatsWithItems().att);
            Assert.Equal(byLevel.maxHP + 10, u.GetStatsWithItems().maxHP);

            // HP stays within 0 and the max HP with items.
            u.SetHP(999999);
            Assert.Equal(u.GetStatsWithItems().maxHP, u.GetCurrHP());
            u.SetHP(-5);
            Assert.Equal(0, u.GetCurrHP());

            Assert.True(u.HasItem(101));
            // Id 0, the value the empty slots were given, is not reported as held.
            Assert.False(u.HasItem(0));
        }

        [Fact]
        public void TrainedSkillsGiveTheHighestLevelOfEachGroupByType()
        {
            passiveSkillDB.initData();
            DownloadManager.loadResourceFile("Battle/Files/skillData.json", "skillData");
            DownloadManager.loadResourceFile("Battle/Files/skillActionData.json", "skillActionData");
            UnitStruct u = new UnitStruct(7, "Aldric", ClassIds.HERO, 1, 0, 0, 0, 0, 0, 1);

            u.UnlockPassiveForced(new List<int> { 2, 3, 4 });   // toughness 1 and 2, lion's roar
            // Both ranks of the first group are unlocked, so the group's rank is the higher one,
            // 2. Skill 1 was never unlocked.
            Assert.Equal(2, u.getSkillRank(2));
            Assert.True(u.SkillIsUnlocked(3));
            Assert.False(u.SkillIsUnlocked(1));
            // The two ranks count as one passive for battle, and no active skill is unlocked.
            Assert.Single(u.GetPassivesForBattle());
            Assert.Empty(u.GetSkillsForBattle());
            Assert.Equal(6, u.GetLimitBreakID());

            // A unit of class 81 with nothing unlocked gets -10.
            Assert.Equal(-10, new UnitStruct(8, "Robin", 81, 1, 0, 0, 0, 0, 0, 1).GetLimitBreakID());
        }

        [Fact]
        public void OwnedClassesAreKeptAsABitMaskAndCountForTheirWholeLine()
        {
            DownloadManager.loadResourceFile("Battle/Files/unitClass.json", "unitClass");
            Unit_ClassDB_Ownable.initData();
            Unit_ClassDB_Owned.Setup(null);

            Unit_ClassDB_Owned.SetPlayerOwnedUnit(53, true);
            int[] words = Unit_ClassDB_Owned.GetUnitsPlayerHasOwnedAsIntArray();
            // Each int holds 32 classes. Id 53 falls in word 1 (53 / 32) at bit 21 (53 - 32), so
            // the words are {0, 1 << 21}.
            Assert.Equal(new[] { 0, 1 << (53 - 32) }, words);

            Assert.True(Unit_ClassDB_Owned.HasPlayerOwnedUnit(53));
            Assert.False(Unit_ClassDB_Owned.HasPlayerOwnedUnit(51));
            // Owning 53 counts for class 56 of the same line but not for class 81.
            Assert.True(Unit_ClassDB_Owned.HasPlayerOwnedAnyUnitOfClassWithID(56));   // same hero line
            Assert.False(Unit_ClassDB_Owned.HasPlayerOwnedAnyUnitOfClassWithID(81));

            // The saved words bring the mask back at the next login.
            Unit_ClassDB_Owned.Setup(new List<int>(words));
            Assert.True(Unit_ClassDB_Owned.HasPlayerOwnedUnit(53));
            Unit_ClassDB_Owned.SetPlayerOwnedUnit(53, false);
            Assert.False(Unit_ClassDB_Owned.HasPlayerOwnedUnit(53));
        }

        [Fact]
        public void BadWordsAreMaskedOnlyAsWholeWords()
        {
            // Matching ignores case and replaces a whole word with stars of the same length.
            // "shitake" only contains the word, so it is left as is, and null gives null.
            Assert.Equal("oh **** it", BadwordsFilter.CheckForBadWords("oh SHIT it"));
            Assert.Equal("shitake", BadwordsFilter.CheckForBadWords("shitake"));
            Assert.Null(BadwordsFilter.CheckForBadWords(null));
        }

        [Fact]
        public void AFlagTheServerHoldsIsSetOnThisDeviceAtLogin()
        {
            UserPrefKeys.Setup();
            PlayerData.SetInt("ShopTut", 0);
            // The server's value 1 replaces the local 0 for ShopTut. A key sent with 0 leaves its
            // flag unset.
            UserPrefKeys.LoginKeySync(new[] { new KeyStruct(1050, 1), new KeyStruct(1045, 0) });

            Assert.Equal(1, UserPrefKeys.GetInt("ShopTut", 0));
            Assert.False(UserPrefKeys.HasKey("tutorial_batt_001") && UserPrefKeys.GetInt("tutorial_batt_001", 0) > 0);
        }
    }
}
