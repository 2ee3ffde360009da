/*
 * Defines item types and prices and keeps a static registry of item types: those from the items
 * table plus one wrapper per entity type, so entities can be held and spent like items. ItemPrice
 * looks up its type and the player's stack on first use and caches them. Items.Awake sets the
 * instance, and LoadEntitiesItems must run after the entity table loads and before GetItemType
 * searches.
 */
using UnityEngine;

[System.Serializable]
public class ItemTypeBase {
    public string name;
    public Texture2D icon;
    public ItemPrice[] price;
    public ShopType shopType;
    public string category;
    public string requiredScenes;
    public ItemPrice[] craftPrice;

    public bool CanBeUsed() {
        // required scene name
        if (requiredScenes != null && requiredScenes != string.Empty) {
            // requiredScenes is matched as a substring, so "farm,forest" allows both scenes.
            if (!requiredScenes.Contains(Scenes.loadedScene.name)) {
                return false;
            }
        }

        return true;
    }
}

[System.Serializable]
public class ItemRecipeType {
    public ItemPrice item;
    public int requiredLevel;
}

[System.Serializable]
public class ItemType : ItemTypeBase {
    public GameObject itemPrefab;
    public int maxUsage = 0;
    public bool notRemovable = false;
    [System.NonSerialized]
    public EntityType entityType;

    public GameObject InstantiateItem() {
        GameObject instance = null;

        if (itemPrefab != null) {
            instance = Object.Instantiate(itemPrefab) as GameObject;
        }
        else {
            // Without a prefab, the default one is shown with the item's icon as its texture.
            instance = Object.Instantiate(Items.instance.defaultPrefab) as GameObject;
            instance.gameObject.renderer.material.mainTexture = icon;
        }

        // Naming the instance after the type drops the "(Clone)" suffix.
        instance.name = name;

        return instance;
    }
}

[System.Serializable]
public class ItemPrice {
    public string typeName;
    public int count;
    public int minLevel;
    public int maxLevel;
    ItemType itemType;
    PlayerItem playerItem;
    GUIContent content;

    public ItemType GetItemType() {
        // Cached after the first lookup that finds a type; a failed lookup is retried on every
        // call.
        if (itemType == null) {
            itemType = Items.GetItemType(typeName);
        }

        if (itemType != null) {
            return itemType;
        }
        Console.Error("Item type " + typeName + " not found");

        return null;
    }

    public PlayerItem GetPlayerItem() {
        // get player item by type
        if (playerItem == null) {
            // GetItemType must find the type here, or reading .name throws.
            playerItem = PlayerItems.GetItem(GetItemType().name, true);
        }
        // current item count is empty
        // try search new item
        else if (playerItem.count == 0) {
            // When the cached stack is empty, it is swapped for another stack of the same type if
            // one exists; otherwise the empty one is kept.
            PlayerItem item = PlayerItems.GetItem(GetItemType().name, false);
            if (item != null) {
                playerItem = item;
            }
        }
        
        return playerItem;
    }

    public bool IsEnough() {
        playerItem = GetPlayerItem();

        if (playerItem != null) {
            if (playerItem.count == 0) {
                return false;
            }

            // if has limit
            if (playerItem.type.maxUsage != 0) {
                // With a usage limit, a cost up to the remaining uses passes. Otherwise it needs a
                // second stack. For example, maxUsage 5, usage 3 and a cost of 2 gives 2 <= 2, so
                // it passes.
                float availableUsage = playerItem.type.maxUsage - playerItem.usage;

                if (count <= availableUsage) {
                    return true;
                }
                else {
                    if (playerItem.count > 1) {
                        return true;
                    }
                }
            }
            else {
                // Without a usage limit, the stack count must cover the price: 3 wood pay a price
                // of 3 but not 4.
                if (playerItem.count >= count) {
                    return true;
                }
            }
        }

        return false;
    }

    public GUIContent GetContent() {
        if (content == null) {
            // The label is built once from count, so it keeps that first value.
            content = new GUIContent(count.ToString(), GetItemType().icon);
        }

        if (content != null) {
            return content;
        }

        return null;
    }
}

public class Items : MonoBehaviour {
    public GameObject defaultPrefab;
    // types
    public ItemType[] types;
    public static Items instance;
    /// <summary>
    /// Wrapper item types for entities, filled by LoadEntitiesItems.
    /// </summary>
    private ItemType[] entitiesTypes;

    void Awake() {
        instance = this;
    }

    public static void LoadEntitiesItems() {
        // to array
        instance.entitiesTypes = new ItemType[Entities.instance.types.Length];

        for (int i = 0; i < Entities.instance.types.Length; i++) {
            // get entity type
            EntityType entityType = Entities.instance.types[i];

            // create new item type
            ItemType newType = new ItemType();
            // The wrapper shares the entity's name, so GetItemType finds it by the name that
            // Entity.Pack adds.
            newType.name = entityType.name;
            newType.category = entityType.category;
            newType.icon = entityType.icon;
            newType.price = entityType.price;
            newType.entityType = entityType;
            newType.requiredScenes = entityType.requiredScenes;

            instance.entitiesTypes[i] = newType;
        }
    }

    /// <summary>
    /// Regular types are searched first, so a table item wins over an entity of the same name.
    /// Returns null when neither list matches.
    /// </summary>
    public static ItemType GetItemType(string name) {
        // usual item types
        foreach (ItemType itemType in instance.types) {
            if (itemType.name == name) {
                return itemType;
            }
        }

        // entity item types
        foreach (ItemType entityType in instance.entitiesTypes) {
            if (entityType.name == name) {
                return entityType;
            }
        }

        return null;
    }
}
