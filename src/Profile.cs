/*
 * Keeps each named profile in PlayerPrefs under keys "profile_<name>_profile", "_entities",
 * "_items" and "_quests". Load only copies the stored JSON strings into Player, PlayerEntities,
 * PlayerItems and PlayerQuests, and their Unserialize methods must run afterwards. Save serializes
 * all four and writes them back under the prefix of the last loaded profile.
 */
using UnityEngine;

//методы для записи профиля в PlayerPrefs (то место, где хранятся значения сейва)
public class Profile : MonoBehaviour
{
	public TextAsset defaultProfile;
	public TextAsset defaultEntities;
	public TextAsset defaultItems;
	
public static string prefix = "profile_";
	
	public static Profile instance;
	
	void Awake()
	{
		instance = this;
	}

	public static bool Load(string profileName)
		{
			Player.instance.profile = profileName;
			// The static prefix set here is the one Save uses, so Load must run before Save can
			// target the right profile.
			prefix = "profile_" + profileName + "_";
			Player.instance.serializedProfile = PlayerPrefs.GetString(prefix + "profile", instance.defaultProfile.text);
			PlayerEntities.instance.serializedEntities = PlayerPrefs.GetString(prefix + "entities", instance.defaultEntities.text);
			PlayerItems.instance.serializedItems = PlayerPrefs.GetString(prefix + "items", instance.defaultItems.text);
			PlayerQuests.instance.serializedQuests = PlayerPrefs.GetString(prefix + "quests", string.Empty);
			// True only when the profile was saved before. Otherwise the default TextAssets were
			// used, and quests start empty.
			if (PlayerPrefs.HasKey(prefix + "profile")) {
				return true;
			}
			return false;
		}
		
		//удаление содержимого
		public static void Delete(string profileName)
		{
			// A local prefix is used here, so deleting one profile never changes the static prefix
			// or the data that is loaded.
			string prefix = "profile_" + profileName + "_";
			PlayerPrefs.DeleteKey(prefix + "profile");
			PlayerPrefs.DeleteKey(prefix + "entities");
			PlayerPrefs.DeleteKey(prefix + "items");
			PlayerPrefs.DeleteKey(prefix + "quests");
		}

		//сохранение ключей профиля
		public static void Save()
		{
			Console.Log("Save Profile");
			// Each Serialize also refreshes its own component's stored string. PlayerPrefs.Save
			// then writes everything to disk.
			PlayerPrefs.SetString(prefix + "profile", Player.Serialize()); //сохраняет в прифс текущий предмеет по ключу прификс + ключ профиля
			PlayerPrefs.SetString(prefix + "entities", PlayerEntities.Serialize());
			PlayerPrefs.SetString(prefix + "items", PlayerItems.Serialize());
			PlayerPrefs.SetString(prefix + "quests", PlayerQuests.Serialize());
			PlayerPrefs.Save();//записывает в файликс
		}
}
