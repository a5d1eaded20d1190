/*
 * Static helpers that store an ads-removed flag in PlayerPrefs as 1 and read it back, plus colored
 * console logging.
 */
using UnityEngine;

namespace BoxIO
{
    public class Utils
    {
        public static bool IsRemovedAds()
        {
            // Default 0 makes a missing key read as ads not removed.
            return PlayerPrefs.GetInt("removed_ads", 0) == 1;
        }

        public static void SetRemoveAds()
        {
            PlayerPrefs.SetInt("removed_ads", 1);
        }

        public static void Log(string str, string col="green")
        {
            Debug.Log(string.Format("[newcome]<color={0}>{1}</color>", col, str));
        }

    }
}
