/*
 * Loads a tab-separated localisation table into the static values map and answers lookups by key,
 * ignoring case because keys are upper-cased both when stored and when looked up. Awake must run
 * before Load, because Load reads instance.currentLanguage to pick the column it stores. GetValue
 * and ValueExists only read the map that Load fills.
 */
using UnityEngine;
using System;
using System.Collections;

public class Language : MonoBehaviour
{
	public String currentLanguage;
	public static Hashtable values;
	
	[HideInInspector]
	public String defaultLanguage = "English";
	
	public static Language instance;
	
	void Awake()
	{
		instance = this;
		try {
			// The enum name, for example English, is later compared without regard to case against
			// the header cells of the table.
			currentLanguage = Application.systemLanguage.ToString();
		} catch {
			currentLanguage = defaultLanguage;
		}
	}
	
	public static void Load()
	{
		Table table = Tables.GetTable("language");
		// An empty table returns before values is cleared, so strings loaded earlier stay in use.
		if (table.text == String.Empty) {
			Console.Error("Language file not found");
			return;
		}
		
		if (values == null) {
			values = new Hashtable();			
		} else {
			values.Clear();
		}
		
		int langOrder = -1;
		foreach (String line in table.lines)
		{
			String[] parts = line.Split('\t');
			
			// Until a language column is found, every row is only scanned as a header and never
			// stored. The first row that names the current or default language sets langOrder for
			// all later rows.
			if (langOrder == -1) {
			
			for (int i = 0; i < parts.Length; i++) {
				if (parts[i].ToUpper() == instance.currentLanguage.ToUpper()) {
					langOrder = i;
					break;
				}
			}
			if (langOrder == -1) {
				instance.currentLanguage = instance.defaultLanguage;
				for (int i = 0; i < parts.Length; i++) {
					if (parts[i].ToUpper() == instance.currentLanguage.ToUpper()) {
						langOrder = i;
						break;
					}
				}
			}
			
			} else
			
			if (parts.Length > langOrder && parts[0] != String.Empty) {
				// Column 0 is the key. Rows too short to reach the language column, or with an
				// empty key, are skipped, and each <nl> marker becomes a newline.
				String text = parts[langOrder];
				text = text.Replace("<nl>", "\n");
				// Hashtable.Add throws if a key repeats in the table, ignoring case.
				values.Add(parts[0].ToUpper(), text);
			}
		}
	}
	
	/// <summary>
	/// Example: with values["HELLO"] = "Hi %a", GetValue("hello", "Ann") returns "Hi Ann". A
	/// missing key, a blank translation or an unloaded table each return the upper-cased key
	/// instead.
	/// </summary>
	public static String GetValue(String key, String valueA = "")
	{
		key = key.ToUpper();
		if (values != null && values.ContainsKey(key)) {
			String val = (String)values[key];
			if (val.Trim() == String.Empty) {
				val = key;
			}
			if (valueA != string.Empty) {
				val = val.Replace("%a", valueA);
			}
			return val;
		} else {
			return key;
		}
	}
	
	public static bool ValueExists(String key)
	{
		key = key.ToUpper();
		if (values != null && values.ContainsKey(key)) {
			return true;
		} else {
			return false;
		}
	}
}
