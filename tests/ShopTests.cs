// Jobs 8, 9, 10 and 12: shop, payments, inventory and craft, each from the bottom panel or the entity it starts at,
// then the gates these rest on: player locations, prices, required levels and the billing's answers.
using UnityEngine;
using Xunit;

public class ShopTests
{
	// A saved game continues in main, the player location; its quest window is closed.
	static Play Saved(){
		var first = Play.Start();
		first.Do("Save");
		var play = Play.Start(first.prefsPath);
		play.Do("press OK", "wait 1");
		return play;
	}

	[Fact]
	public void ShopGatesRowsBuysItemsAndPlacesEntities(){
		var play = Saved();
		play.Do("press shop");
		var plants = play.Screen();
		Assert.Contains("button [Plants] image=PLANTS style=button (off)", plants);
		// Rows below their level or waiting on a quest show the reason instead of a buy button,
		// while a row the player can afford shows its coin price as an active button.
		Assert.Contains("label [Required level 2]", plants);
		Assert.Contains("label [Finish a quest first]", plants);
		Assert.Contains("button [10] image=coin style=buyButtonStyle\n", plants);
		// The saved workshop counts toward its limit of 1 after the restart.
		play.Do("press Buildings", "wait 0.1");
		Assert.Contains("label [Limit of 1 reached]", play.Screen());
		Assert.DoesNotContain("image=coin style=buyButtonStyle", play.Screen());
		// Five wood cost five coins, taking 100 down to 95.
		play.Do("press Goods", "press 5", "wait 0.1");
		Assert.Equal((5, 95), (Play.Count("wood"), Play.Count("coin")));

		// Buying a plant closes the shop and places the tree on the character in move mode.
		play.Do("press Plants", "wait 0.1", "press buyButtonStyle", "wait 0.5");
		Assert.False(GuiShop.instance.display);
		var tree = PlayerEntities.GetEntityByName("tree");
		Assert.Equal(Control.character.transform.position, tree.transform.position);
		Assert.True(ControlMoveTarget.enable);
		// Cancelling the move removes the tree and leaves coins at 95, so nothing was charged.
		play.Do("press cancel", "wait 0.1");
		Assert.True(tree == null);
		Assert.Equal(95, Play.Count("coin"));

		// With three trees placed, the row shows its limit of 3.
		play.Do("AddEntity tree", "AddEntity tree", "AddEntity tree", "press shop");
		Assert.Contains("label [Limit of 3 reached]", play.Screen());
	}

	[Fact]
	public void CrystalsComeOnlyWhenTheBillingPays(){
		var play = Saved();
		// The slot button opens the shop on the PAYMENTS category.
		play.Do("press slot");
		Assert.Equal("PAYMENTS", GuiShop.instance.currentCategory);
		play.Do("wait 0.1");
		Assert.Contains("button [$0.99] style=buyButtonStyle", play.Screen());
		Assert.Contains("button [$1.99] style=buyButtonStyle", play.Screen());
		// A price press sets the wait flag and shows a waiting label until the billing answers.
		play.Do("press $0.99");
		Assert.True(Payments.wait);
		Assert.Contains("label [Please wait...]", play.Screen());
		play.Do("wait 0.1");
		// A failed purchase clears the wait flag and adds no crystals or payments.
		Assert.Contains("Payments - failed", play.Log());
		Assert.False(Payments.wait);
		Assert.Equal((10, 0), (Play.Count("crystal"), Player.instance.payments));

		// With testPays set the billing succeeds: crystals and payments both rise by 10, the shop
		// closes and the character plays level_up.
		GoogleIAB.testPays = true;
		play.Do("press $0.99", "wait 0.2");
		Assert.Equal((20, 10), (Play.Count("crystal"), Player.instance.payments));
		Assert.False(Payments.wait);
		Assert.False(GuiShop.instance.display);
		Assert.Equal("level_up", PlayerCharacterControl.instance.currentAction);

		// The coin pack costs 5 crystals, 20 down to 15, and doubles coins from 100 to 200.
		play.Do("wait 1", "press shop", "press 5", "wait 0.1");
		Assert.Equal((15, 200), (Play.Count("crystal"), Play.Count("coin")));
		Assert.False(GuiShop.instance.display);
	}

