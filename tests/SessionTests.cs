// Jobs 2, 3, 4, 17 and 21: continue a saved game, save, console commands, settings and quit, language.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class SessionTests
{
	/// <summary>
	/// Writes a JSON map of the four profile keys to a temp file that Play.Start loads as a saved
	/// game; the bush's timer is passed in so it can be compared after loading.
	/// </summary>
	static string SavedGame(long timer){
		string path = Path.GetTempFileName();
		File.WriteAllText(path, JsonSerializer.Serialize(new Dictionary<string, string> {
			{ "profile_player_profile", "{\"experience\":60,\"level\":3,\"scene\":\"main\",\"payments\":2}" },
			{ "profile_player_entities", "[{\"scene\":\"main\",\"asset\":\"bush\",\"positionX\":3,\"positionY\":0,\"positionZ\":-4,\"rotationId\":1,\"state\":\"regrow\",\"timer\":\"" + timer + "\",\"drops\":0}]" },
			{ "profile_player_items", "[{\"type\":\"wood\",\"count\":7,\"usage\":0},{\"type\":\"pickaxe\",\"count\":1,\"usage\":2}]" },
			{ "profile_player_quests", "[{\"type\":\"ISLAND_1_WOOD\",\"completed\":true,\"new\":false},{\"type\":\"MAIN_1_NEST\",\"completed\":false,\"new\":false}]" },
		}));
		return path;
	}

	[Fact]
	public void ContinueRestoresEntitiesAndQuestsAndAPayerGetsNoAd(){
		// Ticks divided by ten million gives whole seconds, so the timer lies 600 seconds ahead of
		// now.
		long timer = DateTime.Now.Ticks / 10000000 + 600;
		var play = Play.Start(SavedGame(timer));
		Assert.Equal("main", Scenes.loadedScene.name);
		Assert.Equal((60, 3, 2), (Player.instance.experience, Player.instance.level, Player.instance.payments));
		Assert.Equal((7, 2), (Play.Count("wood"), PlayerItems.GetItem("pickaxe").usage));
		var bush = PlayerEntities.GetEntityByName("bush");
		Assert.Equal(new Vector3(3, 0, -4), bush.transform.position);
		// rotationId 1 is restored as a yaw of 90 degrees.
		Assert.Equal(90, bush.transform.eulerAngles.y, 3);
		Assert.Equal(("regrow", timer), (bush.GetComponent<EntityState>().currentState.name, bush.GetComponent<EntityState>().currentTimer));
		// Only entities in the saved list are restored, so the nest of a new game is absent.
		Assert.Null(PlayerEntities.GetEntityByName("dragon_nest"));
		Assert.True(PlayerQuests.IsQuestCompleted("ISLAND_1_WOOD"));
		Assert.False(PlayerQuests.GetPlayerQuest("MAIN_1_NEST").isNew);
		// MAIL_1_WOOD exists after loading although the saved list holds only two quests, while
		// ISLAND_1_BOAT is not added.
		Assert.NotNull(PlayerQuests.GetPlayerQuest("MAIL_1_WOOD"));
		Assert.Null(PlayerQuests.GetPlayerQuest("ISLAND_1_BOAT"));
		// With payments at 2 in the profile, no ad is fetched after six seconds.
		play.Do("wait 6");
		Assert.DoesNotContain("Flurry - fetch ad", play.Log());
	}

	[Fact]
	public void AutosaveAndTheSaveButtonWriteWhatContinueReads(){
		var play = Play.Start();
		play.Do("press OK", "wait 1", "wait 10");
		// Eleven seconds in the start scene write no save.
		Assert.False(File.Exists(play.prefsPath));
		// Three stones, two taps on the nest and six seconds move the nest to its hatch state.
		play.Do("ChangeScene main,SpawnPointStart", "wait 1", "AddItem stone,3", "tap dragon_nest", "tap dragon_nest", "wait 6");
		var nest = PlayerEntities.GetEntityByName("dragon_nest").GetComponent<EntityState>();
		Assert.Equal("hatch", nest.currentState.name);
		play.Do("wait 20");
		Assert.Contains("hatch", File.ReadAllText(play.prefsPath));
		// Each save is logged with its time first; the two autosaves must lie about ten seconds
		// apart.
		var saves = Regex.Matches(play.Log(), @"([\d.]+) Save Profile");
		Assert.Equal(2, saves.Count);
		Assert.InRange(float.Parse(saves[1].Groups[1].Value, CultureInfo.InvariantCulture) - float.Parse(saves[0].Groups[1].Value, CultureInfo.InvariantCulture), 9.9f, 10.1f);
		play.Do("press unfold", "wait 0.1");
		// After the bottom panel unfolds the save button is on; after a press it shows as off.
		Assert.Contains("button [] image=save style=buttonStyle\n", play.Screen());
		play.Do("AddItem wood,2", "press save", "press unfold", "wait 0.1");
		Assert.Equal(3, Regex.Matches(play.Log(), "Save Profile").Count);
		Assert.Contains("image=save style=buttonStyle (off)", play.Screen());
		long timer = nest.currentTimer;
		// Loading the same prefs file again must give back the nest's state, timer and position.
		Play.Start(play.prefsPath);
		nest = PlayerEntities.GetEntityByName("dragon_nest").GetComponent<EntityState>();
		Assert.Equal(("hatch", timer), (nest.currentState.name, nest.currentTimer));
		Assert.Equal(new Vector3(8, 0, 3), nest.transform.position);
		// The three stones added before tapping the nest are gone, and the two wood added before
		// pressing save are kept.
		Assert.Equal((0, 2), (Play.Count("stone"), Play.Count("wood")));
	}

	[Fact]
	public void ConsoleCommandsAddChangeSceneAndReset(){
		var play = Play.Start();
		// Two adds of 5 wood sum to 10, and xp goes to the player's experience.
		play.Do("press OK", "wait 1", "AddItem wood,5", "AddItem wood,5", "AddItem xp,10");
		Assert.Equal(10, Play.Count("wood"));
		Assert.Equal(5, PlayerItems.instance.playerItems.Count);
		Assert.Equal(10, Player.instance.experience);
		int errors = Debug.errorCount;
		// "AddItem wood,many" raises exactly one error and "Give" changes nothing, so wood, item
		// entries and experience stay as they were.
		play.Do("AddItem wood,many", "Give wood,5", "wait 0.1");
		Assert.Equal(errors + 1, Debug.errorCount);
		Assert.Equal((10, 5, 10), (Play.Count("wood"), PlayerItems.instance.playerItems.Count, Player.instance.experience));
		play.Do("ChangeScene main,SpawnPointStart", "wait 1");
		Assert.Equal("main", Scenes.loadedScene.name);
		// The SpawnPointStart argument places the character at (0, 0, 9) in main.
		Assert.Equal(new Vector3(0, 0, 9), Control.character.transform.position);
		// Reset deletes the saved profile and restarts in the start scene with 100 coins and no
		// wood or experience.
		play.Do("Save", "Reset", "wait 2");
		Assert.False(PlayerPrefs.HasKey("profile_player_profile"));
		Assert.Equal("start", Scenes.loadedScene.name);
		Assert.Equal((0, 100, 0), (Play.Count("wood"), Play.Count("coin"), Player.instance.experience));
		Assert.Contains("Chop the trees", play.Screen());
	}

	[Fact]
	public void SoundIsKeptAndQuitAsksThenRatesOnceSavesAndExits(){
		var play = Play.Start();
		// Pressing sound_on turns sound off and sets the listener volume to 0.
		play.Do("press OK", "wait 1", "ChangeScene main", "wait 1", "AddItem stone,3", "press unfold", "wait 0.5", "press sound_on", "press unfold", "wait 0.1");
		Assert.Equal((false, 0f), (Sound.soundEnabled, AudioListener.volume));
		Assert.Contains("image=music_on style=buttonStyle (off)", play.Screen());
		// Escape opens the quit dialog and cancel closes it without quitting.
		play.Do("key Escape", "press cancel", "wait 0.5");
		Assert.False(GuiDialog.instance.display);
		// Console output is captured because the store link is written there; the finally restores
		// it even when an assert fails.
		var stdout = new StringWriter();
		var before = System.Console.Out;
		System.Console.SetOut(stdout);
		try{
			// Agreeing to quit first shows a rating request; agreeing again opens the store page.
			play.Do("press quit", "press agree", "wait 0.1");
			Assert.Contains("It helps us a lot!", play.Screen());
			play.Do("press agree", "wait 1");
		}finally{
			System.Console.SetOut(before);
		}
		Assert.Contains("OpenURL market://details?id=com.example.game", stdout.ToString());
		string log = play.Log();
		// The session end is logged before the last save, so a profile is still written on the way
		// out.
		Assert.True(log.IndexOf("Flurry - end session") < log.LastIndexOf("Save Profile"));
		Assert.True(Engine.quitRequested);
		// On the next start sound stays off and the stones are kept, and Escape then agree quits
		// with no rating request.
		var again = Play.Start(play.prefsPath);
		Assert.Equal((false, 0f, 3), (Sound.soundEnabled, AudioListener.volume, Play.Count("stone")));
		again.Do("key Escape", "press agree", "wait 0.5");
		Assert.True(Engine.quitRequested);
	}

	[Fact]
	public void GuiTextsComeFromTheEnglishColumnWithValuesAndNewLines(){
		var play = Play.Start();
		// The quest text comes from the English column with the quest's count filled in.
		Assert.Contains("label [Chop the trees and gather 3 wood.]", play.Screen());
		play.Do("press OK", "wait 1", "press newQuestIcon", "wait 1");
		// Escaped new lines in a text become real line breaks.
		Assert.Contains("The old boat is broken.\nRepair it", play.Screen());
		play.Do("press OK", "wait 1", "ChangeScene main,SpawnPointStart", "wait 1", "AddEntity tree", "press shop");
		Assert.Contains("label [Required level 2]", play.Screen());
		play.Do("press Buildings");
		Assert.Contains("label [Limit of 1 reached]", play.Screen());
		play.Do("press OK", "wait 1", "AddItem stone,3", "tap dragon_nest", "tap dragon_nest", "wait 6", "press speed_up", "wait 1");
		// A running timer is shown in minutes and seconds.
		Assert.Matches(@"label \[Ready in \d+ min \d+ s\]", play.Screen());
	}

	[Fact]
	public void LanguageFallsBackToEnglishAndMissingTextsShowTheirKey(){
		Play.Start();
		// Rows are tab separated; the German cell of "blank" is only a space and "SHORT" has no
		// German cell at all.
		Tables.GetTable("language").lines = new[] { "key\tEnglish\tGerman", "SHOP\tShop\tLaden", "blank\tBlank\t ", "SHORT\tShort", "TIMER\tReady in %a\tFertig in %a" };
		Language.instance.currentLanguage = "German";
		Language.Load();
		// Keys match in any case; a blank or missing value and an unknown key all give the key in
		// upper case.
		Assert.Equal(("Laden", "BLANK", "SHORT", "NOPE"), (Language.GetValue("shop"), Language.GetValue("blank"), Language.GetValue("SHORT"), Language.GetValue("nope")));
		// %a in a value is replaced by the given argument.
		Assert.Equal(("Fertig in %a", "Fertig in 5 s"), (Language.GetValue("TIMER"), Language.GetValue("TIMER", "5 s")));
		Language.instance.currentLanguage = "Russian";
		Language.Load();
		// An unknown language column falls back to English, where SHORT has a value.
		Assert.Equal(("English", "Shop", "Short"), (Language.instance.currentLanguage, Language.GetValue("SHOP"), Language.GetValue("SHORT")));
	}

	[Fact]
	public void AutosaveWaitsWhileAWindowIsShown(){
		var first = Play.Start();
		first.Do("Save");
		var play = Play.Start(first.prefsPath);
		File.Delete(play.prefsPath);
		// Eleven seconds pass with the quest window shown, and no file is written.
		play.Do("wait 11");
		Assert.True(GuiQuests.instance.display);
		Assert.False(File.Exists(play.prefsPath));
		play.Do("press OK", "wait 1");
		Assert.False(File.Exists(play.prefsPath));
		// The save comes only once ten seconds have passed after the window was closed.
		play.Do("wait 9");
		Assert.True(File.Exists(play.prefsPath));
	}
}
