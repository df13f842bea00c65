/*
 * Keeps the player's progress as static state and mirrors it in PlayerPrefs. Each setter updates
 * its field and saves at once, while LoadGameData pulls every stored value back in and leaves the
 * field defaults wherever a key is missing, so it must run before the getters are trusted.
 * Alongside the saved state it holds fixed tables: section distances, per-car upgrade stats and
 * prices, maximum upgrade levels and crate weight coefficients. The CarUpgrades enum order is the
 * index shared by the upgrade tables and the saved upgrade levels.
 */
using UnityEngine;

public class GameData
{
    /// <summary>
    /// Saved under "isGameFinished"; on first start GameController copies the older "gameFinished"
    /// key into it.
    /// </summary>
    public static bool IsGameFinished { get; private set; } = false;
    public static void SetIfGameIsFinished(bool isFinished)
    {
        PlayerPrefsX.SetBool("isGameFinished", isFinished);
        IsGameFinished = isFinished;
    }

    /// <summary>
    /// Backed by showIntro, which defaults to true until a saved value is loaded.
    /// </summary>
    public static bool ShowIntro { get=>showIntro;}
    public static void SetIntro(bool show)
    {
        // Saves under "showIntro", the same key GameController re-reads from older saves on first
        // start.
        PlayerPrefsX.SetBool("showIntro", show);
        showIntro = show;
    }
    
    /// <summary>
    /// Starts false and changes only through SetOutro or a saved value read in LoadGameData.
    /// </summary>
    public static bool ShowOutro { get; private set; }
    public static void SetOutro(bool show)
    {
        PlayerPrefsX.SetBool("showOutro", show);
        ShowOutro = show;
    }

    #region UnlockedCars
    private static bool showIntro = true;
    /// <summary>
    /// Unlocking only sets the flag and saves the whole array; nothing here locks a car again.
    /// </summary>
    public static void UnlockedCar(int carIndex)
    {
        unlockedCars[carIndex] = true;
        SaveUnlockedCars();
    }
    public static bool IsCarUnlocked(int carIndex)
    {
        // carIndex must be within the array, which has four entries by default.
        return unlockedCars[carIndex];
    }
    private static void SaveUnlockedCars()
    {
        PlayerPrefsX.SetBoolArray("unlockedCars", unlockedCars);
    }
    private static void LoadUnlockedCars()
    {
        // A saved array replaces the default wholesale, so its length is whatever was last stored.
        if (PlayerPrefs.HasKey("unlockedCars"))
            unlockedCars = PlayerPrefsX.GetBoolArray("unlockedCars");
    }

    /// <summary>
    /// Only the first car starts unlocked.
    /// </summary>
    private static bool[] unlockedCars = new bool[4] { true, false, false, false };
    #endregion
    
    #region Settings
    #region EnableMusic
    public static bool IsMusicEnabled { get => isMusicEnabled; }
    public static void EnableMusic(bool isEnabled)
    {
        isMusicEnabled = isEnabled;
        // Saves immediately under "isMusicEnabled"; LoadSettingsData reads it back.
        PlayerPrefsX.SetBool("isMusicEnabled", isMusicEnabled);
    }
    #endregion

    #region EnableSound
    public static bool IsSoundsEnabled { get => isSoundsEnabled; }
    public static void EnableSounds(bool isEnabled)
    {
        isSoundsEnabled = isEnabled;
        PlayerPrefsX.SetBool("isSoundsEnabled", isSoundsEnabled);
    }
    #endregion
    /// <summary>
    /// Both settings default to true when no key has been saved.
    /// </summary>
    private static void LoadSettingsData()
    {
        if (PlayerPrefs.HasKey("isMusicEnabled"))
            isMusicEnabled = PlayerPrefsX.GetBool("isMusicEnabled");

        if (PlayerPrefs.HasKey("isSoundsEnabled"))
            isSoundsEnabled = PlayerPrefsX.GetBool("isSoundsEnabled");
    }
    #endregion

