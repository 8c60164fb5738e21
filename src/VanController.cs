/*
 * Drives a van rigidbody from the Vertical and Horizontal input axes in FixedUpdate. Forward or
 * reverse force and turning torque grow each physics step toward caps, and drag rises while the
 * van slows. Awake stores the original drag values that moving input restores. In Update, holding
 * Fire1 sends a pulse to RadioPulse and sets isBroadcasting for other components to read. After
 * TriggerLifeLossAnim, the child mesh renderers blink for five seconds, and then Stats.immute is
 * cleared.
 */
using UnityEngine;

public class VanController : MonoBehaviour {
	public Rigidbody vanRigidBody;
	public RadioPulse radioPulse;
	public float vanAccelSpeed=1.0f;
	public float vanTurnSpeed=1.0f;
	public float maxForwardSpeed=400;
	public float maxBackwardSpeed=100;
	private float verticalAccom=0.0f;
	private float angularAccom=0.0f;
	private float oldDelta=0.0f;
	private float newDelta=0.0f;
	private Vector3 oldPos=Vector3.zero;
	private Vector3 newPos=Vector3.zero;
	private float originalDrag=0.0f;
	private float originalAngularDrag=0.0f;

	private float lifeLossTimeout=0.0f;
	private float visibilityParam=0.0f;

	public bool isBroadcasting=false;

// Use this for initialization
void Awake () 
	{
		originalDrag=vanRigidBody.drag;
		originalAngularDrag=vanRigidBody.angularDrag;
	}

void Start () 
	{

	if(!vanRigidBody)
		{
		Debug.Log("The van rigidbody component is not selected in the component - drag and drop it!");
		}
	if(!radioPulse)
		{
		Debug.Log("The radio pulse trigger is not assigned to the VanController component - drag and drop it!");
		}
	} // END START()
	
	void FixedUpdate () 
	{
	newPos=vanRigidBody.position;
	//// car acceleration /////
		if(Input.GetAxis("Vertical")<0.0f)
		{
		Debug.Log("Vertica value: "+Input.GetAxis("Vertical"));
		}

		if(Input.GetAxis("Vertical")>0.0f)
		{		
			vanRigidBody.drag=originalDrag;
			vanRigidBody.angularDrag=originalAngularDrag;
			// The force grows by 3 plus 5% of itself each step: 0, 3, 6.15, 9.46 and so on. The
			// Mathf.Min cap scales it to the stick deflection, for example 400 at full forward.
			verticalAccom+=(3.0f+verticalAccom*0.05f);
			verticalAccom=Mathf.Min(verticalAccom,maxForwardSpeed*Mathf.Abs(Input.GetAxis("Vertical")));
			vanRigidBody.AddForce(transform.forward*verticalAccom);	
		}
				if(Input.GetAxis("Vertical")<0.0f)
		{		
			vanRigidBody.drag=originalDrag;
			vanRigidBody.angularDrag=originalAngularDrag;
			verticalAccom+=(3.0f+verticalAccom*0.05f);
			// Forward and reverse share verticalAccom. Switching to full reverse clamps the
			// built-up value down to at most 100.
			verticalAccom=Mathf.Min(verticalAccom,maxBackwardSpeed*Mathf.Abs(Input.GetAxis("Vertical")));
			vanRigidBody.AddForce(-transform.forward*verticalAccom);	
		}
	/////// car breaking
	newDelta=(newPos-oldPos).magnitude;
	print ("deltaVel = "+newDelta);
	// newDelta is the distance moved in this physics step. Whenever it is smaller than the
	// previous step's, the van is slowing, so drag and angular drag each gain 0.2 per step until
	// Vertical input resets them.
	if(newDelta-oldDelta<0.0f)
		{
		print("increasing drag");
		vanRigidBody.drag+=0.2f;
		vanRigidBody.angularDrag+=0.2f;
		}
	/// van steering
		// to the right
		if(Input.GetAxis("Vertical")>0.0f && Input.GetAxis("Horizontal")<0.0f)
		{
			// The turn torque grows by 1 plus 6% of itself (0, 1, 2.06 and so on) up to 75.
			// Steering only applies while Vertical input is nonzero.
			angularAccom+=(1.0f+angularAccom*0.06f);
			angularAccom=Mathf.Min(angularAccom,75.0f);
			vanRigidBody.AddTorque(-transform.up*angularAccom );
		}
		// to the left
		if(Input.GetAxis("Vertical")>0.0f && Input.GetAxis("Horizontal")>0.0f)
		{
			angularAccom+=(1.0f+angularAccom*0.06f);
			angularAccom=Mathf.Min(angularAccom,75.0f);
			vanRigidBody.AddTorque(transform.up*angularAccom );
		}
		// to the right -- backwards
		if(Input.GetAxis("Vertical")<0.0f && Input.GetAxis("Horizontal")<0.0f)
		{
			angularAccom+=(1.0f+angularAccom*0.06f);
			angularAccom=Mathf.Min(angularAccom,75.0f);
			// The torque sign is flipped compared with driving forward, so the same Horizontal
			// direction turns the other way when reversing.
			vanRigidBody.AddTorque(transform.up*angularAccom );
		}
		// to the left -- backwards
		if(Input.GetAxis("Vertical")<0.0f && Input.GetAxis("Horizontal")>0.0f)
		{
			angularAccom+=(1.0f+angularAccom*0.06f);
			angularAccom=Mathf.Min(angularAccom,75.0f);
			vanRigidBody.AddTorque(-transform.up*angularAccom );
		}
		if(Input.GetAxis("Horizontal")==0.0f)
			{
			// With no Horizontal input, the torque value shrinks fiftyfold each step, for example
			// from 75 to 1.5 to 0.03.
			angularAccom/=50.0f;	
			}
	// update  position
	oldPos=newPos;
	oldDelta=newDelta;
	}
	
public void TriggerLifeLossAnim()
	{
	// trigger stats lifeLoss blink anim
	lifeLossTimeout=5.0f;
	}

	// updates at each frame
	void Update ()
	{
	// update radio pulses
	// shut off emission
	isBroadcasting=false;
	// isBroadcasting was cleared above, so it is true only on frames where Fire1 is held.
	if(Input.GetButton("Fire1"))
		{
		radioPulse.ReceivePulseInput();
		isBroadcasting=true;
		}
	//// blink if life lost
	if(lifeLossTimeout>0.0f)
		{
		// sin(t·10) is positive for about 0.31 s out of every 0.63 s, so the renderers toggle at
		// that rate.
		visibilityParam=Mathf.Sin(Time.timeSinceLevelLoad*10.0f);
		EnableMeshRenderers(visibilityParam>0.0f);
		lifeLossTimeout-=Time.deltaTime;
		}
	else
		{
		EnableMeshRenderers(true);	
		// Once the timeout has expired, this runs on every frame.
		GetComponent<Stats>().immute=false;
		}
	}
// renderer switcher
	void EnableMeshRenderers(bool on)
{
    MeshRenderer[] rens=GetComponentsInChildren<MeshRenderer>();
    foreach (MeshRenderer ren in rens)
    {
        ren.enabled = on;
    }
}


} // END CLASS
