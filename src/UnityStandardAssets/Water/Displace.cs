/*
 * Keeps the global shader keyword pair for water vertex displacement in step with this component's
 * enabled state, in both play and edit mode. Awake applies the current state once, and OnEnable
 * and OnDisable each turn one keyword on and the other off.
 */
using UnityEngine;


namespace UnityStandardAssets.Water
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(WaterBase))]
    public class Displace : MonoBehaviour
    {
        public void Awake ()
        {
            if (enabled)
                OnEnable ();
            else
                OnDisable ();
        }
            
        public void OnEnable ()
        {
            Shader.EnableKeyword ("WATER_VERTEX_DISPLACEMENT_ON");
            Shader.DisableKeyword ("WATER_VERTEX_DISPLACEMENT_OFF");
        }

        public void OnDisable()
        {
            Shader.EnableKeyword("WATER_VERTEX_DISPLACEMENT_OFF");
            Shader.DisableKeyword("WATER_VERTEX_DISPLACEMENT_ON");
        }
    }
}
