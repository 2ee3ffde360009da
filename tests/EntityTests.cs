// Jobs 5, 6, 7, 11 and 22: select and walk, use an entity, speed up, move/rotate/pack, entity looks;
// then the rules they rest on: what counts as a click and a walk, the state machine, the speed-up price.
using System.Linq;
using UnityEngine;
using Xunit;

public class EntityTests
{
	/// <summary>
	/// Starts a game, saves it, then starts a second game from the first one's prefs path, closes
	/// the opening window with OK and waits a second, so each test using it begins from a saved and
	/// reloaded profile.
	/// </summary>
	static Play Main(){
		var first = Play.Start();
		first.Do("Save");
		return Play.Start(first.prefsPath).Do("press OK", "wait 1");
	}

	/// <summary>
	/// Sets Driver to real time for at most seconds * 50 frames, checking until before each frame
	/// and stopping as soon as it holds; RealWait(8, ...) allows up to 400 frames, and the flag is
	/// set back to false afterwards.
	/// </summary>
	static void RealWait(float seconds, System.Func<bool> until){
		Driver.realTime = true;
		for (int i = 0; i < seconds * 50 && !until(); i++){
			Driver.Frame();
		}
		Driver.realTime = false;
	}

	[Fact]
	public void TapSelectsWalksAndDragPans(){
		var play = Play.Start().Do("press OK", "wait 1", "tap tree");
		var selector = ControlSelector.instance;
		// One tap selects: the selector sits exactly on the tree, its mark shows, and its labels
		// give the entity's name and hint.
		Assert.Equal(Play.Find("tree").transform.position, selector.transform.position);
		Assert.True(selector.mark.renderer.enabled);
		Assert.Equal(("Tree", "Tap to chop wood"), (selector.labelName.text, selector.labelHint.text));
		Assert.Contains("image=wood style=buttonStyle", play.Screen());
		Assert.DoesNotContain("image=move", play.Screen());

		var camera = Camera.main.transform;
		var character = Control.character.transform;
		// The camera-to-character offset is taken before walking, so the follow checks below can
		// compare against it.
		var offset = camera.position - character.position;
		// Tapping the ground point (3, -5) walks there: after 5 seconds the character must be
		// within 0.2 of (3, 0, -5), with the camera still holding its offset.
		play.Do("tap 3 -5", "wait 5");
		Assert.True(Vector3.Distance(character.position, new Vector3(3, 0, -5)) < 0.2f);
		Assert.True(Vector3.Distance(camera.position - character.position, offset) < 0.5f);
		// Raising the character one unit checks that the camera follows height too; the lift is
		// undone before the drag, so later distances are measured on the ground.
		character.position += Vector3.up;
		play.Do("wait 2");
		Assert.True(Vector3.Distance(camera.position - character.position, offset) < 0.5f);
		character.position -= Vector3.up;
		var before = camera.position;
		// A drag pans instead of walking: the camera must move more than 0.5 along (1, 0, -1),
		// while the character stays within 1 of where it stopped.
		play.Do("drag 0 -2", "wait 1");
		Assert.True(Vector3.Dot(camera.position - before, new Vector3(1, 0, -1)) > 0.5f);
		Assert.True(Vector3.Distance(character.position, new Vector3(3, 0, -5)) < 1f);

		// The added wreck ends in state disable with its renderer off.
		play.Do("AddEntity wreck", "tap wreck", "tap wreck", "wait 6", "tap wreck", "wait 3");
		var wreck = Play.Find("wreck");
		Assert.Equal("disable", wreck.GetComponent<EntityState>().currentState.name);
		Assert.False(wreck.renderer.enabled);
		// Once the quest is completed, tapping the disabled wreck leaves both the control target
		// and the selected entity null.
		play.Do("press Complete", "wait 1", "press OK", "wait 1", "tap wreck");
		Assert.Null(Control.currentTarget);
		Assert.Null(ControlSelector.currentEntity);
	}

