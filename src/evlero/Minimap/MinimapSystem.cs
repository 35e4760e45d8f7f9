using System.Collections.Generic;
using UnityEngine;

namespace evlero.Minimap
{
    public class MinimapSystem : MonoBehaviour
    {
        /// <summary>
        /// Left inactive, with Image and MinimapIcon, so the icon's target is set before it enables.
        /// </summary>
        public GameObject iconPrefab;
        Dictionary<MinimapObject, MinimapIcon> icons = new Dictionary<MinimapObject, MinimapIcon>();
        static MinimapSystem instance;

        /// <summary>
        /// Found on first use, so it is there whatever order the objects enable in.
        /// </summary>
        public static MinimapSystem Instance
        {
            get
            {
                if (!instance)
                {
                    instance = FindObjectOfType<MinimapSystem>();
                }
                return instance;
            }
        }

        public void RegisterMMObject(MinimapObject mmObject)
        {
            GameObject iconObject = Instantiate(iconPrefab, transform.position, Quaternion.identity);
            iconObject.transform.parent = transform;
            MinimapIcon icon = iconObject.GetComponent<MinimapIcon>();
            icon.target = mmObject;
            iconObject.SetActive(true);
            icons[mmObject] = icon;
        }

        public void UnRegisterMMObject(MinimapObject mmObject)
        {
            MinimapIcon icon;
            if (icons.TryGetValue(mmObject, out icon))
            {
                icons.Remove(mmObject);
                Destroy(icon.gameObject);
            }
        }

        /// <summary>
        /// Places each icon at its object's world x and z; an object marked Dead hides its icon.
        /// </summary>
        void Update()
        {
            foreach (KeyValuePair<MinimapObject, MinimapIcon> pair in icons)
            {
                Vector3 position = pair.Key.transform.position;
                pair.Value.rectTransform.localPosition = new Vector3(position.x, position.z, 0);
                pair.Value.gameObject.SetActive(!pair.Key.Dead);
            }
        }
    }
}
