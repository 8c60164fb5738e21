/*
 * Darkens building windows as the crowd shrinks. Start collects each window's MeshRenderer.
 * Whenever the CrowdSpawning population on this object changes, Update blackens the emission of
 * randomly chosen lit windows so the lit count follows the current-to-total population ratio.
 */
using System.Collections.Generic;
using UnityEngine;

public class WindowLightController : MonoBehaviour
{


	[SerializeField]
	private List<Transform> windowTransforms;

    private CrowdSpawning crowdSpawning;


    private float lastCrowdPopulation;
    private float initLightsNumber;

    List<Renderer> chosenBuildingRenderes = new List<Renderer>();

    void Start ()
	{
        crowdSpawning = GetComponent<CrowdSpawning>();

        initLightsNumber = windowTransforms.Count;
        foreach (Transform windowTransform in windowTransforms)
        {
            MeshRenderer renderer = windowTransform.GetComponent<MeshRenderer>();

            chosenBuildingRenderes.Add(renderer);
        }

        lastCrowdPopulation = crowdSpawning.GetCurrentPopulation();
    }

	void TurnOffSomeLights(List<Renderer> renderers)
	{
		foreach (Renderer item in renderers)
		{
			for (int i = 0; i < item.materials.Length; i++)
			{
				item.materials[i].EnableKeyword("_EMISSION");
				item.materials[i].SetColor("_EmissionColor", Color.black);
			}
		}
	}

	void Update ()
    {
        if (lastCrowdPopulation != crowdSpawning.GetCurrentPopulation())
        {
            List<Renderer> selectedRenderers = new List<Renderer>();

            // The current count is cast first so the division is not truncated to 0.
            float ratio = ((float)crowdSpawning.GetCurrentPopulation() / crowdSpawning.GetTotalPopulation());
            float currentLightsNumber =initLightsNumber * ratio;

            // Example: with 20 windows, all still lit, and a population of 30 out of 100, the
            // target is 6 lit, so 14 are turned off. A fractional value such as 13.5 runs the loop
            // 14 times. A rising population gives a negative value, and no window is changed.
            float lightsToBeTurnedOff = chosenBuildingRenderes.Count - currentLightsNumber;

            for (int i = 0; i < lightsToBeTurnedOff; i++)
            {
                int rndNum = Random.Range(0, chosenBuildingRenderes.Count);

                selectedRenderers.Add(chosenBuildingRenderes[rndNum]);
                // Removing the chosen renderer keeps it from being picked again. It also lets
                // Count track the windows still lit.
                chosenBuildingRenderes.RemoveAt(rndNum);
            }

            TurnOffSomeLights(selectedRenderers);
        }

        lastCrowdPopulation = crowdSpawning.GetCurrentPopulation();

    }
}
