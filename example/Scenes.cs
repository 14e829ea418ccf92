/*
 * Builds each scene in code and registers it with Engine.Scenes under the name
 * Application.LoadLevel uses. Each builder creates GameObjects and adds components. It then sets
 * the components' public fields to the objects, prefabs and markers they need, so those fields are
 * filled before Engine runs any Start. The small helpers set up the parts the scenes share:
 * children, inactive prefabs, position markers, animation clips, collider bodies and the fade
 * overlay.
 */
using UnityEngine;

// Builds each scene of the game, as Unity's scene files would, and registers it with the engine.
public static class Scenes {
    public static void Register() {
        Engine.Scenes["PickPlayer"] = PickPlayer;
        Engine.Scenes["HowToPlay"] = HowToPlay;
        Engine.Scenes["GamePlay"] = GamePlay;
        // MainMenu builds nothing, so loading it clears the previous scene and leaves it empty.
        Engine.Scenes["MainMenu"] = () => { };
    }

    // Loads the scene at the end of one frame, as a tap on a menu would.
    public static void Load(string name) {
        Application.LoadLevel(name);
        Engine.Step(1f / 60f);
    }

    private static GameObject Child(string name, GameObject parent) {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    // A prefab: inactive, so that it takes no part in the scene; its clones start inactive too.
    private static GameObject Prefab(string name) {
        var prefab = new GameObject(name);
        prefab.SetActive(false);
        return prefab;
    }

    private static GameObject Marker(string name, GameObject parent, float x, float z) {
        GameObject marker = Child(name, parent);
        // Markers are set in world space on the ground plane, y = 0.
        marker.transform.position = new Vector3(x, 0f, z);
        return marker;
    }

    private static void Clips(GameObject owner, params string[] names) {
        Animation animation = owner.AddComponent<Animation>();
        foreach (string name in names) {
            // Run and Idle get a 1 s looping clip; every other name, such as hits and death, gets
            // a 0.5 s clip that plays once.
            animation.AddClip(name == "Run" || name == "Idle" ? Clip(1f, WrapMode.Loop) : Clip(0.5f, WrapMode.Once), name);
        }
    }

    private static void Body(GameObject owner, float width, float length, bool moving) {
        // The box is width across x by length along z, always 1 high.
        owner.AddComponent<BoxCollider>().size = new Vector3(width, 1f, length);
        owner.AddComponent<Renderer>();
        // Only moving bodies get a Rigidbody: enemies and the fence do, the cars don't.
        if (moving) {
            owner.AddComponent<Rigidbody>();
        }
    }

    private static AnimationClip Clip(float length, WrapMode wrapMode) {
        return new AnimationClip { length = length, wrapMode = wrapMode };
    }

    private static void Fade() {
        var fade = new GameObject("SceneFade");
        // The overlay starts clear; SceneFade.Start turns it opaque only when ShouldFadeIn is set.
        fade.AddComponent<UISprite>().alpha = 0f;
        fade.AddComponent<SceneFade>();
    }

    private static void PickPlayer() {
        Fade();
        var panel = new GameObject("Panel");
        // There are four slots for five names. Back (i = 0) is left out and the rest shift down
        // one: Go1 goes to buttons[0] and Lock3 (i = 4) to buttons[3].
        var buttons = new Transform[4];
        string[] names = { "Back", "Go1", "Lock1", "Lock2", "Lock3" };
        for (int i = 0; i < names.Length; i++) {
            GameObject button = Child(names[i], panel);
            // Each button gets its own PickPlayer, and all of them point at the shared panel.
            button.AddComponent<PickPlayer>().Panel = panel;
            button.AddComponent<UIButton>();
            // Index 0 gets botonback, index 1 gets botongo, and indexes 2 to 4 get botonlock.
            button.AddComponent<UISprite>().spriteName = i == 0 ? "botonback" : i == 1 ? "botongo" : "botonlock";
            if (i > 0) {
                buttons[i - 1] = button.transform;
            }
        }
        PickPlayerConfiguration configuration = panel.AddComponent<PickPlayerConfiguration>();
        configuration.ButtonPositions = buttons;
        configuration.ButtonUnlockAll = Child("UnlockAll", panel);
        configuration.ButtonRestore = Child("Restore", panel);
        configuration.ButtonNoAds = Child("NoAds", panel);
        configuration.ButtonUnlockAll.AddComponent<UIButton>();
        configuration.ButtonRestore.AddComponent<UIButton>();
        configuration.ButtonNoAds.AddComponent<UIButton>();

        var car = new GameObject("Car");
        car.AddComponent<Animation>().AddClip(Clip(2f, WrapMode.Loop), "Idle");
        car.AddComponent<PlayerExhibitionControls>().AnimationSpeed = 0.5f;
    }

    private static void HowToPlay() {
        var howToPlay = new GameObject("HowToPlay");
        // The click sound plays through an AudioSource on the same object.
        howToPlay.AddComponent<HowToPlayEventHandler>().ClickAudio = howToPlay.AddComponent<AudioSource>();
        var panel = new GameObject("Panel");
        panel.AddComponent<UIPanel>();
        panel.AddComponent<RefreshUI>().NGUIPanel = panel;
        // The position is fractional, so a MakePixelPerfect on this widget would round it to (10,
        // -21, 0).
        Child("Instructions", panel).AddComponent<UISprite>().transform.position = new Vector3(10.4f, -20.6f, 0f);
    }

    private static void GamePlay() {
        var camera = new GameObject("Camera");
        camera.AddComponent<Camera>();
        // The camera sits behind both car markers, StartPosition at z = -3 and GamePlayPosition at
        // z = 0.
        camera.transform.position = new Vector3(0f, 3f, -10f);
        Fade();
        var logic = new GameObject("GameLogic");
        var panel = new GameObject("GameOverPanel");
        Child("PlayAgain", panel).AddComponent<GameOver>();
        Child("ReturnToMenu", panel).AddComponent<GameOver>();
        // The panel is hidden only after its GameOver children are added. OnPlayerDestroyed shows
        // it again.
        panel.SetActive(false);

        // Prefabs are inactive, so Engine never runs Start or Update on their scripts; only clones
        // made active take part.
        GameObject enemy = Prefab("Enemy");
        enemy.tag = "Enemy";
        Body(enemy, 1.5f, 2f, true);
        Clips(enemy, "Run", "Hit Back", "Idle", "Death");
        EnemyBehaviour enemyBehaviour = enemy.AddComponent<EnemyBehaviour>();
        enemyBehaviour.ShadowTexture = Child("Shadow", enemy);
        enemyBehaviour.ShadowTexture.AddComponent<Renderer>();
        ObstaclePool obstacles = logic.AddComponent<ObstaclePool>();
        obstacles.EnemyPrefab = enemy;
        obstacles.EnemiesMaterials = new[] { new Material { name = "Brown" }, new Material { name = "Grey" }, new Material { name = "White" } };
        obstacles.PositionsForEnemy = new Transform[4];
        for (int i = 0; i < 4; i++) {
            // i * 2 - 3 puts the four enemy lanes at x = -3, -1, 1 and 3, all at z = 40.
            obstacles.PositionsForEnemy[i] = Marker("EnemyPosition" + i, logic, i * 2f - 3f, 40f).transform;
        }

        GameObject explosion = Prefab("Explosion");
        explosion.AddComponent<ParticleSystem>();
        explosion.AddComponent<AudioSource>();
        explosion.AddComponent<Particles>();
        ParticlesPool particles = logic.AddComponent<ParticlesPool>();
        particles.hitEnemyExplosionParticle = explosion;
        particles.hitEnemySound = new AudioClip { name = "HitEnemy" };

        GameLogicController controller = logic.AddComponent<GameLogicController>();
        controller.GameOverPanel = panel;
        // GameLogicController.Start picks from these four slots with PlayerCar, so that stored
        // value must be between 0 and 3.
        controller.Cars = new PlayerControls[4];
        Transform start = Marker("StartPosition", logic, 0f, -3f).transform;
        Transform gamePlay = Marker("GamePlayPosition", logic, 0f, 0f).transform;
        GameObject hitSound = Prefab("HitSound");
        hitSound.AddComponent<AudioSource>();
        GameObject deathSound = Prefab("DeathSound");
        deathSound.AddComponent<AudioSource>();
        for (int i = 0; i < 4; i++) {
            // All four cars are built, but each is deactivated after wiring (below), and only the
            // chosen one is switched on by GameLogicController.
            var car = new GameObject("Car" + i) { tag = "Player" };
            Body(car, 1.5f, 3f, false);
            car.AddComponent<AudioSource>().Play();
            Clips(car, "Run", "Hit Front", "Hit Right", "Hit Left", "Death");
            PlayerControls controls = car.AddComponent<PlayerControls>();
            controls.GameCamera = camera.GetComponent<Camera>();
            controls.StartPosition = start;
            controls.GamePlayPosition = gamePlay;
            controls.HitSoundPrefab = hitSound.transform;
            controls.DeathSoundPrefab = deathSound.transform;
            controls.ShadowTexture = Child("Shadow", car);
            controls.ShadowTexture.AddComponent<Renderer>();
            controls.EngineLeft = Child("EngineLeft", car).AddComponent<ParticleSystem>();
            controls.EngineRight = Child("EngineRight", car).AddComponent<ParticleSystem>();
            // The curve rises linearly from 0 at time 0 to 1 at time 1.
            controls.Curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
            car.SetActive(false);
            controller.Cars[i] = controls;
        }

        var fence = new GameObject("Fence") { tag = "Fence" };
        // The fence stands at x = 3, z = 120, well beyond the enemy lanes at z = 40.
        fence.transform.position = new Vector3(3f, 0f, 120f);
        Body(fence, 2f, 0.5f, true);
        fence.AddComponent<FenceBehaviour>();
    }
}
