// Stand-in for the cakeslice package's OutlineEffect: nothing is drawn. It keeps the outlines that it
// would draw and the outline material that lineColor0 is applied to.
using System.Collections.Generic;
using UnityEngine;

namespace cakeslice
{
    public class OutlineEffect : MonoBehaviour
    {
        public Color lineColor0 = new Color(1, 0, 0);
        public readonly List<Outline> outlines = new List<Outline>();
        public readonly Material outlineMaterial = new Material("Outline");

        public void AddOutline(Outline outline)
        {
            if (!outlines.Contains(outline)) outlines.Add(outline);
        }

        public void RemoveOutline(Outline outline) => outlines.Remove(outline);

        public void UpdateMaterialsPublicProperties() => outlineMaterial.SetColor("_LineColor", lineColor0);
    }
}
