// Jobs 13 to 16: quests, the mailbox, experience and level up, travel by teleport, dragon and boat.
using UnityEngine;
using Xunit;

public class QuestTravelTests
{
	/// <summary>
	/// Current state name of the named entity, or null when no object of that name is in the scene.
	/// </summary>
	static string State(string name){
		var go = Play.Find(name);
		return go == null ? null : go.GetComponent<EntityState>().currentState.name;
	}

	static PlayerQuest Quest(string name){
		return PlayerQuests.GetPlayerQuest(name);
	}

	/// <summary>Timers count on the wall clock, so this wait runs in real time.</summary>
	static void RealWait(Play play, float seconds){
		Driver.realTime = true;
		play.Do("wait " + seconds);
		Driver.realTime = false;
	}

	/// <summary>A game saved after the first quest, continued in main.</summary>
	static Play InMain(){
		var first = Play.Start();
		// The first game completes ISLAND_1_WOOD with 3 wood before saving, so the second starts
		// with the main quests open.
		first.Do("press OK", "wait 1", "AddItem wood,3", "wait 2", "press Complete", "wait 2", "Save");
		return Play.Start(first.prefsPath).Do("press OK", "wait 1");
	}

	/// <summary>Builds the nest and speeds up its hatching, so the dragon comes.</summary>
	static void BuildNest(Play play){
		// Stone first, then two taps and 8 seconds to start hatching; speed_up and agree pay
		// crystals so the timer ends at once.
		play.Do("AddItem stone,3", "tap dragon_nest", "wait 0.5", "tap dragon_nest", "wait 8", "press speed_up", "press agree", "wait 2");
	}

	[Fact]
	public void QuestsAreOfferedCompletedAndSaved(){
		var play = Play.Start();
		// A fresh profile offers only the first island quest.
		Assert.NotNull(Quest("ISLAND_1_WOOD"));
		Assert.Null(Quest("MAIN_1_NEST"));
		Assert.Null(Quest("MAIL_1_WOOD"));
		Assert.Contains("label [FIREWOOD]", play.Screen());
		play.Do("press OK", "wait 1");
		Assert.DoesNotContain("window", play.Screen());
		Assert.Contains("image=questIcon style=buttonStyle", play.Screen());
		// Three wood make the quest completable; completing gives 110 coins and 5 experience, and
		// the save marks it completed.
		play.Do("AddItem wood,3", "wait 2");
		Assert.Contains("button [Complete]", play.Screen());
		play.Do("press Complete", "wait 2", "press OK", "wait 1", "Save");
		Assert.Equal((110, 5), (Play.Count("coin"), Player.instance.experience));
		Assert.Contains("{\"type\":\"ISLAND_1_WOOD\",\"completed\":true", PlayerPrefs.GetString("profile_player_quests"));

		// Reloading keeps it completed and opens the next quests, while MAIN_2_PLANK waits for the
		// nest quest.
		play = Play.Start(play.prefsPath).Do("press OK", "wait 1");
		Assert.True(PlayerQuests.IsQuestCompleted("ISLAND_1_WOOD"));
		Assert.NotNull(Quest("MAIN_1_NEST"));
		Assert.NotNull(Quest("MAIL_1_WOOD"));
		Assert.Null(Quest("MAIN_2_PLANK"));
		Assert.Equal("wreckage", State("wreck"));
		BuildNest(play);
		Assert.Contains("label [DRAGON NEST]", play.Screen());
		play.Do("press Complete", "wait 1", "Save");
		// 7 crystals is 10 at start less 6 for the speed-up, so the quest adds 3; experience 5 +
		// 20 = 25 reaches level 2.
		Assert.Equal((7, 25, 2), (Play.Count("crystal"), Player.instance.experience, Player.instance.level));
		Assert.NotNull(Quest("MAIN_2_PLANK"));
		Assert.Contains("\"entity\":\"dragon_nest\",\"progress\":1,\"completed\":true", PlayerPrefs.GetString("profile_player_quests"));
		// The wreck reaches state disable only once the profile is loaded again.
		Play.Start(play.prefsPath).Do("press OK", "wait 1");
		Assert.Equal("disable", State("wreck"));
	}

