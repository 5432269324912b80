using UnityEngine;
using SimpleJSON;


/// <summary>
/// Manager-styled class which contains data of the player.
/// This data can be saved via the api's events and user attribute function
/// </summary>
public class PlayerProfile
{
    // Singleton instance
    static PlayerProfile instance; 
	/// <summary>
	/// Loads the profile right away. Subscribing to login success lets downloaded upgrade data
	/// replace the local copy once the player is online.
	/// </summary>
	private PlayerProfile()
    {
        LoadUp();
        StormApi.OnLoginSuccess += LoadCarUpgradesData;
    }
    public static PlayerProfile Instance
    {
        get
        {
            if (instance == null)
            {
                // Created on first access, which is also when PlayerPrefs is read.
                instance = new PlayerProfile();
            }

            return instance;
        }
    }

    /// <summary>
    /// Data jsons
    /// </summary>
    private JSONNode json; // this playerprofile
    private int coins;
    private float bestDistance;
    private JSONNode playerUpgradeLevels;
    private JSONNode carUpgradesDataJson;

    /// <summary>
    /// Loads the car upgrades from storm api or local data
    /// </summary>
    public void LoadCarUpgradesData()
    {
        // If online... use the downloaded data
        if (AppConstants.Get("carUpgradesData") != null)
        {
            // Data downloaded through AppConstants takes priority over the bundled file.
            carUpgradesDataJson = AppConstants.Get("carUpgradesData");
        }
        else
        {
            // Otherwise.. use local one
            carUpgradesDataJson = JSON.Parse(((TextAsset)Resources.Load("JSON/CarUpgradesData")).text);
        }
    }

    /// <summary>
    /// Loads the player profile from local
    /// </summary>
    private void LoadUp()
    {
        // Loaded first because a new profile needs the car names from this data.
        LoadCarUpgradesData();

        // If there's no saved profile, load the default
        if (!PlayerPrefs.HasKey("PlayerJSON"))
        {
            string initialJSON = ((TextAsset)Resources.Load("JSON/PlayerProfileDefault")).text;
            json = JSON.Parse(initialJSON);

            // Also save the player starting cars tier
            foreach (string carName in ((JSONClass)carUpgradesDataJson).Keys)
            {
                // Every car in the upgrade data starts at tier 0, the first entry in its level
                // array.
                json["data"]["carUpgrades"][carName].AsInt = 0;
            }

            // A new profile is saved and then read back below, so new and existing profiles go
            // through the same parsing path.
            SaveDown();
        }

        json = JSON.Parse(PlayerPrefs.GetString("PlayerJSON"));
        coins = json["data"]["coins"].AsInt;
        bestDistance = json["data"]["bestDistance"].AsFloat;
        playerUpgradeLevels = json["data"]["carUpgrades"];
    }

    /// <summary>
    /// Saves this player profile to local
    /// </summary>
    public void SaveDown()
    {
        // Changes from AddCoins and AddBestDistance only reach PlayerPrefs when this is called.
        PlayerPrefs.SetString("PlayerJSON", json.ToString());
    }

    // Properties
    public int Coins
    {
        get { return coins; }
    }
    public void AddCoins(int c)
    {
        // There is no clamp here, so a negative argument subtracts coins.
        coins += c;
        json["data"]["coins"].AsInt = coins;
    }

    /// <summary>
    /// Gets the best distance.
    /// </summary>
    /// <value>
    /// The best distance.
    /// </value>
    public float BestDistance
    {
        get { return bestDistance; }
    }
    public void AddBestDistance(float dist)
    {
        // Only a longer distance replaces the record. Shorter runs leave it unchanged.
        bestDistance = Mathf.Max(bestDistance, dist);
        json["data"]["bestDistance"].AsFloat = bestDistance;
    }

