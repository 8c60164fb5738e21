/*
 * Holds inspector-set crowd spawning values behind read-only properties, with a static Instance
 * set in Awake so other components can read them without a reference. It also spawns one crowd
 * object at a given exit and reports each spawn to the game manager as one converted civilian.
 */
using UnityEngine;

public class CrowdSpawningRules : MonoBehaviour
{
	private static CrowdSpawningRules instance;

	[SerializeField]
	private ObjectPooler crowdPooler;

	[SerializeField]
	private GameObject crowdPrefab;

	[SerializeField]
	private int populationPerBuilding = 10;

	[SerializeField]
	private float spawnProgressPerPulse = 0.33f;

	[SerializeField]
	private float pulseFrequency = 0.5f;

	[SerializeField]
	private float pulseRange = 5;

	[SerializeField]
	private float spawnProgressPersistance = 1.5f;

	[SerializeField]
	private float spawnProgressLossPerSecond = 0.5f;



	public static CrowdSpawningRules Instance
	{
		get { return instance;}
	}

	public int PopulationPerBuilding
	{
		get { return populationPerBuilding;}
	}

	public float SpawnProgressPerPulse
	{
		get { return spawnProgressPerPulse;}
	}

	public float PulseFrequency
	{
		get { return pulseFrequency;}
	}

	public float PulseRange
	{
		get { return pulseRange;}
	}

	public float SpawnProgressPersistance
	{
		get { return spawnProgressPersistance;}
	}

	public float SpawnProgressLossPerSecond
	{
		get { return spawnProgressLossPerSecond;}
	}



	private void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Places a fresh copy of the prefab at the exit's position and activates it. Each call counts
	/// as exactly one conversion, which can trigger a win.
	/// </summary>
	public void SpawnCrowdFromChosenExit(Transform exit)
	{
		var crowd = Instantiate(crowdPrefab);
		crowd.transform.position = exit.position;
		crowd.SetActive(true);

        Guerilla.GameManager.Instance.IncreaseConvertedCiviliansCount();

	}

}
