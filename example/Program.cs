// Does Unity's part: builds the levels "Level" (with a key) and "Infinite" from the game's scripts,
// runs the frames and reads the player's input as typed commands.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public static class Program
{
    const string Commands = "commands: Move X Y | Look X Y | Invert | FireL | FireR | key Space | key C | wait S | quit";

    public static void Main(string[] args)
    {
        // SceneManager.LoadScene destroys every live object and then calls this builder, so every
        // level load, from here or from the game's scripts, rebuilds its objects through Build.
        SceneManager.builder = Build;
        // With no argument the run starts in "Level"; Build treats any name other than exactly
        // "Infinite" as the keyed level.
        SceneManager.LoadScene(args.Length > 0 ? args[0] : "Level");
        Console.WriteLine(Status());
        // Reads until end of input or a line that trims to "quit"; a line that Command rejects
        // prints the command list instead of the status.
        for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
        {
            Console.WriteLine(Command(line) ? Status() : Commands);
        }
        // OnApplicationQuit goes out before the colour is printed, so the line shows the material
        // as the quit handlers leave it.
        Engine.Quit();
        Console.WriteLine("colour=" + Player().iec.invertMaterial.GetColor("_Color"));
    }

    /// <summary>
    /// Makes one level's objects in place, with the prefabs kept out of the live list. LoadScene
    /// sends OnValidate and Awake only after this returns, so every field set here is in place when
    /// the scripts wake.
    /// </summary>
    public static void Build(string scene)
    {
        var gm = new GameObject("GameManager").AddComponent<GameManager>();
        gm.isInfiniteMode = scene == "Infinite";
        gm.currentScene = scene;
        // The levels alternate: "Level" leads to "Infinite", and "Infinite" leads back to "Level".
        gm.nextScene = gm.isInfiniteMode ? "Level" : "Infinite";
        gm.heathHitUi = new[] { Screen("HealthScreen0"), Screen("HealthScreen1"), Screen("HealthScreen2") };
        gm.deathUi = new[] { Screen("DeathScreen") };
        gm.victoryUi = new[] { Screen("VictoryScreen") };
        gm.totalEnemies = 3;

        var iec = new GameObject("InvertEffect").AddComponent<InvertEffectController>();
        iec.cameraPanel = Screen("CameraPanel");
        // The panel starts at a tenth of the goToScale set below.
        iec.cameraPanel.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        iec.goToScale = new Vector3(1, 1, 1);
        iec.scaleAxesSpeed = new Vector3(0.5f, 0.4f, 1);
        iec.invertMaterial = new Material(Shader.Find("Invert"));
        iec.invertMaterial.SetColor("_Color", new Color(1, 1, 1));
        iec.changeColor = new Color(1, 0, 0);
        iec.colorSpace = gm.isInfiniteMode ? InvertEffectController.colorSpaceType.Linear : InvertEffectController.colorSpaceType.Gamma;
        new GameObject("DemoInputs").AddComponent<demoInputs>().iec = iec;

        // Player() and the tests find the player by this tag; its trigger collider makes the
        // stub's physics send OnTriggerEnter, not OnCollisionEnter, for anything it overlaps.
        var player = new GameObject("Player") { tag = "Player" };
        player.AddComponent<CapsuleCollider>().isTrigger = true;
        var pc = player.AddComponent<PlayerController>();
        Part("PlayerTarget", player.transform, new Vector3()).tag = "PlayerTarget";
        // The camera sits half a unit above the player's origin. The guns hang under the camera
        // and the muzzles under the guns, so all of them follow the camera's turn.
        pc.mainCamera = Part("Camera", player.transform, new Vector3(0, 0.5f, 0)).AddComponent<Camera>();
        pc.DesertEagleL = Part("DesertEagleL", pc.mainCamera.transform, new Vector3(-0.25f, -0.25f, 0.5f));
        pc.DesertEagleR = Part("DesertEagleR", pc.mainCamera.transform, new Vector3(0.25f, -0.25f, 0.5f));
        pc.muzzleTransformL = Part("MuzzleL", pc.DesertEagleL.transform, new Vector3(0, 0, 0.5f)).transform;
        pc.muzzleTransformR = Part("MuzzleR", pc.DesertEagleR.transform, new Vector3(0, 0, 0.5f)).transform;
        pc.recoil = new Vector3(-10, 0, 0);
        // A prefab outside the live level, so it gets no frames until a copy is made with
        // Instantiate.
        pc.projectile = Prefab<SphereCollider>("Projectile", "Projectile", 0.1f);
        pc.projectile.AddComponent<Projectile>();
        pc.projectile.AddComponent<Rigidbody>();
        pc.iec = iec;

        var spawner = new GameObject("EnemySpawner").AddComponent<EnemySpawner>();
        spawner.spawnRate = 2;
        spawner.enemy = new[] { EnemyPrefab("EnemyA", true), EnemyPrefab("EnemyB", false) };
        // Spawn and key points have no parent, so their local positions are world positions.
        spawner.spawnPoints = new[] { Part("SpawnPoint1", null, new Vector3(0, 0, 10)).transform, Part("SpawnPoint2", null, new Vector3(0, 0, 12)).transform };

        var keys = new GameObject("KeySpawner").AddComponent<KeySpawner>();
        keys.key = new[] { KeyPrefab("KeyA", true), KeyPrefab("KeyB", false) };
        keys.keyLocations = new[] { Part("KeyLocation1", null, new Vector3(3, 0, 0)).transform, Part("KeyLocation2", null, new Vector3(-3, 0, 0)).transform };
    }

    // Runs one typed command and its frames; false when it is none.
    public static bool Command(string line)
    {
        // RemoveEmptyEntries lets repeated spaces through: "Move  1  0" still splits into three
        // words.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 3 && (w[0] == "Move" || w[0] == "Look") && float.TryParse(w[1], out float x) && float.TryParse(w[2], out float y))
        {
            // Sends OnMove or OnLook with the pair wrapped as an InputValue: "Move 0 1" gives
            // Get<Vector2>() of (0, 1).
            Player().gameObject.SendMessage("On" + w[0], new InputValue(new Vector2(x, y)));
        }
        else if (w.Length == 1 && (w[0] == "Invert" || w[0] == "FireL" || w[0] == "FireR"))
        {
            Player().gameObject.SendMessage("On" + w[0]);
        }
        else if (w.Length == 2 && w[0] == "key" && Enum.TryParse(w[1], out KeyCode key))
        {
            // Only marks the key as down; the frame run below lets Update see it and then clears
            // it.
            Engine.Press(key);
        }
        else if (w.Length == 2 && w[0] == "wait" && float.TryParse(w[1], out float seconds))
        {
            // Runs frames of 0.02 s until the time has passed. The 0.001 slack keeps float drift
            // from adding a frame, so "wait 0.1" runs five frames, not six; "wait 0" or a negative
            // time runs none.
            for (float end = Time.time + seconds - 0.001f; Time.time < end;)
            {
                Engine.Frame();
            }
            return true;
        }
        else
        {
            return false;
        }
        // Every command except wait runs exactly one frame after its message or key.
        Engine.Frame();
        return true;
    }

    public static string Status()
    {
        GameManager gm = GameManager.gManager;
        InvertEffectController iec = Player().iec;
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        // The names of the active screens, in health, death and victory order.
        var ui = gm.heathHitUi.Concat(gm.deathUi).Concat(gm.victoryUi).Where(s => s.activeSelf).Select(s => s.name);
        return $"t={Time.time:F2} scene={gm.currentScene} hp={gm.playerHp} alive={gm.isAlive} inverted={gm.isInverted} killed={gm.enemiesKilled}"
            + $" enemies={enemies.Length} ({enemies.Count(e => e.GetComponent<SkinnedMeshRenderer>().enabled)} shown)"
            + $" keys={GameObject.FindGameObjectsWithTag("Key").Length} player={Player().transform.position}"
            + $" panel={iec.cameraPanel.activeSelf} {iec.cameraPanel.transform.localScale} colour={iec.invertMaterial.GetColor("_Color")}"
            + $" shader={iec.invertMaterial.shader.name} ui=[{string.Join(",", ui)}]";
    }

    /// <summary>
    /// The first active object tagged Player; if there is none, GetComponent is called on null and
    /// throws.
    /// </summary>
    static PlayerController Player() => GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();

    static GameObject Screen(string name)
    {
        var screen = new GameObject(name);
        screen.SetActive(false);
        return screen;
    }

    static GameObject Part(string name, Transform parent, Vector3 localPosition)
    {
        var part = new GameObject(name);
        part.transform.parent = parent;
        part.transform.localPosition = localPosition;
        return part;
    }

    /// <summary>
    /// With prefab set to true the template stays out of Engine.live, so it gets no Awake, Start or
    /// frames; Instantiate copies its components into a live object.
    /// </summary>
    static GameObject Prefab<T>(string name, string tag, float radius) where T : Collider, new()
    {
        var prefab = new GameObject(name, true) { tag = tag };
        prefab.AddComponent<T>().radius = radius;
        return prefab;
    }

    static GameObject EnemyPrefab(string name, bool sideA)
    {
        GameObject prefab = Prefab<CapsuleCollider>(name, "Enemy", 0.5f);
        var enemy = prefab.AddComponent<Enemy>();
        enemy.isSideA = sideA;
        enemy.moveSpeed = 2;
        prefab.AddComponent<PlayerDamage>();
        prefab.AddComponent<SkinnedMeshRenderer>();
        prefab.AddComponent<Animator>();
        return prefab;
    }

    static GameObject KeyPrefab(string name, bool sideA)
    {
        GameObject prefab = Prefab<SphereCollider>(name, "Key", 0.5f);
        prefab.AddComponent<Key>().isSideA = sideA;
        prefab.AddComponent<MeshRenderer>();
        return prefab;
    }
}
