// Jobs 1 and 2: a new game and a saved game start from the host's scene.
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void NewGameStartsOnTheFirstIsland(){
		var play = Play.Start();
		// A new game opens the start scene with the boat and rock, the character at (0, 0, -2),
		// 100 coins and no logged errors.
		Assert.Equal("start", Scenes.loadedScene.name);
		Assert.NotNull(Play.Find("boat"));
		Assert.NotNull(Play.Find("rock"));
		Assert.Equal(new Vector3(0, 0, -2), Control.character.transform.position);
		Assert.Contains("FIREWOOD", play.Screen());
		Assert.True(Gui.display);
		Assert.True(Control.enableControl);
		Assert.Equal(100, Play.Count("coin"));
		Assert.Equal(0, Debug.errorCount);
	}

	[Fact]
	public void SavedGameContinuesInMain(){
		var first = Play.Start();
		first.Do("AddItem wood,3", "AddItem xp,25", "Save");
		var play = Play.Start(first.prefsPath);
		Assert.Equal("main", Scenes.loadedScene.name);
		Assert.Equal(3, Play.Count("wood"));
		// 25 experience gives level 2 and the game continues in main with its nest; with no
		// payments the ad check runs after six seconds.
		Assert.Equal((25, 2), (Player.instance.experience, Player.instance.level));
		Assert.NotNull(PlayerEntities.GetEntityByName("dragon_nest"));
		Assert.NotNull(PlayerQuests.GetPlayerQuest("ISLAND_1_WOOD"));
		play.Do("wait 6");
		Assert.Contains("Flurry - ad not available", play.Log());
	}
}
