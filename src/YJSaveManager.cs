/*
 * Wraps PlayerPrefs with typed Get and Set for int, float and string, and saves to disk after
 * every write or delete.
 */
using System;

using UnityEngine;

public class YJSaveManager : YJManager {

    public static YJSaveManager Instance { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        Instance = this;
    }

    public bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }

    public void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// A missing key yields default(T), e.g. 0 for int or null for string; any other T logs an
    /// error and also yields default(T).
    /// </summary>
    public T Get<T>(string key)
    {
        if (!HasKey(key))
        {
            return default(T);
        }

        if (typeof(T) == typeof(int))
        {
            // The value is boxed and converted back to T, so the cast succeeds only because T has
            // just been checked equal to the type read.
            return (T)Convert.ChangeType(PlayerPrefs.GetInt(key), typeof(int));
        }
        else if (typeof(T) == typeof(float))
        {
            return (T)Convert.ChangeType(PlayerPrefs.GetFloat(key), typeof(float));
        }
        else if (typeof(T) == typeof(string))
        {
            return (T)Convert.ChangeType(PlayerPrefs.GetString(key), typeof(string));
        }
        else
        {
            Debug.LogError("unsupport save type when get:" + typeof(T));
            return default(T);
        }
    }

    public void Set<T>(string key, T val)
    {
        if (typeof(T) == typeof(int))
        {
            PlayerPrefs.SetInt(key, Convert.ToInt32(val));
        }
        else if (typeof(T) == typeof(float))
        {
            PlayerPrefs.SetFloat(key, Convert.ToSingle(val));
        }
        else if (typeof(T) == typeof(string))
        {
            PlayerPrefs.SetString(key, Convert.ToString(val));
        }
        else
        {
            Debug.LogError("unsupport save type when set:" + typeof(T));
        }

        // Runs even when the type is unsupported and nothing was written.
        PlayerPrefs.Save();
    }

}
