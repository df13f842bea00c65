/*
 * Builds level scenes and advances them frame by frame with Engine.Step. The tests cover driving,
 * fuel and turbo, tilt, the end of a run, reaching a section, zombies, the gun, barrels, camera
 * shake and the spinner. Drive and ReachSection are the shared setups: Drive lets the scene run
 * one frame and then holds gas at a set speed, and ReachSection places a car just short of a
 * section's end and returns the finished level. Static counters such as LevelController.zombiesHit
 * and CoinManager.coins are read after the steps, so each test depends on GameTest restoring the
 * launch state.
 */
using Spine.Unity.Modules;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// One frame runs before any input so the freshly built scene is live. The velocity is then set
    /// directly, so a test does not have to wait for the car to accelerate.
    /// </summary>
    static CarController Drive(LevelController level, float speed)
    {
        CarController car = level.carController;
        Engine.Step();
        car.GasDown();
        car._rigidbody2D.velocity = new Vector2(speed, 0f);
        return car;
    }

    [Fact]
    public void PlayLoadsTheSectionWithTheCurrentCarTunedFromItsUpgrades()
    {
        GameData.SetActualLevelId(3);
        GameData.SetActualSectionId(2);
        GameData.SetActualCarIndex(2);
        GameData.IncreaseCarUpdateLevel(2, 7);
        string loaded = null;
        // PlayGame loads the scene by name through Engine.SceneBuilder. Here the builder records
        // that name and builds a level scene. The expected "lvl_3_2" shows that the name comes
        // from the level and section ids.
        Engine.SceneBuilder = name =>
        {
            loaded = name;
            Scenes.Level();
        };

        GameController.PlayGame();

        CarController car = LevelController.Instance.carController;
        Assert.Equal("lvl_3_2", loaded);
        Assert.Equal(2, car.carID);
        // These are the expected speed, fuel and obstacle weight for car 2 with its upgrade 7
        // raised. The gun stays hidden because upgrade 3, which GunShootsZombies shows enables it,
        // is left at 0.
        Assert.Equal(28f, car.maxSpeed);
        Assert.Equal(7f, car.fuelAmount);
        Assert.Equal(2, LevelController.obstacleWeightsCoef);
        Assert.False(car.gun.gameObject.activeSelf);
    }

    [Fact]
    public void GasMovesTheCarOnTheGroundAndBurnsFuelUntilTheTankIsEmpty()
    {
        LevelController level = Scenes.Level();
        CarController car = level.carController;
        // Two frames let the engine sound start with no input at all.
        Engine.Step(2);
        Assert.True(car.engineSound.isPlaying);

        car.GasDown();
        // Fifty frames of gas must both move the car and burn fuel down to between 6.5 and 6.8,
        // while the engine pitch rises above 0.9.
        Engine.Step(50);
        Assert.InRange(car._rigidbody2D.velocity.x, 5f, car.maxSpeed);
        Assert.InRange(car.fuelAmount, 6.5f, 6.8f);
        Assert.True(car.engineSound.pitch > 0.9f);

        // A nearly empty tank must bring up the out-of-fuel text within two frames.
        car.fuelAmount = 0.001f;
        Engine.Step(2);
        Assert.True(level.noFuelText.gameObject.activeSelf);
        Assert.Equal("OUT OF FUEL!", level.noFuelText.text);
    }

    [Fact]
    public void GasInTheAirAddsNoForceAndTheTiltedCarTurnsBack()
    {
        CarController car = Scenes.Level().carController;
        Engine.Step();
        // One frame at height 5 takes the car off the ground before gas is pressed, so the zero
        // horizontal speed after 20 frames shows that gas adds no force in the air.
        car.transform.position = new Vector3(0f, 5f, 0f);
        Engine.Step();
        car.GasDown();
        Engine.Step(20);
        Assert.Equal(0f, car._rigidbody2D.velocity.x);

        // A 60 degree tilt must give negative angular velocity, which turns the car back toward
        // level.
        car.transform.rotation = Quaternion.Euler(0f, 0f, 60f);
        Engine.Step(2);
        Assert.True(car._rigidbody2D.angularVelocity < 0f);
    }

    [Fact]
    public void TurboPushesUntilItRunsOutAndTiltTurnsTheCar()
    {
        // This raises car 0's upgrade 0, which enables turbo. Without it, as
        // NoTurboUpgradeMeansNoTurbo shows, the turbo button does nothing.
        GameData.IncreaseCarUpdateLevel(0, 0);
        LevelController level = Scenes.Level();
        CarController car = Drive(level, 0f);
        car.TurboDown();
        Engine.Step(10);
        Assert.True(car.turboSound.isPlaying && car.thrusterParticleSystem.isPlaying);
        Assert.True(car._rigidbody2D.velocity.x > 5f);

        // An empty turbo tank must switch turbo off and show its text. TurnLeft then must tilt the
        // car to between 1 and 90 degrees.
        car.turboAmount = 0f;
        Engine.Step(2);
        Assert.False(car.isTurboEnabled);
        Assert.Equal("OUT OF TURBO!", level.noTurboText.text);

        car.TurnLeft();
        Engine.Step(5);
        Assert.InRange(car.transform.eulerAngles.z, 1f, 90f);
    }

    [Fact]
    public void NoTurboUpgradeMeansNoTurbo()
    {
        // The default car has no turbo upgrade, so the button only shows the text and the car
        // stays still.
        LevelController level = Scenes.Level();
        CarController car = Drive(level, 0f);
        car.TurboDown();
        Engine.Step(2);
        Assert.True(level.noTurboText.gameObject.activeSelf);
        Assert.Equal(0f, car._rigidbody2D.velocity.x);
    }

    [Fact]
    public void TooSlowForTwoSecondsEndsTheRunWithResultsCoinsAndBestResults()
    {
        // A best distance of 1000 is seeded for stage 1-1. The short run must leave it as it is,
        // while the best average speed is still written.
        GameData.SetBestDistance(1000f, 1, 1);
        LevelController level = Scenes.Level();
        // The car first drives 50 frames at 15 and then gas is released. Sixty frames later the
        // too-slow warning shows but the run goes on, and after another 150 frames the run is over
        // and the warning is cleared.
        CarController car = Drive(level, 15f);
        Engine.Step(50);
        car.GasUp();
        Engine.Step(60);
        Assert.True(level.tooSlowText.gameObject.activeSelf);
        Assert.False(LevelController.isGameover);

        Engine.Step(150);

        Assert.True(LevelController.isGameover);
        Assert.False(level.tooSlowText.gameObject.activeSelf);
        Assert.False(car.engineSound.isPlaying);
        float distance = car.transform.position.x;
        float averageSpeed = GameData.GetBestAvgSpeed(1, 1);
        Assert.InRange(averageSpeed, 1f, 15f);
        Assert.Equal(1000f, GameData.GetBestDistance(1, 1));
        // The expected coins are the starting 50 plus a single truncated sum of distance and
        // average speed times their units. For example, a sum of 12.7 would give 62 coins. No
        // zombies are hit, so zombie coins add nothing.
        Assert.Equal(50 + (int)(distance * CoinManager.distanceCoinUnit + averageSpeed * CoinManager.averageSpeedCoinUnit), CoinManager.coins);
        Assert.True(level.resultPanel.activeSelf);
        Assert.False(level.stageCompletedText.gameObject.activeSelf);
        Assert.StartsWith("DISTANCE: ", level.distanceText.text);
        // The result text shows only the coins earned in this run, hence the 50 subtracted,
        // followed by the coin sprite tag.
        Assert.Equal("TOTAL COINS: " + (CoinManager.coins - 50) + TextManager.coinTMP, level.totalCoinsText.text);
    }

    /// <summary>
    /// Engine.Reset gives each call a fresh scene, while GameData keeps its progress, so callers
    /// can chain sections. Each level uses car levelId - 1, and GetSectionDistance takes zero-based
    /// ids. Starting 0.1 short of the end at speed 20, the car crosses within two frames.
    /// </summary>
    static LevelController ReachSection(int levelId, int sectionId)
    {
        Engine.Reset();
        GameData.SetActualLevelId(levelId);
        GameData.SetActualSectionId(sectionId);
        GameData.SetActualCarIndex(levelId - 1);
        LevelController level = Scenes.Level();
        CarController car = Drive(level, 20f);
        car.transform.position = new Vector3(GameData.GetSectionDistance(levelId - 1, sectionId - 1) - 0.1f, 1f, 0f);
        Engine.Step(2);
        Assert.True(LevelController.isGameover && GameController.isLevelUp);
        Assert.True(level.stageCompletedText.gameObject.activeSelf);
        Assert.Equal("STAGE COMPLETED!", level.stageCompletedText.text);
        return level;
    }

    [Fact]
    public void ReachingASectionMovesOnToTheNextSectionLevelAndCarThenFinishesTheGame()
    {
        // Stage 1-1 leads on to 1-2. Stage 1-3 ends level 1, so play moves to 2-1 with car 1
        // unlocked. Stage 4-3 ends the game, and the ids stay at 4-3 with the outro flagged.
        ReachSection(1, 1);
        Assert.Equal((1, 2, 0), (GameData.ActualLevelId, GameData.ActualSectionId, GameData.ActualCarIndex));
        Assert.True(GameData.GetBestDistance(1, 1) >= 448f);

        ReachSection(1, 3);
        Assert.Equal((2, 1, 1), (GameData.ActualLevelId, GameData.ActualSectionId, GameData.ActualCarIndex));
        Assert.True(GameData.IsCarUnlocked(1));
        Assert.False(GameData.IsGameFinished);

        ReachSection(4, 3);
        Assert.True(GameData.IsGameFinished && GameData.ShowOutro);
        Assert.Equal((4, 3), (GameData.ActualLevelId, GameData.ActualSectionId));
    }

    [Fact]
    public void ZombiesThatMeetTheCarCountOnceWithTheirCoins()
    {
        // The zombies stand at 4 and 8 and the car drives at 10, so 40 frames reach both. Each
        // zombie is counted once, with coins for its own kind. The struck zombie drops its own
        // rigidbody and its ragdoll root moves forward.
        LevelController level = Scenes.Level();
        SmallZombie zombie = Scenes.Zombie<SmallZombie>(4f);
        Scenes.Zombie<BossZombie>(8f);
        Drive(level, 10f);
        Engine.Step(40);

        Assert.Equal(2, LevelController.zombiesHit);
        Assert.Equal(CoinManager.smallZombieCoins + CoinManager.bossZombieCoins, LevelController.zombieCoins);
        Assert.True(zombie.isZombieDead && zombie.ragdollApplied);
        Assert.True(level.levelMusicController.zombieSplatSound.isPlaying);
        Assert.True(zombie._rigidbody2D == null);
        Assert.True(zombie.skeletonRagdoll.RootRigidbody.velocity.x > 0f);
    }

    [Fact]
    public void ZombieWalksWhenSeenOnItsStepsAndDiesWhenTippedOver()
    {
        Scenes.Level();
        // A zombie at 30 keeps its animation off until a camera at 30 sees it. It then plays its
        // walk animation but keeps its place until the named animation event is raised, after
        // which it moves left.
        SmallZombie zombie = Scenes.Zombie<SmallZombie>(30f);
        zombie.walkAnimation = "walk";
        Engine.Step();
        Assert.False(zombie.skeletonAnimation.enabled);

        Scenes.Camera(30f);
        Engine.Step(2);
        Assert.True(zombie.skeletonAnimation.enabled);
        Assert.Equal("walk", zombie.skeletonAnimation.state.current.animation);
        Assert.Equal(30f, zombie.transform.position.x);
        zombie.skeletonAnimation.state.RaiseEvent("nohadole");
        Engine.Step(10);
        Assert.True(zombie.transform.position.x < 30f);

        // Tipping the zombie to 75 degrees kills it without any car contact, so zombiesHit stays
        // 0.
        zombie.transform.rotation = Quaternion.Euler(0f, 0f, 75f);
        Engine.Step(2);
        Assert.True(zombie.isZombieDead && zombie.ragdollApplied);
        Assert.Equal(0, LevelController.zombiesHit);
    }

    [Fact]
    public void ZombiesArePushedByLayer21AndTheHangingOneFallsWhenTheCarPasses()
    {
        // A layer 21 blade on its own body, moving at 100 from x 16, sweeps into the big zombie at
        // 20 within 5 frames. That hit counts once, with big-zombie coins.
        LevelController level = Scenes.Level();
        BigZombie big = Scenes.Zombie<BigZombie>(20f);
        var pusherRoot = new GameObject("pusher");
        BoxCollider2D pusher = Scenes.Add<BoxCollider2D>("blade", 21, 0f, 0f, pusherRoot.transform);
        pusherRoot.AddComponent<Rigidbody2D>();
        pusherRoot.transform.position = new Vector3(16f, 1f, 0f);
        pusherRoot.GetComponent<Rigidbody2D>().velocity = new Vector2(100f, 0f);
        // The hanging zombie is kinematic at height 4, and the trigger stands at 35. Driving
        // through the trigger at 20 drops the zombie, which falls with negative vertical speed,
        // yet the hit count stays at 1.
        HangingZombie hanging = Scenes.Zombie<HangingZombie>(40f);
        hanging.transform.position = new Vector3(40f, 4f, 0f);
        hanging._rigidbody2D.bodyType = RigidbodyType2D.Kinematic;
        HangingZombieTrigger trigger = Scenes.Add<HangingZombieTrigger>("trigger", 0, 35f, 1f);
        trigger.hangingZombie = hanging;
        BoxCollider2D triggerBox = trigger.gameObject.AddComponent<BoxCollider2D>();
        triggerBox.isTrigger = true;

        Engine.Step(5);
        Assert.True(big.ragdollApplied);
        Assert.Equal((1, CoinManager.bigZombieCoins), (LevelController.zombiesHit, LevelController.zombieCoins));

        Drive(level, 20f);
        Engine.Step(90);
        Assert.True(hanging.ragdollApplied);
        Assert.True(hanging.skeletonRagdoll.RootRigidbody.velocity.y < 0f);
        Assert.Equal(1, LevelController.zombiesHit);
    }

    [Fact]
    public void GunShootsZombiesInItsTriggerAndStopsAtZeroBullets()
    {
        // Raising car 0's upgrade 3 fits the gun, with 6 bullets shown. Each zombie entering its
        // trigger costs one bullet, plays the shot sound and is ragdolled.
        GameData.IncreaseCarUpdateLevel(0, 3);
        LevelController level = Scenes.Level();
        Gun gun = level.carController.gun;
        Assert.True(gun.gameObject.activeSelf);
        Assert.Equal("6", level.bulletCounterText.text);
        SmallZombie first = Scenes.Zombie<SmallZombie>(8f);
        Engine.Step(2);
        Assert.True(first.ragdollApplied);
        Assert.Equal("5", level.bulletCounterText.text);
        Assert.True(level.levelMusicController.shotSound.isPlaying);

        // With one bullet left, the second shot empties the gun and disables its trigger. A third
        // zombie then survives, and the counter reads 0.
        gun.bullets = 1;
        SmallZombie second = Scenes.Zombie<SmallZombie>(9f);
        Engine.Step(2);
        Assert.True(second.ragdollApplied);
        Assert.False(gun.gunTrigger.enabled);
        SmallZombie third = Scenes.Zombie<SmallZombie>(10f);
        Engine.Step(2);
        Assert.False(third.ragdollApplied);
        Assert.Equal("0", level.bulletCounterText.text);
    }

    [Fact]
    public void HardImpactOnABarrelExplodesItHittingZombiesAndPushingTheCarByItsArmor()
    {
        // The barrel stands on layer 11 at x 4 with its own collider and body, and the car drives
        // into it at 10. The loop stops as soon as the barrel's collider is off, after at most 30
        // frames, so the car's spin is read just after the blast. That spin must lie between 1000
        // and 1200 times its armor.
        LevelController level = Scenes.Level();
        CameraShake shake = Scenes.Add<CameraShake>();
        shake.mainCamera = Scenes.Camera(0f);
        Explosion barrel = Scenes.Wire(Scenes.Add<Explosion>("barrel", 11, 4f, 1f));
        barrel.collider = barrel.gameObject.AddComponent<BoxCollider2D>();
        barrel.rigidBody = barrel.gameObject.AddComponent<Rigidbody2D>();
        SmallZombie zombie = Scenes.Zombie<SmallZombie>(9f);
        CarController car = Drive(level, 10f);
        for (int frame = 0; frame < 30 && barrel.collider.enabled; frame++) Engine.Step();

        Assert.Equal(1, LevelController.zombiesHit);
        Assert.False(barrel.barrelsRenderer.enabled || barrel.collider.enabled);
        Assert.True(barrel.explosionParticles.isPlaying && level.levelMusicController.explosionSound.isPlaying);
        Assert.InRange(car._rigidbody2D.angularVelocity, 1000f * car.armor, 1200f * car.armor);
    }

    [Fact]
    public void CameraShakesAndSettlesBack()
    {
        // The camera starts at angle 0. Ten frames after ShakeCamera its y angle has moved, and
        // 100 frames later every angle is exactly zero again.
        CameraShake shake = Scenes.Add<CameraShake>();
        shake.mainCamera = Scenes.Camera(0f);
        Engine.Step();
        shake.ShakeCamera();
        Engine.Step(10);
        Assert.NotEqual(0f, shake.mainCamera.transform.eulerAngles.y);
        Engine.Step(100);
        Assert.Equal(Vector3.zero, shake.mainCamera.transform.eulerAngles);
    }

    [Fact]
    public void SpinnerTurnsFiveHundredDegreesASecond()
    {
        // Fifty degrees after five steps at 500 degrees a second means each Engine.Step advances
        // 0.02 seconds: 5 × 0.02 × 500 = 50.
        Circular spinner = Scenes.Add<Circular>();
        Engine.Step(5);
        Assert.Equal(50f, spinner.transform.eulerAngles.z, 3);
    }
}
