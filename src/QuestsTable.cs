using UnityEngine;
using System;
using System.Collections;

public class QuestsTable : TableBase
{
	public static void Load()
	{
		Console.Log("Load quests table");
		
		Table table = Tables.GetTable("quests");
		
		Hashtable h = new Hashtable();
		ArrayList types = new ArrayList();
		
		int r = 0;
		foreach (String row in table.lines)
		{
			String[] parts = row.Split('\t');
			
			String n = parts[0];
			if (n == string.Empty || n.Contains("//")) {
				continue;
			}
			
			if (n == "name") {
			for (int i = 0; i < parts.Length; i++)
			{
				h.Add(parts[i], i);
			}	
			} else {
			
			QuestType type = new QuestType();
			type.name = n;
			type.requiredEntities = new QuestEntity[0];
			type.requiredItems = new ItemPrice[0];
			type.rewardItems = new ItemPrice[0];
			if (type != null)
			{
				if (type.name.Contains("MAIL_")) {
					type.isMail = true;
				}

				AssetType asset = AssetsPackage.GetByPath( GetCell(parts, h["icon"], type.name) );
				if (asset != null) {
					type.icon = asset.texture;	
				}
				
				asset = AssetsPackage.GetByPath( GetCell(parts, h["picture"]) );
				if (asset != null) {
					type.picture = asset.texture;
				} else {
					type.picture = type.icon;
				}
				
				type.requiredLevel = int.Parse( GetCell(parts, h["required_level"], "0") );
				type.requiredQuests = GetCell(parts, h["required_quests"]);
				type.requiredScenes = GetCell(parts, h["required_scenes"]);
				
				type.requiredEntities = GetRequiredEntities(GetCell(parts, h["required_entities"]));

				String requiredItems = GetCell(parts, h["required_items"]);
				if (requiredItems != string.Empty) {
					type.requiredItems = GetPrices(requiredItems);
				}
				
				String rewardItems = GetCell(parts, h["reward_items"]);
				if (rewardItems != string.Empty) {
					type.rewardItems = GetPrices(rewardItems);
				}
				
				types.Add(type);
			}
			r++;
			}
		}
		
		Quests.instance.types = new QuestType[types.Count];
		for (int i = 0; i < types.Count; i ++) {
			Quests.instance.types[i] = types[i] as QuestType;
		}
	}
	
	public static QuestEntity[] GetRequiredEntities(String cell)
	{
		if (cell.Trim() == string.Empty) {
			return new QuestEntity[0];
		}
		String[] requiredItems = cell.Split(',');
		QuestEntity[] reqPrices = new QuestEntity[ requiredItems.Length ];
		
		int i = 0;
		foreach (String price in requiredItems)
		{
			String[] parts = price.Trim().Split(':');
			QuestEntity reqPrice = new QuestEntity();
			reqPrice.entityName = parts[0];
			reqPrice.count = 1;
			
			if (parts.Length > 1) {
				reqPrice.count = int.Parse( parts[1] );
			}
			
			if (parts.Length > 2) {
				reqPrice.stateName = parts[2];
			}
			
			reqPrices[i] = reqPrice;
			i ++;
		}
		return reqPrices;
	}
}