	[Fact]
	public void MailIsSentFromTheMailbox(){
		var play = InMain();
		Assert.Equal("new", State("mailbox"));
		Assert.Contains("button [You have new mail!]", play.Screen());
		// The new-mail button shows only in the main scene; pressing it opens the mailbox.
		play.Do("ChangeScene island", "wait 2");
		Assert.DoesNotContain("new mail", play.Screen());
		play.Do("ChangeScene main", "wait 2", "press You have new mail!", "wait 0.5");
		Assert.Equal("open", State("mailbox"));
		// 3 of the 5 wood asked for are held, so the count is red and Send is off; 2 more make 5,
		// and sending takes all of them.
		Assert.Contains("label [<color=#B00000>3</color> / 5]", play.Screen());
		Assert.Contains("button [Send] image=agree style=button (off)", play.Screen());
		play.Do("AddItem wood,2", "press Send", "wait 0.1");
		Assert.Equal(0, Play.Count("wood"));
		// A bubble carrying a wood child shows the delivery; 3 seconds later the quest is done,
		// coins go 110 to 140, experience 5 to 15, and the mailbox empties and loses its label.
		Assert.Equal("wood", Play.Find("bubble(Clone)").transform.GetChild(0).name);
		play.Do("wait 3");
		Assert.True(Quest("MAIL_1_WOOD").completed);
		Assert.Equal((140, 15), (Play.Count("coin"), Player.instance.experience));
		Assert.Equal("empty", State("mailbox"));
		Assert.DoesNotContain("Mailbox", play.Screen());
	}

	[Fact]
	public void ExperienceRaisesTheLevel(){
		var play = Play.Start().Do("press OK", "wait 1", "tap tree", "wait 0.5", "tap tree", "wait 8");
		// Two chops give 2 wood and 1 experience at level 1, drawn as a 10-wide bar.
		Assert.Equal((2, 1, 1), (Play.Count("wood"), Player.instance.experience, Player.instance.level));
		Assert.Equal(10f, GuiExperience.instance.playerExperienceRect.width);
		play.Do("AddItem xp,60");
		Assert.Equal((61, 3), (Player.instance.experience, Player.instance.level));
		// 60 more make 61 and level 3; the bar becomes 190 * 11 / 50 = 41.8 wide, compared to 3
		// decimals.
		Assert.Equal(190f * 11 / 50, GuiExperience.instance.playerExperienceRect.width, 3);
		// The character plays level_up; 2.5 seconds later a window shows level 3 and a 500-coin
		// reward.
		Assert.Equal("level_up", PlayerCharacterControl.instance.currentAction);
		Assert.True(Control.character.GetComponentInChildren<Animation>().IsPlaying("level_up"));
		play.Do("wait 2.5");
		Assert.Contains("label [Level up!]", play.Screen());
		Assert.Contains("label [3] style=levelStyle", play.Screen());
		Assert.Contains("label [500 coins]", play.Screen());
		play.Do("press OK", "wait 1", "AddItem xp,5000");
		Assert.Equal(6, Player.instance.level);
	}

	[Fact]
	public void DragonFliesToTheIslandAndTheTeleportLeadsHome(){
		var play = InMain();
		BuildNest(play);
		var dragon = PlayerEntities.GetEntityByName("dragon");
		// The dragon from the sped-up nest starts asleep and is saved by asset name.
		Assert.Equal("sleep", dragon.state.currentState.name);
		play.Do("press Complete", "wait 3", "press OK", "wait 3", "press OK", "wait 1", "Save");
		Assert.Contains("\"asset\":\"dragon\"", PlayerPrefs.GetString("profile_player_entities"));
		// Its timer runs on the wall clock, so the 6.2-second wait is real; afterwards it flies
		// and offers the island.
		RealWait(play, 6.2f);
		Assert.Equal("fly", dragon.state.currentState.name);
		play.Do("tap dragon", "wait 0.5", "tap dragon", "wait 8");
		Assert.Contains("button [<size=18>Dragon island</size>] image=island style=buttonStyle\n", play.Screen());
		// 2.7 seconds after choosing the island the scene is still main behind the change-screen
		// texture; 4 seconds later island is loaded, the texture hidden and the character at the
		// origin.
		play.Do("press island", "wait 2.7");
		Assert.Equal("main", Scenes.loadedScene.name);
		Assert.True(GuiChangeScreen.instance.guiTexture.enabled);
		play.Do("wait 4");
		Assert.Equal("island", Scenes.loadedScene.name);
		Assert.False(GuiChangeScreen.instance.guiTexture.enabled);
		Assert.Equal(Vector3.zero, Control.character.transform.position);
		Assert.Equal("fly", State("dragon"));
		Assert.NotNull(Quest("ISLAND_2_COCONUT"));
		// The dragon flies in island too, while its saved entry stays under scene main.
		Assert.Contains("{\"scene\":\"main\",\"asset\":\"dragon\"", PlayerEntities.instance.serializedEntities);
		// Returning by teleport leaves exactly one dragon in main, at (11, 0, 6), and no teleport
		// there.
		play.Do("press OK", "wait 1", "tap teleport", "wait 0.5", "tap teleport", "wait 8");
		Assert.Equal("main", Scenes.loadedScene.name);
		Assert.Single(Object.FindObjectsOfType(typeof(DragonState)));
		Assert.Equal(new Vector3(11, 0, 6), Play.Find("dragon").transform.position);
		Assert.Null(Play.Find("teleport"));
	}

