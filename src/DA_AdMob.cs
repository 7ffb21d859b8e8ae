using System.Collections;
using UnityEngine;

public class DA_AdMob : MonoBehaviour
{
    public static bool noInternet = false;   //No Internet
    private bool isConnected = false;
    private bool adThisLevel = false;

	
    public AudioSource bSfx;
    public static DA_AdMob instance;                   //Used to control script behaviors
    public static bool waitForAd = true;
    public static bool showNotification = true;
    public static int soundIndex = 1;
    /// <summary>
    /// The number of world-map levels the player has unlocked; BigMapUI sets it when the map opens.
    /// </summary>
    public static int count;
    /// <summary>
    /// PlayerData clears it when the save comes from another device; nothing else reads or sets it.
    /// </summary>
    public static bool m_init = false;

    private IEnumerator Start()
    {
        instance = this;
        while (waitForAd)
        {
            yield return null;
        }
    }

    void OnLevelWasLoaded()
    {
        noInternet = false;  //Internet is on by default
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            noInternet = true;   //No Internet
        }
    }



    public static void ShowAdNow()
    {
    }

    public static void ShowAdNowTL()
    {
    }

    public static void ShowAdNowTR()
    {
    }

    public static void HideAd()
    {
    }

    public static void HideAd(bool remove)
    {
    }

    public static void PlayBonusSFX()
    {
    }

    public static void AdBonus()
    {
    }
}