	[Fact]
	public void UsingEntitiesDropsPaysWaitsAndDestroys(){
		var play = Play.Start().Do("press OK", "wait 1", "tap tree", "tap tree", "wait 6");
		Assert.Equal(2, Play.Count("wood"));

		var rock = Play.Find("rock");
		var rockPosition = rock.transform.position;
		// Using the rock leaves one pickaxe with 3 uses left.
		play.Do("tap rock", "tap rock", "wait 10", "tap rock", "wait 3", "tap rock");
		Assert.Equal((1, 3), (Play.Count("pickaxe"), PlayerItems.GetItem("pickaxe").usage));
		// The kept GameObject tests false once destroyed; frames run until then, at most 200.
		for (int i = 0; i < 200 && rock; i++){
			Driver.Frame();
		}
		Assert.False(rock);
		// The destroy effect appears where the rock stood, and 2 seconds later the player holds 6
		// stones.
		Assert.Equal(rockPosition, Play.Find("destroy(Clone)").transform.position);
		play.Do("wait 2");
		Assert.Equal(6, Play.Count("stone"));

		var boat = Play.Find("boat").GetComponent<EntityState>();
		play.Do("tap boat", "tap boat", "wait 6");
		// With 2 of the 3 wood the repair needs, the count is red and agree is off; one more wood
		// enables it, and agreeing spends all 3.
		Assert.Contains("<color=#B00000>2</color> / 3", play.Screen());
		Assert.Contains("image=agree style=button (off)", play.Screen());
		play.Do("AddItem wood,1", "press agree", "wait 2");
		Assert.Equal(("repair", true, 0), (boat.currentState.name, boat.timerOn, Play.Count("wood")));
		// The time left is shown in seconds; within 8 real seconds the boat turns ready and the
		// boat quest becomes completable.
		Assert.EndsWith(" s", ControlSelector.instance.labelTime.text);
		RealWait(8, () => boat.currentState.name == "ready");
		Assert.Equal("ready", boat.currentState.name);
		Assert.True(PlayerQuests.GetPlayerQuest("ISLAND_1_BOAT").CanBeCompleted());
	}

	[Fact]
	public void SpeedUpPaysCrystalsOrIsRefused(){
		var play = Main().Do("AddItem stone,3", "tap dragon_nest", "tap dragon_nest", "wait 6");
		var nest = PlayerEntities.GetEntityByName("dragon_nest").state;
		Assert.Equal("hatch", nest.currentState.name);
		// The nest hatches on a timer of about half an hour; the pattern accepts 29 or 30 min, and
		// the speed-up button shows a price of 6.
		Assert.Matches("^(29|30) min", ControlSelector.instance.labelTime.text);
		Assert.Contains("button [6] image=speed_up", play.Screen());
		play.Do("press speed_up", "wait 0.5");
		// 10 / 6 is crystals held against the price; agreeing stops the timer, moves the nest to
		// upgrade and leaves 10 - 6 = 4 crystals.
		Assert.Contains("10 / 6", play.Screen());
		play.Do("press agree", "wait 1");
		Assert.Equal(("upgrade", false, 4), (nest.currentState.name, nest.timerOn, Play.Count("crystal")));

		// A second nest, found as Play.Find("dragon_nest", 2), is sped up with only 4 crystals: 4
		// shows red against 6, agree is off, crystals stay 4, and that nest keeps hatching.
		play.Do("AddEntity dragon_nest", "AddItem stone,3", "tap dragon_nest 2", "tap dragon_nest 2", "wait 8", "press speed_up", "wait 0.5");
		Assert.Contains("<color=#B00000>4</color> / 6", play.Screen());
		Assert.Contains("image=agree style=button (off)", play.Screen());
		play.Do("press agree", "wait 1");
		Assert.Equal(4, Play.Count("crystal"));
		Assert.Equal("hatch", Play.Find("dragon_nest", 2).GetComponent<EntityState>().currentState.name);
	}

