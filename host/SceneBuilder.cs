// The host's scene: plays the part of Unity's scene and prefabs, building in code, from data/, the
// objects and components the game's scripts expect. Art is blank placeholders named for what they stand for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using MagePathLib;
using UnityEngine;

public static class SceneBuilder
{
	/// <summary>
	/// Relative to the working folder until replaced, for instance with FindData's result; Read
	/// joins every file name to it, and File.ReadAllText throws when a file is missing.
	/// </summary>
	public static string dataDir = "data";
	public static string profileName = "player";
	/// <summary>Where AssetsDownload fetches assets that are not bundled.</summary>
	public static string assetsURL = "http://127.0.0.1:8000/assets";
	/// <summary>When set, Tables is online and downloads each table from here (NAME.tsv).</summary>
	public static string tablesURL;

	/// <summary>
	/// These layer numbers serve both as GameObject.layer values and as bit positions in Control's
	/// masks, so they must stay distinct and below 32.
	/// </summary>
	public const int groundLayer = 8;
	public const int clickableLayer = 9;
	public const int characterLayer = 10;
	public const int gridLayer = 11;
	/// <summary>
	/// Side of each scene's square ground in world units and of its cell grid: 30 by 30 gives 900
	/// node objects per scene type.
	/// </summary>
	const int groundSize = 30;

	/// <summary>
	/// Each name N is read from N.tsv in the data folder and, when online, gets the url
	/// tablesURL/N.tsv; this order is the order of Tables.tables.
	/// </summary>
	static readonly string[] tableNames = { "entities", "items", "shop", "quests", "experience", "language" };
	/// <summary>
	/// Each name needs scenes/NAME.json in the data folder and a key in SceneTypeOf's spawn
	/// dictionary, or Build throws.
	/// </summary>
	static readonly string[] sceneNames = { "start", "main", "island" };
	static readonly string[] effectNames = { "magic", "destroy", "storm", "lightning" };
	static readonly string[] characterClips = { "idle", "walk", "run", "sit", "fly", "level_up", "action", "chop", "dig", "build" };

