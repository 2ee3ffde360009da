// Jobs 18, 19, 20: online tables, assets and scene save, called in the running game. Files come from a server
// the test runs on 127.0.0.1 and stops at the end.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

public class OnlineTests
{
	/// <summary>Serves the given files (404 for others) on a free port of 127.0.0.1 and keeps the paths asked for.</summary>
	sealed class Server : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		readonly Dictionary<string, byte[]> files;
		/// <summary>
		/// Paths requested, in arrival order; the server thread appends under a lock on the list
		/// itself.
		/// </summary>
		public readonly List<string> asked = new List<string>();
		public readonly string url;

		/// <summary>
		/// Binding a TcpListener to port 0 lets the system choose a free port; the probe is stopped
		/// so HttpListener can take it, and requests are served on a background thread that does
		/// not keep the process alive.
		/// </summary>
		public Server(Dictionary<string, byte[]> files){
			this.files = files;
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			listener.Prefixes.Add(url + "/");
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		void Serve(){
			try{
				while (listener.IsListening){
					var context = listener.GetContext();
					byte[] body;
					lock (asked){
						asked.Add(context.Request.Url.AbsolutePath);
					}
					// A path missing from the table gets 404 with an empty body, since TryGetValue
					// leaves body null.
					context.Response.StatusCode = files.TryGetValue(context.Request.Url.AbsolutePath, out body) ? 200 : 404;
					body = body ?? new byte[0];
					context.Response.ContentLength64 = body.Length;
					context.Response.OutputStream.Write(body, 0, body.Length);
					context.Response.Close();
				}
			}catch (Exception){
			}
		}

		public void Dispose(){
			listener.Close();
		}
	}

	/// <summary>Runs frames until the condition holds, for at most ten seconds.</summary>
	static void Until(Func<bool> done){
		// done is checked before each frame, with a 1 ms sleep between frames; on timeout the loop
		// just returns and the assertions report the failure.
		for (var end = DateTime.UtcNow.AddSeconds(10); !done() && DateTime.UtcNow < end; Thread.Sleep(1)){
			Driver.Frame();
		}
	}

	static string Data(string file){
		return File.ReadAllText(Path.Combine(SceneBuilder.dataDir, file));
	}

	static void Load(string path){
		// Only starts the load coroutine; callers poll with Until for its result.
		Assets.instance.StartCoroutine(Assets.LoadAsset(path));
	}

	[Fact]
	public void TablesSettingLoadsTablesFromALocalServer(){
		var play = Play.Start();
		var files = new Dictionary<string, byte[]>();
		// Four tables are served unchanged, language with one translation altered so the screen
		// proves the online copy is used, and shop empty.
		foreach (string name in new[] { "entities", "items", "quests", "experience" }){
			files["/tables/" + name + ".tsv"] = Encoding.UTF8.GetBytes(Data(name + ".tsv"));
		}
		files["/tables/language.tsv"] = Encoding.UTF8.GetBytes(Data("language.tsv").Replace("\tFirewood", "\tOnline wood"));
		files["/tables/shop.tsv"] = new byte[0];
		using (var server = new Server(files)){
			try{
				// finally clears tablesURL, so a failure here cannot send later tests to a closed
				// server.
				SceneBuilder.tablesURL = server.url + "/tables";
				play.Do("Reset");
				Until(() => play.Screen().Contains("ONLINE WOOD"));
			}finally{
				SceneBuilder.tablesURL = null;
			}
			Assert.True(Tables.instance.online);
			Assert.Contains("ONLINE WOOD", play.Screen());
			// Six requests means each table was fetched once; the empty shop download leaves shop
			// holding the local text, which Shop still parses.
			Assert.Equal(6, server.asked.Count);
			Assert.Equal(Data("shop.tsv"), Tables.GetTable("shop").text);
			Assert.NotNull(Shop.GetShopType("tree"));
			Assert.DoesNotContain("Error", play.Log());
		}
	}

