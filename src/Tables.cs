/*
 * Loads named text tables, optionally downloading each one from its URL, and splits their text
 * into lines for the table parsers. LoadTables must finish before GetTable results are parsed.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;


[Serializable]
public class Table{
	public string name;
	public string url;
	public string text;
	/// <summary>
	/// Built by LoadTables from text and not serialized.
	/// </summary>
	[NonSerialized]
	public string[] lines;
}

public class Tables : MonoBehaviour {
	

	public static IEnumerator Load () {


		
		yield return instance.StartCoroutine(instance.LoadTables());
		
	}

	public static Table GetTable(string name){
		foreach (var table in instance.tables){
			if (table.name == name){
				return table;
			}
		}
		return null;
	}

	void Awake(){
		instance = this;

	}
	
	public bool online;
	public Table[] tables;

	public static Tables instance;



	public IEnumerator LoadTables(bool forceOnline = false){
		foreach (var table in tables){
			
			if (online || forceOnline){
				yield return StartCoroutine(DownloadTable(table));
			}
			
			if (table.text != string.Empty){
				// Splitting on both characters leaves an empty entry between each CR and LF.
				table.lines = table.text.Split(new char[]{'\r', '\n'});
			}
		
		}
	}

	public static IEnumerator DownloadTable(Table table){
		if (table.url != string.Empty){
			var www = new WWW(table.url);
			yield return www;
			
			if (www.isDone){
				// A failed or empty download keeps the text already stored.
				if (www.text != string.Empty){
					table.text = www.text;
				}
			}
		}
	}
	

}
