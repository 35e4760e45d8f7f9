/*
 * Adds nothing to Displace and reuses its keyword switching under another component name.
 */
using UnityEngine;


namespace UnityStandardAssets.Water
{
    [ExecuteInEditMode]
    [RequireComponent (typeof (WaterBase))]
    public class GerstnerDisplace : Displace
    {
    }
}