	/// <summary>The data folder beside the working folder or the program, looking upward.</summary>
	public static string FindData(){
		// Tries the working folder first, then the program folder, climbing each up to the root;
		// the first folder named data that holds entities.tsv wins, e.g. running from
		// project/bin/Debug returns project/data.
		foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory }){
			for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent){
				string candidate = Path.Combine(dir.FullName, "data");
				if (File.Exists(Path.Combine(candidate, "entities.tsv"))){
					return candidate;
				}
			}
		}
		// When nothing is found, the relative name is returned, so later reads resolve against the
		// working folder.
		return "data";
	}

	static string Read(string file){
		return File.ReadAllText(Path.Combine(dataDir, file));
	}

	/// <summary>Builds the prefabs, then the scene's objects, and wakes them in order.</summary>
	public static void Build(){
		// Objects created from here until the flag is cleared are made as assets outside the
		// scene: the entity, item-drop and effect prefabs and the scene-type roots.
		Engine.buildingAssets = true;
		var entityPrefabs = new List<GameObject>();
		// Splitting on '\n' alone leaves a trailing '\r' with Windows line ends; every cell tested
		// below is trimmed, so the checks still match.
		foreach (string line in Read("entities.tsv").Split('\n')){
			string[] cells = line.Split('\t');
			string name = cells[0].Trim();
			// Skips blank rows, the header (name), rows whose first cell is -state and first cells
			// containing //. A non-empty eighth cell gives states and a fifth cell of exactly TRUE
			// sets packable; short rows count as false for both.
			if (name != string.Empty && name != "name" && name != "-state" && !name.Contains("//")){
				entityPrefabs.Add(EntityPrefab(name, cells.Length > 7 && cells[7].Trim() != string.Empty, cells.Length > 4 && cells[4].Trim() == "TRUE"));
			}
		}
		var itemDrop = ItemDropPrefab();
		var effects = new List<GameObject>();
		foreach (string name in effectNames){
			effects.Add(Prefab(name));
		}
		var scenes = new List<SceneType>();
		foreach (string name in sceneNames){
			scenes.Add(SceneTypeOf(name));
		}
		// From here new objects belong to the scene; top-level ones are created inactive through
		// Inactive and recorded in order.
		Engine.buildingAssets = false;

		// Top-level scene objects in creation order, switched on in this same order once every
		// field is set.
		var order = new List<GameObject>();

		var cameraObject = Inactive("Main Camera", order);
		cameraObject.tag = "MainCamera";
		// Fixed isometric angle: 30 degrees down and 45 around; with a 15 degree field of view,
		// only objects between 100 and 250 units from the camera are drawn.
		cameraObject.transform.eulerAngles = new Vector3(30, 45, 0);
		var camera = Add<Camera>(cameraObject);
		camera.fieldOfView = 15;
		camera.nearClipPlane = 100;
		camera.farClipPlane = 250;
		Add<AudioListener>(cameraObject);
		Add<IsoCameraFollow>(cameraObject);
		Add<IsoCameraZoom>(cameraObject);
		Add<CameraDrag>(cameraObject);

		// Each Manager call makes its own top-level object named after the component type, so the
		// order of these calls is the order of activation at the end.
		Manager<Console>(order);
		Manager<GameConsole>(order);
		Manager<Game>(order).profileName = profileName;
		Manager<Mage>(order);
		var tables = Manager<Tables>(order);
		// online only tests tablesURL for null, and every table still gets its local text, so each
		// NAME.tsv must exist in both modes.
		tables.online = tablesURL != null;
		tables.tables = new Table[tableNames.Length];
		for (int i = 0; i < tableNames.Length; i++){
			tables.tables[i] = new Table { name = tableNames[i], url = tablesURL == null ? string.Empty : tablesURL + "/" + tableNames[i] + ".tsv", text = Read(tableNames[i] + ".tsv") };
		}
		Manager<Language>(order);
		Manager<Entities>(order);
		Manager<Items>(order).defaultPrefab = itemDrop;
		Manager<Shop>(order);
		Manager<Quests>(order);
		Manager<PlayerExperience>(order);
		var payments = Manager<Payments>(order);
		// The Android payments part lives on the Payments object itself; prefix followed by
		// postfix is the common start of both skus.
		var android = Add<PaymentsAndroid>(payments.gameObject);
		android.skus = new[] { "com.example.game.crystals_10", "com.example.game.crystals_50" };
		android.prefix = "com.example.game.";
		android.postfix = "crystals_";
		var profile = Manager<Profile>(order);
		// profile.json, entities.json and items.json are read at build time, so all three must be
		// present in the data folder.
		profile.defaultProfile = new TextAsset(Read("profile.json"));
		profile.defaultEntities = new TextAsset(Read("entities.json"));
		profile.defaultItems = new TextAsset(Read("items.json"));
		Manager<Player>(order);
		Manager<PlayerItems>(order);
		Manager<PlayerQuests>(order);
		// Must match the entities.tsv row that EntityPrefab builds as the character, with its
		// controller, model and animations.
		Manager<PlayerCharacterControl>(order).characterName = "character";
		Manager<Scenes>(order).types = scenes.ToArray();
		Manager<Assets>(order);
		var package = Manager<AssetsPackage>(order);
		var embedded = new List<AssetType>();
		// Each entity yields two embedded assets: its prefab at entities/NAME.prefab and a
		// placeholder icon at items/NAME.png.
		foreach (var prefab in entityPrefabs){
			embedded.Add(package.CreateAssetType(prefab, "entities/" + prefab.name + ".prefab"));
			embedded.Add(package.CreateAssetType(Texture(prefab.name), "items/" + prefab.name + ".png"));
		}
		// Only blank first cells and the header are skipped here; a name present in both tables is
		// added once by each loop.
		foreach (string line in Read("items.tsv").Split('\n')){
			string name = line.Split('\t')[0].Trim();
			if (name != string.Empty && name != "name"){
				embedded.Add(package.CreateAssetType(Texture(name), "items/" + name + ".png"));
			}
		}
		package.embeddedAssets = embedded.ToArray();
		Manager<AssetsDownload>(order).assetsURL = assetsURL;
		Manager<Clocks>(order);
		Manager<Effects>(order).prefabs = effects.ToArray();
		var sound = Manager<Sound>(order);
		Add<AudioSource>(sound.gameObject);
		// The array starts empty and grows by one per name through Array.Resize, so sounds keep
		// the order of the list; each clip is a 0.5 placeholder named like its sound.
		sound.sounds = new SoundType[0];
		foreach (string name in new[] { "take", "put", "reject", "success", "level_up", "action", "chop", "dig", "build" }){
			var soundType = Defaults(new SoundType());
			soundType.name = name;
			soundType.clip = new AudioClip(name, 0.5f);
			Array.Resize(ref sound.sounds, sound.sounds.Length + 1);
			sound.sounds[sound.sounds.Length - 1] = soundType;
		}
		Manager<GameDrop>(order);
		Manager<GameAutosave>(order);
		Manager<GameQuit>(order);
		Manager<Flurry>(order);
		var control = Manager<Control>(order);
		// With layers 9 and 8, clickableMask is 512 + 256 = 768, covering clickable entities and
		// the ground, while groundMask and moveMask are 256.
		control.clickableMask = (1 << clickableLayer) | (1 << groundLayer);
		control.groundMask = 1 << groundLayer;
		control.moveMask = 1 << groundLayer;
		var selector = Manager<ControlSelector>(order);
		selector.mark = Child(selector.gameObject, "mark", Vector3.zero);
		Add<Renderer>(selector.mark).enabled = false;
		selector.markDefaultMaterial = new Material { name = "mark", color = Color.green };
		selector.markWrongMaterial = new Material { name = "mark_wrong", color = Color.red };
		selector.labelName = Label(selector.gameObject, "labelName");
		selector.labelHint = Label(selector.gameObject, "labelHint");
		selector.labelTime = Label(selector.gameObject, "labelTime");
		selector.labelIcon = Child(selector.gameObject, "labelIcon", Vector3.zero);
		Add<Renderer>(selector.labelIcon);
		var mover = Manager<ControlMoveTarget>(order);
		mover.grid = Child(mover.gameObject, "grid", Vector3.zero);
		Add<Renderer>(mover.grid).enabled = false;
		Manager<ControlUseTarget>(order);
		Manager<PlayerEntities>(order);

		BuildGui(order);

		// order holds only top-level scene objects; prefabs made earlier are not in it and are not
		// switched on here.
		foreach (var go in order){
			go.SetActive(true);
		}
	}

	/// <summary>
	/// One inactive GUI root, added to order after every manager, with each GUI component on its
	/// own child named after its type.
	/// </summary>
	static void BuildGui(List<GameObject> order){
		var guiObject = Inactive("GUI", order);
		var gui = Add<Gui>(guiObject);
		gui.skin = new GUISkin();
		gui.skin.customStyles = new[] { new GUIStyle("Box"), new GUIStyle("Window Title"), new GUIStyle("Modal Background") };
		gui.agreeButtonTexture = Texture("agree");
		gui.cancelButtonTexture = Texture("cancel");
		GuiPart<GuiItemSlotElement>(guiObject);
		var actions = GuiPart<GuiActions>(guiObject);
		actions.panelRect = new Rect(0, 0, 400, 80);
		actions.moveButtonTexture = Texture("move");
		actions.rotateButtonTexture = Texture("rotate");
		actions.packButtonTexture = Texture("pack");
		actions.speedUpButtonTexture = Texture("speed_up");
		var bottom = GuiPart<GuiBottomPanel>(guiObject);
		bottom.panelRect = new Rect(0, 0, 600, 100);
		bottom.buttons = new GuiBottomButton[6];
		string[] bottomNames = { "shop", "inventory", "slot", "slot", "slot", "friends" };
		// bottom.buttons is sized 6 separately, so bottomNames must keep six entries; e.g. i = 3
		// is a slot with no image and rect (300, 0, 90, 90).
		for (int i = 0; i < bottomNames.Length; i++){
			bottom.buttons[i] = Defaults(new GuiBottomButton());
			bottom.buttons[i].name = bottomNames[i];
			bottom.buttons[i].rect = new Rect(i * 100, 0, 90, 90);
			bottom.buttons[i].content = new GUIContent(string.Empty, i >= 2 && i <= 4 ? null : Texture(bottomNames[i]));
			bottom.buttons[i].isSlot = i >= 2 && i <= 4;
			bottom.buttons[i].isSticker = i == 5;
		}
		bottom.slotStyle = new GUIStyle("slot");
		var top = GuiPart<GuiTopPanel>(guiObject);
		top.panelRect = new Rect(0, 0, 60, 260);
		top.visibleButton = new GUIStyle("unfold") { fixedHeight = 20 };
		top.buttons = new GuiTopButton[4];
		string[] topNames = { "save", "sound", "music", "quit" };
		for (int i = 0; i < topNames.Length; i++){
			// Built with an object initializer rather than Defaults, so other fields keep
			// GuiTopButton's own initial values; each button gets NAME, NAME_on and NAME_off
			// placeholders.
			top.buttons[i] = new GuiTopButton { name = topNames[i], icon = Texture(topNames[i]), onIcon = Texture(topNames[i] + "_on"), offIcon = Texture(topNames[i] + "_off") };
		}
		var experience = GuiPart<GuiExperience>(guiObject);
		experience.backgroundRect = new Rect(10, 10, 260, 60);
		experience.playerLevelRect = new Rect(20, 20, 40, 40);
		experience.playerExperienceRect = new Rect(70, 30, 190, 20);
		GuiPart<GuiLoadScreen>(guiObject).enabled = false;
		var change = GuiPart<GuiChangeScreen>(guiObject);
		Add<GUITexture>(change.gameObject).enabled = false;
		Add<Animation>(change.gameObject).AddClip(new AnimationClip("switch", 0.4f), "switch");
		var shop = GuiPart<GuiShop>(guiObject);
		shop.wndRect = new Rect(0, 0, 800, 500);
		string[] categories = { "PLANTS", "BUILDINGS", "GOODS", "PAYMENTS" };
		shop.categories = new GuiShopCategory[categories.Length];
		for (int i = 0; i < categories.Length; i++){
			shop.categories[i] = new GuiShopCategory { name = categories[i], icon = Texture(categories[i]) };
		}
		shop.currentCategory = categories[0];
		Window<GuiInventory>(guiObject);
		Window<GuiCraft>(guiObject);
		Window<GuiQuests>(guiObject);
		Window<GuiMailbox>(guiObject);
		var map = Window<GuiMap>(guiObject);
		// All three buttons share the rect (100, 100, 120, 80); island needs level 2 and the quest
		// MAIN_1_NEST, and volcano is disabled.
		map.buttons = new[] {
			MapButton("main", 0, string.Empty, true),
			MapButton("island", 2, "MAIN_1_NEST", true),
			MapButton("volcano", 0, string.Empty, false),
		};
		Window<GuiDialog>(guiObject);
		Window<GuiLevelUp>(guiObject);
		Window<GuiRequiredItems>(guiObject);
	}

	static GuiMapButton MapButton(string scene, int level, string quest, bool enabled){
		var button = Defaults(new GuiMapButton());
		button.scene = scene;
		button.texture = Texture(scene);
		button.rect = new Rect(100, 100, 120, 80);
		button.requiredLevel = level;
		button.requiredQuestName = quest;
		button.enabled = enabled;
		return button;
	}

	static T Window<T>(GameObject gui) where T : GuiWindow {
		var window = GuiPart<T>(gui);
		window.wndRect = new Rect(0, 0, 600, 400);
		return window;
	}

	static T GuiPart<T>(GameObject gui) where T : MonoBehaviour {
		return Add<T>(Child(gui, typeof(T).Name, Vector3.zero));
	}

	static GameObject Inactive(string name, List<GameObject> order){
		var go = new GameObject(name);
		// Deactivated before any component is added, so Awake waits for the final SetActive(true),
		// since Engine.Activate skips objects not active in the hierarchy.
		go.SetActive(false);
		order.Add(go);
		return go;
	}

	static T Manager<T>(List<GameObject> order) where T : MonoBehaviour {
		return Add<T>(Inactive(typeof(T).Name, order));
	}

	static GameObject Child(GameObject parent, string name, Vector3 localPosition){
		var child = new GameObject(name);
		child.transform.parent = parent.transform;
		child.transform.localPosition = localPosition;
		return child;
	}

	static TextMesh Label(GameObject parent, string name){
		var label = Child(parent, name, Vector3.zero);
		Add<Renderer>(label);
		return Add<TextMesh>(label);
	}

	static Texture2D Texture(string name){
		return new Texture2D(64, 64) { name = name };
	}

	static Material MaterialOf(string name){
		return new Material { name = name };
	}

	/// <summary>Adds a component the way the Inspector leaves it: texts empty, lists empty, styles and art as named placeholders.</summary>
	static T Add<T>(GameObject go) where T : Component {
		// Placeholders are filled right after AddComponent and before the caller sets anything, so
		// the caller's assignments win.
		return Defaults(go.AddComponent<T>());
	}

	static T Defaults<T>(T target){
		Defaults((object)target, 0);
		return target;
	}

	static void Defaults(object target, int depth){
		// Walks up the base chain and stops at the first UnityEngine type, so fields Unity base
		// classes declare, such as Behaviour.enabled, are never touched; DeclaredOnly visits each
		// field once.
		for (var type = target.GetType(); type != null && type.Namespace != "UnityEngine" && type != typeof(object); type = type.BaseType){
			foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)){
				// Only public instance fields that are still null are filled; NonSerialized fields
				// and initializer values are kept, and value types such as int or Vector3 are
				// never null.
				if (field.IsNotSerialized || field.GetValue(target) != null){
					continue;
				}
				var t = field.FieldType;
				if (t == typeof(string)){
					field.SetValue(target, string.Empty);
				}else if (t.IsArray){
					field.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
				}else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)){
					field.SetValue(target, Activator.CreateInstance(t));
				}else if (t == typeof(GUIStyle)){
					// Named after the field: a field slotStyle first gets a style named slotStyle,
					// which BuildGui then replaces with slot.
					field.SetValue(target, new GUIStyle(field.Name));
				}else if (t == typeof(Texture2D)){
					field.SetValue(target, Texture(field.Name));
				}else if (t == typeof(Material)){
					field.SetValue(target, MaterialOf(field.Name));
				}else if (t == typeof(AudioClip)){
					field.SetValue(target, new AudioClip(field.Name, 1f));
				}else if (depth < 2 && t.IsClass && t.IsSerializable && t.Namespace != "UnityEngine" && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null){
					var value = Activator.CreateInstance(t);
					Defaults(value, depth + 1);
					field.SetValue(target, value);
				}
			}
		}
	}

	static GameObject Prefab(string name){
		var go = new GameObject(name);
		Add<Renderer>(go).sharedMaterial = MaterialOf(name);
		return go;
	}

	static GameObject ItemDropPrefab(){
		var item = Prefab("item");
		var label = Label(item, "label");
		label.GetComponent<Renderer>().enabled = false;
		Add<GameItemDrop>(item).label = label;
		return item;
	}

	/// <summary>An entity's prefab: Entity, EntityControl (packable when its type is unpackable), EntityState and EntityView when it has states, a clickable box and a 2x2 footprint, with the parts its jobs need.</summary>
	static GameObject EntityPrefab(string name, bool hasStates, bool packable){
		var go = Prefab(name);
		var entity = Add<Entity>(go);
		// The character returns early: it gets no box, EntityControl, states or cell, whatever its
		// row says.
		if (name == "character"){
			go.layer = characterLayer;
			var controller = Add<CharacterController>(go);
			controller.center = new Vector3(0, 0.5f, 0);
			Add<CharacterControl>(go);
			var model = Child(go, "model", Vector3.zero);
			var animation = Add<Animation>(model);
			foreach (string clip in characterClips){
				animation.AddClip(new AnimationClip(clip, clip == "idle" || clip == "walk" || clip == "run" ? 1f : 0.8f) { wrapMode = clip == "walk" || clip == "run" || clip == "idle" ? WrapMode.Loop : WrapMode.Once }, clip);
			}
			var tool = Child(model, "tool", new Vector3(0.3f, 0.5f, 0));
			Add<Renderer>(tool);
			Add<CharacterTool>(tool).visibleAnimation = "chop";
			return go;
		}
		go.layer = clickableLayer;
		var box = Add<BoxCollider>(go);
		box.center = new Vector3(0, 0.5f, 0);
		// Centre 0.5 up with height 1 spans y 0 to 1, so the box rests on the ground; 1.6 by 1.6
		// lies within the 2 by 2 cell below.
		box.size = new Vector3(1.6f, 1f, 1.6f);
		var control = Add<EntityControl>(go);
		control.selectorScale = 2;
		control.minClickDistance = 1.5f;
		control.packable = packable;
		control.rotations = new EntityControlRotation[4];
		for (int i = 0; i < 4; i++){
			// Four rotations at 0, 90, 180 and 270 degrees, none with extra colliders.
			control.rotations[i] = new EntityControlRotation { angles = new Vector3(0, i * 90, 0), colliders = new EntityControlCollider[0] };
		}
		if (hasStates){
			// The tree and wreck cases below use this EntityView and its single view state, so
			// those rows need a non-empty eighth cell.
			Add<EntityState>(go);
			var view = Add<EntityView>(go);
			view.viewStates = new[] { Defaults(new EntityViewState()) };
			view.viewStates[0].updateMaterials = true;
			view.viewStates[0].startMaterial = MaterialOf(name + "_start");
			view.viewStates[0].waitMaterial = MaterialOf(name + "_wait");
			view.viewStates[0].endMaterial = MaterialOf(name + "_end");
		}
		var cell = Child(go, "cell", Vector3.zero);
		cell.transform.localScale = new Vector3(2, 1, 2);
		switch (name){
			case "boat":
				Child(go, "BoatSit", new Vector3(0, 0.5f, 0));
				var boat = Add<BoatFirstFly>(go);
				boat.cam = SideCamera(go, "BoatCamera");
				boat.requiredStateName = "ready";
				boat.skyStorm = MaterialOf("sky_storm");
				break;
			case "dragon":
				// DragonSpawn matches the child of the same name that SceneTypeOf adds to the main
				// scene and that dragon_nest adds at (3, 0, 3).
				entity.spawnPointName = "DragonSpawn";
				Child(go, "DragonSit", new Vector3(0, 1, 0));
				Add<Animation>(go).AddClip(new AnimationClip("fly", 1f) { wrapMode = WrapMode.Loop }, "fly");
				var fly = Add<DragonFly>(go);
				fly.cam = SideCamera(go, "DragonCamera");
				fly.requiredStateName = "fly";
				fly.skyStorm = MaterialOf("sky_storm");
				Add<DragonState>(go);
				break;
			case "dragon_nest":
				Add<DragonAdd>(go).dragonSpawn = Child(go, "DragonSpawn", new Vector3(3, 0, 3)).transform;
				break;
			case "mailbox":
				var bubble = Child(go, "bubble", new Vector3(0, 1.5f, 0));
				bubble.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
				Add<Renderer>(bubble).sharedMaterial = MaterialOf("bubble");
				Add<BubbleFly>(bubble).randomColors = new[] { Color.white, Color.yellow, Color.blue };
				bubble.SetActive(false);
				Add<Mailbox>(go).bubblePrefab = bubble;
				break;
			case "teleport":
				Add<EntityTeleport>(go);
				var sprite = Defaults(new AnimatedSprite());
				sprite.materialName = "teleport";
				sprite.uvTileX = 4;
				sprite.uvTileY = 2;
				Add<AnimatedSpriteSheet>(go).animations = new[] { sprite };
				break;
			case "cat":
				Add<CatSpawn>(go);
				var idle = new AnimationClip("idle", 2f) { wrapMode = WrapMode.Loop };
				Add<Animation>(go).AddClip(idle, "idle");
				var options = Add<AnimationOptions>(go);
				options.anim = idle;
				options.wrap = WrapMode.Loop;
				options.randomTime = true;
				break;
			case "wreck":
				var onQuest = Add<ChangeStateOnQuest>(go);
				onQuest.requiredQuestName = "MAIN_1_NEST";
				onQuest.stateName = "disable";
				go.GetComponent<EntityView>().visibleStateName = "wreckage";
				break;
			case "tree":
				Add<RandomDiffuse>(go).colors = new[] { new Color(0.2f, 0.6f, 0.2f), new Color(0.3f, 0.7f, 0.1f), new Color(0.1f, 0.5f, 0.3f) };
				var treeAnimation = Add<Animation>(go);
				var treeView = go.GetComponent<EntityView>().viewStates[0];
				treeView.updateAnimations = true;
				treeView.startAnimation = new AnimationClip("tree_start", 1f) { wrapMode = WrapMode.Loop };
				treeView.waitAnimation = new AnimationClip("tree_wait", 1f) { wrapMode = WrapMode.Loop };
				treeView.endAnimation = new AnimationClip("tree_end", 1f) { wrapMode = WrapMode.Loop };
				foreach (var clip in new[] { treeView.startAnimation, treeView.waitAnimation, treeView.endAnimation }){
					treeAnimation.AddClip(clip, clip.name);
				}
				break;
			case "palm":
				var fruit = Child(go, "coconuts", new Vector3(0, 1.5f, 0));
				Add<Renderer>(fruit);
				Add<RandomVisible>(fruit);
				break;
		}
		return go;
	}

	static Camera SideCamera(GameObject parent, string name){
		// Placed 6 back on x and z and 4 up, aimed at the parent, then left inactive; the caller
		// keeps the Camera.
		var go = Child(parent, name, new Vector3(-6, 4, -6));
		go.transform.LookAt(parent.transform);
		var camera = Add<Camera>(go);
		go.SetActive(false);
		return camera;
	}

	/// <summary>A scene type with its prefab: Scene (entities from data/scenes), ground, spawn points and the grid of cells.</summary>
	static SceneType SceneTypeOf(string name){
		// Only main is the player's location and allows saving, only island spawns randomly, and
		// every scene but main gets a home button.
		var type = new SceneType { name = name, playerLocation = name == "main", randomSpawn = name == "island", homeButton = name != "main", allowSave = name == "main" };
		type.preview = Texture(name);
		type.music = new AudioClip("music_" + name, 60f);
		var root = new GameObject(name);
		var scene = Add<Scene>(root);
		scene.entitiesList = Read(Path.Combine("scenes", name + ".json"));
		scene.ambient = new Color(0.5f, 0.5f, 0.5f);
		scene.skybox = MaterialOf("sky_" + name);
		type.prefab = root;

		var ground = Child(root, "Ground", Vector3.zero);
		ground.layer = groundLayer;
		// Scaled 30 by 30; the box is 0.1 high centred at -0.05, so the ground's top face sits at
		// y 0.
		ground.transform.localScale = new Vector3(groundSize, 1, groundSize);
		var groundBox = Add<BoxCollider>(ground);
		groundBox.center = new Vector3(0, -0.05f, 0);
		groundBox.size = new Vector3(1, 0.1f, 1);
		Add<Renderer>(ground).sharedMaterial = MaterialOf("ground_" + name);

		var spawns = new Dictionary<string, Vector3> {
			{ "start", new Vector3(0, 0, -2) }, { "main", Vector3.zero }, { "island", Vector3.zero },
		};
		// Indexing throws KeyNotFoundException for a name missing from spawns.
		Child(root, "SpawnPoint", spawns[name]);
		if (name == "main"){
			Child(root, "SpawnPointStart", new Vector3(0, 0, 9));
			Child(root, "DragonSpawn", new Vector3(11, 0, 6));
		}
		if (name == "start"){
			Add<Renderer>(Child(root, "clouds", new Vector3(0, 10, 20)));
		}

		var grid = Add<GridMapSettings>(root);
		grid.ground = ground.transform;
		grid.rows = groundSize;
		grid.cols = groundSize;
		grid.whiteMat = new Material { name = "cell_free", color = Color.white };
		grid.redMat = new Material { name = "cell_blocked", color = Color.red };
		grid.gridMap = new List<ListNodeState>();
		for (int i = 0; i < groundSize; i++){
			var row = new ListNodeState { list = new List<NodeState>() };
			for (int j = 0; j < groundSize; j++){
				// Centres run from -14.5 to 14.5, one per 1 by 1 ground cell; e.g. i 0, j 29 gives
				// (-14.5, -0.5, 14.5), below the ground's top.
				var node = Child(root, "node", new Vector3(i - groundSize / 2f + 0.5f, -0.5f, j - groundSize / 2f + 0.5f));
				node.layer = gridLayer;
				node.transform.localScale = new Vector3(1, 0.5f, 1);
				Add<BoxCollider>(node);
				Add<Renderer>(node).sharedMaterial = grid.whiteMat;
				var state = Add<NodeState>(node);
				state.i = i;
				state.j = j;
				row.list.Add(state);
			}
			grid.gridMap.Add(row);
		}
		return type;
	}
}
