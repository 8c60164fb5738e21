/*
 * Spawns militia on a countdown at randomly chosen MilitiaSpawnpoint objects until its pool runs
 * out, shortening the interval after each spawn down to a floor. Other code reads agentsPool
 * through the static Instance to count the militia still to come.
 */
using UnityEngine;

public class MilitiaController : MonoBehaviour
{
    public float spawnFrequency = 5f;
    public float spawnFrequencyDecreasePerSec = 0.03f;
    public float spawnFrequencyMin = 0.5f;

    public int agentsPool = 100;

    public AudioClip spawnSfx;
    public float spawnSfxVolume;

    public static MilitiaController Instance
    {
        get
        {
            return instance;
        }

        set
        {
            instance = value;
        }
    }



    private float timeToNextSpawn;
    private GameObject[] spawnpoints;
    private static MilitiaController instance;


    void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        timeToNextSpawn = spawnFrequency;
        spawnpoints = GameObject.FindGameObjectsWithTag("MilitiaSpawnpoint");
        if (spawnpoints.Length == 0)
        {
            Debug.LogError("No militia spawnpoints found!");
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (agentsPool > 0)
        {
            timeToNextSpawn -= Time.deltaTime;
            if (timeToNextSpawn <= 0)
            {
                SpawnNewMilitia();
                // The interval shrinks by a fixed step per spawn, not per second: 5, 4.97, 4.94
                // and so on, never below spawnFrequencyMin.
                spawnFrequency = Mathf.Max(spawnFrequencyMin, spawnFrequency - spawnFrequencyDecreasePerSec);
                timeToNextSpawn = spawnFrequency;
            }
        }
    }

    private void SpawnNewMilitia()
    {
        // With no spawnpoints nothing spawns and the pool is not spent, though Update still
        // restarts the countdown.
        if (spawnpoints.Length == 0) return;

        int random = Random.Range(0, spawnpoints.Length);

        spawnpoints[random].GetComponent<MilitiaSpawner>().Spawn(spawnSfx, spawnSfxVolume);
        agentsPool--;
    }
}