    #region ACTUAL_LEVEL
    #region SAVE_SECTIONS
    private static bool isMusicEnabled = true;
    private static bool isSoundsEnabled = true;
    public static int ActualSectionId { get => actualSectionId; }
    public static void SetActualSectionId(int sectionId)
    {
        actualSectionId = sectionId;
        SaveSectionId();
    }
    private static void SaveSectionId()
    {
        // Stored under "actualSectionId", not the older "actualSection" key that GameController
        // migrates from.
        PlayerPrefs.SetInt("actualSectionId", actualSectionId);
    }

    /// <summary>
    /// One-based, as GetBestDistance and the "lvl_level_section" scene name expect.
    /// </summary>
    private static int actualSectionId = 1;

    #endregion

    #region SAVE_STAGES
    public static int ActualLevelId { get => actualLevelId; }
    public static void SetActualLevelId(int levelId)
    {
        actualLevelId = levelId;
        SaveLevelId();
    }
    private static void SaveLevelId()
    {
        // The level id is saved under "actualStageId", and LoadActualLevelNumbers reads the same
        // key.
        PlayerPrefs.SetInt("actualStageId", actualLevelId);
    }

    private static int actualLevelId = 1;
    #endregion

    private static void LoadActualLevelNumbers()
    {
        if (PlayerPrefs.HasKey("actualSectionId"))
            actualSectionId = PlayerPrefs.GetInt("actualSectionId");

        if (PlayerPrefs.HasKey("actualStageId"))
            actualLevelId = PlayerPrefs.GetInt("actualStageId");
    }

    /// <summary>
    /// Four rows of three section lengths. Rows and columns are zero-based here, unlike the
    /// one-based ActualLevelId and ActualSectionId.
    /// </summary>
    private static float[][] sectionDistances =
    {
        new float[] { 448f, 691f, 984f },
        new float[] { 456f, 793f, 1161f },
        new float[] { 515f, 940f, 1262f },
        new float[] { 585f, 942f, 1250f }
    };

    /// <summary>
    /// Sums one row; for example, stage 0 gives 448 + 691 + 984 = 2123.
    /// </summary>
    public static float GetStageDistance(int stageNumber)
    {
        float stageDistance = 0;

        for (int i = 0; i < sectionDistances[stageNumber].Length; i++)
            stageDistance += sectionDistances[stageNumber][i];

        return stageDistance;
    }
    public static float GetSectionDistance(int stageNumber, int sectionNumber)
    {
        // There is no range check; indexes outside 0..3 and 0..2 throw IndexOutOfRangeException.
        return sectionDistances[stageNumber][sectionNumber];
    }
    #endregion

    #region ACTUAL_CAR

    public static int ActualCarIndex { get => actualCarIndex; }
    /// <summary>
    /// The value order, Turbo 0 through Transmission 7, is the index used by maxUpdateLevels,
    /// updateLevels, updateData and updatePrices.
    /// </summary>
    public enum CarUpgrades
    {
        Turbo,
        Wheel,
        Armor,
        Gun,
        Fuel,
        Weight,
        Engine,
        Transmission
    }
    public static void SetActualCarIndex(int carIdx)
    {
        // Saved under "actualCarIndex", the same key LoadActualCarIndex reads.
        actualCarIndex = carIdx;
        PlayerPrefs.SetInt("actualCarIndex", actualCarIndex);
    }
    private static void LoadActualCarIndex()
    {
        if (PlayerPrefs.HasKey("actualCarIndex"))
            actualCarIndex = PlayerPrefs.GetInt("actualCarIndex");
    }

    private static int actualCarIndex = 0;
    #endregion

    #region TUTORIAL
    public static bool ShowTutorial { get=>showTutorial;}
    /// <summary>
    /// Saves under "showTutorial". GameController also checks ShowTutorial together with a zero
    /// balance to reset the starting coins.
    /// </summary>
    public static void SetShowTutorial(bool show)
    {
        showTutorial = show;
        PlayerPrefsX.SetBool("showTutorial", show);
    }

    /// <summary>
    /// Defaults to true; GameController turns it off when it finds an older tutorial key.
    /// </summary>
    private static bool showTutorial = true;
    #endregion

    #region BEST_RESULTS

