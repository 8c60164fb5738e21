using UnityEngine;

namespace Guerilla
{
    public class PlayerLogicController : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;

        public bool isBroadcasting;

        // Start is called before the first frame update
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.B))
            {
                isBroadcasting = !isBroadcasting;
            }

            // Applied every frame so the indicator also follows isBroadcasting when it is changed
            // from elsewhere.
            animator.gameObject.SetActive(isBroadcasting);
        }
    }
}