    /// <summary>
    /// Gets Player's upgrade level of the given carName as reference
    /// </summary>
    /// <returns>
    /// The level for this upgrade for the player
    /// </returns>
    /// <param name='carName'>
    /// Car name.
    /// </param>
    public int GetPlayerUpgradeLevel(string carName)
    {
        return playerUpgradeLevels[carName].AsInt;
    }

    /// <summary>
    /// Gets the cost of an upgrade for this player's next level car
    /// </summary>
    /// <returns>
    /// The upgrade cost for the player's next level car
    /// </returns>
    /// <param name='carName'>
    /// Car name.
    /// </param>
    public int GetPlayerUpgradeCost(string carName)
    {
        // Gives 0 once the car is at its top level, because GetUpgradeCost returns 0 past the last
        // entry.
        return GetUpgradeCost(carName, GetPlayerUpgradeLevel(carName) + 1);
    }

    /// <summary>
    /// Gets the player's upgrade value of the given carName as reference
    /// </summary>
    /// <returns>
    /// The player's upgrade value
    /// </returns>
    /// <param name='carName'>
    /// Car name.
    /// </param>
    /// <param name='upgradeName'>
    /// Upgrade name.
    /// </param>
    public float GetPlayerUpgradeValue(string carName, string upgradeName)
    {
        return carUpgradesDataJson[carName][playerUpgradeLevels[carName].AsInt][upgradeName].AsFloat;
    }

    /// <summary>
    /// Gets the upgrade cost for the car name and upgrade level
    /// </summary>
    /// <returns>
    /// The upgrade cost
    /// </returns>
    /// <param name='carName'>
    /// Car name.
    /// </param>
    /// <param name='level'>
    /// Level.
    /// </param>
    public int GetUpgradeCost(string carName, int level)
    {
        JSONNode node = carUpgradesDataJson[carName];
        // Levels are array indices. With 4 entries, levels 0 to 3 exist, and asking for level 4
        // returns 0.
        if (level < node.Count)
        {
            return node[level]["cost"].AsInt;
        }

        return 0;
    }

    /// <summary>
    /// Gets the upgrade value for the car name, upgrade level and upgrade name
    /// </summary>
    /// <returns>
    /// The upgrade value
    /// </returns>
    /// <param name='carName'>
    /// Car name.
    /// </param>
    /// <param name='level'>
    /// Level.
    /// </param>
    /// <param name='upgradeName'>
    /// Upgrade name.
    /// </param>
    public float GetUpgradeValue(string carName, int level, string upgradeName)
    {
        JSONNode node = carUpgradesDataJson[carName];
        if (level < node.Count)
        {
            return node[level][upgradeName].AsFloat;
        }

        return 0.0f;
    }

    /// <summary>
    /// Buy the player's next level upgrade of the given car name.
    /// This also tracks the amount of money spent for that upgrade
    /// </summary>
    /// <param name='carName'>
    /// Car name.
    /// </param>
    public void BuyCarUpgrade(string carName)
    {
        int level = playerUpgradeLevels[carName].AsInt;

        // If already reached max level for this car, return
        if (level >= (carUpgradesDataJson[carName].Count - 1))
        {
            return;
        }

        int cost = carUpgradesDataJson[carName][level + 1]["cost"].AsInt;
        if (coins < cost)
        {
            return;
        }

        // Level and coins only change after both checks pass, and they are saved together.
        ++level;
        playerUpgradeLevels[carName].AsInt = level;
        coins -= cost;
        json["data"]["coins"].AsInt = coins;

        // Event tracking
        StormApi.Instance.AddChangeEvent("bi", new string[] { carName + "_" + level, cost.ToString() });

        SaveDown();
    }

    /// <summary>
    /// Determines whether the tutorial has been completed by the player
    /// </summary>
    /// <value>
    /// <c>true</c> if the tutorial is complete; otherwise, <c>false</c>.
    /// </value>
    public bool TutorialComplete
    {
        // There is no separate flag: any run with a positive best distance marks the tutorial as
        // done.
        get { return BestDistance > 0.0f; }
    }
}
