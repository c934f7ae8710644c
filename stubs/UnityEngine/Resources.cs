// Stand-in for the Unity engine: Resources.Load (reads the Resources folder shipped next to the game).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>
        /// The Resources folder; the host or a test may point it elsewhere.
        /// </summary>
        public static string root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        /// <summary>
        /// TextAsset: path.bytes (or .json, .txt); GameObject: a prefab from path.json (never part of the scene);
        /// a component type: that component of such a prefab; Sprite, Material: a blank object named after
        /// the path's last part. Null when the file is missing.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            string file = Path.Combine(root, path);
            if (type == typeof(TextAsset))
            {
                foreach (string extension in new string[] { ".bytes", ".json", ".txt" })
                {
                    if (File.Exists(file + extension))
                    {
                        TextAsset asset = new TextAsset(File.ReadAllText(file + extension));
                        asset.name = Path.GetFileName(path);
                        return asset;
                    }
                }
                return null;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = ViewLoader.LoadPrefab(file + ".json");
                return type == typeof(GameObject) || prefab == null ? prefab : prefab.GetComponent(type);
            }
            Object placeholder = (Object)Activator.CreateInstance(type, true);
            placeholder.name = Path.GetFileName(path);
            return placeholder;
        }
    }
}
