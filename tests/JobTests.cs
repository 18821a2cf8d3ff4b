/*
 * Drives the game through whole frames of scripted controller input and checks each gameplay rule
 * against the objects the game builds. The constructor resets the static values a fresh run starts
 * with and calls Game.Start, and Dispose quits the engine, so each test starts from a newly built
 * scene. Tests share that static state, which is why the assembly attribute turns off parallel
 * runs. Helpers read the player and its movement script, count objects by tag, spawn prefabs
 * relative to the player, read private fields by reflection and split the gun slot text into
 * lines.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job, then the rules they rest on, each through the example's own scenes
public class JobTests : IDisposable
{
    public JobTests()
    {
        // what a new run of the game starts with
        gameHandler.totalScore = 0;
        // Static fields outlive each test instance, so a test that leaves the game paused or the
        // camera off would otherwise carry that into the next test.
        playerMove.gamePaused = false;
        playerCamera.cameraEnabled = true;
        Game.Start();
    }

    public void Dispose() => Engine.Quit();

    /// <summary>
    /// Read afresh on each use, so once the player dies this gives the destroyed object, which
    /// compares equal to null.
    /// </summary>
    static GameObject Player => Game.handler.myPlayer;
    static playerMove Move => Player.GetComponent<playerMove>();

    static void Play(params string[] lines)
    {
        // Fails at the first line Game.Play rejects, so later assertions never run on a
        // half-played script.
        foreach (var line in lines) Assert.True(Game.Play(line));
    }

    /// <summary>
    /// A wrong field name makes GetField return null, and the GetValue call then throws, failing
    /// the test.
    /// </summary>
    static T Field<T>(object target, string name) =>
        (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

    static int Count(string tag) => GameObject.FindGameObjectsWithTag(tag).Length;

    /// <summary>
    /// Used to check that a scene change leaves exactly one music object and one sound object among
    /// the untagged ones.
    /// </summary>
    static T[] Untagged<T>() => GameObject.FindGameObjectsWithTag("Untagged").Select(g => g.GetComponent<T>()).Where(c => c != null).ToArray();

    /// <summary>
    /// The offset is from the player's current position, so a zero offset lands the object on the
    /// player, and they overlap in the next physics step.
    /// </summary>
    static GameObject Spawn(GameObject prefab, Vector3 offset) => Object.Instantiate(prefab, Player.transform.position + offset, Quaternion.identity);

    // crates at the player's feet, picked up in the next fixed step
    static void Mount(int guns)
    {
        for (int i = 0; i < guns; i++) Spawn(Game.blasterCratePrefab, Vector3.zero);
        // A single frame picks up every crate, because each overlap that starts in a step gets its
        // enter message in that same step.
        Play("1");
    }

    /// <summary>
    /// Each line is one slot, with "Empty" for a free slot; empty entries are dropped, so a
    /// trailing newline adds no slot.
    /// </summary>
    static string[] Slots => Game.gunsText.text.Split('\n', StringSplitOptions.RemoveEmptyEntries);

    [Fact]
    public void StartGameLoadsSpaceAndKeepsOneMusicAndSound()
    {
        // Ends the run the constructor started and builds from the menu instead, so the test sees
        // the switch from menu to space.
        Engine.Quit();
        Game.Build();
        SceneManager.LoadSceneAsync("menu", LoadSceneMode.Single);
        Engine.Step();
        var music = bgMusic.bgInstance;
        var sound = sfxManager.soundManager;
        var lobby = Game.menu;
        lobby.StartGame();
        Engine.Step();
        // The menu was not kept with DontDestroyOnLoad, so the scene load killed it, and the
        // destroyed object now compares equal to null.
        Assert.True(lobby == null);
        Assert.NotNull(Game.handler);
        // The same instances as in the menu survive the load, and the two Single checks show that
        // no second copy exists beside them.
        Assert.Same(music, bgMusic.bgInstance);
        Assert.Same(sound, sfxManager.soundManager);
        Assert.Single(Untagged<bgMusic>());
        Assert.Single(Untagged<sfxManager>());
    }

    [Fact]
    public void HandlerSpawnsPlayerAndFillsHud()
    {
        Assert.Equal(Vector3.zero, Player.transform.position);
        Assert.Equal("playerTag", Player.tag);
        // The score is set before the frame, so the HUD shows it once the handler has refreshed.
        gameHandler.totalScore = 30;
        Play("1");
        Assert.Equal("30", Game.scoreText.text);
        Assert.Equal("100", Game.healthText.text);
        Assert.Equal(new[] { "Empty", "Empty", "Empty" }, Slots);
        // Only the first indicator is active, which marks slot 0 as selected.
        Assert.Equal(new[] { true, false, false }, Game.gunIndicators.Select(t => t.gameObject.activeInHierarchy));
        Assert.Equal(Color.white, Game.gunIndicators[0].color);
        Assert.False(Game.pauseText.gameObject.activeInHierarchy);
        Assert.False(Game.autoConsumeText.gameObject.activeInHierarchy);
    }

    [Fact]
    public void StickMovesPlayerFlatAndTurnsItAtCappedRate()
    {
        // The upward kick checks that movement stays flat: the height must still be 0 after 20
        // frames.
        Move.rb.AddForce(Vector3.up * 5, ForceMode.Impulse);
        Play("20 leftStick=1,0 rightStick=0.05,0.05");
        Assert.True(Player.transform.position.x > 1);
        Assert.Equal(0, Player.transform.position.y);
        // The right stick at (0.05, 0.05) does not take over, so the player faces along its
        // movement, +x.
        Assert.Equal(1, Player.transform.forward.x, 3);

        // aim outside the deadzone wins, at 1000 degrees a second: 20 a fixed step
        Play("2 rightStick=0,-1");
        // Turning from +x toward -z, the line expects exactly one 20-degree step, which leaves
        // forward.x at cos 20°, about 0.940.
        Assert.Equal(MathF.Cos(20 * MathF.PI / 180), Player.transform.forward.x, 3);
        Play("10 rightStick=0,-1");
        // The remaining 70 degrees take four more capped steps, so ten frames are enough to face
        // -z.
        Assert.Equal(-1, Player.transform.forward.z, 3);
    }

    [Fact]
    public void SprintRaisesPushAndDrainsThenRefillsStamina()
    {
        Play("5 leftTrigger");
        Assert.Equal(1.5f, Move.sprintModifier);
        float stamina = Move.curStamina;
        Play("20 leftTrigger");
        // Twenty held frames cost 4 stamina, which is 0.2 a step.
        Assert.Equal(stamina - 4, Move.curStamina, 3);
        // held with no stamina left, the push is back to 1 and stamina refills
        Move.curStamina = 0;
        Play("1 leftTrigger");
        Assert.Equal(1f, Move.sprintModifier);
        // With stamina at 0, the held trigger refills one step's 0.2 instead of draining.
        Assert.Equal(0.2f, Move.curStamina, 3);
        // FixedUpdate sees the trigger as the last frame's Update read it
        Play("1");
        // The baseline is taken after an idle frame, so the trigger held on the previous line no
        // longer counts.
        stamina = Move.curStamina;
        Play("20");
        Assert.Equal(1f, Move.sprintModifier);
        // Twenty idle frames refill 4, the same 0.2 a step as the drain.
        Assert.Equal(stamina + 4, Move.curStamina, 3);
    }

    [Fact]
    public void PauseTogglesTimeScaleAndStopsMovement()
    {
        Play("1 start");
        Assert.True(playerMove.gamePaused);
        // A time scale of 0 stops the fixed steps, so 20 frames of stick input must leave the
        // player at the origin.
        Assert.Equal(0, Time.timeScale);
        Play("20 leftStick=1,0");
        Assert.Equal(Vector3.zero, Player.transform.position);
        Assert.True(Game.pauseText.gameObject.activeInHierarchy);
        // The same button unpauses and restores a scale of 1.
        Play("1 start");
        Assert.False(playerMove.gamePaused);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void PickupsLowerAttackSpeedModifierAndMountWeapons()
    {
        // Walking +z for 40 frames reaches the scene's weapon crate, and afterwards no crate is
        // left.
        Play("40 leftStick=0,1");
        Assert.Equal("Blaster", Slots[0]);
        Assert.Same(Move.hardpoints[0], Move.gunInventory[0].transform.parent);
        Assert.Equal(0, Count("weaponPickupTag"));

        Spawn(Game.overclockPrefab, Vector3.zero);
        Play("1");
        // Each overclock scales the modifier by 0.9, giving 0.9 and then 0.9 × 0.9 = 0.81.
        Assert.Equal(0.9f, playerMove.attackSpeedModifier, 4);
        Spawn(Game.overclockPrefab, Vector3.zero);
        Play("1");
        Assert.Equal(0.81f, playerMove.attackSpeedModifier, 4);
    }

    [Fact]
    public void WeaponPickupWithEverySlotFullIsRemovedAndAddsNothing()
    {
        Mount(3);
        var guns = Move.gunInventory.ToArray();
        var crate = Spawn(Game.blasterCratePrefab, Vector3.zero);
        Play("1");
        // The crate is destroyed even though nothing could be mounted, and the inventory keeps the
        // same three guns in the same order.
        Assert.True(crate == null);
        Assert.Equal(guns, Move.gunInventory);
    }

    [Fact]
    public void BumpersMoveSelectionToNextOccupiedSlotOrLeaveIt()
    {
        Mount(3);
        // An idle frame follows each press so the next press is a new one. Three right presses
        // from slot 0 stop at slot 2 instead of wrapping.
        Play("1 rightShoulder", "1", "1 rightShoulder", "1", "1 rightShoulder", "1");
        Assert.Equal(2, Move.inventoryIndexer);
        Assert.True(Game.gunIndicators[2].gameObject.activeInHierarchy);
        Play("1 leftShoulder", "1");
        Assert.Equal(1, Move.inventoryIndexer);

        // eating slot 1 steps right to 2; from there the left bumper skips the empty slot
        Play("60 leftShoulder rightShoulder", "1");
        Assert.Equal("Empty", Slots[1]);
        Assert.Equal(2, Move.inventoryIndexer);
        Play("1 leftShoulder", "1");
        // Left from slot 2 jumps over the empty slot 1 to slot 0, and at 0 another left press
        // changes nothing.
        Assert.Equal(0, Move.inventoryIndexer);
        Play("1 leftShoulder", "1");
        Assert.Equal(0, Move.inventoryIndexer);
    }

    [Fact]
    public void HoldingBothBumpersEatsSelectedGunForHealth()
    {
        Mount(2);
        // After 30 frames eating is under way, and the selected indicator has turned red and
        // grown.
        Play("30 leftShoulder rightShoulder");
        Assert.True(Move.isConsuming);
        Assert.Equal(Color.red, Game.gunIndicators[0].color);
        Assert.True(Game.gunIndicators[0].transform.localScale.x > 1);
        // Twenty-five more frames finish eating, and two idle frames let the HUD catch up: health
        // goes from 100 to 105, slot 0 empties, and the selection moves to the gun in slot 1,
        // whose indicator is white and unscaled.
        Play("25 leftShoulder rightShoulder", "2");
        Assert.Equal("105", Game.healthText.text);
        Assert.Equal(new[] { "Empty", "Blaster", "Empty" }, Slots);
        Assert.Equal(1, Move.inventoryIndexer);
        Assert.Equal(Color.white, Game.gunIndicators[1].color);
        Assert.Equal(1, Game.gunIndicators[1].transform.localScale.x);
    }

    [Fact]
    public void AutoConsumeEatsSelectedGunAndStepsLeft()
    {
        Mount(3);
        // Selects slot 1 first, then presses the north button to switch auto consume on.
        Play("1 rightShoulder", "1", "1 buttonNorth", "1");
        Assert.True(Move.autoConsuming);
        Assert.True(Game.autoConsumeText.gameObject.activeInHierarchy);
        Play("50");
        Assert.Equal(new[] { "Blaster", "Empty", "Blaster" }, Slots);
        Assert.Equal(0, Move.inventoryIndexer);
        // Within 50 frames slot 1 is eaten for 5 health, and the selection steps left to slot 0.
        Assert.Equal(105, playerMove.playerCurHealth);

        // after slot 0 the next gun is to the right; with none left the progress resets
        Play("110");
        Assert.Equal(new[] { "Empty", "Empty", "Empty" }, Slots);
        // Slots 0 and 2 add 5 each, bringing health to 115.
        Assert.Equal(115, playerMove.playerCurHealth);
        Assert.False(Move.isConsuming);
    }

    [Fact]
    public void EmptySlotIsNeverEaten()
    {
        // With no gun in slot 0, 60 frames of both bumpers never start eating.
        Play("60 leftShoulder rightShoulder");
        Assert.False(Move.isConsuming);
        Play("1 buttonNorth", "60");
        Assert.True(Move.autoConsuming);
        Assert.False(Move.isConsuming);
        // Auto consume stays on but finds nothing to eat, so health stays at 100.
        Assert.Equal(100, playerMove.playerCurHealth);
    }

    [Fact]
    public void MountedGunReloadsThenFiresAlongItsFacingWithSoundAndFlash()
    {
        Mount(1);
        var gun = Move.gunInventory[0].GetComponent<gunSystem>();
        Play("1 rightTrigger");
        // The magazine starts empty, so the first press fires nothing and a reload begins.
        Assert.Equal(0, Count("bulletTag"));
        // Reload waits reloadTime, then ReloadFinished as long again
        Play("45");
        // Still 0 after 45 frames; the refill to 10 only lands in the next 10 frames.
        Assert.Equal(0, Field<int>(gun, "bulletsLeft"));
        Play("10");
        Assert.Equal(10, Field<int>(gun, "bulletsLeft"));
        // The reload itself plays no shot sound.
        Assert.False(sfxManager.soundManager.Audio.isPlaying);

        // the next shot waits 0.1 x 1 x at least 1.1 seconds
        Play("5 rightTrigger");
        var bullet = GameObject.FindGameObjectsWithTag("bulletTag").Single().GetComponent<bulletScript>();
        Assert.Equal(5, bullet.bulletDamage);
        Assert.Equal(60, bullet.speed);
        Assert.Equal(1, bullet.timeAlive);
        // The bullet leaves along the gun's facing, +z, at its speed of 60; at 50 steps a second
        // its one-second life is 50 steps.
        Assert.Equal(60, bullet.GetComponent<Rigidbody>().velocity.z, 3);
        // One round is taken from the 10.
        Assert.Equal(9, Field<int>(gun, "bulletsLeft"));
        Assert.True(gun.gunFlash.isPlaying);
        Assert.True(sfxManager.soundManager.Audio.isPlaying);
        Play("15 rightTrigger");
        Assert.True(Count("bulletTag") > 1);
        // one reload was queued, so the magazine is not refilled again
        int left = Field<int>(gun, "bulletsLeft");
        Play("100");
        // A hundred idle frames leave the count unchanged.
        Assert.Equal(left, Field<int>(gun, "bulletsLeft"));
    }

    [Fact]
    public void BulletsHitEnemiesAndWallsAndExpire()
    {
        Mount(1);
        // Sixty frames let the reload finish before the single shot, and 25 frames later the
        // bullet is still alive.
        Play("60", "1 rightTrigger", "25");
        Assert.Equal(1, Count("bulletTag"));
        Play("30");
        // Fifty-five frames after firing it is past its 50-step life and gone.
        Assert.Equal(0, Count("bulletTag"));

        var enemy = Spawn(Game.enemyPrefab, new Vector3(-1, 0, 12)).GetComponent<enemyScript>();
        var apart = Spawn(Game.enemyPrefab, new Vector3(-1, 0, 6));
        apart.layer = 7;
        Play("1 rightTrigger", "10");
        Assert.Equal(5, enemy.curHealth);
        // The nearer enemy on layer 7 takes no damage, so the bullet passes it and hits the far
        // enemy, which drops from 10 to 5 health.
        Assert.Equal(10, apart.GetComponent<enemyScript>().curHealth);
        Assert.Equal(0, Count("bulletTag"));

        // the wall stands 20 to the west: a bullet reaches it well within its second
        Object.Destroy(enemy.gameObject);
        Object.Destroy(apart);
        // Ten frames turn the player to face west, then one shot is fired while still aiming west.
        Play("10 rightStick=-1,0", "1 rightTrigger rightStick=-1,0", "1");
        Assert.Equal(1, Count("bulletTag"));
        Play("20");
        // The bullet is gone within 21 frames, well under its 50-step life, so the wall removed
        // it.
        Assert.Equal(0, Count("bulletTag"));
    }

    [Fact]
    public void EnemyChasesPlayerTakesDamageAndScoresOnDeath()
    {
        var enemy = Spawn(Game.enemyPrefab, new Vector3(10, 0, 0)).GetComponent<enemyScript>();
        Assert.Equal(10, enemy.curHealth);
        Assert.Equal(10, enemy.damage);
        Play("3");
        Assert.True(enemy.transform.position.x < 10);
        // Within three frames the enemy has turned toward the player at the origin and moved
        // toward it.
        Assert.True(enemy.transform.forward.x < 0);

        enemy.takeDamage(4);
        Assert.Equal(6, enemy.curHealth);
        Assert.True(enemy.particleHit.isPlaying);
        Assert.Equal(enemy.flashColor, enemy.toFlash.material.color);
        // The flash colour goes to this enemy's material only; the prefab keeps its own colour.
        Assert.NotEqual(enemy.flashColor, Game.enemyPrefab.GetComponent<MeshRenderer>().material.color);
        enemy.takeDamage(6);
        // The second hit takes the last 6 health, and two frames later the enemy is gone and the
        // HUD shows a score of 10.
        Play("2");
        Assert.True(enemy == null);
        Assert.Equal("10", Game.scoreText.text);

        // an enemy still alive when the game quits scores nothing
        Spawn(Game.enemyPrefab, new Vector3(10, 0, 0));
        Engine.Quit();
        Assert.Equal(10, gameHandler.totalScore);
    }

    [Fact]
    public void OneRollDropsOnlyFirstEntryWhoseChanceBeatsIt()
    {
        // Kills a fresh enemy far from the player, so nothing it drops gets picked up, then runs
        // one frame.
        void Kill(float first, float second)
        {
            Game.drone.dropChances[0] = first;
            Game.drone.dropChances[1] = second;
            Spawn(Game.enemyPrefab, new Vector3(30, 0, 30)).GetComponent<enemyScript>().takeDamage(10);
            Play("1");
        }
        int speed = Count("pickupTag"), weapons = Count("weaponPickupTag");
        Kill(1, 1);
        // With the first chance at 1, only the speed pickup drops, although the second chance is
        // also 1: one roll, and the first match wins.
        Assert.Equal((speed + 1, weapons), (Count("pickupTag"), Count("weaponPickupTag")));
        Kill(0, 1);
        // A first chance of 0 is skipped, so the weapon crate drops.
        Assert.Equal((speed + 1, weapons + 1), (Count("pickupTag"), Count("weaponPickupTag")));
        Kill(0, 0);
        Assert.Equal((speed + 1, weapons + 1), (Count("pickupTag"), Count("weaponPickupTag")));
    }

    [Fact]
    public void WavesGrowByTwoAtSpawners()
    {
        var spawners = GameObject.FindGameObjectsWithTag("enemySpawnerTag").Select(s => s.transform.position).ToArray();
        int frames = 0;
        while (Count("enemyTag") == 0 && frames++ < 300) Play("1");
        // The first wave comes after about 250 frames, which is five seconds at 50 steps a second.
        Assert.InRange(frames, 245, 255);
        var wave = GameObject.FindGameObjectsWithTag("enemyTag");
        Assert.Equal(2, wave.Length);
        Assert.All(wave, e => Assert.Contains(e.transform.position, spawners));
        Play("255");
        // The second wave of 4 joins the living 2, and 2 + 4 = 6.
        Assert.Equal(6, Count("enemyTag"));
    }

    [Fact]
    public void EnemyTouchHurtsOncePerInvulnerabilityWindowAndNoHealthKills()
    {
        var first = Spawn(Game.enemyPrefab, new Vector3(1.5f, 0, 0));
        var second = Spawn(Game.enemyPrefab, new Vector3(-1.5f, 0, 0));
        Play("1");
        // Two enemies touch in the same frame, but health drops only once, from 100 to 90, because
        // the hit moves the player to layer 6.
        Assert.Equal(90, playerMove.playerCurHealth);
        Assert.Equal(6, Player.layer);
        Assert.Equal(Move.flashColor, Move.toFlash.material.color);
        Object.Destroy(first);
        Object.Destroy(second);
        Play("60");
        // After 60 frames the window is over: the player is back on layer 0 with its colour
        // restored.
        Assert.Equal(0, Player.layer);
        Assert.Equal(Move.originalColor, Move.toFlash.material.color);
        Spawn(Game.enemyPrefab, new Vector3(1.5f, 0, 0));
        Play("1");
        // A new touch costs another 10, so 90 - 10 = 80.
        Assert.Equal(80, playerMove.playerCurHealth);

        playerMove.playerCurHealth = 0;
        Play("1");
        Assert.True(Player == null);
    }

    [Fact]
    public void PickupFlashesOverSecondHalfThenGoesUnlessLifeTimeIsZero()
    {
        // A lifeTime of 2 is 100 steps, and the second half starts at step 50.
        Game.overclock.lifeTime = 2;
        var pickup = Spawn(Game.overclockPrefab, new Vector3(20, 0, 20));
        Assert.Equal("pickupTag", pickup.tag);
        var renderer = pickup.GetComponent<MeshRenderer>();
        var colour = renderer.material.color;
        Play("45");
        // Forty-five frames are still in the first half, so the colour has not changed.
        Assert.Equal(colour, renderer.material.color);
        // one flash, a colour change each 0.25 seconds
        int changes = 0;
        for (int i = 0; i < 20; i++) { var last = renderer.material.color; Play("1"); changes += last != renderer.material.color ? 1 : 0; }
        // The twenty frames span 0.4 seconds.
        Assert.Equal(2, changes);
        Play("60");
        // By frame 125 the pickup is past its 100-step life and gone.
        Assert.True(pickup == null);

        Game.overclock.lifeTime = 0;
        var lasting = Spawn(Game.overclockPrefab, new Vector3(20, 0, 20));
        Play("200");
        // A lifeTime of 0 keeps the pickup for 200 frames and more.
        Assert.False(lasting == null);
    }

    [Fact]
    public void PlayerSpawnerPlacesOnePlayerWithinRange()
    {
        var prefab = new GameObject("players");
        var settings = prefab.AddComponent<spawnPlayers>();
        (settings.playerPrefab, settings.minX, settings.maxX, settings.minZ, settings.maxZ) = (Game.playerPrefab, -5, 5, 10, 20);
        var spawner = Object.Instantiate(prefab, Vector3.zero, Quaternion.identity).GetComponent<spawnPlayers>();
        Play("1");
        var spawned = spawner.playerPrefab.transform.position;
        // After spawning, the playerPrefab field holds the spawned copy, not the prefab.
        Assert.NotSame(Game.playerPrefab, spawner.playerPrefab);
        // Two players: the handler's own and the spawned one.
        Assert.Equal(2, Count("playerTag"));
        Assert.InRange(spawned.x, -5, 5);
        Assert.InRange(spawned.z, 10, 20);
        Assert.Equal(0, spawned.y);
    }

    [Fact]
    public void CameraFollowsSubjectFromAboveAndSwitchesOffAndOn()
    {
        var camera = Player.GetComponentInChildren<playerCamera>();
        Play("20 leftStick=1,1");
        Assert.Same(camera.gameObject, Move.activeCamera);
        Vector3 p = Player.transform.position, c = camera.transform.position;
        Assert.Equal(p.x, c.x, 3);
        // The camera sits 150 above the player, with x and z matching.
        Assert.Equal(150, c.y, 3);
        Assert.Equal(p.z, c.z, 3);
        playerCamera.cameraEnabled = false;
        Play("1");
        Assert.False(camera.GetComponent<Camera>().enabled);
        playerCamera.cameraEnabled = true;
        Play("1");
        Assert.True(camera.GetComponent<Camera>().enabled);
    }

    [Fact]
    public void RotateInSpaceTurnsAtItsRate()
    {
        var planet = Untagged<rotateInSpace>().Single().transform;
        var before = planet.rotation;
        Play("50");
        // Fifty frames turn the planet by 5 degrees.
        Assert.Equal(5, Quaternion.Angle(before, planet.rotation), 2);
    }
}
