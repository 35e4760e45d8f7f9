/*
 * Connects one water tile to the PlanarReflection and WaterBase components on its parent, or on
 * itself when it has no parent. It then notifies both just before each camera renders the tile.
 * ExecuteInEditMode lets this also run in the editor.
 */
using UnityEngine;
using UnityStandardAssets.Water;

namespace UnityStandardAssets.Water
{
    [ExecuteInEditMode] // Make mirror live-update even when not in play mode
    public class WaterTile : MonoBehaviour
    {
        public PlanarReflection reflection;
        public WaterBase waterBase;

        public void Start()
        {
            AcquireComponents();
        }


        void AcquireComponents()
        {
            // References already set in the Inspector are kept; only missing ones are looked up.
            if (!reflection)
            {
                if (transform.parent)
                {
                    reflection = transform.parent.GetComponent<PlanarReflection>();
                }
                else
                {
                    reflection = transform.GetComponent<PlanarReflection>();
                }
            }
            if (!waterBase)
            {
                if (transform.parent)
                {
                    waterBase = transform.parent.GetComponent<WaterBase>();
                }
                else
                {
                    waterBase = transform.GetComponent<WaterBase>();
                }
            }
        }



        public void OnWillRenderObject()
        {
            if (reflection)
            {
                // During OnWillRenderObject, Camera.current is the camera about to draw this tile,
                // so each camera gets its own callback.
                reflection.WaterTileBeingRendered(transform, Camera.current);
            }
            if (waterBase)
            {
                waterBase.WaterTileBeingRendered(transform, Camera.current);
            }
        }
    }
}
