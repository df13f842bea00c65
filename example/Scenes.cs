/*
 * The host's scenes: builds the menu and the levels in code, as the engine's scene files would,
 * and keeps what the command loop looks up. Sprites are blank, made where a script indexes them.
 */
using System.Collections.Generic;
using System.Reflection;
using Spine.Unity;
using Spine.Unity.Modules;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The public fields describe only the scene that was built last. Build resets them before it
/// builds the next one, so no lookup finds objects from the scene before.
/// </summary>
static class Scenes
{
    /// <summary>
    /// The car prefabs and the camera rig both start at this x, and Program measures the shown
    /// distance from it.
    /// </summary>
    public const float CarStartX = 5f;
    /// <summary>
    /// The gun layer's collisions are cut in BuildLevel to zombies alone. The other layers are set
    /// on the objects they name.
    /// </summary>
    const int CarLayer = 8, GroundLayer = 9, BarrelLayer = 11, ZombieLayer = 17, GunLayer = 23;

    public static string Current;
    /// <summary>
    /// Every label made through Label is added here in the order it was created, and Program.Show
    /// prints them in that order.
    /// </summary>
    public static readonly List<TextMeshProUGUI> Labels = new List<TextMeshProUGUI>();
    /// <summary>
    /// Every zombie's skeleton is added here, so Program can raise the walk events on them.
    /// </summary>
    public static readonly List<SkeletonAnimation> Skeletons = new List<SkeletonAnimation>();
    public static MenuController Menu;
    public static LevelController Level;
    public static GameObject CameraRig;
    /// <summary>
    /// The one array of three sprites is assigned to every sprite array field, so the same instance
    /// is shared by all of them.
    /// </summary>
    static readonly Sprite[] Blank = { new Sprite(), new Sprite(), new Sprite() };

    // Engine.SceneBuilder: "menu" or "lvl_L_S" (level 1..4, section 1..3).
    public static void Build(string name)
    {
        Current = name;
        Labels.Clear();
        Skeletons.Clear();
        Menu = null;
        Level = null;
        // A level name splits on underscores, so "lvl_2_3" gives the parts lvl, 2 and 3 and builds
        // level 2, section 3. A name without two numbers throws in int.Parse.
        string[] parts = name.Split('_');
        if (name == "menu")
            BuildMenu();
        else
            BuildLevel(int.Parse(parts[1]), int.Parse(parts[2]));
    }

    /// <summary>
    /// The parent is set before localPosition, so x and y are relative to the parent, or to the
    /// world when there is none. The object is activated or deactivated last, once the layer, tag
    /// and position are all set.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, float x = 0f, float y = 0f, bool active = true, int layer = 0, string tag = "Untagged")
    {
        var go = new GameObject(name) { layer = layer, tag = tag };
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0f);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Each call makes a new object at its parent's origin with just this one component added.
    /// </summary>
    static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component, new()
    {
        return Obj(name, parent, 0f, 0f, active).AddComponent<T>();
    }

    static RectTransform Rect(string name, Transform parent, bool active = true)
    {
        return (RectTransform)Obj(name, parent, 0f, 0f, active).transform;
    }

    /// <summary>
    /// Labels are registered here so that Show can list them, and a label made inactive, or under
    /// an inactive parent, is skipped there.
    /// </summary>
    static TextMeshProUGUI Label(string name, Transform parent = null, bool active = true)
    {
        TextMeshProUGUI label = Add<TextMeshProUGUI>(name, parent, active);
        Labels.Add(label);
        return label;
    }