	[Fact]
	public void MoveRotateAndPackInThePlayerLocation(){
		var play = Main().Do("tap dragon_nest");
		Assert.DoesNotContain("image=pack", play.Screen());
		play.Do("tap workshop");
		Assert.Contains("image=pack", play.Screen());
		// Dragging in move mode puts the workshop exactly at (-6, 0, 3); agree and Save write
		// those coordinates into the saved entity list.
		play.Do("press move", "drag -6 3");
		var workshop = PlayerEntities.GetEntityByName("workshop");
		Assert.Equal(new Vector3(-6, 0, 3), workshop.transform.position);
		play.Do("press agree", "Save");
		Assert.Contains("\"positionX\":-6,\"positionY\":0,\"positionZ\":3", PlayerPrefs.GetString("profile_player_entities"));

		// A move to (8, 3) offers no agree button; cancel puts the workshop back at (-6, 0, 3) and
		// leaves move mode.
		play.Do("tap workshop", "press move", "drag 8 3");
		Assert.DoesNotContain("image=agree", play.Screen());
		play.Do("press cancel");
		Assert.Equal(new Vector3(-6, 0, 3), workshop.transform.position);
		Assert.False(ControlMoveTarget.enable);

		play.Do("tap workshop", "press rotate");
		// Each rotate press turns the workshop 90 degrees about y (compared to one decimal place);
		// four presses, 4 × 90 = 360, bring rotationId and the angle back to 0.
		Assert.Equal(90, workshop.transform.eulerAngles.y, 1);
		play.Do("press rotate", "press rotate", "press rotate");
		Assert.Equal((0, 0f), (workshop.control.rotationId, workshop.transform.eulerAngles.y));
		// Packing removes the workshop from the scene and adds one workshop item.
		play.Do("press pack", "wait 0.1");
		Assert.False(workshop);
		Assert.Equal(1, Play.Count("workshop"));
	}

	[Fact]
	public void LooksFollowStatesTimersAndAnimations(){
		var play = Play.Start().Do("press OK", "wait 1", "AddEntity teleport");
		var tree = Play.Find("tree");
		Assert.Contains(tree.renderer.sharedMaterial.color, tree.GetComponent<RandomDiffuse>().colors);
		var cat = Play.Find("cat").animation;
		Assert.True(cat.IsPlaying("idle"));
		Assert.Equal(WrapMode.Loop, cat.wrapMode);
		var sprite = Play.Find("teleport").renderer.sharedMaterial;
		// The teleport shows a quarter of the texture's width and half its height; its offset
		// changes within 0.2 seconds, so the sprite advances.
		Assert.Equal(new Vector2(0.25f, 0.5f), sprite.GetTextureScale("_MainTex"));
		var offset = sprite.GetTextureOffset("_MainTex");
		play.Do("wait 0.2");
		Assert.NotEqual(offset, sprite.GetTextureOffset("_MainTex"));
		// Among 20 added palms, at least one shows its coconuts and at least one does not.
		for (int i = 0; i < 20; i++){
			play.Do("AddEntity palm");
		}
		play.Do("wait 0.1");
		var coconuts = Enumerable.Range(1, 20).Select(n => Play.Find("coconuts", n).renderer.enabled).ToList();
		Assert.Contains(true, coconuts);
		Assert.Contains(false, coconuts);

		var tool = Play.Find("tool").renderer;
		play.Do("tap tree", "tap tree");
		bool toolShown = false;
		// Runs up to 400 frames until wood arrives, recording whether the tool was ever visible:
		// it must show during the chop and be hidden once wood drops.
		for (int i = 0; i < 400 && Play.Count("wood") == 0; i++){
			Driver.Frame();
			toolShown |= tool.enabled;
		}
		Assert.True(toolShown);
		Assert.False(tool.enabled);
		play.Do("tap tree", "wait 2", "tap tree", "wait 2");
		Assert.Equal("growing", tree.GetComponent<EntityState>().currentState.name);
		Assert.Equal(("tree_start (Instance)", true), (tree.renderer.sharedMaterial.name, tree.animation.IsPlaying("tree_start")));
		var state = tree.GetComponent<EntityState>();
		// Waits in real time for the timer's start phase to end, then tree_wait plays; after the
		// timer stops and one more short wait, tree_end plays.
		RealWait(5, () => !state.timerStarted);
		Assert.Equal(("tree_wait (Instance)", true), (tree.renderer.sharedMaterial.name, tree.animation.IsPlaying("tree_wait")));
		RealWait(5, () => !state.timerOn);
		play.Do("wait 0.1");
		Assert.Equal(("tree_end (Instance)", true), (tree.renderer.sharedMaterial.name, tree.animation.IsPlaying("tree_end")));
	}

