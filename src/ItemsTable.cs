/*
 * Fills Items.instance.types from the tab-separated "items" table. A first cell of "name" marks
 * the header, rows with an empty or "//" first cell are skipped, and each other row becomes one
 * ItemType named by its first cell.
 */
using UnityEngine;
using System.Collections;

public class ItemsTable : TableBase {
    public static void Load() {
        Console.Log("Load items table");
        Table table = Tables.GetTable("items");
        Hashtable columns = new Hashtable();
        ArrayList itemsList = new ArrayList();
        int i = 0;

        // parse
        foreach (string line in table.lines) {
            // split line string
            string[] row = line.Split('\t');

            // cell data
            string cell = row[0];

            // ignore line case
            if (cell == string.Empty || cell.Contains("//")) {
                continue;
            }

            // columns string
            if (cell == "name") {
                // columns iterator
                for (int j = 0; j < row.Length; j++) {
                    // get column name
                    string column = row[j];

                    // Header cells are not trimmed here, and a repeated name throws out of Load.
                    columns.Add(column, j);
                }
            }

            // parse data
            else {
                // create type
                ItemType itemType = new ItemType();
                // price starts empty, so readers never meet null when the price cell is blank.
                itemType.name = cell;
                itemType.price = new ItemPrice[0];

                // parse data
                if (itemType != null) {
                    // assign columns
                    try {
                        // category cell
                        itemType.category = GetCell(row, columns["category"], string.Empty);

                        // prefab cell
                        AssetType asset = AssetsPackage.GetByPath("items/" + GetCell(row, columns["prefab"], itemType.name) + ".prefab");
                        // Prefab and icon names fall back to the item's own name: an "apple" row
                        // with neither cell looks up "items/apple.prefab" and "items/apple.png".
                        if (asset != null) {
                            itemType.itemPrefab = asset.prefab;
                        }

                        // icon cell
                        asset = AssetsPackage.GetByPath("items/" + GetCell(row, columns["icon"], itemType.name) + ".png");
                        if (asset != null) {
                            itemType.icon = asset.texture;
                        }

                        // required scenes
                        itemType.requiredScenes = GetCell(row, columns["required_scenes"], string.Empty);

                        // price cell
                        string cellPrice = GetCell(row, columns["price"], string.Empty);
                        if (cellPrice != string.Empty) {
                            itemType.price = GetPrices(cellPrice);
                        }

                        // max usage
                        itemType.maxUsage = int.Parse(GetCell(row, columns["max_usage"], "0"));

                        // not removable
                        itemType.notRemovable = bool.Parse(GetCell(row, columns["not_removable"], "FALSE"));

                        // craft price cell
                        string cellCraftPrice = GetCell(row, columns["craft_price"], string.Empty);
                        if (cellCraftPrice != string.Empty) {
                            // craftPrice stays null when the cell is empty.
                            itemType.craftPrice = GetPrices(cellCraftPrice);
                        }
                    }
                    catch {
                        // A failure in any column is logged, and the item is still added with the
                        // fields read before it. A max_usage of 0 means no usage limit, as
                        // IsEnough treats it.
                        Console.Error("Item " + itemType.name + " parse error");
                    }

                    itemsList.Add(itemType);
                }

                i++;
            }
        }

        // to array
        Items.instance.types = new ItemType[itemsList.Count];
        for (int k = 0; k < itemsList.Count; k++) {
            Items.instance.types[k] = itemsList[k] as ItemType;
        }
    }
}