	[Fact]
	public void AssetsComeFromThePackageElseFromTheAssetsAddress(){
		Play.Start();
		// Only the first four bytes and bytes 19 and 23 are set; the test expects a 32 × 16
		// texture from them.
		var png = new byte[24];
		new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }.CopyTo(png, 0);
		png[19] = 32;
		png[23] = 16;
		using (var server = new Server(new Dictionary<string, byte[]> {
			{ "/assets/texts/help.bytes", Encoding.UTF8.GetBytes("Help text") },
			{ "/assets/texts/about.bytes", Encoding.UTF8.GetBytes("Downloaded") },
			{ "/assets/pictures/sky.png", png },
			{ "/assets/pictures/sea.jpg", new byte[] { 0xFF, 0xD8, 0xFF } },
		})){
			AssetsDownload.instance.assetsURL = server.url + "/assets";
			// A bundled about.bytes is added, so it must come from the package although the server
			// also has it.
			var package = new List<AssetType>(AssetsPackage.instance.embeddedAssets);
			package.Add(new AssetType { path = "texts/about.bytes", text = "Bundled" });
			AssetsPackage.instance.embeddedAssets = package.ToArray();
			// Paths are asked for in mixed case; each load is awaited before the next, so the
			// request order is fixed.
			foreach (string path in new[] { "Texts/About.bytes", "Texts/Help.bytes", "Pictures/Sky.png", "Pictures/Sea.jpg" }){
				Load(path);
				Until(() => Assets.IsLoaded(path));
			}
			// Requests go out in lower case and never for about.bytes, while lookups succeed in
			// any letter case; a prefab asset has no text.
			Assert.Equal(new[] { "/assets/texts/help.bytes", "/assets/pictures/sky.png", "/assets/pictures/sea.jpg" }, server.asked);
			Assert.Equal("tree", Assets.GetAsset("Entities/Tree.prefab").prefab.name);
			Assert.Null(Assets.GetAssetText("Entities/Tree.prefab"));
			Assert.Equal("wood", Assets.GetAssetTexture("ITEMS/Wood.png").name);
			Assert.Equal("Bundled", Assets.GetAssetText("TEXTS/about.bytes"));
			Assert.Equal("Help text", Assets.GetAssetText("texts/HELP.bytes"));
			var sky = Assets.GetAssetTexture("pictures/sky.PNG");
			Assert.Equal((32, 16), (sky.width, sky.height));
			Assert.NotNull(Assets.GetAssetTexture("PICTURES/SEA.JPG"));
			Assert.DoesNotContain("Error", Console.GetLog());
		}
	}

	[Fact]
	public void SceneSaveKeepsLightSkyAndEntitiesUnderTheEntitiesRoot(){
		var play = Play.Start();
		var scene = Scenes.loadedScene.GetComponent<Scene>();
		// The running scene's root named Entities is the Entities manager's object.
		var root = GameObject.Find("Entities");
		// tree and rock are placed under that root at (5, 0, 5) so Save records them.
		foreach (string name in new[] { "tree", "rock" }){
			var entity = Play.Find(name);
			entity.transform.parent = root.transform;
			entity.transform.position = new Vector3(5, 0, 5);
		}
		var sky = new Material { name = "sky_night" };
		RenderSettings.ambientLight = Color.blue;
		RenderSettings.skybox = sky;
		scene.Save();
		// Save copies ambient light and skybox from RenderSettings.
		Assert.Equal((Color.blue, sky), (scene.ambient, scene.skybox));
		int loaded = Entities.loadedEntities.Count;
		// Loading the saved list adds exactly two entities, tree then rock, at the saved position.
		Scenes.instance.StartCoroutine(Entities.LoadEntities(new JSONObject(scene.entitiesList), false));
		play.Do("wait 0.1");
		Assert.Equal(loaded + 2, Entities.loadedEntities.Count);
		var copy = (GameObject)Entities.loadedEntities[loaded];
		Assert.Equal(("tree", new Vector3(5, 0, 5)), (copy.name, copy.transform.position));
		Assert.Equal("rock", ((GameObject)Entities.loadedEntities[loaded + 1]).name);
		Assert.Equal(0, Debug.errorCount);
		// With the root inactive, Save writes an empty entity list.
		root.SetActive(false);
		scene.Save();
		Assert.Equal(string.Empty, scene.entitiesList);
	}

	[Fact]
	public void TableWithoutUrlKeepsItsTextWhenForcedOnline(){
		Play.Start();
		// Line ends become \r\n so the stored text can be shown to match the download exactly.
		string items = Data("items.tsv").Replace("\n", "\r\n");
		using (var server = new Server(new Dictionary<string, byte[]> { { "/items.tsv", Encoding.UTF8.GetBytes(items) } })){
			Assert.False(Tables.instance.online);
			Tables.GetTable("items").url = server.url + "/items.tsv";
			// shop has no url but has stored text; a forced online load must skip it and keep that
			// text as its single line.
			Tables.GetTable("shop").url = string.Empty;
			Tables.GetTable("shop").text = "stored";
			bool done = false;
			// Loaded wraps LoadTables so done is set only after the whole coroutine has finished.
			Tables.instance.StartCoroutine(Loaded(Tables.instance.LoadTables(true), () => done = true));
			Until(() => done);
			Assert.Equal(new[] { "/items.tsv" }, server.asked);
			Assert.Equal(items, Tables.GetTable("items").text);
			Assert.Equal(new[] { "stored" }, Tables.GetTable("shop").lines);
		}
	}

	static System.Collections.IEnumerator Loaded(System.Collections.IEnumerator routine, Action then){
		yield return Tables.instance.StartCoroutine(routine);
		then();
	}

	[Fact]
	public void AssetFoundNowhereLogsAnErrorAndGivesNull(){
		var play = Play.Start();
		using (var server = new Server(new Dictionary<string, byte[]> { { "/assets/ui/menu.unity3d", new byte[] { 1 } } })){
			AssetsDownload.instance.assetsURL = server.url + "/assets";
			// The prefab is requested as /assets/ui/menu.unity3d; both loads run at once, so the
			// requested paths are sorted before comparing.
			Load("UI/Menu.prefab");
			Load("Pictures/Missing.png");
			Until(() => Assets.IsLoaded("ui/menu.prefab") && play.Log().Contains("www error"));
			server.asked.Sort();
			Assert.Equal(new[] { "/assets/pictures/missing.png", "/assets/ui/menu.unity3d" }, server.asked);
			Assert.Contains("Error: Can't download asset " + server.url + "/assets/pictures/missing.png, www error: 404", play.Log());
			// After the 404 the asset counts as not loaded, both getters give null, and the lookup
			// logs a not-found error.
			Assert.False(Assets.IsLoaded("Pictures/Missing.png"));
			Assert.Null(Assets.GetAssetTexture("Pictures/Missing.png"));
			Assert.Null(Assets.GetAssetText("Pictures/Missing.png"));
			Assert.Contains("Error: Asset Pictures/Missing.png not found", play.Log());
		}
	}
}
