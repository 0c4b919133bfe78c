using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's shared settings and the local player's values.
/// </summary>
public static class Setting
{
    public static bool adShowed;
    public static string deviceId = SystemInfo.deviceUniqueIdentifier;

    // Product id to its localized price, filled when the store has initialized.
    public static Dictionary<string, string> ticketPrices = new Dictionary<string, string>();

    public static int currentArena;
    public static int currentBall;
    public static int currentForma;
    public static int currentPlayer;

    public static int Coins
    {
        get { return UserPrefs.GetInt("Coins", 0); }
    }

    public static int Tickets
    {
        get { return UserPrefs.GetInt("Tickets", 0); }
    }

    public static float playerLevel
    {
        get { return UserPrefs.GetInt("Level", 1); }
    }
}
