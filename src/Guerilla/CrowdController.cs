/*
 * Steers a physics-driven agent each frame by setting its Rigidbody velocity to a unit direction
 * and facing that way. With no target, it picks a new random horizontal heading whenever the
 * timeout runs out. Once any collider on the Militia layer that also carries the Militia tag comes
 * within spotting range, it heads straight at that transform every frame. Hitting anything pushes
 * the other body along this agent's facing and zeroes the timeout, so the next targetless Update
 * picks a new heading.
 */
using UnityEngine;

namespace Guerilla
{
    public class CrowdController : MonoBehaviour
    {
        /// <summary>
        /// Starts as the zero vector, so the agent stands still until the first timeout of
        /// changeDestinationTimeout seconds runs out.
        /// </summary>
        private Vector3 direction;
        [SerializeField]
        private float changeDestinationTimeout = 3f;
        private float timeout;
        [SerializeField]
        private float enemyForceScaleOnHit = 10.0f;

        [SerializeField] 
        private float enemySpottingRange = 15f;
        public Transform militiaToGoAfter;

        private void Start()
        {
            timeout = changeDestinationTimeout;
        }

        private void Update()
        {
            if (!militiaToGoAfter)
            {
                timeout -= Time.deltaTime;

                if (timeout < 0)
                {
                    RandomizeDirection();
                }
            }
            else
            {
                // Normalized, so the chase speed is one unit per second, the same as when
                // wandering.
                direction = (militiaToGoAfter.position - transform.position).normalized;
            }


            // Set velocity as set direction
            transform.GetComponent<Rigidbody>().velocity = direction;
            transform.forward = direction;


            // Okay so after all the stuff above do simple checks for enemies spotted
            Collider[] militiaInRange = Physics.OverlapSphere(transform.position, enemySpottingRange, 
                LayerMask.GetMask("Militia"));
            foreach (var nearbyMilitia in militiaInRange)
            {
                // If several militia are in range, the last one in the overlap array becomes the
                // target, and it is never cleared here.
                if (nearbyMilitia.tag == "Militia")
                {
                    militiaToGoAfter = nearbyMilitia.transform;
                }
            }
        }

        void RandomizeDirection()
        {
            // Normalizing the point gives a unit heading on the XZ plane, e.g. (0.6, 0.8) becomes
            // direction (0.6, 0, 0.8).
            Vector2 randomCircleVector = Random.insideUnitCircle.normalized;
            direction = new Vector3(randomCircleVector.x, 0.0f, randomCircleVector.y);

            // Reset the timeout
            timeout = changeDestinationTimeout;
        }

        void OnCollisionEnter(Collision collision)
        {
            // Add force to the gameobjecy
            Rigidbody rigidbody = collision.gameObject.GetComponent<Rigidbody>();

            if (rigidbody)
            {
                // With the default scale of 10, the push is a force of 10 along this agent's
                // forward axis.
                rigidbody.AddForce(transform.forward * enemyForceScaleOnHit);
            }

            // Immidiately pick other direction
            timeout = 0f;
        }
    }
}