    public static float GetBestDistance(int levelID, int sectionID)
    {
        // Each level has three sections, and each section has three values (distance, average
        // speed, zombies hit). So level 2, section 3 gives 3 × (2 + 3) = 15, with speed at 16 and
        // zombies at 17.
        int idx = 3 * ((sectionID - 1) + (levelID - 1) * 3);
        return bestResults[idx];
    }
    public static float GetBestAvgSpeed(int levelID, int sectionID)
    {
        int idx = 3 * ((sectionID - 1) + (levelID - 1) * 3);
        idx++;
        return bestResults[idx];
    }
    public static float GetMostZombiesHit(int levelID, int sectionID)
    {
        int idx = 3 * ((sectionID - 1) + (levelID - 1) * 3);
        idx += 2;
        return bestResults[idx];
    }
    /// <summary>
    /// Every setter writes the full 36-value array back to PlayerPrefs, not just the changed slot.
    /// </summary>
    public static void SetBestDistance(float distance, int levelID, int sectionID)
    {
        int idx = 3 * ((sectionID - 1) + (levelID - 1) * 3);
        bestResults[idx] = distance;
        SaveBestResult();
    }
    public static void SetBestAvgSpeed(float avgSpeed, int levelID, int sectionID)
    {
        int idx = 3 * ((sectionID - 1) + (levelID - 1) * 3);
        idx++;
        bestResults[idx] = avgSpeed;
        SaveBestResult();
    }
    /// <summary>
    /// Zombie counts are stored as floats in the same array as the other results.
    /// </summary>
    public static void SetMostZombiesHit(float zombiesHit, int levelID, int sectionID)
    {
        int idx = 3 * ((sectionID - 1) + (levelID - 1) * 3);
        idx += 2;
        bestResults[idx] = zombiesHit;
        SaveBestResult();
    }
    #region DATA_SAVE_&_LOAD
    private static void LoadBestResults()
    {
        // A stored array replaces the zero-filled default.
        if (PlayerPrefs.HasKey("bestResults"))
            bestResults = PlayerPrefsX.GetFloatArray("bestResults");
    }
    private static void SaveBestResult()
    {
        PlayerPrefsX.SetFloatArray("bestResults", bestResults);
    }
    #endregion

    /// <summary>
    /// 4 levels × 3 sections × 3 values = 36; the zombies value for level 4, section 3 lands on the
    /// last index, 35.
    /// </summary>
    private static float[] bestResults = new float[36];

    #endregion

    /// <summary>
    /// Called from GameController.Awake. The flags are read first, then each section's own loader,
    /// and none of them clears a field when its key is absent.
    /// </summary>
    public static void LoadGameData()
    {
        if (PlayerPrefs.HasKey("showOutro"))
            ShowOutro = PlayerPrefsX.GetBool("showOutro");
        if (PlayerPrefs.HasKey("showIntro"))
            showIntro = PlayerPrefsX.GetBool("showIntro");
        if (PlayerPrefs.HasKey("isGameFinished"))
            IsGameFinished = PlayerPrefsX.GetBool("isGameFinished");
        if (PlayerPrefs.HasKey("showTutorial"))
            showTutorial = PlayerPrefsX.GetBool("showTutorial");

        LoadActualLevelNumbers();
        LoadUpdateLevels();
        LoadActualCarIndex();
        LoadUnlockedCars();
        LoadSettingsData();
        LoadBestResults();
    }

