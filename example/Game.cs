/*
 * Builds the game's assets and prefabs in code, registers builders for a menu scene and a play
 * scene, and then drives the game from text lines and reports the screen as text. Build has to run
 * first: it fills the static asset and prefab fields, and the scene builders fill the static menu,
 * handler and HUD fields only when their scene is built. Start chains the build, the menu load and
 * the first frames. Play turns one line into held gamepad controls and steps frames. Screen reads
 * back the HUD texts the play scene's builder stored, plus counts of tagged objects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's part: the assets, prefabs and scenes a designer would make in the editor, built in
/// code, and the frames played from typed gamepad lines.
/// </summary>
public static class Game
{
    // assets
    public static weaponClass blaster;
    public static enemyClass drone;
    public static pickupClass overclock, blasterCrate;

    // prefabs
    public static GameObject bulletPrefab, gunPrefab, playerPrefab, enemyPrefab, overclockPrefab, blasterCratePrefab;

    // the open scene's parts that the host reads or clicks
    public static createAndJoinRoom menu;
    public static gameHandler handler;
    public static TextMeshProUGUI scoreText, healthText, gunsText, pauseText, autoConsumeText;
    public static TextMeshProUGUI[] gunIndicators;

    /// <summary>
    /// SetParent with worldPositionStays false and then localPosition makes position relative to
    /// parent, or to the world for a null parent; in the stubbed GameObject constructor an object
    /// made while a scene is being built joins that scene, otherwise it stays an asset, which is
    /// how the prefabs below are made.
    /// </summary>
    static GameObject Make(string name, Vector3 position = default, Transform parent = null)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent, false);
        g.transform.localPosition = position;
        return g;
    }

    /// <summary>
    /// Each pair names an instance field declared on T, public or private (private fields of base
    /// classes are not found); a name that is not such a field makes GetField return null and the
    /// call throw, and a value of the wrong type makes SetValue throw.
    /// </summary>
    static T Add<T>(GameObject g, params (string field, object value)[] fields) where T : Component, new()
    {
        var c = g.AddComponent<T>();
        // as the inspector sets them, private serialized fields too
        foreach (var (field, value) in fields)
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(c, value);
        return c;
    }

    static void Paint(GameObject g, Color color) => g.AddComponent<MeshRenderer>().material.color = color;

    static void Sphere(GameObject g, float radius, bool trigger) => Add<SphereCollider>(g, ("radius", radius), ("isTrigger", trigger));

    static void Body(GameObject g, float drag) => Add<Rigidbody>(g, ("drag", drag));

    static ParticleSystem Particles(string name, Transform parent) => Make(name, default, parent).AddComponent<ParticleSystem>();

    /// <summary>
    /// Used twice: outside a scene to make the prefab at zero, and inside the play scene to place
    /// live pickups; the overclock asset is painted green and every other asset yellow, each with a
    /// trigger sphere of radius 1.
    /// </summary>
    static GameObject Pickup(pickupClass asset, Vector3 position)
    {
        var pickup = Make(asset.pickupName, position);
        Add<pickupScript>(pickup, ("mypickupClass", asset));
        Paint(pickup, asset == overclock ? new Color(0, 1, 0) : new Color(1, 1, 0));
        Sphere(pickup, 1, true);
        return pickup;
    }

    // in both scenes; the copies in the second remove themselves
    static void MusicAndSound()
    {
        Add<bgMusic>(Make("bgMusic"));
        var sfx = Make("sfxManager");
        // The AudioSource is added to the same object and handed to the script as its Audio field.
        Add<sfxManager>(sfx, ("Audio", sfx.AddComponent<AudioSource>()), ("sfxVolume", 1f));
    }

    static TextMeshProUGUI Text(string name, Transform canvas, Vector3 position) =>
        Add<TextMeshProUGUI>(Make(name, position, canvas), ("text", ""));

    public static void Build()
    {
        blaster = ScriptableObject.CreateInstance<weaponClass>();
        blaster.weaponName = "Blaster";
        blaster.weaponType = "gun";
        blaster.weaponDamage = 5;
        blaster.timeBetweenShooting = 0.1f;
        blaster.reloadTime = 0.5f;
        blaster.speed = 60;
        blaster.magazineSize = 10;
        blaster.bulletsPerTap = 1;
        blaster.allowButtonHold = true;
        blaster.bulletLife = 1;
        blaster.weaponSound = new AudioClip { name = "blaster shot" };

        // The tag is what Screen counts as bullets; the prefab has no drag and a trigger collider.
        bulletPrefab = Make("bullet");
        bulletPrefab.tag = "bulletTag";
        bulletPrefab.layer = 8;
        bulletPrefab.AddComponent<bulletScript>();
        Body(bulletPrefab, 0);
        Sphere(bulletPrefab, 0.5f, true);
        blaster.weaponBulletType = bulletPrefab;

        gunPrefab = Make("gun");
        // The flash is a child of the gun prefab, so each copy the stub makes of the gun gets its
        // own flash, because references into the original are remapped to the copy's parts.
        Add<gunSystem>(gunPrefab, ("weaponClass", blaster), ("gunFlash", Particles("flash", gunPrefab.transform)));
        blaster.weaponGameObject = gunPrefab;

        overclock = ScriptableObject.CreateInstance<pickupClass>();
        overclock.pickupName = "Overclock";
        overclock.pickupDesc = "shoots faster";
        overclock.pickupTag = "pickupTag";
        overclock.modifierValue = 0.1f;
        overclock.dropChance = 0.2f;
        overclock.lifeTime = 20;
        overclockPrefab = Pickup(overclock, Vector3.zero);

        blasterCrate = ScriptableObject.CreateInstance<pickupClass>();
        blasterCrate.pickupName = "Blaster crate";
        blasterCrate.pickupDesc = "a gun for a free hardpoint";
        blasterCrate.pickupTag = "weaponPickupTag";
        blasterCrate.pickupWeapon = gunPrefab;
        blasterCrate.dropChance = 0.3f;
        blasterCrate.lifeTime = 20;
        blasterCratePrefab = Pickup(blasterCrate, Vector3.zero);

        drone = ScriptableObject.CreateInstance<enemyClass>();
        drone.enemyName = "Drone";
        drone.damage = 10;
        drone.maxHealth = 10;
        drone.speed = 0.6f;
        drone.rotSpeed = 180;
        drone.scoreValue = 10;
        // Parallel lists, matched by index: 0 is the overclock prefab with 0.2, 1 is the crate
        // prefab with 0.3; the chances are float copies, so changing a pickup's dropChance after
        // Build leaves these as they were.
        drone.dropInventory = new List<GameObject> { overclockPrefab, blasterCratePrefab };
        drone.dropChances = new List<float> { overclock.dropChance, blasterCrate.dropChance };

        enemyPrefab = Make("enemy");
        enemyPrefab.tag = "enemyTag";
        Paint(enemyPrefab, new Color(0.6f, 0, 0.8f));
        Body(enemyPrefab, 5);
        Sphere(enemyPrefab, 1, false);
        Add<enemyScript>(enemyPrefab, ("enemyClass", drone), ("flashTime", 0.5f), ("flashColor", Color.white), ("flashSpeed", 0.1f),
            ("particleHit", Particles("hit", enemyPrefab.transform)), ("particleExplode", Particles("explode", enemyPrefab.transform)));
        drone.enemyPrefab = enemyPrefab;

        playerPrefab = Make("player");
        playerPrefab.tag = "playerTag";
        Paint(playerPrefab, new Color(0, 0.5f, 1));
        Body(playerPrefab, 5);
        Sphere(playerPrefab, 1, false);
        playerPrefab.AddComponent<PlayerInput>();
        // Three hardpoints, left, front and right in the player's local space, named hardpoint0 to
        // hardpoint2; their count also sets how many gun indicators the play scene makes.
        var hardpoints = new[] { new Vector3(-1, 0, 0.5f), new Vector3(0, 0, 1), new Vector3(1, 0, 0.5f) }
            .Select((p, i) => Make("hardpoint" + i, p, playerPrefab.transform)).ToArray();
        foreach (var h in hardpoints) h.AddComponent<hardPoint>();
        Add<playerMove>(playerPrefab, ("hardpoints", hardpoints.Select(h => h.transform).ToArray()), ("maxHealth", 100),
            ("maxStamina", 100f), ("consumeTime", 1f), ("flashTime", 1f), ("flashColor", Color.red), ("invulDeltaTime", 0.1f));
        // The camera is a child of the player, so copies of the player prefab carry their own
        // camera, whose subject is remapped to that copy.
        var view = Make("camera", default, playerPrefab.transform);
        view.AddComponent<Camera>();
        Add<playerCamera>(view, ("subject", playerPrefab.transform));

        // The lambda runs only when the menu scene is built, and that is when menu gets set.
        SceneManager.Register("menu", () =>
        {
            MusicAndSound();
            var lobby = Make("lobby");
            menu = Add<createAndJoinRoom>(lobby, ("createInput", Make("create", default, lobby.transform).AddComponent<TMP_InputField>()),
                ("joinInput", Make("join", default, lobby.transform).AddComponent<TMP_InputField>()));
        });

        // Each build of this scene overwrites the static HUD fields and handler, so Screen always
        // reads the latest play scene.
        SceneManager.Register("space", () =>
        {
            MusicAndSound();
            var canvas = Make("canvas").transform;
            scoreText = Text("score", canvas, new Vector3(0, 0, 0));
            healthText = Text("health", canvas, new Vector3(0, 1, 0));
            gunsText = Text("guns", canvas, new Vector3(0, 2, 0));
            pauseText = Text("paused", canvas, new Vector3(0, 3, 0));
            autoConsumeText = Text("auto consume", canvas, new Vector3(0, 4, 0));
            // One indicator per hardpoint, at x 0, 1 and 2 on row 5; Screen indexes them by gun
            // slot.
            gunIndicators = hardpoints.Select((h, i) => Text("gun indicator " + i, canvas, new Vector3(i, 5, 0))).ToArray();
            handler = Add<gameHandler>(Make("gameHandler"), ("playerPrefab", playerPrefab), ("gunIndicator", gunIndicators),
                ("scoreUI", scoreText), ("healthUI", healthText), ("gunInvUI", gunsText), ("pauseIndicator", pauseText),
                ("autoConsumeIndicator", autoConsumeText));

            // Four spawner objects tagged enemySpawnerTag, one at each corner, 40 units out on x
            // and z.
            Add<spawnHandler>(Make("spawnHandler"), ("spawn", enemyPrefab), ("howOftenToSpawn", 5f));
            foreach (var corner in new[] { new Vector3(40, 0, 40), new Vector3(-40, 0, 40), new Vector3(40, 0, -40), new Vector3(-40, 0, -40) })
                Make("enemy spawner", corner).tag = "enemySpawnerTag";

            Pickup(blasterCrate, new Vector3(0, 0, 4));
            Pickup(overclock, new Vector3(4, 0, 0));

            var wall = Make("wall", new Vector3(-20, 0, 0));
            wall.tag = "wall";
            Sphere(wall, 3, false);
            Add<rotateInSpace>(Make("planet", new Vector3(0, -30, 60)), ("rotateY", 5f));
        });
    }

    // Opens the menu, clicks its Start and plays the frame in which the player is spawned
    public static void Start()
    {
        Build();
        // The load is only pending here; menu stays null until the following Step builds the
        // scene, so StartGame must come after it.
        SceneManager.LoadSceneAsync("menu", LoadSceneMode.Single);
        Engine.Step();
        menu.StartGame();
        Engine.Step();
        Engine.Step();
    }

    // "<frames> [control[=x,y]] ...": the named gamepad controls are held (a button at 1) for that
    // many frames and the others released; false for a line it can't read
    public static bool Play(string line)
    {
        // Example: "30 leftStick=0,1 rightTrigger" holds the left stick at (0, 1) and the right
        // trigger at (1, 0) for 30 frames.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A negative or non-numeric count rejects the line; 0 is accepted, but since the next line
        // releases everything first, a 0-frame line changes nothing.
        if (words.Length == 0 || !int.TryParse(words[0], out int frames) || frames < 0) return false;
        var held = new List<(string control, Vector2 value)>();
        foreach (var word in words.Skip(1))
        {
            var parts = word.Split('=');
            // A bare control name means (1, 0), a button pressed; the invariant culture makes
            // "0.5" parse the same in any locale.
            var xy = parts.Length == 2 ? parts[1].Split(',') : new[] { "1", "0" };
            // "a=1=2" has three parts and "a=1" gives one coordinate, so both reject the whole
            // line before any control is touched.
            if (parts.Length > 2 || xy.Length != 2
                || !float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                || !float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y)) return false;
            held.Add((parts[0], new Vector2(x, y)));
        }
        // Releasing first makes each line say the whole pad state, so nothing held by the previous
        // line stays down; a control named twice keeps its last value.
        Gamepad.ReleaseAll();
        // All stops at the first unknown control; releasing again keeps a half-applied line from
        // leaving some controls held.
        if (!held.All(h => Gamepad.Set(h.control, h.value)))
        {
            Gamepad.ReleaseAll();
            return false;
        }
        for (int i = 0; i < frames; i++) Engine.Step();
        return true;
    }

    /// <summary>
    /// Sums the active objects over all given tags, so pickups counts both plain and weapon
    /// pickups.
    /// </summary>
    static int Count(params string[] tags) => tags.Sum(tag => GameObject.FindGameObjectsWithTag(tag).Length);

    static string Shown(TextMeshProUGUI text) => text.gameObject.activeInHierarchy ? "on" : "off";

    // What the HUD's texts hold and show, the player, and what is about
    public static string Screen()
    {
        var lines = new List<string> { $"score {scoreText.text}   health {healthText.text}" };
        // One non-empty line of the guns text is one slot; slot i is paired with indicator i.
        var slots = gunsText.text.Split('\n', StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < slots.Length; i++)
        {
            var indicator = gunIndicators[i];
            // An inactive indicator adds nothing; any colour other than exact red prints as white,
            // and the scale shows to two decimals.
            string mark = !indicator.gameObject.activeInHierarchy ? ""
                : $"   <- selected ({(indicator.color == Color.red ? "red" : "white")}, x{indicator.transform.localScale.x:F2})";
            lines.Add($"slot {i}: {slots[i]}{mark}");
        }
        lines.Add($"paused {Shown(pauseText)}   auto consume {Shown(autoConsumeText)}");
        // A destroyed player compares equal to null in the stub, so it prints as destroyed rather
        // than throwing.
        var player = handler.myPlayer;
        lines.Add(player == null ? "player: destroyed"
            : $"player at {player.transform.position} facing {player.transform.forward}");
        lines.Add($"enemies {Count("enemyTag")}   pickups {Count("pickupTag", "weaponPickupTag")}   bullets {Count("bulletTag")}");
        return string.Join("\n", lines) + "\n";
    }
}
