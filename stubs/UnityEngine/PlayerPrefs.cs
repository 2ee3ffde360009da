// Stand-in for the Unity engine: PlayerPrefs, string keys kept in memory and in a JSON file named by PlayerPrefs.path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Keys live in memory and in the file at `path` (set by the host or a test; null writes nothing). The
	/// file is read on first use and again whenever `path` changes, and written by Save (and at quit).
	/// </summary>
	public static class PlayerPrefs
	{
		/// <summary>The file the keys are kept in; null keeps them in memory only.</summary>
		public static string path;

		static Dictionary<string, string> values = new Dictionary<string, string>();
		static bool loaded;
		static string loadedPath;
		static readonly object gate = new object();

		/// <summary>Host/test hook: forgets the keys in memory and reads them again from the file at `path`.</summary>
		public static void Load(){
			lock (gate){
				loaded = true;
				loadedPath = path;
				values = new Dictionary<string, string>();
				if (path == null || !File.Exists(path)){
					return;
				}
				try{
					var read = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
					if (read != null){
						values = read;
					}
				}catch (Exception e){
					Debug.LogWarning("PlayerPrefs: can't read " + path + ": " + e.Message);
				}
			}
		}

		static Dictionary<string, string> Values {
			get {
				if (!loaded || loadedPath != path){
					Load();
				}
				return values;
			}
		}

		public static string GetString(string key, string defaultValue = ""){
			lock (gate){
				string value;
				return Values.TryGetValue(key, out value) ? value : defaultValue;
			}
		}

		public static void SetString(string key, string value){
			lock (gate){
				Values[key] = value ?? string.Empty;
			}
		}

		public static bool HasKey(string key){
			lock (gate){
				return Values.ContainsKey(key);
			}
		}

		public static void DeleteKey(string key){
			lock (gate){
				Values.Remove(key);
			}
		}

		/// <summary>Writes the keys to the file at `path` (nothing when it is null).</summary>
		public static void Save(){
			lock (gate){
				var current = Values;
				if (path == null){
					return;
				}
				var sorted = new SortedDictionary<string, string>(current, StringComparer.Ordinal);
				var options = new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
				string dir = Path.GetDirectoryName(Path.GetFullPath(path));
				if (!string.IsNullOrEmpty(dir)){
					Directory.CreateDirectory(dir);
				}
				string temp = path + ".tmp";
				File.WriteAllText(temp, JsonSerializer.Serialize(sorted, options));
				File.Move(temp, path, true);
			}
		}
	}
}
