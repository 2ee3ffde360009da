// Rule tests: the table cell parsers, the level rules and the path search that the jobs rest on.
using System.Collections.Generic;
using MagePathLib;
using UnityEngine;
using Xunit;

public class RulesTests
{
	[Fact]
	public void PriceCellsGiveTypeCountAndLevels(){
		// The cell is trimmed before it is split on colons, so "gold:50:3" gives count 50 and
		// minimum level 3, while the maximum level keeps its default of 100.
		var price = TableBase.GetPrice(" gold:50:3 ");
		Assert.Equal(("gold", 50, 3, 100), (price.typeName, price.count, price.minLevel, price.maxLevel));
		// A bare type name keeps every default: count 1, minimum level 1 and maximum level 100.
		var plain = TableBase.GetPrice("wood");
		Assert.Equal((1, 1, 100), (plain.count, plain.minLevel, plain.maxLevel));
		// Comma separated entries are parsed one by one; the fourth field of "gem:2:1:5" sets the
		// maximum level to 5.
		var prices = TableBase.GetPrices("gold:10,gem:2:1:5");
		Assert.Equal(2, prices.Length);
		Assert.Equal(("gem", 2, 5), (prices[1].typeName, prices[1].count, prices[1].maxLevel));
		Assert.Empty(TableBase.GetPrices("  "));
	}

	[Fact]
	public void BadPriceCountIsLoggedAndKeepsDefaults(){
		// A count that is not a number is logged as an error, the count stays at 1 and the parse
		// does not throw.
		var price = TableBase.GetPrice("gold:many");
		Assert.Equal(("gold", 1), (price.typeName, price.count));
		Assert.Contains("Error: Get price parse error gold:many", Console.GetLog());
	}

	[Fact]
	public void CellsFallBackToTheDefault(){
		// An empty cell, an index past the end of the row and a null index all give back the
		// default.
		string[] row = { "tree", "", "5" };
		Assert.Equal("5", TableBase.GetCell(row, 2));
		Assert.Equal("none", TableBase.GetCell(row, 1, "none"));
		Assert.Equal("none", TableBase.GetCell(row, 7, "none"));
		Assert.Equal("none", TableBase.GetCell(row, null, "none"));
	}

	[Fact]
	public void DropCellsGiveCountsAndChance(){
		// The fields are minimum count, maximum count and chance in percent; "stone:3" sets both
		// counts to 3 with chance 100, and a bare "xp" gives one of each.
		var drops = EntitiesTable.GetDrop("wood:2:5:50, stone:3,xp");
		Assert.Equal(("wood", 2, 5, 50), (drops[0].itemType, drops[0].minCount, drops[0].maxCount, drops[0].chance));
		Assert.Equal((3, 3, 100), (drops[1].minCount, drops[1].maxCount, drops[1].chance));
		Assert.Equal((1, 1), (drops[2].minCount, drops[2].maxCount));
		Assert.Empty(EntitiesTable.GetDrop(""));
	}

	[Fact]
	public void RecipeCellsGiveLevelAndCount(){
		// In recipe cells the second field is the required level and the third the count, so
		// "axe:4:2" needs level 4 and yields 2, while a bare name needs level 0.
		var recipes = EntitiesTable.GetRecipes("axe:4:2,plank");
		Assert.Equal(("axe", 4, 2), (recipes[0].item.typeName, recipes[0].requiredLevel, recipes[0].item.count));
		Assert.Equal(("plank", 0, 1), (recipes[1].item.typeName, recipes[1].requiredLevel, recipes[1].item.count));
		Assert.Empty(EntitiesTable.GetRecipes(" "));
	}

