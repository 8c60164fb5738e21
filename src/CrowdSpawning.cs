using System.Collections.Generic;
using UnityEngine;

public class CrowdSpawning : MonoBehaviour
{
    // How much of the original we'll spawn
    [SerializeField] 
    private float populationMultiplier;

    // Hwo fast people will be spawning out
    [SerializeField] 
    private float spawnProgressMultiplier;

    [SerializeField] 
    private float currentSpawnProgress;
    [SerializeField] 
    private float spawnProgressPersistanceLeft;

    [SerializeField] 
    private int totalPopulation;       // Changes based on the object's size
    [SerializeField] 
    private int currentPopulation;
    [SerializeField] 
    private float currentCapacity;

    [SerializeField]
    private List<Transform> exitPoints;

    public float CurrentCapacity => currentCapacity;

    /*
     * Set all class's parameters using the rules of the spawning and populatoin controllers
     */
    private void Start()
    {
        // For example 20 per building with multiplier 1.5 gives 30 people. If this rounds to 0,
        // capacity becomes 0/0, which is NaN.
        totalPopulation = Mathf.RoundToInt(CrowdSpawningRules.Instance.PopulationPerBuilding * populationMultiplier);
        currentPopulation = totalPopulation;
        spawnProgressPersistanceLeft = CrowdSpawningRules.Instance.SpawnProgressPersistance;
        
        // Update the capacity everytime the scene loads.
        UpdateCapacity();
    }

    /*
     * Helper method to clean up code. Simply calculate the capacity to
     *  be used elsewhere.
     */
    private void UpdateCapacity()
    {
        // Fraction still left, from 0 to 1; for example 15 of 30 gives 0.5.
        currentCapacity = (float)currentPopulation / totalPopulation;
    }


    /*
     * Higher level action: Think of it as a beat so when a beat was done we spawn people
     * or as a forced spawn in at the exits
     */
    public void ReceivePulse()
    {
        // For example 0.4 per pulse times 3 gives 1.2, so one spawn with 0.2 carried to the next
        // pulse.
        currentSpawnProgress += CrowdSpawningRules.Instance.SpawnProgressPerPulse * this.spawnProgressMultiplier;
        // A loop, so one large pulse can spawn several people. Progress is still consumed when the
        // population is empty.
        while (currentSpawnProgress >= 1f)
        {
            SpawnFromARandomExit();
            currentSpawnProgress -= 1f;
        }
        // Every pulse restarts the grace period before progress starts decaying.
        spawnProgressPersistanceLeft = CrowdSpawningRules.Instance.SpawnProgressPersistance;
    }

    private void SpawnFromARandomExit()
    {
        // Only spawn based on the rules
        if (currentPopulation > 0)
        {
            // The integer Random.Range excludes its max, so every exit can be picked. At least one
            // exit is required.
            CrowdSpawningRules.Instance.SpawnCrowdFromChosenExit(exitPoints[Random.Range(0, exitPoints.Count)]);
            
            // Each spawn counts as one person
            currentPopulation--;
        }
    }

    void Update()
    {
        if (this.spawnProgressPersistanceLeft > 0f)
        {
            spawnProgressPersistanceLeft -= Time.deltaTime;
        }
        else if (currentSpawnProgress > 0f)
        {
            // Decay is not clamped, so progress can end slightly below zero and eat into the next
            // pulse.
            currentSpawnProgress -= CrowdSpawningRules.Instance.SpawnProgressLossPerSecond * Time.deltaTime;
        }
    }

    /*
     * Getters / Setters
     */
    public int GetTotalPopulation()
    {
        return totalPopulation;
    }

    public int GetCurrentPopulation()
    {
        return currentPopulation;
    }
}
