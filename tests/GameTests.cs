/*
 * Runs the game frame by frame under simulated input and checks what the player, the crowds, the
 * militia, the interface and the helper components do in response. The constructor seeds the
 * random generator, starts the scenes and steps two frames, so every test begins from the same
 * start screen. Tests then call Run, which sets the fire button and axes once and holds them for
 * each frame it steps. The tests share static singletons and global input, which is why parallel
 * runs are disabled above.
 */
using System;
using System.IO;
using System.Linq;
using cakeslice;
using Guerilla;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the game from Develop with play's loader and steps frames with input.</summary>
public class GameTests
{
    /// <summary>
    /// Reads the singleton afresh on every use, so after a restart it returns the new manager; the
    /// restart test compares the old and new instances through it.
    /// </summary>
    static GameManager Game => GameManager.Instance;

    public GameTests()
    {
        // A fixed seed keeps the random rolls the same on every run, so the exact counts asserted
        // below repeat.
        UnityEngine.Random.InitState(7);
        Scenes.Start();
        Run(2);
    }

    /// <summary>
    /// Input set here is held for every frame of the loop, and the defaults release fire and centre
    /// both axes, so a plain Run(n) also lets go of anything an earlier call held.
    /// </summary>
    static void Run(int frames, bool fire = false, float vertical = 0, float horizontal = 0, KeyCode? key = null)
    {
        Input.SetButton("Fire1", fire);
        Input.SetAxis("Vertical", vertical);
        Input.SetAxis("Horizontal", horizontal);
        for (int frame = 0; frame < frames; frame++)
        {
            // The key is pressed only on the first frame, so Run(10, key: K) gives one press, not
            // ten.
            if (frame == 0 && key.HasValue) Input.PressKey(key.Value);
            Host.Frame();
        }
    }

