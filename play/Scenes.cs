using System.Collections.Generic;
using System.Linq;
using Guerilla;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds, in the place of the game's scene files, the objects of each scene that GameManager loads,
/// wired as their serialized fields need, and keeps what the screen shows for the status line.
/// </summary>
public static class Scenes
{
    public const string Develop = "Assets/Scenes/Develop.unity";

    public static Text[] counters;
    public static Image bar;
    public static Image[] health;
    public static GameObject startScreen, victoryScreen, deathScreen, broadcastIcon;
    public static Transform van;
    public static List<Renderer> windows = new List<Renderer>();

    /// <summary>Empties the world and loads Develop, as the game starts.</summary>
    public static void Start()
    {
        Host.sceneLoader = Load;
        SceneManager.LoadScene(Develop, LoadSceneMode.Single);
    }

    static GameObject Make(string name, Vector3 position, Transform parent = null, string tag = "Untagged", string layer = "Default")
    {
        var go = new GameObject(name) { tag = tag, layer = LayerMask.NameToLayer(layer) };
        go.transform.parent = parent;
        go.transform.position = position;
        return go;
    }

    static void Load(string path)
    {
        switch (path.Split('/').Last())
        {
            case "Develop.unity":
                windows.Clear();
                Make("GameManager", Vector3.zero).AddComponent<GameManager>();
                break;
            case "Logic.unity":
                GameObject civilian = Host.Prefab(Make("Civilian", Vector3.zero, null, "Civilian"));
                civilian.AddComponent<CrowdController>();
                civilian.AddComponent<Rigidbody>();
                civilian.AddComponent<SphereCollider>();
                civilian.AddComponent<Stats>();
                civilian.AddComponent<CombatController>();
                GameObject pool = Make("CrowdPool", Vector3.zero);
                ObjectPooler pooler = pool.AddComponent<ObjectPooler>()
                    .Set("masterObject", pool).Set("prefabToSpawn", civilian).Set("amountToStartWith", 10);
                Make("CrowdSpawningRules", Vector3.zero).AddComponent<CrowdSpawningRules>()
                    .Set("crowdPooler", pooler).Set("crowdPrefab", civilian);
                Make("MilitiaController", Vector3.zero).AddComponent<MilitiaController>().spawnSfxVolume = 1;
                GameObject sound = Make("SoundManager", Vector3.zero);
                sound.AddComponent<SoundManager>();
                sound.AddComponent<AudioSource>();
                break;
            case "StaticMeshes.unity":
                foreach (float x in new[] { -6f, 6f })
                {
                    GameObject building = Make("Building", new Vector3(x, 0, 8), null, "Building", "CivillianSpawners");
                    building.AddComponent<SphereCollider>().radius = 3;
                    var exits = new List<Transform> { Make("Exit", new Vector3(x, 0, 4.5f), building.transform).transform };
                    building.AddComponent<CrowdSpawning>()
                        .Set("populationMultiplier", 2f).Set("spawnProgressMultiplier", 1f).Set("exitPoints", exits);
                    var panes = new List<Transform>();
                    for (int i = 0; i < 4; i++)
                    {
                        GameObject window = Make("Window", new Vector3(x - 1.5f + i, 2, 5), building.transform);
                        var material = new Material("Window");
                        material.SetColor("_EmissionColor", new Color(1, 0.9f, 0.5f));
                        window.AddComponent<MeshRenderer>().materials = new[] { material };
                        windows.Add(window.GetComponent<Renderer>());
                        panes.Add(window.transform);
                    }
                    building.AddComponent<WindowLightController>().Set("windowTransforms", panes);
                }
                break;
            case "Militia.unity":
                GameObject militia = Host.Prefab(Make("Militia", Vector3.zero, null, "Militia", "Militia"));
                militia.AddComponent<Patrol>();
                militia.AddComponent<NavMeshAgent>();
                militia.AddComponent<SphereCollider>().isTrigger = true;
                militia.AddComponent<Stats>().damagePerHit = 1;
                militia.AddComponent<CombatController>();
                militia.AddComponent<AudioSource>();
                foreach (Vector3 at in new[] { new Vector3(0, 0, 30), new Vector3(-20, 0, 0) })
                    Make("MilitiaSpawnpoint", at, null, "MilitiaSpawnpoint").AddComponent<MilitiaSpawner>().militiaPrefab = militia;
                foreach (Vector3 at in new[] { new Vector3(10, 0, 20), new Vector3(-10, 0, 20), new Vector3(0, 0, -10) })
                    Make("Waypoint", at, null, "Waypoint");
                break;
            case "Player.unity":
                GameObject body = Make("Van", Vector3.zero, null, "Van", "Player");
                van = body.transform;
                Rigidbody rigidbody = body.AddComponent<Rigidbody>();
                rigidbody.mass = 50;
                rigidbody.drag = 1;
                rigidbody.angularDrag = 2;
                broadcastIcon = Make("BroadcastIcon", Vector3.zero);
                GameObject radio = Make("RadioPulse", Vector3.zero, van);
                SphereCollider pulseCollider = radio.AddComponent<SphereCollider>();
                pulseCollider.isTrigger = true;
                RadioPulse radioPulse = radio.AddComponent<RadioPulse>().Set("pulseFrequency", 0.5f).Set("pulseRange", 5f)
                    .Set("pulseSource", radio.transform).Set("pulseCollider", pulseCollider).Set("broadcastIcon", broadcastIcon.transform);
                VanController controller = body.AddComponent<VanController>();
                controller.vanRigidBody = rigidbody;
                controller.radioPulse = radioPulse;
                body.AddComponent<Stats>().Set("health", 3f);
                body.AddComponent<CombatController>();
                BroadcastGeo geo = body.AddComponent<BroadcastGeo>();
                geo.broadcastElems = new[] { Make("Wave", Vector3.up, van).transform, Make("Wave", Vector3.up * 2, van).transform };
                geo.broadcastLight = Make("BroadcastLight", Vector3.up, van).AddComponent<Light>();
                geo.target = van;
                geo.geometryHeight = 2;
                body.AddComponent<AudioSource>();
                body.AddComponent<MeshRenderer>();
                body.AddComponent<SphereCollider>().radius = 1;
                GameObject camera = Make("Camera", new Vector3(0, 15, -8));
                camera.AddComponent<Camera>();
                CameraFollow follow = camera.AddComponent<CameraFollow>();
                follow.target = van;
                follow.cameraHeightOffset = 15;
                follow.cameraVerticalOffset = -8;
                break;
            case "UI.unity":
                GameObject canvas = Make("UI", Vector3.zero);
                counters = new[] { "CiviliansOnStreet", "RemainingCivilians", "AgentsOnStreet", "RemainingAgents" }
                    .Select(name => Make(name, Vector3.zero, canvas.transform).AddComponent<Text>()).ToArray();
                health = Enumerable.Range(1, 3).Select(i => Make("Health" + i, Vector3.zero, canvas.transform).AddComponent<Image>()).ToArray();
                UIManager ui = canvas.AddComponent<UIManager>().Set("civiliansOnStreet", counters[0]).Set("remainingCivilians", counters[1])
                    .Set("agentsOnStreet", counters[2]).Set("remainingAgents", counters[3]);
                ui.fullBar = bar = Make("MilitiaBar", Vector3.zero, canvas.transform).AddComponent<Image>();
                ui.health1 = health[0];
                ui.health2 = health[1];
                ui.health3 = health[2];
                ui.startScreen = startScreen = Make("StartScreen", Vector3.zero, canvas.transform);
                ui.victoryScreen = victoryScreen = Make("VictoryScreen", Vector3.zero, canvas.transform);
                ui.deathScreen = deathScreen = Make("DeathScreen", Vector3.zero, canvas.transform);
                victoryScreen.SetActive(false);
                deathScreen.SetActive(false);
                break;
        }
    }

    /// <summary>One line of what the screen shows.</summary>
    public static string Status()
    {
        // The scenes that Develop loads appear in the second frame.
        if (counters == null) return "loading";
        var shown = new[] { startScreen, victoryScreen, deathScreen }.Where(s => s.activeSelf).Select(s => s.name);
        int dark = windows.Count(w => w.materials[0].GetColor("_EmissionColor").Equals(Color.black));
        return $"converted {counters[0].text} remaining {counters[1].text} militia {counters[2].text} pool {counters[3].text}"
            + $" | bar {bar.fillAmount:0.00} | health {health.Count(h => h.enabled)} | screen {string.Join(",", shown.DefaultIfEmpty("none"))}"
            + $" | broadcast {(broadcastIcon.activeSelf ? "on" : "off")} | van {van.position} | dark windows {dark}";
    }
}
