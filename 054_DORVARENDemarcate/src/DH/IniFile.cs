// The maker's INI file class (DH.IO.IniFile) that the calibration files read their run settings with;
// no part holds it. It reads and writes through ObdeVio.CommonIniFile.
namespace DH.IO
{
    public class IniFile : ObdeVio.CommonIniFile
    {
        public IniFile(string fileName)
            : base(fileName)
        {
        }

        public static IniFile CreateInstance(string fileName)
        {
            return new IniFile(fileName);
        }

        /// <summary>
        /// A missing key gives an empty string.
        /// </summary>
        public string GetIniKeyValue(string section, string key)
        {
            return ReadString(section, key, string.Empty);
        }

        public void WriteIniKey(string section, string key, string value)
        {
            WriteString(section, key, value);
        }
    }
}