    #region CAR_UPDATE_DATA
    /// <summary>
    /// Highest reachable level per upgrade, in CarUpgrades order; for example, Gun tops out at 10
    /// and Wheel at 3.
    /// </summary>
    private static int[] maxUpdateLevels = new int[8] { 8, 3, 3, 10, 8, 3, 6, 6 };
    /// <summary>
    /// Current level of each upgrade for each of the four cars, all starting at 0 and saved per
    /// car.
    /// </summary>
    private static int[][] updateLevels = new int[][] {  new int[8],
                                                new int[8],
                                                new int[8],
                                                new int[8] };
    /// <summary>
    /// For each car, updateData[upgrade] has one column per level from 0 to the max, so Turbo with
    /// max 8 has 9 columns, and some upgrades carry several rows of values. updatePrices[upgrade]
    /// has one price per level still to buy, so its length equals the max level.
    /// </summary>
    private static CarUpdateData[] carUpdateData =
    {
        new CarUpdateData
        { //miniCooper CarUpDateData
            // Every row of the 3×9 Turbo table holds 0 in its level-0 column.
            updateData = new float[][,]
            {
                new float[3,9] //TurboUpgrade
                {
                    {0, 2000, 2050, 2100, 2150, 2200, 2250, 2300, 2350},
                    {0, 26, 28, 30, 32, 34, 36, 38, 40},
                    {0, 1.8f, 2, 2.2f, 2.4f, 2.6f, 2.8f, 3, 3.2f}
                },
                new float[1,4] //WheelUpgrade
                {
                    {-150, -100, -50, 0}
                },
                new float[1,4] //ArmorUpgrade
                {
                    {0.4f, 0.3f, 0.2f, 0.1f}
                },
                new float[1,11] //Gun Upgrade
                {
                    {0, 6, 8, 10, 12, 14, 16, 18, 20, 22, 24}
                },
                new float[1,9] //FuelUpgrade
                {
                    {7, 8, 9.1f, 10.3f, 11.6f, 13, 14.6f, 16.4f, 18.4f}
                },
                new float[1,4] //Weight Upgrade
                {
                    {6.67f, 5f, 4f, 3.33f}
                },
                new float[2,7] //Engine Upgrade
                {
                    {350, 375, 400, 425, 450, 475, 500},
                    {0.45f, 0.43f, 0.41f, 0.39f, 0.37f, 0.35f, 0.33f}
                },
                new float[1,7] //Transmission Upgrade
                {
                    {17, 18.5f, 20, 21.5f, 23, 24.5f, 26}
                }
            },
            updatePrices = new int[][]
            {
                new int[] {112, 75, 93, 121, 149, 177, 205, 233}, //TurboUpgrade
                new int[] {137, 221, 305}, //Wheel Upgrade
                new int[] {142, 233, 324}, //Armor Upgrade
                new int[] {163, 95, 110, 125, 140, 155, 170, 195, 210, 225}, //Gun Upgrade
                new int[] {50, 103, 141, 179, 217, 255, 293, 331}, //Fuel Upgrade
                new int[] {140, 226, 312}, //Weight Upgrade
                new int[] {81, 144, 207, 270, 333, 396}, //Engine Upgrade
                new int[] {92, 143, 194, 245, 296, 347},//Transmission Upgrade
            }
        },
        new CarUpdateData
        { //Porshce CarUpDateData
            updateData = new float[][,]
            {
                new float[3,9] //TurboUpgrade
                {
                    {0, 2200, 2250, 2300, 2350, 2400, 2450, 2500, 2550},
                    {0, 30, 32, 34, 36, 38, 40, 42, 44},
                    {0, 2, 2.2f, 2.4f, 2.6f, 2.8f, 3, 3.2f, 3.4f}
                },
                new float[1,4] //WheelUpgrade
                {
                    {-300, -200, -100, 0}
                },
                new float[1,4] //ArmorUpgrade
                {
                    {0.25f, 0.2f, 0.15f, 0.1f}
                },
                new float[1,11] //Gun Upgrade
                {
                    {0, 6, 8, 10, 12, 14, 16, 18, 20, 22, 24}
                },
                new float[1,9] //FuelUpgrade
                {
                    {9, 10f, 11f, 12f, 13f, 14, 15, 16, 17}
                },
                new float[1,4] //Weight Upgrade
                {
                    {3.33f,2.86f,2.5f,2.22f}
                },
                new float[2,7] //Engine Upgrade
                {
                    {500, 525, 550, 575, 600, 625, 650},
                    {0.45f, 0.43f, 0.41f, 0.39f, 0.37f, 0.35f, 0.33f}
                },
                new float[1,7] //Transmission Upgrade
                {
                    {24,25,26,27,28,29,30}
                }
            },
            updatePrices = new int[][]
            {
                new int[] {224, 130, 186, 242, 298, 354, 410, 466}, //TurboUpgrade
                new int[] {274, 442, 610}, //Wheel Upgrade
                new int[] {284, 466, 648}, //Armor Upgrade
                new int[] {326,190,220,250,280,310,340,390,420,450 }, //Gun Upgrade
                new int[] {100,206,282,358,434,510,586,662}, //Fuel Upgrade
                new int[] {280,452,624,}, //Weight Upgrade
                new int[] {162,288,414,540,666,792}, //Engine Upgrade
                new int[] {184,286,388,490,592,694},//Transmission Upgrade
            }
        },
        new CarUpdateData
        { //Full way CarUpDateData
            updateData = new float[][,]
            {
                new float[3,9] //TurboUpgrade
                {
                                {0, 2400, 2450, 2500, 2550, 2600, 2650, 2700, 2750},
                                {0, 32, 34, 36, 38, 40, 42, 44, 46},
                                {0, 2, 2.2f, 2.4f, 2.6f, 2.8f, 3, 3.2f, 3.4f}
                },
                new float[1,4] //WheelUpgrade
                {
                    {-500, -350, -200, -50}
                },
                new float[1,4] //ArmorUpgrade
                {
                    {0.25f, 0.2f, 0.15f, 0.1f}
                },
                new float[1,11] //Gun Upgrade
                {
                    {0, 6, 8, 10, 12, 14, 16, 18, 20, 22, 24}
                },
                new float[1,9] //FuelUpgrade
                {
                    {7, 8, 9, 10, 11, 12, 13, 14, 15}
                },
                new float[1,4] //Weight Upgrade
                {
                    {2,1.82f,1.67f,1.54f}
                },
                new float[2,7] //Engine Upgrade
                {
                    {700, 725, 750, 775, 800, 825, 850},
                    {0.45f, 0.43f, 0.41f, 0.39f, 0.37f, 0.35f, 0.33f}
                },
                new float[1,7] //Transmission Upgrade
                {
                    {27,28,29,30,31,32,33}
                }
            },
            updatePrices = new int[][]
            {
                new int[] {336, 195, 279, 363, 447, 531, 615, 699}, //TurboUpgrade
                new int[] {411, 663, 915}, //Wheel Upgrade
                new int[] {426, 699, 972}, //Armor Upgrade
                new int[] {489,285,330,375,420,465,510,585,630,675 }, //Gun Upgrade
                new int[] {150,309,423,537,651,765,879,993}, //Fuel Upgrade
                new int[] {420,678,936,}, //Weight Upgrade
                new int[] {243,432,621,810,999,1188}, //Engine Upgrade
                new int[] {276,429,582,735,888,1041},//Transmission Upgrade
            }
        },
        new CarUpdateData
        { //Mercedes CarUpDateData
            updateData = new float[][,]
            {
                new float[3,9] //TurboUpgrade
                {
                    {0, 2600, 2650, 2700, 2750, 2800, 2850, 2900, 2950},
                    {0, 32, 34, 36, 38, 40, 42, 44, 46},
                    {0, 2, 2.2f, 2.4f, 2.6f, 2.8f, 3, 3.2f, 3.4f}
                },
                new float[1,4] //WheelUpgrade
                {
                    {-500, -350, -200, -50}
                },
                new float[1,4] //ArmorUpgrade
                {
                    {0.25f, 0.2f, 0.15f, 0.1f}
                },
                new float[1,11] //Gun Upgrade
                {
                    {0, 6, 8, 10, 12, 14, 16, 18, 20, 22, 24}
                },
                new float[1,9] //FuelUpgrade
                {
                    {7, 8, 9, 10, 11, 12, 13, 14, 15}
                },
                new float[1,4] //Weight Upgrade
                {
                    {1.42f,1.33f,1.25f,1.18f}
                },
                new float[2,7] //Engine Upgrade
                {
                    {700, 725, 750, 775, 800, 825, 850},
                    {0.45f, 0.43f, 0.41f, 0.39f, 0.37f, 0.35f, 0.33f}
                },
                new float[1,7] //Transmission Upgrade
                {
                    {26, 27, 28, 29, 30, 31, 32}
                }
            },
            updatePrices = new int[][]
            {
                new int[] {448, 260, 372, 484, 596, 708, 820, 932}, //TurboUpgrade
                new int[] {548, 884, 1220}, //Wheel Upgrade
                new int[] {568, 932, 1296}, //Armor Upgrade
                new int[] {652,380,440,500,560,620,680,780,840,900 }, //Gun Upgrade
                new int[] {200,412,564,716,868,1020,1172,1324}, //Fuel Upgrade
                new int[] {560,904,1248,}, //Weight Upgrade
                new int[] {324,576,828,1080,1332,1584}, //Engine Upgrade
                new int[] {368,572,776,980,1184,1388},//Transmission Upgrade
            }
        }
    };
    /// <summary>
    /// Twelve coefficients, read by crate index through GetCrateWeightCoef.
    /// </summary>
    private static float[] crateWeightCoef = { 1f, 1f, 1f, 2f, 2f, 2f, 3f, 3f, 3f, 4f, 4f, 4f};
    #endregion
    
