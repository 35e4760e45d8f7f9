// Renderer stand-ins for WaterBase and PlanarReflection (namespace UnityStandardAssets.Water): they
// render nothing and keep what each camera's render handed them, so a run can see it arrive.
using UnityEngine;

namespace UnityStandardAssets.Water
{
    public class WaterBase : MonoBehaviour
    {
        public Material sharedMaterial;
        public Transform renderedTile;
        public Camera renderedBy;

        public void WaterTileBeingRendered(Transform tr, Camera currentCam)
        {
            renderedTile = tr;
            renderedBy = currentCam;
        }
    }

    public class PlanarReflection : MonoBehaviour
    {
        public Transform renderedTile;
        public Camera renderedBy;

        public void WaterTileBeingRendered(Transform tr, Camera currentCam)
        {
            renderedTile = tr;
            renderedBy = currentCam;
        }
    }
}
