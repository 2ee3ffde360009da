/*
 * Reads the experience column of the "experience" table into PlayerExperience.instance.types, one
 * entry per parsed data row, in table order.
 */
using UnityEngine;
using System.Collections;

public class ExperienceTable : TableBase {
    public static void Load() {
        Console.Log("Load experience table");
        Table table = Tables.GetTable("experience");
        Hashtable columns = new Hashtable();
        ArrayList levelsList = new ArrayList();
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
            else if (cell == "level") {
                // columns iterator
                for (int j = 0; j < row.Length; j++) {
                    // get column name
                    string column = row[j];

                    // Header cells are not trimmed, and a repeated name throws here with nothing
                    // to catch it.
                    columns.Add(column, j);
                }

                // go to next line
                continue;
            }

            // parse data
            else {
                // exp cell
                try {
                    // A row whose value fails to parse is skipped silently, so every later row
                    // moves up one index.
                    string cellExp = GetCell(row, columns["experience"], "-1");
                    levelsList.Add(int.Parse(cellExp));
                }
                catch {}

                // count lines
                i++;
            }
        }

        // to array
        PlayerExperience.instance.types = new ExperienceType[levelsList.Count];
        for (int k = 0; k < levelsList.Count; k++) {
            ExperienceType exp = new ExperienceType();
            // Entry k holds the k-th kept row. For example, rows 0, 100 and 250 give
            // types[1].experience of 100.
            exp.experience = (int)levelsList[k];
            PlayerExperience.instance.types[k] = exp;
        }
    }
}
