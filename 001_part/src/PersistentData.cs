/*
 * Five yes-or-no progress flags, each a property whose getter and setter go through GetBool and
 * SetBool, using the property's own name as the key. A flag that was never set reads false, and
 * ResetAll deletes all five keys so each reads false again.
 */
using UnityEngine;

/// <summary>
/// Progress kept between runs, in PlayerPrefs under each property's name.
/// </summary>
public static class PersistentData
{
    public static bool HasSeenWinScreenDonationScreen
    {
        get => GetBool(nameof(HasSeenWinScreenDonationScreen));
        set => SetBool(nameof(HasSeenWinScreenDonationScreen), value);
    }

    public static bool HasDonated
    {
        get => GetBool(nameof(HasDonated));
        set => SetBool(nameof(HasDonated), value);
    }

    public static bool FirstLaunchComplete
    {
        get => GetBool(nameof(FirstLaunchComplete));
        set => SetBool(nameof(FirstLaunchComplete), value);
    }

    public static bool GameWasFinished
    {
        get => GetBool(nameof(GameWasFinished));
        set => SetBool(nameof(GameWasFinished), value);
    }

    public static bool GameWasStarted
    {
        get => GetBool(nameof(GameWasStarted));
        set => SetBool(nameof(GameWasStarted), value);
    }

    public static void ResetAll()
    {
        PlayerPrefs.DeleteKey(nameof(HasSeenWinScreenDonationScreen));
        PlayerPrefs.DeleteKey(nameof(HasDonated));
        PlayerPrefs.DeleteKey(nameof(FirstLaunchComplete));
        PlayerPrefs.DeleteKey(nameof(GameWasFinished));
        PlayerPrefs.DeleteKey(nameof(GameWasStarted));
    }

    /// <summary>
    /// Stored as an int: only 1 reads true, and a missing key falls back to 0, so it reads false.
    /// </summary>
    static bool GetBool(string key)
    {
        return PlayerPrefs.GetInt(key, 0) == 1;
    }

    /// <summary>
    /// Writes only 1 or 0, the two values GetBool tells apart.
    /// </summary>
    static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
}
