/*
 * Keeps player progress and settings as static properties backed by Unity's PlayerPrefs, so each
 * read or write goes straight to persistent storage. Completed map IDs are held as one
 * underscore-separated string and parsed into integers on demand, while the ad-removal flag is
 * stored as an encrypted text value.
 */
using System.Collections.Generic;
using UnityEngine;

public class Values
{
    public static int GameCount
    {
        get
        {
            return PlayerPrefs.GetInt("GameCount", 0);
        }
        set
        {
            PlayerPrefs.SetInt("GameCount", value);
        }
    }

    public static string CompletedMapIDs
    {
        get
        {
            return PlayerPrefs.GetString("CompletedMapIDs", "");
            
        }

        set
        {
            PlayerPrefs.SetString("CompletedMapIDs", value);
        }
    }

    public static List<int> GetCompletedMapIDs()
    {
        // Entries that are not whole numbers are skipped, so "3_7__x" gives [3, 7].
        string[] mapIds = CompletedMapIDs.Split('_');
        List<int> intList = new List<int>();
        foreach(string mapId in mapIds)
        {
            int parsedInt;
            if(int.TryParse(mapId, out parsedInt))
                intList.Add(parsedInt);
        }
        return intList;
    }

    /// <summary>
    /// This is a plain static field with no PlayerPrefs key, so it is not saved between runs.
    /// </summary>
    public static float BannerHeight;

    public static bool OldUserCompletedMapIDsOperationFinished
    {
        // PlayerPrefs has no bool type, so the flag is saved as 1 or 0, and any other stored value
        // reads as false.
        get { return PlayerPrefs.GetInt("OldUserCompletedMapIDsOperationFinished", 0) == 1; }
        set { PlayerPrefs.SetInt("OldUserCompletedMapIDsOperationFinished", value ? 1 : 0); }
    } //Eski localli oyunculara credit vermek için.

    public static bool NoAds
    {
        set
        {
            if (value == true)
            {
                string enc = "True";
                PlayerPrefs.SetString("NoAds", EncryptManager.Encrypt(enc));
            }
            else
            {
                string enc = "False";
                PlayerPrefs.SetString("NoAds", EncryptManager.Encrypt(enc));
            }
        }
        get
        {
            string enc = PlayerPrefs.GetString("NoAds", "");


            // Only text that decrypts to exactly "True" gives true; any other decrypted text reads
            // as false.
            if (EncryptManager.Decrypt(enc).Equals("True"))
            {
                return true;
            }
            else
                return false;
        }
    }

}
