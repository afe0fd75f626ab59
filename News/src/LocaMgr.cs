/*
 * Loads a localized text table lazily, on first use, from a Resources text asset chosen by the
 * device's preferred locale, falling back to English. It then answers text lookups and key checks
 * from that table, and fetches the key list only once before caching it.
 */
using System;
using UnityEngine;
using GarvoMex;

using System.Collections.Generic;

public class LocaMgr : MonoBehaviour
{
    static ILocaManager locaMgr = null;
    static IList<string> locaKeys;

    static void InitLocaFile()
    {
        string locale = SystemLocaleWrapper.GetPreferredLocale();

        bool success = LoadLocaFile(locale);
        if (!success)
        {
            Debug.LogWarning("loca not supported: " + locale + " (using en)");
            LoadLocaFile("en");
        }
    }

    static bool LoadLocaFile(string locale)
    {
        // For example, locale de gives the path loca/loca_de, which Resources.Load resolves
        // without a file extension.
        string locaPath = "loca/loca_";
        locaPath += locale;

        Debug.Log("load loca file: " + locaPath);

        try
        {
			var locaFile = (TextAsset)Resources.Load(locaPath);

            if (locaFile != null)
            {
                locaMgr = ILocaManager.Instance();
                locaMgr.LoadFromText(locaFile.bytes);

                Debug.Log("Loaded: " + locaPath);
                return true;
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("exception loading loca xml: " + ex);
        }

        return false;
    }

    public static string GetLocaText(string key)
    {
        if (locaMgr == null)
        {
            InitLocaFile();
        }

        // Keys without a dot get the Default section, so Title is looked up as Default.Title,
        // while dotted keys pass unchanged.
        if (key.IndexOf('.') == -1)
        {
            key = "Default." + key;
        }

        return locaMgr[key];

    }

    public static IList<string> GetLocaKeys()
    {
        if (locaMgr == null)
        {
            InitLocaFile();
        }

        if (locaKeys == null)
        {
            locaKeys = locaMgr.GetKeys();
        }

        return locaKeys;
    }

    public static System.Boolean IsValidKey(string key)
    {
        if (locaMgr == null)
        {
            InitLocaFile();
        }

        if (locaKeys == null)
        {
            locaKeys = locaMgr.GetKeys();
        }

        // Matches the raw key exactly, without the Default prefix that GetLocaText adds, so Title
        // is not valid when only Default.Title exists.
        return locaKeys.IndexOf(key) != -1;
    }

}
