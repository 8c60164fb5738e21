using UnityEngine;

public class CameraFollow : MonoBehaviour {
	public Transform target;
	public float cameraHeightOffset;
	public float cameraVerticalOffset;
	private Vector3 oldTargetPos;
	private Vector3 newTargetPos;

	public float accelerationOffset=1.0f;
// Use this for initialization
	void Start () 
	{
		if(!target)
		{
		Debug.Log("The camera follow target is not set on the CameraFollow script.");
		}
		oldTargetPos=target.position;
		newTargetPos=target.position;
	}

// Update is called once per frame
	void FixedUpdate () 
	{
	newTargetPos=target.position;

	// compute length elastic;k loom effect
	float delta=(newTargetPos-oldTargetPos).magnitude;
	
	// Lerp clamps delta to 0..1, so extra height grows with speed up to accelerationOffset,
	// reached at one unit per step.
	float delta_clamp=Mathf.Lerp(0.0f, accelerationOffset, delta);
	
		transform.position=target.position+new Vector3(0, cameraHeightOffset+delta_clamp, cameraVerticalOffset); // set camera positionp
		oldTargetPos=newTargetPos;
	}
}
