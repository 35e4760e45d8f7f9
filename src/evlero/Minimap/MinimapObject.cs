/*
 * Marks an object for the minimap. It registers with the MinimapSystem singleton when enabled and
 * unregisters when disabled, so registration follows the object's active state.
 */
using UnityEngine;

namespace evlero.Minimap
{
    public class MinimapObject : MonoBehaviour
    {
        [System.Serializable]
        public class Config
        {
            public Sprite icon;
            /// <summary>
            /// Icons are tinted red unless another color is set.
            /// </summary>
            public Color color = Color.red;

        }
        public bool Dead;
        public Config m_config = new Config();

        public Config config
        {
            get { return m_config; }
        }

        public void OnEnable()
        {
            // MinimapSystem.Instance must already exist when this object is enabled.
            MinimapSystem.Instance.RegisterMMObject(this);
        }

        public void OnDisable()
        {
            MinimapSystem.Instance.UnRegisterMMObject(this);
        }

    }
}
