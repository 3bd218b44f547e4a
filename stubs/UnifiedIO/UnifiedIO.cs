// Stand-in for the Unified IO plug-in: paths are taken relative to the app's data folder
// (Application.persistentDataPath) and go to real files there.
using System.IO;

namespace UnifiedIO
{
    public static class Directory
    {
        public static void Create(string path)
        {
            System.IO.Directory.CreateDirectory(File.FullPath(path));
        }

        // The files' paths in the caller's form: path + "/" + file name.
        public static string[] GetFiles(string path)
        {
            var names = System.IO.Directory.GetFiles(File.FullPath(path));
            for (int i = 0; i < names.Length; i++)
            {
                names[i] = path.TrimEnd('/', '\\') + "/" + Path.GetFileName(names[i]);
            }
            return names;
        }
    }

    public static class File
    {
        public static void WriteText(string path, string text)
        {
            System.IO.File.WriteAllText(FullPath(path), text);
        }

        public static string ReadText(string path)
        {
            return System.IO.File.ReadAllText(FullPath(path));
        }

        internal static string FullPath(string path)
        {
            return Path.Combine(UnityEngine.Application.persistentDataPath, path.TrimStart('/', '\\'));
        }
    }
}
