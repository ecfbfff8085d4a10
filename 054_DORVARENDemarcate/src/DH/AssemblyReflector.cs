// The maker's reflection helper (DH.Reflect.AssemblyReflector) that finds the calibration files beside
// the library; no part holds it.
using System.IO;
using System.Reflection;

namespace DH.Reflect
{
    public static class AssemblyReflector
    {
        /// <summary>
        /// The folder the assembly was loaded from, ending in a directory separator.
        /// </summary>
        public static string GetAssemblyFolder(Assembly assembly)
        {
            string folder = Path.GetDirectoryName(assembly.Location);
            return folder.EndsWith(Path.DirectorySeparatorChar.ToString()) ? folder : folder + Path.DirectorySeparatorChar;
        }
    }
}
