// Stand-in for Unity's SpriteAtlas (UnityEngine.U2D): a folder under Resources, a blank sprite per image file.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        private readonly string _folder;

        public SpriteAtlas()
        {
        }

        internal SpriteAtlas(string folder)
        {
            _folder = folder;
        }

        /// <summary>A blank sprite named after the image file, or null when there is none.</summary>
        public Sprite GetSprite(string name)
        {
            if (_folder == null || string.IsNullOrEmpty(name))
            {
                return null;
            }
            bool exists = Directory.GetFiles(_folder)
                .Any(f => !f.EndsWith(".meta") && string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.Ordinal));
            return exists ? new Sprite { name = name } : null;
        }
    }
}