    #region CAR_UPDATE_DATA_FUNCTIONS
    /// <summary>
    /// Sums the levels of all eight upgrades; a car at Turbo level 2 and Gun level 1 totals 3.
    /// </summary>
    public static int GetTotalUpgrades(int carIdx)
    {
        int upgrades = 0;

        for (int i = 0; i < updateLevels[carIdx].Length; i++)
            upgrades += updateLevels[carIdx][i];

        return upgrades;
    }

    public static void SetUpgradeLevels(int carIdx, int[] updates)
    {
        // Keeps the passed array itself rather than a copy, then saves that car.
        updateLevels[carIdx] = updates;
        SaveUpdate(carIdx);
    }

    public static int GetMaxUpdateLevel(int updateIdx)
    {
        return maxUpdateLevels[updateIdx];
    }
    public static void IncreaseCarUpdateLevel(int carIdx, int updateIdx)
    {
        // Increments without comparing against maxUpdateLevels; CanUpgradeCar is where that bound
        // is tested.
        updateLevels[carIdx][updateIdx]++;
        SaveUpdate(carIdx);
    }
    public static bool CanUpgradeCar(int carIdx, int updateIdx)
    {
        // Returns false once the level reaches the max, for example Wheel at 3.
        if (updateLevels[carIdx][updateIdx] == maxUpdateLevels[updateIdx])
            return false;
        return true;
    }
    public static int GetCarUpgradeLevel(int carIdx, int updateIdx)
    {
        return updateLevels[carIdx][updateIdx];
    }