	[Fact]
	public void RepairedBoatSailsThroughTheStormAndTheCatStaysBehind(){
		var play = Play.Start().Do("press OK", "wait 1", "AddItem wood,3", "wait 2", "press Complete", "wait 2", "press OK", "wait 1");
		// After the repair starts, 6.2 real seconds make the boat ready; the cat is there
		// throughout.
		play.Do("tap boat", "wait 0.5", "tap boat", "wait 6");
		Assert.Equal("repair", State("boat"));
		Assert.NotNull(Play.Find("cat"));
		RealWait(play, 6.2f);
		Assert.Equal("ready", State("boat"));
		play.Do("wait 2", "press Complete", "wait 3");
		Assert.True(Quest("ISLAND_1_BOAT").completed);
		// Sailing leaves no main camera and shows a storm; 8 seconds later main is loaded with the
		// character at (0, 0, 9), its camera back, no storm and control restored.
		play.Do("press OK", "wait 1", "tap boat", "wait 0.5", "tap boat", "wait 8");
		Assert.Null(Camera.main);
		Assert.NotNull(Play.Find("storm(Clone)"));
		play.Do("wait 8");
		Assert.Equal("main", Scenes.loadedScene.name);
		Assert.Equal(new Vector3(0, 0, 9), Control.character.transform.position);
		Assert.Equal("Main Camera", Camera.main.name);
		Assert.Null(Play.Find("storm(Clone)"));
		Assert.True(Control.enableControl);
		// Back in start the boat remains but the cat is gone.
		play.Do("ChangeScene start", "wait 2");
		Assert.NotNull(Play.Find("boat"));
		Assert.Null(Play.Find("cat"));
	}

	[Fact]
	public void MapButtonsAreGatedByLevelQuestAndVisit(){
		var play = Play.Start().Do("press OK", "wait 1", "AddEntity dragon", "wait 0.5");
		Assert.Equal("fly", State("dragon"));
		play.Do("tap dragon", "wait 0.5", "tap dragon", "wait 5");
		// At level 1 the island button is off for its level requirement, and the volcano button is
		// off as not yet open.
		Assert.Contains("Dragon island</size>\n Required level 2] image=island style=buttonStyle (off)", play.Screen());
		Assert.Contains("Coming soon] image=volcano style=buttonStyle (off)", play.Screen());
		// 20 experience lifts the level, after which the island button asks for a finished quest
		// instead.
		play.Do("AddItem xp,20", "wait 3", "press OK", "wait 1", "tap dragon", "wait 0.5", "tap dragon", "wait 1");
		Assert.Contains("Dragon island</size>\n Finish a quest first] image=island style=buttonStyle (off)", play.Screen());
		play.Do("press main", "wait 5");
		Assert.Equal("main", Scenes.loadedScene.name);
		// After visiting main, the home button seen from island reads Visited and is off.
		play.Do("press OK", "wait 1", "ChangeScene island", "wait 2", "tap dragon", "wait 0.5", "tap dragon", "wait 3");
		Assert.Contains("Home island</size>\n Visited] image=main style=buttonStyle (off)", play.Screen());
	}
}
