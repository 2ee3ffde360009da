/*
 * Boot coroutine. It waits for Tables.Load to finish, then loads language, entities, shop, items,
 * prices, quests, experience and payments in this fixed order.
 */
using UnityEngine;
using System.Collections;

public class Mage : MonoBehaviour
{
	public static Mage instance;
	
	void Awake()
	{
		instance = this;
	}

	public static IEnumerator Init()
	{
		yield return instance.StartCoroutine( Tables.Load() );
		Language.Load();
		EntitiesTable.Load();
		ShopTable.Load();
		ItemsTable.Load();
		Items.LoadEntitiesItems();
		ShopTable.LoadPrices();
		QuestsTable.Load();
		ExperienceTable.Load();
		Payments.Load();
	}
}