	[Fact]
	public void HeldPressesAndTooNearOrFarPointsDoNothing(){
		var play = Play.Start().Do("press OK", "wait 1");
		var character = Control.character.transform;
		// A press held on the tree for half a second and then released is not a tap, so no target
		// is set.
		Input.SetMouse(Camera.main.WorldToScreenPoint(Play.Find("tree").transform.position), true);
		play.Do("wait 0.5");
		Input.SetMouse(Input.mousePosition, false);
		play.Do("wait 0.1");
		Assert.Null(Control.currentTarget);
		// Neither the far point (14, 14) nor one about 0.14 from (0, 0, -2), sqrt(0.1² + 0.1²),
		// moves the character: it stays exactly there and is not moving.
		play.Do("tap 14 14", "wait 1", "tap 0.1 -2.1", "wait 1");
		Assert.Equal(new Vector3(0, 0, -2), character.position);
		Assert.False(Control.characterManager.move);
	}

	[Fact]
	public void StateMachineHoldsWrapsAndAsksForMissingTools(){
		var play = Play.Start().Do("press OK", "wait 1");
		var tree = Play.Find("tree").GetComponent<EntityState>();
		// A frozen tree produces nothing: a forced update and 3 seconds give no drops and no wood,
		// and the frozen flag is saved with the entity.
		tree.frozen = true;
		tree.UpdateState(true);
		play.Do("wait 3");
		Assert.Equal((0, 0), (tree.currentDrops, Play.Count("wood")));
		Assert.True(tree.GetComponent<Entity>().Serialize("start").GetField("frozen").b);
		// Once unfrozen, ending the growing timer by hand and updating moves the tree to ripe.
		tree.frozen = false;
		tree.ChangeState("growing");
		tree.TimerEnd();
		tree.UpdateState();
		Assert.Equal("ripe", tree.currentState.name);

		var rock = Play.Find("rock").GetComponent<EntityState>();
		// A pickaxe with uses left meets the rock's requirement; without it the panel shows 0 / 1
		// in red with agree off, and the rock stays whole.
		PlayerItems.GetItem("pickaxe").usage = 4;
		Assert.True(rock.IsEnoughItems());
		Assert.True(rock.currentState.requiredItems[0].IsEnough());
		PlayerItems.RemoveItem("pickaxe");
		Assert.False(rock.IsEnoughItems());
		play.Do("tap rock", "tap rock", "wait 8");
		Assert.Contains("<color=#B00000>0</color> / 1", play.Screen());
		Assert.Contains("image=agree style=button (off)", play.Screen());
		Assert.Equal("whole", rock.currentState.name);
	}

	[Fact]
	public void ShortTimersOfferNoSpeedUp(){
		// A growing tree has its timer running yet offers no speed-up and no window, and the 10
		// crystals are untouched.
		var play = Play.Start().Do("press OK", "wait 1");
		var tree = Play.Find("tree").GetComponent<EntityState>();
		tree.ChangeState("growing");
		play.Do("tap tree", "tap tree", "wait 6");
		Assert.True(tree.timerOn);
		Assert.DoesNotContain("speed_up", play.Screen());
		Assert.DoesNotContain("window", play.Screen());
		Assert.Equal(10, Play.Count("crystal"));
	}
}