	[Fact]
	public void InventoryUnpacksAnEntityItem(){
		var play = Saved();
		var screen = play.Screen();
		// The bottom slots show the player's coin, crystal and pickaxe counts.
		Assert.Contains("button [100] image=coin style=slot", screen);
		Assert.Contains("button [10] image=crystal style=slot", screen);
		Assert.Contains("button [1] image=pickaxe style=slot", screen);
		play.Do("press inventory");
		// The inventory lists the tree item, which can be unpacked, but not the pickaxe.
		Assert.Contains("label [Tree]", play.Screen());
		Assert.DoesNotContain("label [Pickaxe]", play.Screen());
		play.Do("press Unpack", "wait 0.1");
		Assert.True(ControlMoveTarget.enable);
		Assert.NotNull(PlayerEntities.GetEntityByName("tree"));
		// Cancelling placement removes the entity and returns the item, count 1.
		play.Do("press cancel", "wait 0.1");
		Assert.Null(PlayerEntities.GetEntityByName("tree"));
		Assert.Equal(1, Play.Count("tree"));

		// Dragging and then agreeing places the tree at the dragged spot, uses up the item and
		// ends move mode.
		play.Do("press inventory", "press Unpack", "wait 0.1", "drag 3 -3", "press agree", "wait 0.1");
		Assert.Equal(0, Play.Count("tree"));
		Assert.Equal(new Vector3(3, 0, -3), PlayerEntities.GetEntityByName("tree").transform.position);
		Assert.False(ControlMoveTarget.enable);
	}

	[Fact]
	public void WorkshopCraftsAPlank(){
		var play = Saved();
		// Two taps on the workshop and six seconds open its craft window.
		play.Do("AddItem wood,2", "tap workshop", "tap workshop", "wait 6");
		var screen = play.Screen();
		Assert.Contains("label [Workshop] image=workshop style=Window Title", screen);
		// The plank needs 2 wood, which the player has; the pickaxe needs level 3 and shows a
		// missing item count in red.
		Assert.Contains("label [2 / 2]", screen);
		Assert.Contains("label [Required level 3]", screen);
		Assert.Contains("label [<color=#B00000>0</color> / 2]", screen);
		// Crafting takes three seconds, uses both wood and adds a plank.
		play.Do("press Create", "wait 3");
		Assert.Equal((0, 1), (Play.Count("wood"), Play.Count("plank")));
		Assert.Contains("label [You have: 1]", play.Screen());
	}

	[Fact]
	public void ShopAndUnpackAreOffOutsideThePlayerLocation(){
		var play = Play.Start();
		play.Do("press OK", "wait 1", "press shop");
		// In the start scene the shop, the crystal slot and Unpack are all off.
		Assert.False(GuiShop.instance.display);
		Assert.Contains("button [] image=shop style=buttonStyle (off)", play.Screen());
		play.Do("press slot");
		Assert.False(GuiShop.instance.display);
		play.Do("press inventory");
		Assert.Contains("button [Unpack] style=buyButtonStyle (off)", play.Screen());
	}

	[Fact]
	public void ButtonsAreOffWhenThePlayerCannotPayOrIsBelowTheLevel(){
		var play = Saved();
		PlayerItems.RemoveItem("coin", 100);
		play.Do("press shop");
		// Without coins the tree's buy button is off, and pressing it or the wood pack does
		// nothing while the shop stays open.
		Assert.Contains("button [10] image=coin style=buyButtonStyle (off)", play.Screen());
		play.Do("press buyButtonStyle", "press Goods", "press 5", "wait 0.1");
		Assert.True(GuiShop.instance.display);
		Assert.Null(PlayerEntities.GetEntityByName("tree"));
		Assert.Equal(0, Play.Count("wood"));

		// Short of wood the plank is off; the pickaxe (level 3) stays off with all its items until that level.
		play.Do("press OK", "AddItem wood,1", "AddItem stone,2", "tap workshop", "tap workshop", "wait 6");
		// With 1 of 2 wood the count is red and no Create button is on.
		Assert.Contains("label [<color=#B00000>1</color> / 2]", play.Screen());
		Assert.DoesNotContain("button [Create] style=buyButtonStyle\n", play.Screen());
		// 50 experience reaches level 3; afterwards one Create button is still off and another is
		// on.
		play.Do("AddItem xp,50", "wait 0.1");
		Assert.Equal(3, Player.instance.level);
		Assert.Contains("button [Create] style=buyButtonStyle (off)\n", play.Screen());
		Assert.Contains("button [Create] style=buyButtonStyle\n", play.Screen());
	}
}
