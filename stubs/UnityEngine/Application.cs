// Stand-in for the Unity engine: Application (language, level loading, quit, URLs), WWW downloads and AssetBundle.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum SystemLanguage
	{
		English = 10
	}

	public static class Application
	{
		/// <summary>English; a test may set another.</summary>
		public static SystemLanguage systemLanguage = SystemLanguage.English;

		/// <summary>At the end of this frame the scene is cleared and Engine.sceneBuilder builds it again.</summary>
		public static void LoadLevel(int index){
			Engine.pendingLevel = index;
		}

		/// <summary>Saves PlayerPrefs; the run ends after this frame.</summary>
		public static void Quit(){
			PlayerPrefs.Save();
			Engine.quitRequested = true;
		}

		public static void OpenURL(string url){
			Debug.Log("OpenURL " + url);
		}
	}

	/// <summary>A stand-in bundle: engine bundles are not rebuilt, so there is no main asset.</summary>
	public class AssetBundle : Object
	{
		public Object mainAsset {
			get { return null; }
		}
	}

	/// <summary>
	/// An HTTP GET (or a file:// read) started in the background when made; the coroutine runner waits
	/// for isDone when one is yielded.
	/// </summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		readonly Task task;
		byte[] result;
		string failure;
		Texture2D downloadedTexture;
		AssetBundle bundle;

		public string url { get; private set; }

		public WWW(string url){
			this.url = url;
			task = Task.Run(() => Fetch(url));
		}

		async Task Fetch(string address){
			try{
				var uri = new Uri(address, UriKind.Absolute);
				if (uri.IsFile && !address.StartsWith("file:", StringComparison.OrdinalIgnoreCase)){
					throw new UriFormatException("Malformed URL: " + address);
				}
				if (uri.IsFile){
					result = await File.ReadAllBytesAsync(uri.LocalPath);
					return;
				}
				using (var response = await client.GetAsync(uri)){
					if (!response.IsSuccessStatusCode){
						failure = (int)response.StatusCode + " " + response.ReasonPhrase;
						result = new byte[0];
						return;
					}
					result = await response.Content.ReadAsByteArrayAsync();
				}
			}catch (Exception e){
				failure = e.Message;
				result = new byte[0];
			}
		}

		public bool isDone {
			get { return task.IsCompleted; }
		}

		/// <summary>Null while downloading and on success; the message on failure (with a non-success status).</summary>
		public string error {
			get { return isDone ? failure : null; }
		}

		public byte[] bytes {
			get { return isDone && result != null ? result : new byte[0]; }
		}

		public string text {
			get {
				var data = bytes;
				int start = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, start, data.Length - start);
			}
		}

		/// <summary>A placeholder named after the url's file name (its size read from a PNG header).</summary>
		public Texture2D texture {
			get {
				if (downloadedTexture == null){
					int w = 0, h = 0;
					var data = bytes;
					if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G'){
						w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
						h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
					}
					downloadedTexture = new Texture2D(w, h) { name = FileName() };
				}
				return downloadedTexture;
			}
		}

		public AssetBundle assetBundle {
			get {
				if (bundle == null){
					bundle = new AssetBundle { name = FileName() };
				}
				return bundle;
			}
		}

		string FileName(){
			string path = url ?? string.Empty;
			int cut = path.IndexOfAny(new[] { '?', '#' });
			if (cut >= 0){
				path = path.Substring(0, cut);
			}
			int slash = path.LastIndexOf('/');
			string file = slash >= 0 ? path.Substring(slash + 1) : path;
			int dot = file.LastIndexOf('.');
			return dot > 0 ? file.Substring(0, dot) : file;
		}
	}
}
