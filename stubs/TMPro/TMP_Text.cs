// Stand-in for TextMesh Pro's TMP_Text (TMPro): text and color; bounds measured at 10 units a character.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        private const float CharacterWidth = 10f;
        private const float LineHeight = 20f;

        [SerializeField] private string m_text = "";

        public virtual string text
        {
            get => m_text;
            set => m_text = value;
        }

        public void SetText(string sourceText) => text = sourceText;

        /// <summary>Centred on the object; as wide as the longest line (10 units a character), 20 units a line.</summary>
        public Bounds textBounds
        {
            get
            {
                string[] lines = (m_text ?? "").Split('\n');
                float width = 0f;
                foreach (string line in lines)
                {
                    width = Mathf.Max(width, line.Length * CharacterWidth);
                }
                float height = m_text == "" || m_text == null ? 0f : lines.Length * LineHeight;
                return new Bounds(Vector3.zero, new Vector3(width, height, 0f));
            }
        }
    }
}
