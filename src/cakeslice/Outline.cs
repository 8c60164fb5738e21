/*
 * Marks a renderer for outlining by adding it to every OutlineEffect found on a camera when the
 * component is enabled and removing it when disabled. Because it runs in edit mode, this happens
 * in the editor too.
 */
using UnityEngine;
using System.Linq;

namespace cakeslice
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(Renderer))]
    public class Outline : MonoBehaviour
    {
        public int color;
        [HideInInspector]
        public int originalLayer;
        [HideInInspector]
        public Material[] originalMaterials;
        public bool eraseRenderer;

        public Renderer Renderer { get; private set; }

        void Awake()
        {
            Renderer = GetComponent<Renderer>();
        }

        void OnEnable()
        {
            // Only cameras listed in Camera.allCameras at this moment are searched, so an effect
            // on a camera enabled later will not see this outline until it is re-enabled.
            var outlineEffects = Camera.allCameras.AsEnumerable()
                .Select(c => c.GetComponent<OutlineEffect>()).Where(e => e != null);
            foreach (var effect in outlineEffects)
                effect.AddOutline(this);
        }

        void OnDisable()
        {
            var outlineEffects = Camera.allCameras.AsEnumerable()
                .Select(c => c.GetComponent<OutlineEffect>()).Where(e => e != null);
            foreach (var effect in outlineEffects)
                effect.RemoveOutline(this);
        }
    }
}
