/*
 * Serves game data tables read from JSON assets under Database, loaded on first use and cached per
 * table name. Each public getter goes through getData, getRow and getTable, and getTable calls
 * EnsureTable, which loads and parses a table that is not yet in the cache. HandleSingleTable
 * turns a JSON array of arrays into rows keyed by their first cell, with the header row giving the
 * column names. On failure the getters log the table, id and key and return a fallback value:
 * MinValue for numbers, an empty string, or null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using MiniJSON;

/// <summary>
/// Data manager.
/// </summary>
public class YJDataManager : YJManager
{

    #region Public Methods

    /// <summary>
    /// 读取指定table
    /// </summary>
    public Dictionary<string, Dictionary<string, object>> GetWholeTable(string table)
    {
        Dictionary<string, Dictionary<string, object>> temp = getTable(table);
        if (temp == null)
        {
            UnityEngine.Debug.LogError("table error when GetWholeTable" + table);
        }
        return temp;
    }

    public Dictionary<string, object> GetRow(string table, string id)
    {
        Dictionary<string, object> row = getRow(table, id);
        if (row == null)
        {
            UnityEngine.Debug.LogError("table error when GetRow" + table + "," + id);
        }
        return row;
    }

    public int GetInt(string table, string id, string key)
    {
        object o = getData(table, id, key);
        try
        {
            // A missing cell gives null, and Convert.ToInt32 turns null into 0 without throwing,
            // so 0 is returned with no log. The int.MinValue fallback is used only when the
            // conversion throws, for example on a non-numeric string.
            return Convert.ToInt32(o);
        }
        catch
        {
            LogTableError("table error when GetInt", table, id, key);
            return int.MinValue;
        }
    }

    public float GetFloat(string table, string id, string key)
    {
        object o = getData(table, id, key);
        try
        {
            return Convert.ToSingle(o);
        }
        catch
        {
            LogTableError("table error when GetFloat", table, id, key);
            return float.MinValue;
        }
    }

    public string GetString(string table, string id, string key)
    {
        object o = getData(table, id, key);
        try
        {
            // A null or missing cell gives an empty string with no error logged.
            return o == null ? string.Empty : o.ToString();
        }
        catch
        {
            LogTableError("table error when GetString", table, id, key);
            return string.Empty;
        }
    }

    public List<object> GetList(string table, string id, string key)
    {
        object o = getData(table, id, key);
        try
        {
            // The cast throws when the cell is not a JSON array. The catch then logs the error and
            // returns null. A missing cell also returns null but logs nothing.
            return o == null ? null : (List<object>)o;
        }
        catch
        {
            LogTableError("table error when GetList", table, id, key);
            return null;
        }
    }

    public Dictionary<string, object> GetDict(string table, string id, string key)
    {
        object o = getData(table, id, key);
        try
        {
            // Casting null succeeds, so a missing cell returns null without a log. Only a cell of
            // another type reaches the catch.
            return (Dictionary<string, object>)o;
        }
        catch
        {
            LogTableError("table error when GetDict", table, id, key);
            return null;
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Cache of parsed tables: table name, then row id, then column name, then cell value.
    /// </summary>
    private Dictionary<string, Dictionary<string, Dictionary<string, object>>> database = new Dictionary<string, Dictionary<string, Dictionary<string, object>>>();

    #endregion

    #region Instance

    public static YJDataManager Instance { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    /// <summary>
    /// book(id)(key)
    /// </summary>
    private Dictionary<string, Dictionary<string, object>> HandleSingleTable(string text)
    {
        Dictionary<string, Dictionary<string, object>> book = new Dictionary<string, Dictionary<string, object>>();

        // The text must be a JSON array whose elements are arrays. Otherwise a cast throws and the
        // table is not cached.
        List<object> jResult = (List<object>)Json.Deserialize(text);

        List<List<object>> results = new List<List<object>>();
        for (int i = 0; i < jResult.Count; i++)
        {
            results.Add((List<object>)(jResult[i]));
        }

        if (results.Count == 0)
        {
            return book;
        }

        List<string> titles = new List<string>();
        for (int i = 0; i < results[0].Count; ++i)
        {
            // Only the header text before the first "(" becomes the column key. For example,
            // "hp(int)" becomes "hp".
            string s = results[0][i].ToString();
            int headlen = s.IndexOf("(");
            titles.Add(headlen == -1 ? s : s.Substring(0, headlen));
        }

        for (int i = 1; i < results.Count; ++i)
        {
            Dictionary<string, object> row = new Dictionary<string, object>();
            for (int j = 0; j < titles.Count; ++j)
            {
                // A row shorter than the header is padded with null. Cells past the last header
                // are dropped. Duplicate column names make Add throw.
                row.Add(titles[j], (j > results[i].Count - 1) ? null : results[i][j]);
            }
            // The first cell is the row id. A duplicate id makes Add throw, so the table is never
            // stored.
            book.Add(results[i][0].ToString(), row);
        }

        return book;
    }

    #endregion

    private void EnsureTable(string table)
    {
        if (database.ContainsKey(table))
        {
            return;
        }

        string path = YJPathHelper.JoinPath(new string[] { "Database", table }) + ".json";
        UnityEngine.Object text = YJAssetManager.Instance.Load(path);

        if (text == null)
        {
            // A failed load caches nothing, so each later call tries to load the asset again.
            return;
        }

        byte[] bytes = ((TextAsset)text).bytes;
        string str = YJStringHelper.BytesToString(bytes, 0, bytes.Length);

        database.Add(table, HandleSingleTable(str));
    }

    #region Util Methods

    private void LogTableError(string msg, string table, string id, string key)
    {
        UnityEngine.Debug.LogError(string.Format("{0},{1},{2},{3}", msg, table, id, key));
    }

    private Dictionary<string, Dictionary<string, object>> getTable(string table)
    {
        EnsureTable(table);
        Dictionary<string, Dictionary<string, object>> book = null;
        // book stays null when the table could not be loaded.
        database.TryGetValue(table, out book);
        return book;
    }

    private Dictionary<string, object> getRow(string table, string id)
    {
        Dictionary<string, Dictionary<string, object>> book = getTable(table);
        if (book == null)
        {
            return null;
        }

        Dictionary<string, object> row = null;
        book.TryGetValue(id, out row);

        return row;
    }

    private object getData(string table, string id, string key)
    {
        Dictionary<string, object> row = getRow(table, id);
        if (row == null)
        {
            return null;
        }

        object data = null;
        row.TryGetValue(key, out data);

        return data;
    }

    #endregion

}
