/*
 * Exposes the current color of the SpriteRenderer on the same object; the renderer is looked up
 * once, in Awake.
 */
using UnityEngine;

namespace CallaZa
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class LightColorSource : MonoBehaviour
    {
        private SpriteRenderer Image;

        private void Awake ()
        {
            Image = GetComponent <SpriteRenderer> ();
        }

        public Color Color
        {
            get
            {

                return Image.color;
            }
        }
    }
}
