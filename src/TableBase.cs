/*
 * Static helpers for table parsing: reading a cell by column index with a default, and turning
 * price text into ItemPrice values.
 */
using System;

using UnityEngine;


public class TableBase: MonoBehaviour {
	/// <summary>
	/// Parses type:count:minLevel:maxLevel with defaults 1, 1 and 100, so "gold:5" gives count 5
	/// and levels 1 to 100. On a parse error the error is logged and the fields already set are
	/// kept.
	/// </summary>
	public static ItemPrice GetPrice(string cell){
		var parts = cell.Trim().Split(':');
		var price = new ItemPrice();

		try{
			price.typeName = parts[0];
			price.count = 1;
			if (parts.Length > 1){
				price.count = int.Parse(parts[1]);
			}
			price.minLevel = 1;
			if (parts.Length > 2){
				price.minLevel = int.Parse(parts[2]);
			}

			price.maxLevel = 100;
			if (parts.Length > 3){
				price.maxLevel = int.Parse(parts[3]);
			}

		}catch{
			Console.Error("Get price parse error " + cell);
		}
		return price;
	}

	public static ItemPrice[] GetPrices(string cell){
		if (cell.Trim() == string.Empty){
			return new ItemPrice[]{};
		}
		var parts = cell.Trim().Split(',');
		
		var prices = new ItemPrice[parts.Length];

		int i = 0;
		foreach (var part in parts){

			prices[i] = GetPrice(part);

			i ++;
		}

		return prices;
	}


	public static string GetCell(string[] row, object column, string defaultValue = ""){
		// A column missing from the header is logged and yields the default.
		if (column == null) {
			Console.Error("Column not found");
			return defaultValue;
		}
		// column must be a boxed int, as stored by the shop header map.
		var index = (int)column;
		if (row.Length <= index){
			return defaultValue;
		}
		var result = row[index];
		if (result == string.Empty){
			return defaultValue;
		}

		return result;
	}

}