	[Fact]
	public void QuestEntityCellsGiveCountAndState(){
		// The fields are count and state name; "tree" alone gets count 1.
		var entities = QuestsTable.GetRequiredEntities("boat:1:ready, tree");
		Assert.Equal(("boat", 1, "ready"), (entities[0].entityName, entities[0].count, entities[0].stateName));
		Assert.Equal(("tree", 1), (entities[1].entityName, entities[1].count));
		Assert.Empty(QuestsTable.GetRequiredEntities(""));

		// One of two required entities done is not enough.
		var quest = new PlayerQuest { questType = new QuestType { requiredEntities = entities, requiredItems = new ItemPrice[0] }, entitiesProgress = new System.Collections.ArrayList() };
		// Only the boat gets a progress entry marked completed, so the tree still blocks
		// completion.
		quest.GetOrCreateEntityProgess(quest, "boat").completed = true;
		Assert.False(quest.CanBeCompleted());
	}

	[Fact]
	public void LevelAndProgressFollowTheExperienceTable(){
		Engine.Reset();
		var experience = new GameObject("PlayerExperience").AddComponent<PlayerExperience>();
		// Each entry is the experience at which a level starts: 0 for level 1, 20 for level 2 and
		// 50 for level 3.
		experience.types = new[] { new ExperienceType { experience = 0 }, new ExperienceType { experience = 20 }, new ExperienceType { experience = 50 } };
		Assert.Equal(1, PlayerExperience.GetLevel(0));
		Assert.Equal(2, PlayerExperience.GetLevel(20));
		Assert.Equal(2, PlayerExperience.GetLevel(49));
		Assert.Equal(3, PlayerExperience.GetLevel(50));
		// Progress is the share of the current level's span that has been reached: 10 in 0..20 is
		// 0.5, and 35 in 20..50 is 15 of 30, also 0.5.
		Assert.Equal(0.5f, PlayerExperience.GetProgress(10));
		Assert.Equal(0.5f, PlayerExperience.GetProgress(35));
	}

	/// <summary>
	/// Each string becomes one row, indexed [i][j]; '#' marks a blocked cell and any other
	/// character a walkable one.
	/// </summary>
	static void Grid(params string[] rows){
		AStar.gridMap = new List<List<bool>>();
		foreach (var row in rows){
			var cells = new List<bool>();
			foreach (char c in row){
				cells.Add(c != '#');
			}
			AStar.gridMap.Add(cells);
		}
	}

	/// <summary>
	/// Runs the search between two cells and returns the found nodes as (row, column) pairs, empty
	/// when no path was found.
	/// </summary>
	static List<(int, int)> Path(int si, int sj, int ei, int ej){
		AStar.startIndex = new NodeIndex { i = si, j = sj };
		AStar.endIndex = new NodeIndex { i = ei, j = ej };
		AStar.FindPath();
		var path = new List<(int, int)>();
		foreach (var node in AStar.pathNodes){
			path.Add((node.nodeIndex.i, node.nodeIndex.j));
		}
		return path;
	}

	[Fact]
	public void PathGoesAroundBlockedCells(){
		Grid("...",
		     ".#.",
		     ".#.");
		// The middle column is blocked in the bottom two rows, so the only shortest route climbs
		// column 0, crosses row 0 and comes down column 2, seven cells counting start and end.
		var path = Path(2, 0, 2, 2);
		Assert.Equal(new List<(int, int)> { (2, 0), (1, 0), (0, 0), (0, 1), (0, 2), (1, 2), (2, 2) }, path);
	}

	[Fact]
	public void NoPathWhenWalledOffOrEndBlocked(){
		Grid("..#..",
		     "..#..");
		// Column 2 is blocked in both rows, which walls the right half off.
		Assert.Empty(Path(0, 0, 0, 4));
		Grid("...");
		// Here the end cell itself is made unwalkable after the grid is built, and that must also
		// give an empty path.
		AStar.gridMap[0][2] = false;
		Assert.Empty(Path(0, 0, 0, 2));
		// pathNodes stays a list rather than null when no path exists, so callers can loop over
		// it.
		Assert.NotNull(AStar.pathNodes);
	}
}
