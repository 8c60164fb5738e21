/*
 * Each frame it gathers the CrowdSpawning components in range on the CivillianSpawners layer and
 * shows the broadcast icon when any are near. While a caller keeps calling ReceivePulseInput, it
 * fires on a fixed interval: it raises the static OnRadioPulse event, pulses every gathered
 * spawner and tells the sound manager.
 */
using System.Collections.Generic;
using UnityEngine;


public class RadioPulse : MonoBehaviour
{
	public delegate void RadioPulseEvent();
    public static event RadioPulseEvent OnRadioPulse;

	[SerializeField]
	private float pulseFrequency;

	private float timeUntilNextPulse; 

	[SerializeField]
	private float pulseRange;

	[SerializeField]
	private Transform pulseSource;

	[SerializeField]
	private SphereCollider pulseCollider;


	private List<CrowdSpawning> crowdSpawners;

    [SerializeField]
    private Transform broadcastIcon;

    public float PulseFrequency
    {
        get { return pulseFrequency;}
    }


	// Start is called before the first frame update
	void Start()
	{
		// A tiny starting delay makes the first pulse fire almost as soon as input begins.
		timeUntilNextPulse = 0.01f;
		pulseCollider.radius = pulseRange;

    }

    public void ReceivePulseInput()
    {
        if (timeUntilNextPulse > 0)
        {
            timeUntilNextPulse -= Time.deltaTime;
        }
        else
        {
            CreatePulseEvent();
            EmitPulse();
            // Adding the interval rather than resetting to it carries the overshoot over. Example:
            // at -0.02 with a frequency of 0.5, the next wait is 0.48.
            timeUntilNextPulse += pulseFrequency;

            SoundManager.Instance.RadioPulse();
        }
    }


    private void CreatePulseEvent()
    {
        if (OnRadioPulse != null)
        {
            OnRadioPulse();
        }
    }


	// Update is called once per frame
	void Update()
	{
		crowdSpawners = new List<CrowdSpawning>();

		Collider[] collidersArray = Physics.OverlapSphere(pulseSource.position, pulseRange, LayerMask.GetMask("CivillianSpawners"));
		foreach (var collider in collidersArray)
		{
			crowdSpawners.Add(collider.GetComponentInParent<CrowdSpawning>());
		}


        broadcastIcon.gameObject.SetActive(crowdSpawners.Count > 0);
	}

	private void EmitPulse()
	{
		foreach (var crowdSpawner in crowdSpawners)
		{
			crowdSpawner.ReceivePulse();
		}
	}


}
