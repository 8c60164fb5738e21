using UnityEngine;
using UnityEngine.AI;

namespace Guerilla
{
    /// <summary>
    /// NavMesh agent that wanders between random waypoints, heads for the van on every radio pulse,
    /// and chases anything on the Player layer within spotting range.
    /// </summary>
    public class Patrol : MonoBehaviour
    {
        public Transform pathRoot;

        private int destPoint = 0;
        private NavMeshAgent agent;


        public enum AgentMode
        {
            Patrol = 0,
            Chase = 1,
        }

        [SerializeField]
        private float enemySpottingRange = 10f;

        [SerializeField]
        private AgentMode currentAgentMode = AgentMode.Chase;

        void Awake()
        {

        }


        // Start is called before the first frame update
        void Start()
        {
            agent = GetComponent<NavMeshAgent>();
            // Without auto-braking the agent keeps its speed up to each waypoint. Arrival is
            // detected in Update by distance.
            agent.autoBraking = false;

            RadioPulse.OnRadioPulse += OnGuerillaRadioBroadcast;
        }

        void GotoNextPoint()

        {
            // A path with no child points leaves the destination unchanged.
            if (pathRoot.childCount == 0) return;

            // Set the agent to go to the currently selected destination.
            agent.destination = pathRoot.GetChild(destPoint).position;

            // Choose the next point in the array as the destination,
            // cycling to the start if necessary.
            destPoint = (destPoint + 1) % pathRoot.childCount;
        }

        void OnGuerillaRadioBroadcast()
        {
            // agent is only assigned in Start. The Unity null check also fails once the component
            // is destroyed.
            if (agent)
            {
                agent.destination = GameManager.Instance.GetPlayerLastPosition();
            }
        }

        // Update is called once per frame
        void Update()
        {
            // Checking pathPending first skips the near-zero remaining distance reported while a
            // path is still being computed.
            if (!agent.pathPending && agent.remainingDistance < 0.5f)
            {
                agent.destination = FindWaypoint();
            }

            // Runs every frame and the last collider found wins, so a nearby van overrides both
            // waypoint and pulse destinations.
            Collider[] surroundingColliders = Physics.OverlapSphere(transform.position, enemySpottingRange, LayerMask.GetMask("Player"));
            foreach(Collider collider in surroundingColliders)
            {
                agent.destination = collider.transform.position;
            }
        }

        Vector3 FindWaypoint()
        {
            GameObject[] waypoints = GameObject.FindGameObjectsWithTag("Waypoint");
            // Needs at least one "Waypoint"-tagged object, because the integer upper bound is
            // exclusive.
            int randomIndex = Random.Range(0, waypoints.Length);
            return waypoints[randomIndex].transform.position;

        }
    }
}
