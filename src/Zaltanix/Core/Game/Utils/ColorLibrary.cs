using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Zaltanix.Core.Game.Utils
{
    /// <summary>
    /// Named colours of the UI, read from Resources/Colors/Colors.json ({ "key": [r, g, b, a] }).
    /// </summary>
    public class ColorLibrary
    {
        private Dictionary<string, float[]> _colors;

        /// <summary>
        /// The colour of that name; white when the table has none.
        /// </summary>
        public Color GetAssociatedColor(string key)
        {
            if (_colors == null)
            {
                string json = File.ReadAllText(Path.Combine(Resources.root, "Colors", "Colors.json"));
                _colors = JsonConvert.DeserializeObject<Dictionary<string, float[]>>(json);
            }

            float[] rgba;
            if (!_colors.TryGetValue(key, out rgba))
            {
                return Color.white;
            }
            return new Color(rgba[0], rgba[1], rgba[2], rgba[3]);
        }
    }
}
