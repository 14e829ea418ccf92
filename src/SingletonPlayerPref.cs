using UnityEngine;

/// <summary>
/// The player's settings: what must outlive the game is kept in PlayerPrefs under its own name
/// (bools as 0/1); what one scene hands to the next is kept in memory.
/// </summary>
public class SingletonPlayerPref {
    private static readonly SingletonPlayerPref instance = new SingletonPlayerPref();

    public static SingletonPlayerPref Instance {
        get { return instance; }
    }

    public string NextSceneToLoad;
    public bool ShouldFadeIn;

    public bool TutorialShowedToPlayer {
        get { return PlayerPrefs.GetInt("TutorialShowedToPlayer") == 1; }
        set { PlayerPrefs.SetInt("TutorialShowedToPlayer", value ? 1 : 0); }
    }

    public int PlayerCar {
        get { return PlayerPrefs.GetInt("PlayerCar"); }
        set { PlayerPrefs.SetInt("PlayerCar", value); }
    }

    // Nothing in this project sells anything, so the purchase counts are only read.
    public int ThirdCarPurchased {
        get { return PlayerPrefs.GetInt("ThirdCarPurchased"); }
    }

    public int FourthCarPurchased {
        get { return PlayerPrefs.GetInt("FourthCarPurchased"); }
    }

    public int UnlockAllPurchased {
        get { return PlayerPrefs.GetInt("UnlockAllPurchased"); }
    }

    public int NoAdsPurchased {
        get { return PlayerPrefs.GetInt("NoAdsPurchased"); }
    }
}