    static BoxCollider2D Box(GameObject go, float width, float height, float offsetX = 0f, float offsetY = 0f)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.offset = new Vector2(offsetX, offsetY);
        return box;
    }

    // Gives each AudioSource field of the behaviour a source on its object.
    static void Sounds(MonoBehaviour owner)
    {
        // GetFields with no arguments returns the public fields, and each field of type
        // AudioSource gets a separate new source on the owner's object.
        foreach (FieldInfo field in owner.GetType().GetFields())
            if (field.FieldType == typeof(AudioSource))
                field.SetValue(owner, owner.gameObject.AddComponent<AudioSource>());
    }

    static void BuildMenu()
    {
        Obj("GameController").AddComponent<GameController>();
        Obj("TextManager").AddComponent<TextManager>();
        // The tag lets other scripts find this object by tag rather than by a reference.
        var music = Obj("MusicController", tag: "MusicController").AddComponent<MenuMusicController>();
        Sounds(music);
        // The tag is what the checkpoints use to find the menu.
        var menu = Menu = Obj("MenuController", tag: "MenuController").AddComponent<MenuController>();
        menu.musicController = music;

        // The main screen, the intro and the outro.
        var texts = menu.menuTextController = Obj("MenuTextController").AddComponent<MenuTextController>();
        menu.playButton = Obj("PlayButton");
        texts.playText = Label("playText", menu.playButton.transform);
        texts.mapText = Label("mapText");
        texts.stageText = Label("stageText");
        menu.coinsText = Label("coinsText");
        menu.mapGarageBtn = Add<Button>("MapGarageButton");
        texts.mapGarageText = Label("mapGarageText", menu.mapGarageBtn.transform);
        texts.shopButtonText = Label("shopButtonText");
        menu.introPanel = Obj("IntroPanel", active: false);
        // The intro label is made under the panel, stored in the text controller and handed to the
        // writer, all in one expression.
        menu.introTypeWriter = TypeWriter(menu, menu.introPanel, texts.introText = Label("introText", menu.introPanel.transform));
        // The skip button's label is a child of the button that TypeWriter creates, so this line
        // must come after the writer is made.
        texts.introSkipButtonText = Label("introSkipButtonText", menu.introTypeWriter.skipButton.transform);
        menu.outroPanel = Obj("OutroPanel", active: false);
        menu.outroTypeWriter = TypeWriter(menu, menu.outroPanel, texts.outroText = Label("outroText", menu.outroPanel.transform));
        texts.outroSkipButtonText = Label("outroSkipButtonText", menu.outroTypeWriter.skipButton.transform);

        // The other labels are in windows that no command opens (quit, settings, shop...).
        Transform windows = Obj("Windows", active: false).transform;
        // Only fields that are still null get a label named after the field, so the labels set
        // above are kept.
        foreach (FieldInfo field in typeof(MenuTextController).GetFields())
            if (field.FieldType == typeof(TextMeshProUGUI) && field.GetValue(texts) == null)
                field.SetValue(texts, Label(field.Name, windows));
        texts.shopController = Obj("ShopController").AddComponent<ShopController>();
        // The claim label was made by the loop above, so this assignment has to come after it.
        texts.shopController.claimButtonText = texts.claimButtonText;

        // The garage: the upgrade buttons, their info window and the cars; then the map.
        menu.upgradeInfoWindow = Obj("UpgradeInfoWindow", active: false);
        menu.upgradeNameText = Label("upgradeNameText", menu.upgradeInfoWindow.transform);
        menu.upgradeInfoText = Label("upgradeInfoText", menu.upgradeInfoWindow.transform);
        menu.upgradeUIObjects = new UpgradeUIObject[8];
        for (int i = 0; i < 8; i++)
        {
            GameObject go = Obj("Upgrade" + i);
            var upgrade = menu.upgradeUIObjects[i] = go.AddComponent<UpgradeUIObject>();
            upgrade.upgradeIndex = i;
            // Each upgrade gets one bar image for each level up to GameData.GetMaxUpdateLevel of
            // its index.
            upgrade.upgradeBarImgs = new Image[GameData.GetMaxUpdateLevel(i)];
            for (int bar = 0; bar < upgrade.upgradeBarImgs.Length; bar++)
                upgrade.upgradeBarImgs[bar] = Add<Image>("Bar" + bar, go.transform);
            upgrade.backgroundImg = Add<Image>("Background", go.transform);
            upgrade.glowImg = Add<Image>("Glow", go.transform);
            upgrade.upgradePriceText = Label("upgradePriceText" + i, go.transform);
            upgrade.rectTransform = (RectTransform)go.transform;
            upgrade.barSprites = Blank;
            upgrade.backgroundSprites = Blank;
            upgrade.menuController = menu;
        }
        menu.garageCars = new CarUIObject[4];
        menu.mapCars = new CarUIObject[4];
        for (int i = 0; i < 4; i++)
        {
            menu.garageCars[i] = CarUI("GarageCar" + i, i, false);
            menu.mapCars[i] = CarUI("MapCar" + i, i, true);
        }
        // Checkpoint i gets stage i / 3 + 1 and section i % 3 + 1. For example, i = 7 gives stage
        // 3, section 2, so the twelve cover four stages of three sections.
        menu.checkpoints = new CheckpointUIObject[12];
        for (int i = 0; i < 12; i++)
        {
            GameObject go = Obj("Checkpoint" + i);
            var checkpoint = menu.checkpoints[i] = go.AddComponent<CheckpointUIObject>();
            checkpoint.stageId = i / 3 + 1;
            checkpoint.sectionId = i % 3 + 1;
            checkpoint.checkpointImage = go.AddComponent<SpriteRenderer>();
            checkpoint.checkpointColor = new Color(0.9f, 0.2f, 0.1f);
        }

        // The arrows start hidden, and MenuController.Start shows them when a tutorial is due.
        menu.upgradeTutorialArrowsParenth = Obj("TutorialArrows", active: false);
        var arrows = menu.upgradeTutorialArrowsParenth.AddComponent<TutorialArrowAnimation>();
        arrows.distance = new Vector2(0f, 20f);
        arrows.arrows = new[] { Rect("Arrow0", arrows.transform), Rect("Arrow1", arrows.transform) };
    }

    static TypeWriterEffect TypeWriter(MenuController menu, GameObject panel, TextMeshProUGUI text)
    {
        var writer = panel.AddComponent<TypeWriterEffect>();
        writer.textMeshProText = text;
        writer.menuController = menu;
        writer.skipButton = Add<Button>("SkipButton", panel.transform);
        return writer;
    }

    static CarUIObject CarUI(string name, int carId, bool isOnMap)
    {
        GameObject go = Obj(name);
        var car = go.AddComponent<CarUIObject>();
        car.carId = carId;
        car.isOnMap = isOnMap;
        car.moveAnimationDistance = new Vector2(0f, -20f);
        RectTransform body = car.carBody = Rect("Body", go.transform);
        // The three armor pieces start hidden under the body.
        car.armors = new[] { Rect("Armor0", body, false), Rect("Armor1", body, false), Rect("Armor2", body, false) };
        car.wheelImgs = new[] { Add<Image>("Wheel0", body), Add<Image>("Wheel1", body) };
        car.wheelForAnimImgs = new[] { Add<Image>("AnimWheel0", body), Add<Image>("AnimWheel1", body) };
        car.turbo = Rect("Turbo", body, false);
        car.gun = Rect("Gun", body, false);
        car.wheelSprites = Blank;
        car.lockImg = Add<Image>("Lock", go.transform);
        car.sheetImg = Add<Image>("Sheet", go.transform);
        return car;
    }

    static void BuildLevel(int level, int section)
    {
        // CarLoader wakes before LevelController, which asks it for the car.
        var loader = Obj("CarLoader").AddComponent<CarLoader>();
        var music = Obj("LevelMusicController").AddComponent<LevelMusicController>();
        Sounds(music);
        var controller = Level = Obj("LevelController").AddComponent<LevelController>();
        controller.levelMusicController = music;
        controller.bulletCounterText = Label("bulletCounterText");
        // The three warning labels start inactive, and LevelController's ShowText turns them on.
        controller.noFuelText = Label("noFuelText", null, false);
        controller.noTurboText = Label("noTurboText", null, false);
        controller.tooSlowText = Label("tooSlowText", null, false);
        // The results panel and its labels stay hidden until EndRun activates the panel.
        controller.resultPanel = Obj("ResultPanel", active: false);
        Transform result = controller.resultPanel.transform;
        controller.stageCompletedText = Label("stageCompletedText", result);
        controller.distanceText = Label("distanceText", result);
        controller.zombiesHitText = Label("zombiesHitText", result);
        controller.averageSpeedText = Label("averageSpeedText", result);
        controller.totalCoinsText = Label("totalCoinsText", result);
        // The loader gets one prefab for each car, in order of car id.
        loader.car1 = CarPrefab(0);
        loader.car2 = CarPrefab(1);
        loader.car3 = CarPrefab(2);
        loader.car4 = CarPrefab(3);

        // Flat ground with its top at y = 0, from x = 0 to past the section's end.
        float length = GameData.GetSectionDistance(level - 1, section - 1) + 200f;
        Box(Obj("Ground", null, length / 2f, -0.5f, true, GroundLayer), length, 1f);

        // Two waves of six zombies stand 20 apart, at x 40 to 140 and then 240 to 340.
        for (int i = 0; i < 2; i++)
        {
            float x = 40f + 200f * i;
            MakeZombie<SmallZombie>(x, 1.2f).walkAnimation = "walk";
            MakeZombie<RunningZombie>(x + 20f, 1.6f).animationName = "run";
            var big = MakeZombie<BigZombie>(x + 40f, 2.4f);
            big.walkAnimation = "walk";
            big.runAnimation = "run";
            // The skinned zombies use different animation names in the second wave, and the names
            // must exist in their skeletons.
            MakeZombie<ZombieWithSkins>(x + 60f, 1.6f).animationName = i == 0 ? "walk" : "Run";
            MakeZombie<BigZombieWithSkins>(x + 80f, 2.4f).animationName = i == 0 ? "walk" : "run2";
            MakeZombie<BossZombie>(x + 100f, 3f).animationName = "attack";
        }

        // A zombie hanging above the road, dropped when the car passes under it.
        GameObject trigger = Obj("HangingZombieTrigger", null, 120f, 1.5f);
        Box(trigger, 1f, 3f).isTrigger = true;
        // The zombie's box hangs from y 3.2, while the trigger box at x 120 spans y 0 to 3 below
        // it, where the car passes.
        HangingZombie hanging = trigger.AddComponent<HangingZombieTrigger>().hangingZombie = MakeZombie<HangingZombie>(120f, 1.5f, 3.2f);
        // A kinematic body is not pulled by gravity, so the zombie stays in the air until its
        // trigger releases it.
        hanging._rigidbody2D.bodyType = RigidbodyType2D.Kinematic;

        GameObject barrel = Obj("Barrel", null, 190f, 0.75f, true, BarrelLayer);
        var explosion = barrel.AddComponent<Explosion>();
        explosion.barrelsRenderer = barrel.AddComponent<SpriteRenderer>();
        explosion.explosionParticles = barrel.AddComponent<ParticleSystem>();
        explosion.collider = Box(barrel, 1f, 1.4f);
        explosion.rigidBody = barrel.AddComponent<Rigidbody2D>();

        GameObject spinner = Obj("Spinner", null, 170f, 5f);
        spinner.AddComponent<SpriteRenderer>();
        spinner.AddComponent<Circular>();

        // The rig starts over the car, and Program.Frames moves it to the car's x each frame.
        CameraRig = Obj("CameraRig", null, CarStartX, 0f);
        var camera = Obj("Main Camera", CameraRig.transform, 0f, 2f, tag: "MainCamera").AddComponent<Camera>();
        camera.orthographicSize = 6f;
        camera.gameObject.AddComponent<CameraShake>().mainCamera = camera;

        // The gun's trigger meets only zombies.
        for (int layer = 0; layer < 32; layer++)
            Physics2D.IgnoreLayerCollision(GunLayer, layer, layer != ZombieLayer);
    }

    // A car whose wheels' centres are 0.5 above the ground.
    static GameObject CarPrefab(int carId)
    {
        // The root is 1 above the ground. The wheels sit at local y -0.5 with a radius of 0.5, so
        // they touch the ground's top at y 0, and the body box spans y 1 to 2.
        GameObject root = Obj("car" + (carId + 1), null, CarStartX, 1f, true, CarLayer);
        var car = root.AddComponent<CarController>();
        car.carID = carId;
        car._rigidbody2D = root.AddComponent<Rigidbody2D>();
        car._rigidbody2D.mass = 20f;
        Box(root, 3f, 1f, 0f, 0.5f);
        car.wheelColliders = new CircleCollider2D[2];
        car.wheelJoint2Ds = new WheelJoint2D[2];
        car.wheelRigidbodies = new Rigidbody2D[2];
        car.wheelSRs = new SpriteRenderer[2];
        car.wheelParticleSystems = new ParticleSystem[2];
        for (int i = 0; i < 2; i++)
        {
            // The two wheels sit 1 behind and 1 in front of the root.
            GameObject wheel = Obj("Wheel" + i, root.transform, i == 0 ? -1f : 1f, -0.5f, true, CarLayer);
            car.wheelColliders[i] = wheel.AddComponent<CircleCollider2D>();
            car.wheelColliders[i].radius = 0.5f;
            car.wheelRigidbodies[i] = wheel.AddComponent<Rigidbody2D>();
            car.wheelRigidbodies[i].bodyType = RigidbodyType2D.Kinematic;
            car.wheelJoint2Ds[i] = wheel.AddComponent<WheelJoint2D>();
            car.wheelSRs[i] = wheel.AddComponent<SpriteRenderer>();
            car.wheelParticleSystems[i] = wheel.AddComponent<ParticleSystem>();
        }
        car.wheelSprites = Blank;
        car.centerOfMass = Obj("CenterOfMass", root.transform).transform;
        car.turbo = Obj("Turbo", root.transform, -1.5f, 0.5f, false);
        car.armors = new[] { Obj("Armor0", root.transform, 0f, 0f, false), Obj("Armor1", root.transform, 0f, 0f, false), Obj("Armor2", root.transform, 0f, 0f, false) };
        car.thrusterParticleSystem = Add<ParticleSystem>("Thruster", root.transform);
        Sounds(car);

        GameObject gunObject = Obj("Gun", root.transform, 1f, 0.5f, false, GunLayer);
        var gun = car.gun = gunObject.AddComponent<Gun>();
        // The box is 12 wide with an offset of 6, so it reaches from the gun to 12 ahead of it,
        // and 2 high around the gun's height.
        gun.gunTrigger = Box(gunObject, 12f, 2f, 6f);
        gun.gunTrigger.isTrigger = true;
        gun.muzzleFlash = Add<SpriteRenderer>("MuzzleFlash", gunObject.transform);
        gun.muzzleFlashAdditive = Add<SpriteRenderer>("MuzzleFlashAdditive", gunObject.transform);
        Engine.MarkPrefab(root);
        return root;
    }

    // A zombie whose box stands just above the ground, or hangs from the given bottom.
    static T MakeZombie<T>(float x, float height, float bottom = 0.05f) where T : Zombie, new()
    {
        // The box is centred at bottom + height / 2. For example, a height of 1.2 at the default
        // bottom of 0.05 centres it at 0.65, so it spans 0.05 to 1.25, just above the ground.
        GameObject go = Obj(typeof(T).Name, null, x, bottom + height / 2f, true, ZombieLayer);
        var body = go.AddComponent<Rigidbody2D>();
        BoxCollider2D box = Box(go, 0.8f, height);
        var animation = go.AddComponent<SkeletonAnimation>();
        // The skeleton starts disabled, and Program raises walk events only on skeletons that are
        // enabled.
        animation.enabled = false;
        Skeletons.Add(animation);
        var zombie = go.AddComponent<T>();
        // Every zombie type has its own public skeletonAnimation field, which is found by name on
        // T.
        typeof(T).GetField("skeletonAnimation").SetValue(zombie, animation);
        zombie._rigidbody2D = body;
        zombie.colliders = new Collider2D[] { box };
        zombie.skeletonRagdoll = go.AddComponent<SkeletonRagdoll2D>();
        return zombie;
    }
}
