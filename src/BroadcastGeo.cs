/*
 * Each frame, moves the broadcast effect elements that are not children of this object to a fixed
 * offset from the target, shows them only while this object's VanController is broadcasting, and
 * pulses the light.
 */
using UnityEngine;

public class BroadcastGeo : MonoBehaviour {

public Transform[] broadcastElems;
public Light broadcastLight;
public Transform target;
public float geometryHeight;
public float geometryVerticalOffset;

	// Use this for initialization
	void Start () 
	{
		if(broadcastElems==null || !target || !broadcastLight)
		{
		Debug.Log("Please select the effects broadcasting effect elements in the BroadcastGeo component!");
		}
	}

	// Update is called once per frame
	void Update ()
	{
	foreach (Transform elem in broadcastElems)
		{
		if (elem && !elem.IsChildOf(transform))
			{
			elem.transform.position=target.position+new Vector3(0, geometryHeight, geometryVerticalOffset);
			}
			if (elem) elem.gameObject.SetActive(GetComponent<VanController>().isBroadcasting);
		}
	// update light intensity
	float intensity=3.0f;
	// The intensity is |3 + 10·sin(t)|. It swings between 0, when sin is -0.3, and 13, when sin is
	// 1.
	broadcastLight.intensity=Mathf.Abs(intensity+Mathf.Sin(Time.timeSinceLevelLoad)*10);
	}
}
