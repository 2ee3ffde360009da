/*
 * Builds Quests.instance.types from the tab-separated quests table. The row whose first cell is
 * "name" maps column names to indexes. Each later data row becomes one QuestType, with cells read
 * by column name.
 */
using UnityEngine;
using System;
using System.Collections;

public class QuestsTable : TableBase
{
	public static void Load()
	{
		Console.Log("Load quests table");
		
		Table table = Tables.GetTable("quests");
		
		Hashtable columns = new Hashtable();
		ArrayList types = new ArrayList();
		
		int r = 0;
		foreach (String row in table.lines)
		{
			String[] parts = row.Split('\t');
			
			String name = parts[0];
			// Rows with an empty first cell, or whose first cell contains "//", are skipped.
			if (name == string.Empty || name.Contains("//")) {
				continue;
			}
			
			// The header row must come before any data row, because data rows read columns by
			// name. A column name that repeats makes Hashtable.Add throw.
			if (name == "name") {
			for (int i = 0; i < parts.Length; i++)
			{
				columns.Add(parts[i], i);
			}	
			} else {
			
			QuestType type = new QuestType();
			type.name = name;
			type.requiredEntities = new QuestEntity[0];
			type.requiredItems = new ItemPrice[0];
			type.rewardItems = new ItemPrice[0];
			if (type != null)
			{
				// Any quest name containing MAIL_ is flagged isMail.
				if (type.name.Contains("MAIL_")) {
					type.isMail = true;
				}

				AssetType asset = AssetsPackage.GetByPath( GetCell(parts, columns["icon"], type.name) );
				if (asset != null) {
					type.icon = asset.texture;	
				}
				
				asset = AssetsPackage.GetByPath( GetCell(parts, columns["picture"]) );
				if (asset != null) {
					type.picture = asset.texture;
				} else {
					// A quest with no picture asset shows its icon instead.
					type.picture = type.icon;
				}
				
				// A value that is not numeric makes int.Parse throw.
				type.requiredLevel = int.Parse( GetCell(parts, columns["required_level"], "0") );
				type.requiredQuests = GetCell(parts, columns["required_quests"]);
				type.requiredScenes = GetCell(parts, columns["required_scenes"]);
				
				type.requiredEntities = GetRequiredEntities(GetCell(parts, columns["required_entities"]));

				String requiredItems = GetCell(parts, columns["required_items"]);
				if (requiredItems != string.Empty) {
					type.requiredItems = GetPrices(requiredItems);
				}
				
				String rewardItems = GetCell(parts, columns["reward_items"]);
				if (rewardItems != string.Empty) {
					type.rewardItems = GetPrices(rewardItems);
				}
				
				types.Add(type);
			}
			r++;
			}
		}
		
		// The previous array is replaced, not merged.
		Quests.instance.types = new QuestType[types.Count];
		for (int i = 0; i < types.Count; i ++) {
			Quests.instance.types[i] = types[i] as QuestType;
		}
	}
	
	/// <summary>
	/// Parses entries separated by commas in the form name[:count[:state]]. Example: "tree:3:cut,
	/// rock" gives tree with count 3 and state cut, and rock with count 1 and no state. A blank
	/// cell gives an empty array.
	/// </summary>
	public static QuestEntity[] GetRequiredEntities(String cell)
	{
		if (cell.Trim() == string.Empty) {
			return new QuestEntity[0];
		}
		String[] entries = cell.Split(',');
		QuestEntity[] entities = new QuestEntity[ entries.Length ];
		
		int i = 0;
		foreach (String entry in entries)
		{
			// Entries are trimmed before the split, so spaces after commas are ignored. A count
			// that is not numeric makes int.Parse throw.
			String[] parts = entry.Trim().Split(':');
			QuestEntity entity = new QuestEntity();
			entity.entityName = parts[0];
			entity.count = 1;
			
			if (parts.Length > 1) {
				entity.count = int.Parse( parts[1] );
			}
			
			if (parts.Length > 2) {
				entity.stateName = parts[2];
			}
			
			entities[i] = entity;
			i ++;
		}
		return entities;
	}
}
