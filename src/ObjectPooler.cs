/*
 * Keeps a list of inactive copies of a prefab, parented under a master object, prefilled in Awake
 * and grown on demand.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPooler : MonoBehaviour
{
	[SerializeField]
	private GameObject masterObject;
	[SerializeField]
	private GameObject prefabToSpawn;

	[SerializeField]
	private int amountToStartWith;

	[SerializeField]
	private bool spawnMoreIfNecessary = true;


	private List<GameObject> currentObjectPool = new List<GameObject>();

	private void Awake()
	{
		while(currentObjectPool.Count < amountToStartWith)
		{
			CreateNewObject();
		}
	}

	/// <summary>
	/// Returns the first inactive object without activating it, so the next call returns the same
	/// object until the caller activates it. When every object is active, it adds one more, or
	/// returns null if growth is off.
	/// </summary>
	public GameObject GetAnObjectFromThePool()
	{

		for(var i = 0; i < currentObjectPool.Count; i++)
		{
			if (!currentObjectPool[i].activeInHierarchy)
			{
				return currentObjectPool[i];
			}
		}

		if(spawnMoreIfNecessary)
		{
			amountToStartWith++;
			return CreateNewObject();
		}

		return null;
	}


	private GameObject CreateNewObject()
	{
		GameObject setupObject = Instantiate(prefabToSpawn);

		setupObject.transform.parent = masterObject.transform;
		setupObject.SetActive(false);
		currentObjectPool.Add(setupObject);

		return setupObject;
	}
}
