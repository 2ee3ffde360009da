/*
 * Parses the tab-separated shop table into ShopType objects and copies their prices onto entity
 * and item types. Load must run first, after Tables has filled the table lines. LoadPrices then
 * links each ShopType to the types with the same name.
 */
using System;
using System.Collections;

using System.Linq;
using UnityEngine;


public class ShopTable: TableBase {

	public static void Load(){
	
		Console.Log("Load shop table");
		
		var table = Tables.GetTable("shop");
		var fields = new Hashtable();
		
		int i = 0;
		
		var items = new ArrayList();
		foreach (var line in table.lines){
			var cells = line.Split('\t');
			
			var name = cells[0];
			
			// Rows with a blank first cell are skipped, including the empty entries left by
			// splitting CRLF line breaks. Comment rows are skipped too.
			if ((name == string.Empty) || (name.Contains("//"))){
				continue;
			}
			// 1st row			
			if (name == "entity_name"){
				// Get all columns
				for (int j=0;j<cells.Length;j++){
					// Maps header names to column indexes; a duplicate name makes Hashtable.Add
					// throw.
					fields.Add(cells[j], j);
				}
			}else{
				var item = new ShopType();
				item.name = name;

				
				if (item != null){


					// A missing column gives a null lookup, so GetCell logs it and uses the
					// default; for example, an empty count cell becomes 1.
					item.count = int.Parse(GetCell(cells, fields["count"], "1"));
					item.requiredLevel = int.Parse(GetCell(cells, fields["required_level"], "0"));
					item.requiredQuest = GetCell(cells, fields["required_quest"], string.Empty);
					item.category = GetCell(cells, fields["category"], string.Empty);
					item.maxCount = int.Parse(GetCell(cells, fields["max_count"], "0"));
					item.priceValue = GetCell(cells, fields["price"], string.Empty);
					
					item.price = GetPrices(item.priceValue);
					items.Add(item);
				}

				i++;
			}
		}
		
		Shop.instance.types = new ShopType[items.Count];

		for (int k=0;k<items.Count;k++){
			Shop.instance.types[k] = items[k] as ShopType;
		}
	}

	public static void LoadPrices(){
		foreach (var shopType in Shop.instance.types){
			var entityType = Entities.GetEntityType(shopType.name);
			if (entityType != null){
				entityType.price = shopType.price;
				entityType.shopType = shopType;
			}
			var itemType = Items.GetItemType(shopType.name);
			if (itemType != null){
				itemType.price = shopType.price;
				itemType.shopType = shopType;
					
			}
		}
	}

	
}
