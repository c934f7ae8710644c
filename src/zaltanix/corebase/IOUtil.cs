using System.IO;

namespace zaltanix.corebase
{
    public static class IOUtil
    {
        /// <summary>
        /// Writes the text to the file, creating its folder when missing.
        /// </summary>
        public static void SaveToFile(string filePath, string content)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            File.WriteAllText(filePath, content);
        }

        public static string LoadStringFromFile(string filePath)
        {
            return File.ReadAllText(filePath);
        }

        /// <summary>
        /// Deletes the file if it exists.
        /// </summary>
        public static void RemoveFile(string filePath)
        {
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }
    }
}
