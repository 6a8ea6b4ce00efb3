using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Obnotia.Core;
using Obnotia.Data;
using Obnotia.Modules;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The maker's library (Obnotia.*) as the game's callers use it
    public class LibraryTests
    {
        // Job: the shipped config decodes as GuiManager.OnConfigLoadCompleted reads it: numbers are floats (GameData
        // unboxes them so)
        [Fact]
        public void ShippedConfigDecodesWithFloatNumbers()
        {
            Hashtable manifest = (Hashtable)MiniJSON.JsonDecode(File.ReadAllText(Application.dataPath + "/game_config.json"));
            Game.GameDemo.ReadData(File.ReadAllText(Application.dataPath + "/data/game_data.json"), manifest);
            Assert.Equal(1.8f, Game.GameDemo.settings.playerFrenzySpeedFactor);
            Assert.Equal(160f, Game.GameDemo.settings.endlessZoneWidth);     // 16 * bonusFactorDistance 10
        }

        // Rule: the data's decimal points read the same where the culture writes decimals with a comma
        [Fact]
        public void DataDecimalsReadTheSameInACommaCulture()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // A comma-decimal culture would misread "2.5" if parsing followed the current culture.
            // The finally block restores the culture even when an assert fails, so later tests
            // keep their own.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Hashtable manifest = (Hashtable)MiniJSON.JsonDecode(File.ReadAllText(Application.dataPath + "/game_config.json"));
                ((Hashtable)manifest["settings"])["enemyRelativeTime"] = "2.5;6";
                // The swap gives the first friend a non-zero decimal offset. If the file no longer
                // contains this exact text, Replace does nothing and the offset assert fails.
                string data = File.ReadAllText(Application.dataPath + "/data/game_data.json").Replace("\"op\": \"0;0;3\"", "\"op\": \"0;0.5;3\"");
                Game.GameDemo.ReadData(data, manifest);
                Assert.Equal(2500, Game.GameDemo.settings.enemyRelativeTimeMin);
                Assert.Equal(5f, Game.GameDemo.settings.dataFriends[0].offset.y);                                     // 0.5 * 10
                Assert.Equal(-15f, Game.GameDemo.settings.dataHazards[Game.DataHazard.HAZARD_SHOOTER].weaponOffset.z);   // -1.5 * 10
                Assert.Equal(25f, Game.enemies.BossData.dataList[0].collisionTargetLeft.width);                          // 2.5 * 10
                // ParseStringValues splits on commas, so here the point must be the only decimal
                // sign.
                Assert.Equal(new[] { 0.5, 4.0 }, Obnotia.Utils.SCommon.ParseStringValues("0.5,4"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        // Rule (the decoder the config rests on): every kind of value and escape, negative and exponent numbers
        [Fact]
        public void MiniJsonDecodesEveryValueKind()
        {
            Hashtable table = (Hashtable)MiniJSON.JsonDecode("{ \"n\": -1.5e2, \"s\": \"a\\\"b\\\\\\u00e9\\n\", \"l\": [true, false, null, {}, []] }");
            Assert.Equal(-150f, table["n"]);
            Assert.Equal("a\"b\\\u00e9\n", table["s"]);
            Assert.Equal(new ArrayList { true, false, null, new Hashtable(), new ArrayList() }, (ArrayList)table["l"]);
            // -1 after a successful decode means no error is recorded.
            Assert.Equal(-1, MiniJSON.GetLastErrorIndex());
        }

        // Job: a broken text gives null and the index where it failed, with the text around it
        [Theory]
        [InlineData("{\"a\" 1}", 5)]            // missing colon
        [InlineData("[1,]", 3)]                 // missing value
        [InlineData("{\"a\":1.2.3}", 5)]        // bad number
        [InlineData("{\"a\":\"x", 7)]           // unterminated string
        [InlineData("{} x", 3)]                 // text after the value
        public void MiniJsonReportsWhereABrokenTextFails(string json, int index)
        {
            // The snippet runs from five characters before the failing index to the end of the
            // text. For {"a" 1} the index is 5, so the snippet starts at 0 and is the whole text.
            Assert.Null(MiniJSON.JsonDecode(json));
            Assert.Equal(index, MiniJSON.GetLastErrorIndex());
            Assert.Equal(json.Substring(System.Math.Max(0, index - 5)), MiniJSON.GetLastErrorSnippet());
        }

        /// <summary>
        /// Each dispatch is recorded as the id followed by its arguments joined together, so event
        /// 1 with "a", 2 reads "1a2". onEvent lets a test act while an event is being dispatched.
        /// </summary>
        class Observer : SIEventObserver
        {
            public readonly List<string> fired = new List<string>();
            public System.Action<int> onEvent;
            public void OnEvent(int idEvent, params object[] eventParams)
            {
                fired.Add(idEvent + string.Concat(eventParams));
                onEvent?.Invoke(idEvent);
            }
            public void OnEventProgress(int idEvent, float time, float totalTime) { }
        }

        // Job: events fire in order after their delay, with their arguments, and report their remaining time
        [Fact]
        public void EventsFireInOrderAfterTheirDelay()
        {
            Observer observer = new Observer();
            SEventGenerator events = new SEventGenerator(observer);
            // The events are scheduled out of order. Dispatch follows due time: 2 at 100, then 3
            // at 200, then 1 at 300.
            events.ScheduleEvent(1, 300f, "a", 2);
            events.ScheduleEvent(2, 100f);
            events.ScheduleEvent(3, 200f);
            events.Update(50f);
            Assert.Empty(observer.fired);
            // 300 - 50 = 250.
            Assert.Equal(250f, events.GetRemainingTime(1));
            events.Update(200f);
            Assert.Equal(new[] { "2", "3" }, observer.fired);
            // The total time is now exactly 300, so an event is due at its delay and not only
            // after it.
            events.Update(50f);
            Assert.Equal(new[] { "2", "3", "1a2" }, observer.fired);
            Assert.Equal(0f, events.GetRemainingTime(1));
        }

        // Job (cancel) and its rules: CancelEvent(id) drops one pending event with that id, CancelEvent(id, true) all
        // of them, CancelAllEvents every one; an event cancelled by an earlier one of the same update is not
        // dispatched; one scheduled while dispatching waits
        [Fact]
        public void EventsCancelOneAllOrFromAnotherEvent()
        {
            Observer observer = new Observer();
            SEventGenerator events = new SEventGenerator(observer);
            // Event 6 fires at 100, inside the same 1000 update where 7 would fire at 150. The 8
            // it schedules must not fire in that update, and CancelAllEvents drops it later, so
            // the list stays "6".
            observer.onEvent = id => { if (id == 6) { events.CancelEvent(7); events.ScheduleEvent(8, 0f); } };
            events.ScheduleEvent(5, 100f);
            events.ScheduleEvent(5, 200f);
            events.ScheduleEvent(5, 300f);
            events.ScheduleEvent(6, 100f);
            events.ScheduleEvent(7, 150f);
            events.CancelEvent(5);
            // Of the three 5s, the one due at 100 is gone, and the next pending one reports 200.
            Assert.Equal(200f, events.GetRemainingTime(5));
            events.CancelEvent(5, true);
            events.Update(1000f);
            Assert.Equal(new[] { "6" }, observer.fired);
            events.ScheduleEvent(9, 10f);
            events.CancelAllEvents();
            events.Update(1000f);
            Assert.Equal(new[] { "6" }, observer.fired);
        }

        // Job: Stats keeps its registers and tutorials in PlayerPrefs through SStorage: a new Stats (a new page) reads
        // them back, CleanData clears them
        [Fact]
        public void StatsRegistersSurviveANewStatsAndCleanDataClearsThem()
        {
            string prefs = Path.GetTempFileName();
            // NewStats points PlayerPrefs at this file before each Create. Any values the second
            // Stats shows can then only come from the file.
            Game.Stats stats = NewStats(prefs);
            stats.SetRegister(Game.Stats.REG_UPGRADE_POINTS, 7);
            stats.SaveTutorial(2);
            stats = NewStats(prefs);
            Assert.Equal(7, stats.GetRegister(Game.Stats.REG_UPGRADE_POINTS));
            Assert.True(stats.GetTutorial(2));
            Assert.False(stats.GetTutorial(1));
            stats.CleanData();
            Assert.Equal(0, stats.GetRegister(Game.Stats.REG_UPGRADE_POINTS));
            // A fresh Stats reads 0, so CleanData cleared the file as well as memory.
            Assert.Equal(0, NewStats(prefs).GetRegister(Game.Stats.REG_UPGRADE_POINTS));
            // The singleton, the engine state and the temp file are cleared so the next test
            // starts without them.
            Game.Stats.instance.Free();
            EnginePlumbing.Reset();
            File.Delete(prefs);
        }

        static Game.Stats NewStats(string prefs)
        {
            // The previous instance is freed first so that nothing of it carries over into the new
            // one.
            if (Game.Stats.instance != null)
                Game.Stats.instance.Free();
            EnginePlumbing.Reset();
            PlayerPrefs.filePath = prefs;
            return Game.Stats.Create();
        }

        // Job: GuiManager's load: the manifest, then the text and texture files it lists
        [Fact]
        public void LoaderManagerLoadsTheManifestAndItsFiles()
        {
            // The manifest is named relative to Application.dataPath, without its extension.
            LoaderManager loader = new LoaderManager("game_config", "json");
            int completed = 0;
            loader.callbackComplete = file => completed++;
            loader.callbackError = file => Assert.Fail(file.messageError);
            loader.Load();
            // The load is bounded at ten updates so that a stalled load fails on the assert
            // instead of hanging.
            for (int i = 0; i < 10 && completed == 0; i++)
                loader.Update();
            // One extra update checks that callbackComplete isn't called a second time.
            loader.Update();
            Assert.Equal(1, completed);
            Assert.Equal(File.ReadAllText(Application.dataPath + "/data/strings.json"), loader.GetStringData("strings"));
            Assert.Equal(480, loader.GetTextureData("bighero_title").width);
            Assert.Null(loader.GetTextureData("nothing"));
            Assert.Equal("space", ((Hashtable)loader.settings["controls"])["idKeyAttackBaymax"]);
        }

        // Job: a missing file, a broken manifest or a missing manifest ends in callbackError (once) with a message
        [Theory]
        [InlineData("{\"files\": [{\"id\": \"config\", \"url\": \"data/game_data.json\", \"type\": \"text\"}, {\"id\": \"gone\", \"url\": \"data/missing.json\", \"type\": \"text\"}]}", "data/missing.json")]
        [InlineData("{\"files\": [ }", "MiniJSON error index 12: \": [ }")]
        [InlineData(null, "manifest.json")]
        public void LoaderManagerReportsAFailedLoadThroughCallbackError(string manifest, string message)
        {
            // The cases are a listed file that is missing, a broken manifest, and no manifest at
            // all. For "{"files": [ }" the index is 12, so the snippet starts at 7 and reads ": [
            // }, as in the expected message.
            string folder = Directory.CreateTempSubdirectory().FullName;
            if (manifest != null)
                File.WriteAllText(folder + "/manifest.json", manifest);
            LoaderManager loader = new LoaderManager(Path.GetRelativePath(Application.dataPath, folder) + "/manifest", "json");
            List<string> errors = new List<string>();
            loader.callbackComplete = file => Assert.Fail("completed");
            loader.callbackError = file => errors.Add(file.messageError);
            loader.Load();
            // All ten updates run, so a repeated callbackError would make Assert.Single fail.
            for (int i = 0; i < 10; i++)
                loader.Update();
            // The folder is deleted before the asserts, so a failing assert below doesn't leave it
            // behind.
            Directory.Delete(folder, true);
            Assert.Single(errors);
            Assert.Contains(message, errors[0]);
        }
    }
}
