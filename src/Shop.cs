/*
 * Holds the shop types filled by ShopTable.Load and finds one by name; the first match wins,
 * otherwise null.
 */
using UnityEngine;

public class Shop : MonoBehaviour {

	public ShopType[] types;
	
	void Awake(){
		instance = this;
	}
	

	
	public static ShopType GetShopType(string typeName){
		foreach (var type in instance.types){
			if (type.name == typeName){
				return type;
			}
		}
		return null;
	}
	
	public static Shop instance;
	
}
