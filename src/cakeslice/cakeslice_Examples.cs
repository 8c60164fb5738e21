/*
 * Small demo behaviours: the M key swaps one material slot, the outline colour's alpha fades in
 * and out, the object spins, and the K key toggles an Outline.
 */
using UnityEngine;

namespace cakeslice
{
    public class MaterialSwitcher : MonoBehaviour {

        public Material target;
        public int index;

        public void Update() {
            if (Input.GetKeyDown(KeyCode.M)) {
                // Renderer.materials hands back an array, so the slot is changed on that array and
                // the whole array is written back below; index must lie within its length.
                Material[] materials = GetComponent<Renderer>().materials;
                materials[index] = target;
                GetComponent<Renderer>().materials = materials;
            }
        }
    }
    /*
    Outline Animation
    Shows how to animate the alpha of the lineColor0 property, fading the outline in and out.
    */
    public class OutlineAnimation : MonoBehaviour {
        /// <summary>
        /// Starts false, so the alpha first fades down from its current value.
        /// </summary>
        bool pingPong;

        void Start()
        {

        }

        void Update()
        {
            Color color = GetComponent<OutlineEffect>().lineColor0;

            if (pingPong) {
                // Alpha moves by deltaTime, so a full sweep from 0 to 1 takes about one second.
                color.a += Time.deltaTime;

                if (color.a >= 1) {
                    pingPong = false;
                }
            }
            else {
                color.a -= Time.deltaTime;

                if (color.a <= 0) {
                    pingPong = true;
                }
            }

            // Clamping removes the overshoot from the last frame's step before the colour is
            // stored.
            color.a = Mathf.Clamp01(color.a);
            GetComponent<OutlineEffect>().lineColor0 = color;

            GetComponent<OutlineEffect>().UpdateMaterialsPublicProperties();
        }
    }
    /*
    Rotate
    Simply rotates the gameobject around the up axis.
    */
    public class Rotate : MonoBehaviour {
        private float timer = 0.0f;
        private const float time = 1.0f;

        void Start()
        {

        }

        void Update() {
            // Turns 20 degrees per second around the world up axis.
            transform.Rotate(Vector3.up, Time.deltaTime * 20.0f);
            timer -= Time.deltaTime;
            if (timer < 0.0f) {
                timer = time;
            }
        }
    }
    /*
    Toggle
    Shows how to toggle an outline on and off at runtime.
    */
    public class Toggle : MonoBehaviour  {

        void Start()
        {

        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.K)) {
                // Flipping enabled runs Outline's OnEnable or OnDisable, which adds it to or
                // removes it from the camera outline effects.
                GetComponent<Outline>().enabled = !GetComponent<Outline>().enabled;
            }
        }
    }
}
