// The three slips of the scripts, each through its job: AddEntity gives a player entity (job 4),
// a tap on the ground walks around blocked cells (job 5), an entity bought in the shop can be confirmed (job 8).
using UnityEngine;
using Xunit;

public class SlipTests
{
	[Fact]
	public void AddedEntityIsThePlayersAndSaved(){
		var play = Play.Start();
		play.Do("AddEntity tree", "Save");
		var tree = PlayerEntities.GetEntityByName("tree");
		Assert.NotNull(tree);
		Assert.Equal(PlayerEntities.instance.transform, tree.transform.parent);
		Assert.Contains("\"asset\":\"tree\"", PlayerPrefs.GetString("profile_player_entities"));
	}

	[Fact]
	public void TapOnTheGroundWalksAroundBlockedCells(){
		var play = Play.Start();
		var character = Control.character.transform;
		play.Do("press OK", "wait 1", "tap -6 4");
		Assert.True(Control.characterManager.pathFinding);
		bool crossedCat = false;
		for (int i = 0; i < 400 && Control.characterManager.move; i++){
			Driver.Frame();
			var p = character.position;
			crossedCat |= Mathf.Abs(p.x + 4) < 0.9f && Mathf.Abs(p.z - 2) < 0.9f;
		}
		Assert.False(crossedCat);
		Assert.True(Vector3.Distance(character.position, new Vector3(-6, 0, 4)) < 1f);
	}

	[Fact]
	public void EntityBoughtInTheShopCanBeConfirmed(){
		var first = Play.Start();
		first.Do("Save");
		var play = Play.Start(first.prefsPath);
		play.Do("press OK", "wait 1", "press shop", "press buyButtonStyle", "wait 0.5", "drag 3 -3");
		Assert.Contains("image=agree", play.Screen());
		play.Do("press agree", "wait 0.1");
		Assert.Equal(90, Play.Count("coin"));
		Assert.False(ControlMoveTarget.enable);
	}
}
