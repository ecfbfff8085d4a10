/*
 * Shared static settings and a buffered log for the bridge code. The static constructor opens the
 * ini file under the config directory and reads the debug flag, log flush size, time format and
 * URL path. WriteLog appends the buffered lines to Bridge.log and empties the buffer.
 */
using System;
using System.Collections.Generic;
using ObdeVio;
using System.IO;
namespace Algorithm
{
    public static class BridgeCommonDefine
    {
        public static string CfgFileName="MapBridge.ini";
        /// <summary>
        /// UDP设置文件
        /// </summary>
        public static CommonIniFile m_IniFile;
        public static string System="System";
        public static bool IsDebug = false;
        public static string TimeFormat ="";
        public static string SendExt = "";
        static BridgeCommonDefine()
        {
            m_IniFile = new CommonIniFile(Path.Combine(Utility.CfgDir, CfgFileName));
            IsDebug = m_IniFile.ReadInt(System, "Debug", 0) == 1;
            // Field initializers run before this body, so the ini value (with 1 as the fallback)
            // replaces the 100 set at the field.
            LogInfoCount = m_IniFile.ReadInt(System, "LogInfoCount", 1);
            TimeFormat = m_IniFile.ReadString(System, "TimeFormat", "yyyyMMddHHmmssfff");
            SendExt = m_IniFile.ReadString(System, "SendExt", "LegendData/WelvaNia");
        }

        public static List<string> m_lstLogInfo=new List<string>();
        public static int LogInfoCount = 100;
        static object m_lock = new object();
        public static void WriteLog()
        {
            // The lock serialises concurrent WriteLog calls.
            lock (m_lock)
            {
                string logpath = Path.Combine(Utility.BaseDir, "Logs");
                if (!Directory.Exists(logpath))
                {
                    Directory.CreateDirectory(logpath);
                }

                string logfilename = Path.Combine(logpath, "Bridge.log");

                var fileinfo = new FileInfo(logfilename);
                StreamWriter sw = null;
                if (fileinfo.Exists == false)
                {
                    sw = fileinfo.CreateText();
                }
                else if (fileinfo.Length > 1024 * 256)
                {
                    // Over 256 KB (262,144 bytes), the file is copied to a timestamped name and
                    // CreateText starts it empty.
                    fileinfo.CopyTo(Path.Combine(logpath, String.Format("Bridge{0}.log", DateTime.Now.ToString("yyyyMMddHHmmssff"))), true);
                    sw = fileinfo.CreateText();
                }
                else
                {
                    sw = fileinfo.AppendText();
                }

                using (sw)
                {
                    // Each line is stamped with the flush time, not the time the entry was added.
                    m_lstLogInfo.ForEach(F => sw.WriteLine("[ Log Level: at {0} ]\t{1}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), F));
                }
                fileinfo = null;
                m_lstLogInfo.Clear();
            }
        }
    }
}
