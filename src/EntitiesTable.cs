/*
 * Builds the entity types from the tab-separated "entities" table and stores them, in table order,
 * on Entities.instance. A row whose first cell is "name" defines the column map, and rows whose
 * first cell is empty or holds "//" are skipped. Any other row either starts a new EntityType or,
 * when its first cell is "-state", adds one more state to the type begun above it. GetEntityState
 * fills each state from the row, and GetRecipes and GetDrop split list cells into typed arrays.
 * The header row has to come before the data rows, since every cell is looked up by column name.
 */
using UnityEngine;
using System.Collections;

public class EntitiesTable : TableBase {
    public static void Load() {
        Console.Log("Load entities table");
        Table table = Tables.GetTable("entities");
        // Maps each trimmed header name to its cell index, for example "prefab" to 2 when it is
        // the third cell of the header row.
        Hashtable columns = new Hashtable();
        ArrayList typesList = new ArrayList();
        int i = 0;
        // state is true only while handling a "-state" row. entityStateName carries the first cell
        // of the last handled row, so such a row can reuse it.
        bool state = false;
        string entityStateName = string.Empty;
        EntityType entityType = null;

        // parse
        foreach (string line in table.lines) {
            // split line string
            string[] row = line.Split('\t');

            // cell data
            string cell = row[0];

            // reset state parameter
            state = false;

            // ignore line case
            if (cell == string.Empty || cell.Contains("//")) {
                continue;
            }

            // state parameter
            else if (cell == "-state") {
                // A "-state" row takes the previous row's first cell, and that value is stored
                // back into entityStateName below. So every "-state" row in a run under a "tree"
                // row sees "tree" and extends the same entityType.
                cell = entityStateName;
                state = true;
            }

            // columns string
            else if (cell == "name") {
                // columns iterator
                for (int j = 0; j < row.Length; j++) {
                    // get column name
                    string column = row[j].Trim();

                    // add column
                    try {
                        if (column != string.Empty) {
                            // Hashtable.Add throws on a repeated name. The catch logs it, and the
                            // first index for that name stays in use.
                            columns.Add(column, j);
                        }
                    } catch {
                        Console.Error("Can't add column " + column);
                    }
                }

                // go to next line
                continue;
            }

            // create new type
            if (!state) {
                // Only a type-starting row creates a type. price and recipes start as empty
                // arrays, so later code can read their Length without a null check.
                entityType = new EntityType();
                entityType.name = cell;
                entityType.price = new ItemPrice[0];
                entityType.recipes = new ItemRecipeType[0];
            }

            // parse data
            if (entityType != null) {
                if (!state) {
                    // prefab cell
                    string prefab = GetCell(row, columns["prefab"], entityType.name);
                    // The prefab name falls back to the entity's own name, so a "tree" row with no
                    // prefab cell looks up "entities/tree.prefab".
                    AssetType asset = AssetsPackage.GetByPath("entities/" + prefab + ".prefab");
                    if (asset != null) {
                        entityType.entityPrefab = asset.prefab;
                    }
                    else {
                        Console.Error("Entity " + entityType.name + " prefab not found");
                    }

                    // icon cell
                    string icon = GetCell(row, columns["icon"], entityType.name);
                    // The icon is tried at three paths in turn, and the first hit wins. If none
                    // matches, icon stays unset and no error is logged.
                    asset = AssetsPackage.GetByPath("items/" + icon + ".png");
                    if (asset == null) {
                        asset = AssetsPackage.GetByPath(icon);
                    }
                    if (asset == null) {
                        asset = AssetsPackage.GetByPath("items/entities" + icon + ".png");
                    }
                    if (asset != null) {
                        entityType.icon = asset.texture;
                    }

                    // required scenes
                    entityType.requiredScenes = GetCell(row, columns["required_scenes"], string.Empty);

                    // unpackable
                    entityType.unpackable = bool.Parse(GetCell(row, columns["unpackable"], "FALSE"));

                    // recipes
                    string recipes = GetCell(row, columns["recipes"], string.Empty);
                    if (recipes != string.Empty) {
                        entityType.recipes = GetRecipes(recipes);
                    }

                    // spawn
                    int spawnChance = int.Parse(GetCell(row, columns["spawn_chance"], "-1"));
                    // -1 is the marker for an empty cell, so a row without a spawn value leaves
                    // spawnChance at its default.
                    if (spawnChance != -1) {
                        entityType.spawnChance = spawnChance;
                    }
                }

                // state cell
                string entityState = GetCell(row, columns["state"], string.Empty);
                // A row with an empty state cell adds no state. A type row that has a state cell
                // gets a new one-element array holding that state.
                if (entityState != string.Empty) {
                    // resize states array
                    if (state && entityType.states != null) {
                        // Grows the array by one and copies the old states in order, so states
                        // keep table order. A type row "seed" followed by "-state" rows "grow" and
                        // "ripe" gives [seed, grow, ripe], which NextState walks in that order.
                        EntityStateType[] newStates = new EntityStateType[entityType.states.Length + 1];
                        int k = 0;

                        foreach (EntityStateType oldState in entityType.states) {
                            newStates[k] = oldState;
                            k++;
                        }

                        entityType.states = newStates;
                    }
                    else {
                        entityType.states = new EntityStateType[1];
                    }

                    // set state
                    entityType.states[entityType.states.Length - 1] = GetEntityState(entityType, row, columns);
                }

                // add type
                if (!state) {
                    // Each type is listed once, at its own row. Later "-state" rows change the
                    // same object through entityType.
                    typesList.Add(entityType);
                }
            }

            // remember state name
            entityStateName = cell;

            // count lines
            i++;
        }

        // to array
        Entities.instance.types = new EntityType[typesList.Count];
        for (int k = 0; k < typesList.Count; k++) {
            Entities.instance.types[k] = typesList[k] as EntityType;
        }
    }