    //Save
    private static void SaveUpdate(int carIdx)
    {
        // Each car gets its own key, from "car0" to "car3".
        PlayerPrefsX.SetIntArray("car" + carIdx, updateLevels[carIdx]);
    }

    //Load
    private static void LoadUpdateLevels()
    {
        // Covers all four cars; a car with no saved key keeps its zeroed levels.
        for (int i = 0; i < updateLevels.Length; i++)
        {
            if (PlayerPrefs.HasKey("car" + i))
                updateLevels[i] = PlayerPrefsX.GetIntArray("car" + i);
        }
    }

    //Reset
    public static void ResetUpdateLevels()
    {
        for (int i = 0; i < updateLevels.Length; i++)
        {
            // Fresh zeroed arrays replace the old ones and each is saved, so the reset persists.
            updateLevels[i] = new int[8];
            SaveUpdate(i);
        }
    }

    public static float GetMaxWeight(int carIdx)
    {
        // Index 5 is Weight, and [0, 0] is its level-0 value, for example 6.67 for car 0, whatever
        // the car's current Weight level.
        return carUpdateData[carIdx].updateData[5][0, 0];
    }
    public static int GetUpgradePrice(int carIdx, int updateIdx)
    {
        var upgradeLevel = GetCarUpgradeLevel(carIdx, updateIdx);
        // The price at the current level's index is the cost of the next level: car 0 Turbo costs
        // 112 at level 0 and 75 at level 1. At the max level the index equals the array length, so
        // this is only valid while CanUpgradeCar is true.
        return carUpdateData[carIdx].updatePrices[updateIdx][upgradeLevel];
    }
    public static CarUpdateData GetCarUpdate(int carIdx)
    {
        // Returns the shared table object, so changes made through it affect every later lookup.
        return carUpdateData[carIdx];
    }
    /// <summary>
    /// crateIdx must be 0 to 11.
    /// </summary>
    public static float GetCrateWeightCoef(int crateIdx)
    {
        return crateWeightCoef[crateIdx];
    }

    #endregion

}

/// <summary>
/// Holder for one car's upgrade stat tables and prices, filled by the static initializer in
/// GameData.
/// </summary>
public class CarUpdateData
{
    public float[][,] updateData;
    public int[][] updatePrices;
}
