/*
 * Each frame sets this RectTransform's width to the TMP text's rendered width plus one, keeping
 * its anchors.
 */
using UnityEngine;
using TMPro;

namespace Utils
{
    public class WidthByTextBehaviour : MonoBehaviour
    {
        private TMP_Text _text;

        private void Start()
        {
            _text = GetComponent<TMP_Text>();
        }

        private void Update()
        {
            // adjust width as text changes
            RectTransform rect = transform as RectTransform;
            // Nothing happens when the object has no TMP_Text or no RectTransform.
            if (rect != null && _text != null)
            {
                rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _text.textBounds.size.x + 1);
            }
        }
    }
}