    /// <summary>
    /// Reads the state columns of one row into a new EntityStateType. int.Parse throws on
    /// non-numeric timer, max_drops or action_delay text, and that error leaves Load. action_delay
    /// goes through int.Parse, so a value like "0.5" is rejected.
    /// </summary>
    public static EntityStateType GetEntityState(EntityType entityType, string[] row, Hashtable columns) {
        EntityStateType entityState = new EntityStateType();

        entityState.name = GetCell(row, columns["state"], string.Empty);
        entityState.nextState = GetCell(row, columns["next_state"], string.Empty);
        entityState.timer = int.Parse(GetCell(row, columns["timer"], "0"));
        entityState.timerItems = GetPrices(GetCell(row, columns["timer_items"], string.Empty));
        entityState.requiredItems = GetPrices(GetCell(row, columns["required_items"], string.Empty));
        entityState.dropItems = GetDrop(GetCell(row, columns["drop_items"], string.Empty));
        entityState.maxDrops = int.Parse(GetCell(row, columns["max_drops"], "0"));
        entityState.action = GetCell(row, columns["action"], string.Empty);
        entityState.actionDelay = int.Parse(GetCell(row, columns["action_delay"], "0"));

        // The action icon is looked up by its exact path, with no folder or extension added, and
        // is left unset when missing.
        string iconName = GetCell(row, columns["action_icon"], string.Empty);
        if (iconName != string.Empty) {
            AssetType iconAsset = AssetsPackage.GetByPath(iconName);
            if (iconAsset != null) {
                entityState.actionIcon = iconAsset.texture;
            }
        }

        entityState.fxName = GetCell(row, columns["fx"], string.Empty);

        return entityState;
    }

    /// <summary>
    /// Splits comma-separated "type:min:max:chance" entries. "wood:2:5:50" gives 2 to 5 wood at
    /// chance 50, and "wood:3" gives exactly 3 at 100. A bare "wood" keeps minCount at its field
    /// default of 1, so it gives 1 at 100. A blank cell gives an empty array.
    /// </summary>
    public static EntityDropItem[] GetDrop(string cell) {
        if (cell.Trim() == string.Empty) {
            return new EntityDropItem[0];
        }

        string[] entries = cell.Split(',');
        EntityDropItem[] drops = new EntityDropItem[entries.Length];

        int i = 0;
        foreach(string entry in entries) {
            string[] parts = entry.Trim().Split(':');

            EntityDropItem drop = new EntityDropItem();
            drop.itemType = parts[0];
            if (parts.Length > 1) {
                drop.minCount = int.Parse(parts[1]);
            }
            if (parts.Length > 2) {
                drop.maxCount = int.Parse(parts[2]);
            }
            else {
                // With no max, the range collapses to the minimum, so a fixed count needs only one
                // number.
                drop.maxCount = drop.minCount;
            }
            if (parts.Length > 3) {
                drop.chance = int.Parse(parts[3]);
            }
            else {
                drop.chance = 100;
            }

            drops[i] = drop;
            i++;
        }

        return drops;
    }

    /// <summary>
    /// Splits comma-separated "type:level:count" entries into recipes. "axe:3:2" makes 2 axes and
    /// needs level 3. A bare "axe" makes 1 axe, with requiredLevel left at 0.
    /// </summary>
    public static ItemRecipeType[] GetRecipes(string cell) {
        if (cell.Trim() == string.Empty) {
            return new ItemRecipeType[0];
        }

        string[] entries = cell.Split(',');
        ItemRecipeType[] recipes = new ItemRecipeType[entries.Length];

        int i = 0;
        foreach(string entry in entries) {
            string[] parts = entry.Trim().Split(':');

            ItemRecipeType recipe = new ItemRecipeType();
            recipe.item = new ItemPrice();
            recipe.item.typeName = parts[0];
            recipe.item.count = 1;

            if (parts.Length > 1) {
                recipe.requiredLevel = int.Parse(parts[1]);
            }

            if (parts.Length > 2) {
                recipe.item.count = int.Parse(parts[2]);
            }

            recipes[i] = recipe;
            i++;
        }

        return recipes;
    }
}
