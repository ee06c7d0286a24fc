using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The data tables as the game reads them through YJDataManager and YJAssetManager: every cell
    /// reads without a table error, and every row id that the code's own key lists index is there.
    /// </summary>
    public class DataTablesTests
    {
        static readonly string[] Tables = { "building", "upgrade", "achievements", "fightunit", "jobs", "exp", "trade" };

        // Columns of text or ids; every other column is read as a number.
        static readonly string[] TextColumns = { "id", "name", "desc", "require", "requires", "sprite",
            "requireBuilding", "requireBuildingText", "mmprice", "egameprice" };

        static readonly string[] Soldiers = { "melee", "range", "fly", "angle" };

        [Fact]
        public void EveryTableReadsWithoutTableErrorsAndHoldsEveryIdTheCodeIndexes()
        {
            GameTest.Start();
            YJDataManager data = YJDataManager.Instance;
            var missing = new List<string>();
            Action<string, IEnumerable<string>> has = (table, ids) =>
                missing.AddRange(ids.Where(id => data.GetWholeTable(table) == null || !data.GetWholeTable(table).ContainsKey(id))
                    .Select(id => table + ":" + id));

            foreach (string table in Tables)
                foreach (KeyValuePair<string, Dictionary<string, object>> row in data.GetWholeTable(table))
                    foreach (string column in row.Value.Keys)
                        if (column == "requires")
                            has("upgrade", (data.GetList(table, row.Key, column) ?? new List<object>()).Select(o => o.ToString()));
                        else if (column == "require" || column == "requireBuilding")
                            has(column == "require" ? "upgrade" : "building",
                                new[] { data.GetString(table, row.Key, column) }.Where(id => id != ""));
                        else if (!TextColumns.Contains(column))
                            data.GetFloat(table, row.Key, column);

            has("upgrade", List(UpgradePanel.Instance, "upgrades").Concat(List(UpgradePanel.Instance, "upgraded"))
                .Concat(List(DeityPanel.Instance, "upgraded")).Concat(List(ConquestPanel.Instance, "soldierUpgrades")));
            has("building", List(BuildingPanel.Instance, "houses").Concat(List(BuildingPanel.Instance, "warehouses"))
                .Concat(List(BuildingPanel.Instance, "specialist")).Concat(List(BuildingPanel.Instance, "conquest")));
            has("jobs", List(PopulationPanel.Instance, "gathers").Concat(List(PopulationPanel.Instance, "specialist")));
            has("fightunit", List(ConquestPanel.Instance, "soldiers").SelectMany(s => Enumerable.Range(1, 9).Select(l => s + "_" + l)));

            has("upgrade", KeysBetween("DOMESTICATION", "CLANS").Concat(KeysBetween("MELEE2", "ANGLE9")));
            has("jobs", KeysBetween("FARMERS", "LABOURERES"));
            has("fightunit", KeysBetween("WOLVES", "BARBARIANS").Concat(KeysBetween("MELEE", "ANGLE").Select(s => s + "_1")));
            has("building", KeysBetween("TENT", "CATALTAR"));
            has("achievements", KeysBetween("HAMLET", "RUSHED"));
            // Each soldier's first row names the building that recruits it.
            has("building", Soldiers.Select(s => data.GetString("fightunit", s + "_1", "requireBuilding")));

            Assert.Empty(missing);
            Assert.DoesNotContain(GameTest.Errors(), e => e.Message.Contains("table error"));

            // A row read through the game's loader is the row in the file next to the program.
            JsonElement[] rows = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/Database/building.json")))
                .RootElement.EnumerateArray().ToArray();
            List<string> titles = rows[0].EnumerateArray().Select(t => t.GetString()).ToList();
            JsonElement tent = rows.First(r => r[0].ToString() == "tent");
            Assert.Equal(tent[titles.IndexOf("name")].GetString(), data.GetString("building", "tent", "name"));
            Assert.Equal(tent[titles.IndexOf("cap")].GetInt32(), data.GetInt("building", "tent", "cap"));
        }

        // A key list as the code holds it (a private field of a panel).
        static List<string> List(object panel, string field)
        {
            return (List<string>)panel.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel);
        }

        // The values of the Keys.cs constants from first to last, in the file's order.
        static IEnumerable<string> KeysBetween(string first, string last)
        {
            FieldInfo[] fields = typeof(Keys).GetFields(BindingFlags.Public | BindingFlags.Static);
            int from = Array.FindIndex(fields, f => f.Name == first), to = Array.FindIndex(fields, f => f.Name == last);
            Assert.True(from >= 0 && to >= from, first + ".." + last);
            return fields.Skip(from).Take(to - from + 1).Select(f => (string)f.GetValue(null));
        }
    }
}
