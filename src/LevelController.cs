/*
 * Runs one section of a level. Awake spawns the car of the current index and tunes it; the run
 * starts with the first gas (StartTimer) and ends when the car is too slow (GameLost) or when it
 * has driven the section's distance. Either way the car stops, the results are shown, the coins
 * are added and the best results kept. A reached section moves the progress on to the next
 * section, or to the next level and its car, or finishes the game after the last one.
 */
using UnityEngine;
using TMPro;

public class LevelController : MonoBehaviour
{
    public static LevelController Instance { get; private set; }

    public static bool isGameover;
    public static int obstacleWeightsCoef;
    public static int zombiesHit;
    public static int zombieCoins;

    public LevelMusicController levelMusicController;
    public CarController carController;

    [Space(5)]
    public TextMeshProUGUI bulletCounterText;
    public TextMeshProUGUI noFuelText;
    public TextMeshProUGUI noTurboText;
    public TextMeshProUGUI tooSlowText;

    [Space(5)]
    public GameObject resultPanel;
    public TextMeshProUGUI stageCompletedText;
    public TextMeshProUGUI distanceText;
    public TextMeshProUGUI zombiesHitText;
    public TextMeshProUGUI averageSpeedText;
    public TextMeshProUGUI totalCoinsText;

    bool isTimerStarted;
    float startTime;
    float startPositionX;

    private void Awake()
    {
        Instance = this;
        isGameover = false;
        zombiesHit = 0;
        zombieCoins = 0;

        carController = CarLoader.Instance.GetCar().GetComponent<CarController>();
        carController.SetCar();
        UpdateBulletCounter(carController.gun.bullets);
    }

    /// <summary>
    /// The section is reached once the car has driven its distance since the first gas.
    /// </summary>
    private void FixedUpdate()
    {
        if (!isTimerStarted || isGameover)
            return;

        float sectionDistance = GameData.GetSectionDistance(GameData.ActualLevelId - 1, GameData.ActualSectionId - 1);
        if (GetDistance() >= sectionDistance)
        {
            EndRun(true);
            SetNextSection();
        }
    }

    public void StartTimer()
    {
        isTimerStarted = true;
        startTime = Time.time;
        startPositionX = carController.transform.position.x;
    }

    public void GameLost()
    {
        if (isGameover)
            return;

        EndRun(false);
    }

    float GetDistance()
    {
        return carController.transform.position.x - startPositionX;
    }

    void EndRun(bool isSectionReached)
    {
        isGameover = true;
        carController.StopCar();

        int levelId = GameData.ActualLevelId;
        int sectionId = GameData.ActualSectionId;
        float distance = GetDistance();
        float averageSpeed = distance / (Time.time - startTime);

        int coins = (int)((distance * CoinManager.distanceCoinUnit + averageSpeed * CoinManager.averageSpeedCoinUnit + zombieCoins)
            * CoinManager.carCoinsCoef[GameData.ActualCarIndex]) * CoinManager.coinDoubler;
        CoinManager.AddCoins(coins);

        if (distance > GameData.GetBestDistance(levelId, sectionId))
            GameData.SetBestDistance(distance, levelId, sectionId);
        if (averageSpeed > GameData.GetBestAvgSpeed(levelId, sectionId))
            GameData.SetBestAvgSpeed(averageSpeed, levelId, sectionId);
        if (zombiesHit > GameData.GetMostZombiesHit(levelId, sectionId))
            GameData.SetMostZombiesHit(zombiesHit, levelId, sectionId);

        resultPanel.SetActive(true);
        stageCompletedText.text = TextManager.stageCompletedText;
        stageCompletedText.gameObject.SetActive(isSectionReached);
        distanceText.text = TextManager.distanceText + ": " + distance.ToString("0") + " m";
        zombiesHitText.text = TextManager.zombiesHitsText + ": " + zombiesHit;
        averageSpeedText.text = TextManager.averageSpeedText + ": " + averageSpeed.ToString("0.0") + " m/s";
        totalCoinsText.text = TextManager.totalCoinsText + ": " + coins + TextManager.coinTMP;
    }

    /// <summary>
    /// Sections 1 and 2 lead to the next section. Section 3 unlocks the next level's car (level
    /// L + 1 drives car L); after the last level the game is finished and the outro is due.
    /// </summary>
    void SetNextSection()
    {
        GameController.isLevelUp = true;
        int levelId = GameData.ActualLevelId;

        if (GameData.ActualSectionId < 3)
        {
            GameData.SetActualSectionId(GameData.ActualSectionId + 1);
        }
        else if (levelId < 4)
        {
            GameData.UnlockedCar(levelId);
            GameData.SetActualLevelId(levelId + 1);
            GameData.SetActualSectionId(1);
            GameData.SetActualCarIndex(levelId);
        }
        else
        {
            GameData.SetIfGameIsFinished(true);
            GameData.SetOutro(true);
        }
    }

    public void ShowNoFuelText()
    {
        ShowText(noFuelText, TextManager.outOfFuelText);
    }

    public void ShowNoTurboText()
    {
        ShowText(noTurboText, TextManager.outOfTurboText);
    }

    public void ShowTooSlowText()
    {
        ShowText(tooSlowText, TextManager.tooSlowText);
    }

    public void HideTooSlowText()
    {
        tooSlowText.gameObject.SetActive(false);
    }

    public void UpdateBulletCounter(int bullets)
    {
        bulletCounterText.text = bullets.ToString();
    }

    void ShowText(TextMeshProUGUI label, string text)
    {
        label.text = text;
        label.gameObject.SetActive(true);
    }
}
