using System;
using System.Linq;
using System.Reflection;
using Spine.Unity;
using Spine.Unity.Modules;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the few objects a test needs, as a scene file would: every public part that a script
/// leaves unset gets an object of its own, and the objects wake once the build returns.
/// </summary>
static class Scenes
{
    /// <summary>
    /// Component types that Wire creates on its own. A field matches only if its type is exactly
    /// one of these, while any Transform-derived field matches through IsAssignableFrom.
    /// </summary>
    static readonly Type[] parts = { typeof(TextMeshProUGUI), typeof(Image), typeof(Button), typeof(SpriteRenderer), typeof(ParticleSystem), typeof(AudioSource) };

    /// <summary>
    /// The name defaults to the component's type name. The parent is set before the position, so x
    /// and y are local to the parent and z is always 0.
    /// </summary>
    public static T Add<T>(string name = null, int layer = 0, float x = 0f, float y = 0f, Transform parent = null) where T : Component, new()
    {
        var go = new GameObject(name ?? typeof(T).Name) { layer = layer };
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y);
        return go.AddComponent<T>();
    }

    public static T Wire<T>(T owner) where T : Component
    {
        // Only public instance fields are visited. Private or serialized-private fields stay
        // unset.
        foreach (FieldInfo field in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            Type type = field.FieldType;
            bool isPart = parts.Contains(type) || type == typeof(GameObject) || typeof(Transform).IsAssignableFrom(type);
            // A field that already holds a value is kept, so callers can assign parts before
            // calling Wire. The null test goes through object, so it compares references rather
            // than using Unity's overloaded equality.
            if (!isPart || field.GetValue(owner) != null) continue;
            var child = new GameObject(field.Name);
            child.transform.parent = owner.transform;
            child.transform.localPosition = Vector3.zero;
            // A GameObject field gets the child itself and a Transform field gets the child's
            // transform. Any other matching type is added to the child through the generic
            // AddComponent, built by reflection for the field's runtime type.
            object value = type == typeof(GameObject) ? child : typeof(Transform).IsAssignableFrom(type) ? child.transform
                : typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(child, null);
            field.SetValue(owner, value);
        }
        return owner;
    }

    /// <summary>
    /// make receives each index from 0 to count-1, so Many(2, f) returns { f(0), f(1) }.
    /// </summary>
    static T[] Many<T>(int count, Func<int, T> make) => Enumerable.Range(0, count).Select(make).ToArray();

    static Sprite[] Sprites(int count) => Many(count, i => new Sprite());

    /// <summary>A level's controller, music, car loader with the four cars, and flat ground on
    /// layer 9 with its top at y 0, in the language loaded at start. The car stands at x 0.</summary>
    public static LevelController Level()
    {
        TextManager.InitLanguage();
        // Assigned inside the Build callback, so it stays null until Build invokes that callback.
        LevelController level = null;
        Engine.Build(() =>
        {
            CarLoader loader = Add<CarLoader>();
            loader.car1 = CarPrefab(0);
            loader.car2 = CarPrefab(1);
            loader.car3 = CarPrefab(2);
            loader.car4 = CarPrefab(3);
            // A 1500 by 2 box centred at (700, -1) spans x from -50 to 1450 and y from -2 to 0.
            Add<BoxCollider2D>("ground", 9, 700f, -1f).size = new Vector2(1500f, 2f);
            level = Wire(Add<LevelController>());
            level.levelMusicController = Wire(Add<LevelMusicController>());
            // These objects exist only because the Wire call above created them, so this loop must
            // follow it.
            foreach (Component hidden in new Component[] { level.noFuelText, level.noTurboText, level.tooSlowText, level.resultPanel.transform })
                hidden.gameObject.SetActive(false);
        });
        return level;
    }

    static GameObject CarPrefab(int carId)
    {
        // At y 1 the 3 by 1 body spans y 0.5 to 1.5.
        CarController car = Add<CarController>("car" + (carId + 1), 8, 0f, 1f);
        car.carID = carId;
        car._rigidbody2D = car.gameObject.AddComponent<Rigidbody2D>();
        car._rigidbody2D.mass = 20f;
        car.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(3f, 1f);
        // Wheels sit at local x -1 and 1 and local y -0.5, that is world y 0.5. With the default
        // circle radius of 0.5, their bottoms touch the ground's top at y 0.
        CircleCollider2D[] wheels = Many(2, i => Add<CircleCollider2D>("wheel", 8, i * 2f - 1f, -0.5f, car.transform));
        car.wheelColliders = wheels;
        // Each wheel's rigidbody, joint, renderer and particle system go on that wheel's own
        // object, matched by index.
        car.wheelRigidbodies = Many(2, i => wheels[i].gameObject.AddComponent<Rigidbody2D>());
        foreach (Rigidbody2D wheel in car.wheelRigidbodies) wheel.bodyType = RigidbodyType2D.Kinematic;
        car.wheelJoint2Ds = Many(2, i => wheels[i].gameObject.AddComponent<WheelJoint2D>());
        car.wheelSRs = Many(2, i => wheels[i].gameObject.AddComponent<SpriteRenderer>());
        car.wheelParticleSystems = Many(2, i => wheels[i].gameObject.AddComponent<ParticleSystem>());
        car.wheelSprites = Sprites(3);
        car.armors = Many(3, i => Add<Transform>("armor", 8, 0f, 0f, car.transform).gameObject);
        car.gun = Add<Gun>("gun", 23, 0f, 0f, car.transform);
        car.gun.gunTrigger = car.gun.gameObject.AddComponent<BoxCollider2D>();
        car.gun.gunTrigger.isTrigger = true;
        car.gun.gunTrigger.size = new Vector2(12f, 2f);
        car.gun.gunTrigger.offset = new Vector2(6f, 0f);
        // The gun is wired before it is deactivated, so its parts exist even while it is inactive.
        Wire(car.gun).gameObject.SetActive(false);
        // turbo is created by Wire(car) in the same expression, then hidden.
        Wire(car).turbo.SetActive(false);
        foreach (GameObject armor in car.armors) armor.SetActive(false);
        // Layer 23, the gun's layer, ignores collisions with every layer except 17, where Zombie
        // places zombies. The gun trigger therefore only reacts to zombies.
        for (int layer = 0; layer < 32; layer++) Physics2D.IgnoreLayerCollision(23, layer, layer != 17);
        Engine.MarkPrefab(car.gameObject);
        return car.gameObject;
    }

    /// <summary>A zombie on layer 17 standing on the ground at x, unseen until the camera finds it.</summary>
    public static T Zombie<T>(float x) where T : Zombie, new()
    {
        // At y 1.1 the 1 by 2 box spans y 0.1 to 2.1, just above the ground's top at 0.
        T zombie = Add<T>(typeof(T).Name, 17, x, 1.1f);
        zombie._rigidbody2D = zombie.gameObject.AddComponent<Rigidbody2D>();
        BoxCollider2D body = zombie.gameObject.AddComponent<BoxCollider2D>();
        body.size = new Vector2(1f, 2f);
        zombie.colliders = new Collider2D[] { body };
        zombie.skeletonRagdoll = zombie.gameObject.AddComponent<SkeletonRagdoll2D>();
        SkeletonAnimation animation = zombie.gameObject.AddComponent<SkeletonAnimation>();
        animation.enabled = false;
        // The field is looked up by name on T. If T has no public field with this name, GetField
        // returns null and SetValue throws a NullReferenceException.
        typeof(T).GetField("skeletonAnimation").SetValue(zombie, animation);
        return zombie;
    }

    /// <summary>The main camera, with half a view of 6 high and about 10.7 wide.</summary>
    public static Camera Camera(float x)
    {
        Camera camera = Add<Camera>("camera", 0, x, 1f);
        // The tag makes this the camera that Camera.main returns.
        camera.gameObject.tag = "MainCamera";
        camera.orthographicSize = 6f;
        return camera;
    }

    /// <summary>The menu with everything its controller uses, after its first frame;
    /// GameController loads the saves and the language first.</summary>
    public static MenuController Menu()
    {
        MenuController menu = null;
        Engine.Build(() =>
        {
            Add<GameController>();
            // texts is wired first, because the next lines copy its claimButtonText into the shop
            // controller.
            MenuTextController texts = Wire(Add<MenuTextController>());
            texts.shopController = Add<ShopController>();
            texts.shopController.claimButtonText = texts.claimButtonText;
            MenuMusicController music = Wire(Add<MenuMusicController>());
            music.gameObject.tag = "MusicController";
            menu = Add<MenuController>();
            menu.gameObject.tag = "MenuController";
            // These fields are assigned before Wire(menu), so Wire keeps them and only creates the
            // remaining parts.
            menu.musicController = music;
            menu.menuTextController = texts;
            menu.upgradeUIObjects = Many(8, Upgrade);
            menu.garageCars = Many(4, i => CarUI(i, false));
            menu.mapCars = Many(4, i => CarUI(i, true));
            // Index i maps to stage i / 3 + 1 and section i % 3 + 1. For example, i = 7 gives
            // checkpoint 3-2, and the twelve cover stages 1 to 4 with sections 1 to 3.
            menu.checkpoints = Many(12, i => Checkpoint(i / 3 + 1, i % 3 + 1));
            Wire(menu);
            // These windows were created by Wire(menu) just above, so this loop and the type
            // writers that follow must come after it.
            foreach (GameObject window in new[] { menu.upgradeInfoWindow, menu.introPanel, menu.outroPanel, menu.upgradeTutorialArrowsParenth })
                window.SetActive(false);
            menu.introTypeWriter = TypeWriter(menu, menu.introPanel, texts.introText);
            menu.outroTypeWriter = TypeWriter(menu, menu.outroPanel, texts.outroText);
            TutorialArrowAnimation arrows = menu.upgradeTutorialArrowsParenth.AddComponent<TutorialArrowAnimation>();
            arrows.arrows = Many(2, i => Add<RectTransform>("arrow", 0, i * 100f, 0f, arrows.transform));
            arrows.distance = new Vector2(0f, 20f);
            foreach (UpgradeUIObject upgrade in menu.upgradeUIObjects) upgrade.menuController = menu;
        });
        Engine.Step();
        return menu;
    }

    static UpgradeUIObject Upgrade(int index)
    {
        UpgradeUIObject upgrade = Wire(Add<UpgradeUIObject>("upgrade" + index, 0, index * 150f, -140f));
        upgrade.upgradeIndex = index;
        upgrade.rectTransform = (RectTransform)upgrade.transform;
        // There is one bar image per level that GameData allows for this upgrade index.
        upgrade.upgradeBarImgs = Many(GameData.GetMaxUpdateLevel(index), i => Add<Image>("bar", 0, 0f, 0f, upgrade.transform));
        upgrade.barSprites = Sprites(2);
        upgrade.backgroundSprites = Sprites(2);
        return upgrade;
    }

    static CarUIObject CarUI(int carId, bool isOnMap)
    {
        CarUIObject car = Add<CarUIObject>("car" + carId);
        car.carId = carId;
        car.isOnMap = isOnMap;
        car.moveAnimationDistance = new Vector2(0f, -20f);
        car.armors = Many(3, i => Add<RectTransform>("armor", 0, 0f, 0f, car.transform));
        car.wheelImgs = Many(2, i => Add<Image>("wheel", 0, 0f, 0f, car.transform));
        car.wheelForAnimImgs = Many(2, i => Add<Image>("wheelForAnim", 0, 0f, 0f, car.transform));
        car.wheelSprites = Sprites(3);
        return Wire(car);
    }

    static CheckpointUIObject Checkpoint(int stageId, int sectionId)
    {
        CheckpointUIObject checkpoint = Add<CheckpointUIObject>("checkpoint" + stageId + "-" + sectionId);
        checkpoint.stageId = stageId;
        checkpoint.sectionId = sectionId;
        // The checkpoint image starts grey, and checkpointColor holds red separately.
        checkpoint.checkpointImage = Add<SpriteRenderer>("checkpointImage", 0, 0f, 0f, checkpoint.transform);
        checkpoint.checkpointImage.color = new Color(0.5f, 0.5f, 0.5f);
        checkpoint.checkpointColor = new Color(1f, 0f, 0f);
        return checkpoint;
    }

    static TypeWriterEffect TypeWriter(MenuController menu, GameObject panel, TextMeshProUGUI text)
    {
        // The type writer and its skip button are added to the panel object itself rather than to
        // a child.
        TypeWriterEffect writer = panel.AddComponent<TypeWriterEffect>();
        writer.textMeshProText = text;
        writer.menuController = menu;
        writer.skipButton = panel.AddComponent<Button>();
        return writer;
    }
}
