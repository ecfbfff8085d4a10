/*
 * Returns the directory of the project file. It returns an empty string when the file or that
 * directory does not exist.
 */
using Algorithm;
using System.IO;

namespace MilaRix
{
    class PathHelper
    {
        public static string GetProjectDirectory(ProjectInfo projectInfo)
        {
            string path = projectInfo.strProjectPath;
            if (!File.Exists(path))
            {
                return "";
            }

            string directory = Path.GetDirectoryName(path);
            if (!Directory.Exists(directory))
            {
                return "";
            }
            return directory;
        }
    }
}