    /// <summary>
    /// One frame with Fire1 held leaves the start screen. Tests that skip it run with the time
    /// scale still at 0.
    /// </summary>
    static void Play() => Run(1, fire: true);
    /// <summary>
    /// Moves the van straight to z 4, near the buildings, without driving it there.
    /// </summary>
    static void ParkBesideTheBuildings() => Scenes.van.position = new Vector3(0, 0, 4);
    static GameObject[] Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag);
    /// <summary>
    /// A window counts as dark only when its first material's emission colour is exactly black.
    /// </summary>
    static bool Dark(Renderer window) => window.materials[0].GetColor("_EmissionColor").Equals(Color.black);

    static GameObject SpawnMilitia(Vector3 position)
    {
        // Spawns at the first spawnpoint, then treats the last object tagged Militia as the new
        // one and moves it to the requested spot.
        Tagged("MilitiaSpawnpoint")[0].GetComponent<MilitiaSpawner>().Spawn();
        GameObject militia = Tagged("Militia").Last();
        militia.transform.position = position;
        return militia;
    }

    static GameObject SpawnCivilian(Vector3 position)
    {
        // A throwaway Exit object gives the crowd spawner a transform at the requested position.
        var exit = new GameObject("Exit");
        exit.transform.position = position;
        CrowdSpawningRules.Instance.SpawnCrowdFromChosenExit(exit.transform);
        return Tagged("Civilian").Last();
    }

    [Fact]
    public void FireLeavesTheStartScreen()
    {
        // Ten frames without fire leave the game paused on the start screen.
        Run(10);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Scenes.startScreen.activeSelf);
        Play();
        Assert.Equal(1, Time.timeScale);
        Assert.False(Scenes.startScreen.activeSelf);
    }

    [Fact]
    public void UpDrivesTheVanLeftAndRightTurnItAndTheCamerasFollow()
    {
        Play();
        // With throttle alone the van must move forward while x stays 0 to three decimals, so
        // driving straight does not drift.
        Run(60, vertical: 1);
        Assert.True(Scenes.van.position.z > 0.5f);
        Assert.Equal(0, Scenes.van.position.x, 3);
        Run(60, vertical: 1, horizontal: -1);
        Assert.True(Scenes.van.forward.x < -0.1f);
        // Twice as many frames are needed here, because the van has to swing back past straight
        // before it points right.
        Run(120, vertical: 1, horizontal: 1);
        Assert.True(Scenes.van.forward.x > 0.1f);
        // The follow camera should sit 15 up and 8 behind the van, within 0.5.
        Vector3 behind = Scenes.van.position + new Vector3(0, 15, -8);
        Assert.True(Vector3.Distance(behind, Camera.allCameras[0].transform.position) < 0.5f);

        var target = new GameObject("Target");
        target.transform.position = new Vector3(10, 0, 10);
        var topDown = new GameObject("TopDownCamera");
        topDown.transform.position = new Vector3(0, 20, 0);
        // Gives the camera its target by field name.
        topDown.AddComponent<TopDownCamera>().Set("cameraTarget", target.transform);
        Run(50);
        // After 50 frames the camera has moved toward (10, 0, 10) without reaching it, so x lies
        // between 5 and 9.9. Because the target is on the diagonal, x equals z, and the height
        // stays at 20.
        Assert.InRange(topDown.transform.position.x, 5, 9.9f);
        Assert.Equal(topDown.transform.position.x, topDown.transform.position.z, 3);
        Assert.Equal(20, topDown.transform.position.y);
    }

    [Fact]
    public void FireBesideABuildingBroadcasts()
    {
        Play();
        Assert.False(Scenes.broadcastIcon.activeSelf);
        ParkBesideTheBuildings();
        // Thirty frames with fire held beside the buildings turn on the icon, every broadcast
        // element, the music blend and the van's audio.
        Run(30, fire: true);
        Assert.True(Scenes.broadcastIcon.activeSelf);
        Transform[] elements = Scenes.van.GetComponent<BroadcastGeo>().broadcastElems;
        Assert.All(elements, e => Assert.True(e.gameObject.activeSelf));
        Assert.True(SoundManager.Instance.musiclBlendProgress > 0);
        Assert.True(Scenes.van.GetComponent<AudioSource>().volume > 0);
        // One frame with fire released hides the broadcast elements again.
        Run(1);
        Assert.All(elements, e => Assert.False(e.gameObject.activeSelf));
    }

    [Fact]
    public void PulsesBringCiviliansOutCountThemAndDarkenWindows()
    {
        Play();
        ParkBesideTheBuildings();
        // A hundred frames of pulses should bring out exactly two civilians, each within 0.6 of a
        // building's first child, which is its exit.
        Run(100, fire: true);
        GameObject[] civilians = Tagged("Civilian");
        Assert.Equal(2, civilians.Length);
        GameObject[] buildings = Tagged("Building");
        Assert.All(civilians, c => Assert.Contains(buildings, b => Vector3.Distance(b.transform.GetChild(0).position, c.transform.position) < 0.6f));
        Assert.Equal(2, Game.convertedCiviliansCount);
        Assert.Equal(38, Game.remainingCiviliansCount);
        // The counters read converted, remaining, then "0" and "100". 2 + 38 makes up the total of
        // 40.
        Assert.Equal(new[] { "2", "38", "0", "100" }, Scenes.counters.Select(t => t.text));
        Assert.All(buildings, b => Assert.Contains(b.GetComponentsInChildren<MeshRenderer>(), Dark));
    }

    [Fact]
    public void EnoughConversionsWinAndFireRestartsWithFreshCounts()
    {
        Play();
        ParkBesideTheBuildings();
        // Pulses until six are converted. The 1000-frame cap keeps a broken pulse from hanging the
        // test.
        for (int frame = 0; frame < 1000 && Game.convertedCiviliansCount < 6; frame++) Run(1, fire: true);
        Transform exit = Tagged("Building")[0].transform.GetChild(0);
        CrowdSpawningRules.Instance.SpawnCrowdFromChosenExit(exit);
        // One extra crowd is not yet enough to win. The second one brings on victory, with 40 − 32
        // = 8 civilians gone.
        Run(1);
        Assert.False(Scenes.victoryScreen.activeSelf);
        CrowdSpawningRules.Instance.SpawnCrowdFromChosenExit(exit);
        Run(10);
        Assert.True(Scenes.victoryScreen.activeSelf);
        Assert.Equal(40, Game.totalCiviliansCount);
        Assert.Equal(32, Game.remainingCiviliansCount);
        // The ended manager is kept so the test can show that the restart builds a new one.
        GameManager ended = Game;
        Run(1, fire: true);
        // Two frames let the restarted scene settle before its counts are read.
        Run(2);
        Assert.NotSame(ended, Game);
        Assert.True(Scenes.startScreen.activeSelf);
        Assert.False(Scenes.victoryScreen.activeSelf);
        Assert.Equal((0, 40), (Game.convertedCiviliansCount, Game.remainingCiviliansCount));
    }

    [Fact]
    public void MilitiaSpawnWithTheirSoundAndHeadForTheVanOnAPulse()
    {
        Play();
        // The captured error stream is where the sound line is looked for. The finally block
        // restores the engine log even if stepping throws.
        TextWriter engineLog = Console.Error;
        var log = new StringWriter();
        Console.SetError(log);
        try
        {
            // Waits up to 400 frames for the first militia to appear.
            for (int frame = 0; frame < 400 && Game.militiaOnStreet == 0; frame++) Run(1);
        }
        finally
        {
            Console.SetError(engineLog);
        }
        Assert.Equal(1, Game.militiaOnStreet);
        // Taking one agent from the pool leaves 99.
        Assert.Equal(99, MilitiaController.Instance.agentsPool);
        GameObject militia = Tagged("Militia").Single();
        Assert.Contains(Tagged("MilitiaSpawnpoint"), p => Vector3.Distance(p.transform.position, militia.transform.position) < 0.1f);
        Assert.Contains("sound Police_Scanner-ScanMan-1157209815 on Militia", log.ToString());

        ParkBesideTheBuildings();
        // A pulse should point the militia's NavMeshAgent straight at the van's position.
        Run(2, fire: true);
        Assert.Equal(Scenes.van.position, militia.GetComponent<NavMeshAgent>().destination);
    }

    [Fact]
    public void ACivilianChasesMilitiaInRangeAndPushesWhatItBumps()
    {
        Play();
        // The militia stands 10 units ahead of the civilian along z, so the civilian should pick
        // it as a target and move toward +z.
        GameObject militia = SpawnMilitia(new Vector3(0, 0, 30));
        GameObject civilian = SpawnCivilian(new Vector3(0, 0, 20));
        Run(2);
        Assert.Same(militia.transform, civilian.GetComponent<CrowdController>().militiaToGoAfter);
        Assert.True(civilian.GetComponent<Rigidbody>().velocity.z > 0.5f);

        // A civilian spawned 1 unit in front of the van bumps it, which gives the van forward
        // velocity.
        SpawnCivilian(Scenes.van.position + new Vector3(0, 0, 1));
        Run(1);
        Assert.True(Scenes.van.GetComponent<Rigidbody>().velocity.z > 0);
    }

    [Fact]
    public void AMilitiasContactCostsAHealthIconAndTheVanIsImmuneUntilTheBlinkEnds()
    {
        Play();
        // One frame of contact leaves two health icons enabled, makes the van immune and removes
        // the militia from the street count.
        SpawnMilitia(Scenes.van.position);
        Run(1);
        Stats van = Scenes.van.GetComponent<Stats>();
        Assert.Equal(2, Scenes.health.Count(h => h.enabled));
        Assert.True(van.immute);
        Assert.Equal(0, Game.militiaOnStreet);

        // A second contact during immunity must cost nothing. The loop watches for the renderer
        // switching off as the blink.
        SpawnMilitia(Scenes.van.position);
        bool blinked = false;
        for (int frame = 0; frame < 240; frame++)
        {
            Run(1);
            blinked |= !Scenes.van.GetComponent<MeshRenderer>().enabled;
        }
        Assert.True(blinked);
        Assert.Equal(2, Scenes.health.Count(h => h.enabled));
        // Twenty more frames after the blink end the immunity.
        Run(20);
        Assert.False(van.immute);
    }

    [Fact]
    public void KilledAgentsLeaveTheirCountsAndTheVansDeathShowsTheDeathScreen()
    {
        Play();
        GameObject civilian = SpawnCivilian(new Vector3(0, 0, -20));
        // Damage of 100 kills the civilian in one frame. Both agents should leave their counts,
        // and no civilian should be left tagged.
        SpawnMilitia(civilian.transform.position).GetComponent<Stats>().damagePerHit = 100;
        Run(1);
        Assert.Equal(0, Game.militiaOnStreet);
        Assert.Equal(0, Game.convertedCiviliansCount);
        Assert.Empty(Tagged("Civilian"));

        // With health at 1, one hit kills the van. Comparing with == null uses Unity's overloaded
        // equality, which treats a destroyed object as null.
        Scenes.van.GetComponent<Stats>().Set("health", 1f);
        SpawnMilitia(Scenes.van.position);
        Run(1);
        Assert.True(Scenes.deathScreen.activeSelf);
        Assert.True(Scenes.van == null);
    }

    [Fact]
    public void TheBarShowsTheMilitiaShareOfTheStreet()
    {
        // Without Play the game stays paused. The fill is militia / (militia + converted): 3 / (3
        // + 9) = 0.25.
        Assert.Equal(0, Scenes.bar.fillAmount);
        Game.militiaOnStreet = 3;
        Game.convertedCiviliansCount = 9;
        Run(1);
        Assert.Equal(0.25f, Scenes.bar.fillAmount);
    }

    [Fact]
    public void OutlinesRegisterToggleFadeSwapMaterialsAndRotate()
    {
        Play();
        GameObject camera = Camera.allCameras[0].gameObject;
        // The effect is added before the outline so that the outline registers with it when
        // enabled.
        OutlineEffect effect = camera.AddComponent<OutlineEffect>();
        camera.AddComponent<OutlineAnimation>();
        var box = new GameObject("Box");
        box.AddComponent<MeshRenderer>().materials = new[] { new Material("A"), new Material("B") };
        Outline outline = box.AddComponent<Outline>();
        box.AddComponent<cakeslice.Toggle>();
        MaterialSwitcher switcher = box.AddComponent<MaterialSwitcher>();
        switcher.target = new Material("Target");
        switcher.index = 1;
        box.AddComponent<cakeslice.Rotate>();
        Assert.Contains(outline, effect.outlines);

        // Ten frames with K pressed once toggle the outline off. The next single press brings it
        // back.
        Run(10, key: KeyCode.K);
        Assert.Empty(effect.outlines);
        Run(1, key: KeyCode.K);
        Assert.Contains(outline, effect.outlines);
        // M swaps material slot 1 for the target. By this point the rotation has turned the box,
        // and the fade has left the line alpha strictly between 0.01 and 0.99, matching the shader
        // colour.
        Run(1, key: KeyCode.M);
        Assert.Same(switcher.target, box.GetComponent<Renderer>().materials[1]);
        Assert.True(box.transform.forward.x > 0);
        Assert.InRange(effect.lineColor0.a, 0.01f, 0.99f);
        Assert.Equal(effect.lineColor0, effect.outlineMaterial.GetColor("_LineColor"));
    }

    [Fact]
    public void BTogglesThePlayersIndicator()
    {
        // Runs without Play. The indicator starts hidden, one B press shows it, and a frame
        // without B keeps it shown, so B toggles rather than holds.
        var indicator = new GameObject("Indicator");
        new GameObject("PlayerLogic").AddComponent<PlayerLogicController>().Set("animator", indicator.AddComponent<Animator>());
        Run(1);
        Assert.False(indicator.activeSelf);
        Run(1, key: KeyCode.B);
        Assert.True(indicator.activeSelf);
        Run(1);
        Assert.True(indicator.activeSelf);
    }

    [Fact]
    public void ThePoolHandsOutInactiveObjectsAndGrowsOnlyWhenAllowed()
    {
        // The master stays inactive while its fields are set, so the pool builds exactly two
        // children when it is activated.
        GameObject prefab = Host.Prefab(new GameObject("Pooled"));
        var master = new GameObject("Pool");
        master.SetActive(false);
        ObjectPooler pooler = master.AddComponent<ObjectPooler>()
            .Set("masterObject", master).Set("prefabToSpawn", prefab).Set("amountToStartWith", 2);
        master.SetActive(true);
        Assert.Equal(2, master.transform.childCount);
        GameObject first = pooler.GetAnObjectFromThePool();
        Assert.False(first.activeSelf);
        // An inactive object keeps being handed out until something activates it.
        Assert.Same(first, pooler.GetAnObjectFromThePool());
        first.SetActive(true);
        GameObject second = pooler.GetAnObjectFromThePool();
        Assert.NotSame(first, second);
        second.SetActive(true);
        // With all three needed objects active, the pool grows to three children. Once growth is
        // turned off and everything is active, it returns null.
        pooler.GetAnObjectFromThePool().SetActive(true);
        Assert.Equal(3, master.transform.childCount);
        pooler.Set("spawnMoreIfNecessary", false);
        Assert.Null(pooler.GetAnObjectFromThePool());
    }

    [Fact]
    public void OnlyMilitiaAgainstAnotherTagIsHostileAndTheHitRollKeepsItsBounds()
    {
        // Builds a bare object that carries the given tag and a Stats component.
        Stats Agent(string tag) => new GameObject(tag) { tag = tag }.AddComponent<Stats>();
        Stats militia = Agent("Militia"), civilian = Agent("Civilian");
        // A null other, the same tag, or a civilian facing the van are not hostile; only a
        // civilian against militia is.
        Assert.False(Stats.AreHostile(militia, null));
        Assert.False(Stats.AreHostile(militia, Agent("Militia")));
        Assert.False(Stats.AreHostile(civilian, Agent("Van")));
        Assert.True(Stats.AreHostile(civilian, militia));

        // A 0% hit chance must never land in 200 rolls. At 100% with 1 damage, 99 hits leave the
        // civilian alive and the 100th kills it.
        militia.percentageToHit = 0;
        for (int roll = 0; roll < 200; roll++) civilian.PerformCombatCheck(militia);
        Assert.True(civilian.IsAlive());
        militia.percentageToHit = 100;
        militia.damagePerHit = 1;
        for (int roll = 0; roll < 99; roll++) civilian.PerformCombatCheck(militia);
        Assert.True(civilian.IsAlive());
        civilian.PerformCombatCheck(militia);
        Assert.False(civilian.IsAlive());
    }

    [Fact]
    public void SpawnProgressCarriesOverDecaysAfterItsGraceAndStopsAtAnEmptyBuilding()
    {
        Play();
        CrowdSpawning building = Tagged("Building")[0].GetComponent<CrowdSpawning>();
        // Three pulses leave 20 in the building, and four more leave 18, so progress carries over
        // between pulses.
        for (int pulse = 0; pulse < 3; pulse++) building.ReceivePulse();
        Assert.Equal(20, building.GetCurrentPopulation());
        for (int pulse = 0; pulse < 4; pulse++) building.ReceivePulse();
        Assert.Equal(18, building.GetCurrentPopulation());

        // After 150 idle frames the saved progress has decayed, so three more pulses spawn nobody.
        Run(150);
        for (int pulse = 0; pulse < 3; pulse++) building.ReceivePulse();
        Assert.Equal(18, building.GetCurrentPopulation());

        // At an empty building, pulses must neither push the population below 0 nor add
        // conversions.
        building.Set("currentPopulation", 0);
        int converted = Game.convertedCiviliansCount;
        for (int pulse = 0; pulse < 4; pulse++) building.ReceivePulse();
        Assert.Equal(0, building.GetCurrentPopulation());
        Assert.Equal(converted, Game.convertedCiviliansCount);
    }

    [Fact]
    public void WindowsGoDarkRoundedUp()
    {
        GameObject building = Tagged("Building")[0];
        // A population of 19 darkens one window and 10 darkens two, so a partial loss counts as a
        // whole window.
        building.GetComponent<CrowdSpawning>().Set("currentPopulation", 19);
        Run(1);
        Assert.Equal(1, building.GetComponentsInChildren<MeshRenderer>().Count(Dark));
        building.GetComponent<CrowdSpawning>().Set("currentPopulation", 10);
        Run(1);
        Assert.Equal(2, building.GetComponentsInChildren<MeshRenderer>().Count(Dark));
    }

    [Fact]
    public void PlayingASoundFailsWithoutAClipOrASourceAndSetsTheVolume()
    {
        var silent = new GameObject("Silent");
        var speaker = new GameObject("Speaker");
        speaker.AddComponent<AudioSource>();
        // A missing resource path, an object without an AudioSource, and a null clip each return
        // false.
        Assert.False(SoundManager.Instance.PlaySoundOnObject("Sfx/Missing", speaker));
        Assert.False(SoundManager.Instance.PlaySoundOnObject(new AudioClip("Clip"), silent));
        Assert.False(SoundManager.Instance.PlaySoundOnObject((AudioClip)null, speaker));
        // The same valid path plays twice in a row and sets the source volume to 0.5.
        Assert.True(SoundManager.Instance.PlaySoundOnObject("Sfx/Police_Scanner-ScanMan-1157209815", speaker, 0.5f));
        Assert.True(SoundManager.Instance.PlaySoundOnObject("Sfx/Police_Scanner-ScanMan-1157209815", speaker, 0.5f));
        Assert.Equal(0.5f, speaker.GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void NoMilitiaSpawnFromAnEmptyPool()
    {
        Play();
        // With the pool emptied, 300 frames of play must spawn no militia.
        MilitiaController.Instance.agentsPool = 0;
        Run(300);
        Assert.Equal(0, Game.militiaOnStreet);
        Assert.Empty(Tagged("Militia"));
    }
}
