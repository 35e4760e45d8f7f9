/*
 * Each frame, copies the forward direction of a chosen light into the water's shared material as
 * _WorldLightDir.
 */
using UnityEngine;


namespace UnityStandardAssets.Water
{
    [RequireComponent(typeof(WaterBase))]
    [ExecuteInEditMode]
    public class SpecularLighting : MonoBehaviour
    {
        public Transform specularLight;
        private WaterBase m_WaterBase;


        public void Start()
        {
            m_WaterBase = (WaterBase)gameObject.GetComponent(typeof(WaterBase));
        }


        public void Update ()
        {
            // Update fetches WaterBase again when the cached reference is missing, so it still
            // works if Start has not stored it.
            if (!m_WaterBase)
            {
                m_WaterBase = (WaterBase)gameObject.GetComponent(typeof(WaterBase));
            }

            if (specularLight && m_WaterBase.sharedMaterial)
            {
                // Writing to sharedMaterial changes the value for every renderer that uses that
                // material.
                m_WaterBase.sharedMaterial.SetVector("_WorldLightDir", specularLight.transform.forward);
            }
        }
    }
}
