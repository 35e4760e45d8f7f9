/*
 * Each time it is enabled, this UI icon copies the sprite and color from its target
 * MinimapObject's config.
 */
using UnityEngine;
using UnityEngine.UI;

namespace evlero.Minimap
{
    public class MinimapIcon : MonoBehaviour
    {
        public MinimapObject target;
        Image image;
        public RectTransform rectTransform;

        public void OnEnable()
        {
            image = GetComponent<Image>();
            rectTransform = GetComponent<RectTransform>();

            // The target must be assigned before enabling. With no icon in the config, the image
            // keeps its current sprite.
            if (target.config.icon)
            {
                image.sprite = target.config.icon;
            }

            image.color = target.config.color;
        }
    }
}
