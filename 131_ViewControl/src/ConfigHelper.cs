/*
 * Resolves the working folders and file paths for an external damage and statistics workflow from
 * query settings, falling back to fixed defaults when a setting is null or empty. SetParam must
 * run first. It fills every field, makes each folder end with a backslash and creates missing
 * folders on disk. It is also the only place that sets the executable folder, which stays null
 * until then. The getters only join these stored values, so the statistic file getters can
 * concatenate file names directly because the folder already ends with a separator.
 */
using System;
using System.IO;

using Algorithm;
using ObdeVio;

namespace ViewControl
{
    class ConfigHelper
    {
        /// <summary>
        /// zhy目录名 无法修改
        /// </summary>
        public const string ImageExeFileRootFolderName = "EVLENOR";

        /// <summary>
        /// Folder fields hold a trailing backslash after SetParam; file-name fields are bare names
        /// that the getters join to the parameter folder.
        /// </summary>
        private string m_SourceDataFolder;
        private string m_ParamFileFolder;
        private string m_ParamFileName;
        private string m_TagFile1;
        private string m_TagFile2;
        private string m_DamageResultFolder;
        private string m_SumdamageResultFolder;
        private string m_StatisticResultFolder;
        private string m_ExeFolder;

        public ConfigHelper()
        {
            m_SourceDataFolder = "";
            m_ParamFileFolder = "";
            m_ParamFileName = "";
            m_TagFile1 = "";
            m_TagFile2 = "";
            m_DamageResultFolder = "";
            m_SumdamageResultFolder = "";
            m_StatisticResultFolder = "";
        }
        /// <summary>
        /// The file-name settings are not passed through CheckDirectory, so they are neither
        /// suffixed nor created; for example, an empty EVLENORTagFile1 value gives 1.txt.
        /// </summary>
        public void SetParam(IQuery iQuery)
        {
            m_SourceDataFolder = GetStringValue(iQuery.GetDataValue("EVLENORSourceDataFolder"), "D:\\data\\");
            CheckDirectory(ref m_SourceDataFolder);
            m_ParamFileFolder = GetStringValue(iQuery.GetDataValue("EVLENORParamFileFolder"), "D:\\mark\\");
            CheckDirectory(ref m_ParamFileFolder);
            m_ParamFileName = GetStringValue(iQuery.GetDataValue("EVLENORParamFileName"), "parameter.txt");
            m_TagFile1 = GetStringValue(iQuery.GetDataValue("EVLENORTagFile1"), "1.txt");
            m_TagFile2 = GetStringValue(iQuery.GetDataValue("EVLENORTagFile2"), "2.txt");
            m_DamageResultFolder = GetStringValue(iQuery.GetDataValue("EVLENORDamageFolder"), "D:\\damage\\");
            CheckDirectory(ref m_DamageResultFolder);
            m_SumdamageResultFolder = GetStringValue(iQuery.GetDataValue("EVLENORSumdamageFolder"), "D:\\sumdamage\\");
            CheckDirectory(ref m_SumdamageResultFolder);
            m_StatisticResultFolder = GetStringValue(iQuery.GetDataValue("EVLENORStatistic"), "D:\\statistic\\");
            CheckDirectory(ref m_StatisticResultFolder);
            // The executable folder comes from the program's base directory, not from the query,
            // and is created if it is absent.
            m_ExeFolder = Path.Combine(Utility.BaseDir, ImageExeFileRootFolderName);
            CheckDirectory(ref m_ExeFolder);
        }
        public string GetEVLENORSourceDataFolder()
        {
            return m_SourceDataFolder;
        }
        public string GetEVLENORParamFileFolder()
        {
            return m_ParamFileFolder;
        }
        public string GetEVLENORParamFileFile()
        {
            return Path.Combine(m_ParamFileFolder, m_ParamFileName);
        }
        public string GetTagFile1Path()
        {
            return Path.Combine(m_ParamFileFolder, m_TagFile1);
        }
        public string GetTagFile2Path()
        {
            return Path.Combine(m_ParamFileFolder, m_TagFile2);
        }
        public string GetExeRootFolder()
        {
            return m_ExeFolder;
        }
        public string GetDamageExeFilePath()
        {
            return Path.Combine(m_ExeFolder, "damage.exe");
        }
        public string GetStatisticExeFilePath()
        {
            return Path.Combine(m_ExeFolder, "statistic.exe");
        }
        public string GetDamageResultFolder()
        {
            return m_DamageResultFolder;
        }
        public string GetSumdamageResultFolder()
        {
            return m_SumdamageResultFolder;
        }

        public string GetStatValueFilePath()
        {
            // Plain concatenation relies on CheckDirectory's trailing backslash: a setting of
            // E:\stat becomes E:\stat\ and then E:\stat\stat_value.txt.
            return m_StatisticResultFolder+ "stat_value.txt";
        }
        public string GetCValueFilePath()
        {
            return m_StatisticResultFolder + "mises_sigma_sc.txt";
        }
        public string GetHValueFilePath()
        {
            return m_StatisticResultFolder + "mises_sigma_sh.txt";
        }
        public string GetBValueFilePath()
        {
            return m_StatisticResultFolder+ "mises_sigma_sb.txt";
        }

        /// <summary>
        /// Whitespace-only input is kept as given, since only null and empty fall back to the
        /// default.
        /// </summary>
        private string GetStringValue(string str,string defaultVaue)
        {
            string strRet = defaultVaue;
            if (!string.IsNullOrEmpty(str))
                strRet = str;
            return strRet;
        }
        /// <summary>
        /// Appends a backslash when it is missing, so D:\data becomes D:\data\, then creates the
        /// folder and any missing parents; Directory.CreateDirectory throws if the path is invalid
        /// or access is denied.
        /// </summary>
        private void CheckDirectory(ref string strDirectoy)
        {
            if (!strDirectoy.EndsWith("\\"))
                strDirectoy = strDirectoy + "\\";
            if (!Directory.Exists(strDirectoy))
            {
                Directory.CreateDirectory(strDirectoy);
            }
        }

    }
}
