/*
 * Keeps one plain-text alarm log per instance. InitAlarmFile picks an unused file name in the
 * given folder and creates the file empty. WriteAllAlarmData appends one line per alarm, and the
 * two read methods count or page through those lines. Each line holds the channel name, value and
 * time joined by two spaces, and ReadAlarmTableData splits on that same separator, so the write
 * and read formats must change together. The folder and file path are the only state. SaveParam
 * and LoadParam store them as XML children, so a reloaded instance reads and appends to the same
 * file.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ObdeVio;
using System.IO;
using System.Globalization;

namespace ViewControl
{
    public class AlarmDataParam
    {
        /// <summary>
        /// 保存XML的标签
        /// </summary>
        public const string XML_ALARMDATAPARAM = "AlarmDataParam";

        private const string XML_ALARMFOLDER = "AlarmFolder";                   //报警数据Folder
        private const string XML_ALARMFILEPATH = "AlarmFilePath";               //报警数据文件
        private const string XML_ALARMTABLEFILEPATH = "AlarmTableFilePath";     //报警表文件

        private const string AlarmFileName = "Alarm";
        private const string AlarmTableFileName = "AlarmTable";

        private string m_AlarmFolder;                                               //报警数据Folder
        private string m_AlarmFilePath;                                             //报警数据文件

        public AlarmDataParam()
        {
            m_AlarmFolder = "";
            m_AlarmFilePath = "";
        }

        /// <summary>
        /// 获取文件路径
        /// </summary>
        private static string GetFilePath(string folderPath, string fileName, string suffix)
        {
            // Starts from name plus suffix and, while that file exists, tries name-1, name-2 and
            // so on; with Alarm.txt and Alarm-1.txt present the loop returns Alarm-2.txt. The file
            // is not created here, so two calls made before either file exists return the same
            // path.
            string filePath = Path.Combine(folderPath, fileName + suffix);
            int index = 1;
            while (File.Exists(filePath))
            {
                filePath = Path.Combine(folderPath, fileName + "-" + index + suffix) ;
                index++;
            }
            return filePath;
        }

        /// <summary>
        /// 报警文件是否存在
        /// </summary>
        public bool IsExistAlarmFile
        {
            get
            {
                // True only when a path has been set and the file is on disk; a path loaded from
                // XML whose file has since been removed gives false.
                if (!string.IsNullOrEmpty(m_AlarmFilePath) && File.Exists(m_AlarmFilePath))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 初始化报警文件
        /// </summary>
        public void InitAlarmFile(string alarmFolder)
        {
            // An empty folder clears both fields, which turns WriteAllAlarmData into a no-op until
            // a folder is given.
            if (string.IsNullOrEmpty(alarmFolder))
            {
                m_AlarmFolder = "";
                m_AlarmFilePath = "";
                return;
            }
            m_AlarmFolder = alarmFolder;
            m_AlarmFilePath = GetFilePath(alarmFolder, AlarmFileName, ".txt");
            // Opening in append mode and closing at once creates the empty file now, so a later
            // GetFilePath call in the same folder skips this name.
            var sw = new StreamWriter(m_AlarmFilePath, true);
            sw.Close();
        }


        /// <summary>
        /// 写入报警数据
        /// 通道名	通道值	发生时间
        /// </summary>
        public void WriteAllAlarmData(string channelName, float alarmValue, string alarmTime)
        {
            if (string.IsNullOrEmpty(m_AlarmFilePath))
            {
                return;
            }
            // Each call opens, appends one line and closes, so the file is not held open between
            // alarms.
            var sw = new StreamWriter(m_AlarmFilePath, true);
            // The value is written with invariant culture (dot decimal point) and two spaces
            // between fields, matching the parse in ReadAlarmTableData; channel "CH1", value 12.5
            // and time "T" give the line "CH1  12.5  T".
            sw.WriteLine(channelName + "  " + alarmValue.ToString(CultureInfo.InvariantCulture) + "  " + alarmTime);
            sw.Close();
            sw.Dispose();

        }

        /// <summary>
        /// 读取报警数据行数
        /// </summary>
        public long ReadAlarmTableRowCount()
        {
            string alarmTable = m_AlarmFilePath;
            // File.Exists returns false for an empty path, so an instance that was never
            // initialised reports 0 rows.
            if (!File.Exists(alarmTable))
            {
                return 0;
            }
            var sr = new StreamReader(alarmTable);
            string result = sr.ReadLine();
            long index = 0;
            // Counting stops at the first empty line, so lines after a blank one are not counted.
            while (!string.IsNullOrEmpty(result))
            {
                index++;
                result = sr.ReadLine();
            }
            sr.Close();
            sr.Dispose();
            return index;
        }

        /// <summary>
        /// 读取报警表数据
        /// </summary>
        public void ReadAlarmTableData(int startRow, int endRow, 
            out List<string> lstChannelName, 
            out List<float> lstAlarmValue,
            out List<string> lstAlarmTime)
        {
            string alarmDataTable = this.m_AlarmFilePath;

            lstChannelName = new List<string>();
            lstAlarmValue = new List<float>();
            lstAlarmTime = new List<string>();

            if (!File.Exists(alarmDataTable))
            {
                return;
            }
            var sr = new StreamReader(alarmDataTable);
            string result = sr.ReadLine();
            int index = 0;
            // startRow and endRow are 1-based and inclusive; startRow 3 and endRow 5 collect rows
            // 3, 4 and 5, and the loop stops after row 5 or at the first empty line.
            while (!string.IsNullOrEmpty(result) && index < endRow)
            {
                index++;

                try
                {
                    if (index >= startRow && index <= endRow)
                    {
                        // Turning the two-space separator into commas and splitting gives channel,
                        // value and time in that order; a field that itself contains a comma or
                        // two spaces splits into extra parts.
                        result = result.Replace("  ", ",");
                        string[] temple = result.Split(new char[] { ',' });
                        lstChannelName.Add(temple[0]);
                        float alarmValue;
                        // If the text does not parse, TryParse leaves 0, and 0 is added so the
                        // three lists stay the same length.
                        float.TryParse(temple[1], NumberStyles.Float, CultureInfo.InvariantCulture, out alarmValue);
                        lstAlarmValue.Add(alarmValue);
                        lstAlarmTime.Add(temple[2]);
                    }

                    result = sr.ReadLine();
                }
                catch
                {
                    // A line with fewer than three parts throws on indexing and ends the read;
                    // rows collected before it are kept.
                    break;
                }
            }
            sr.Close();
            sr.Dispose();
 
        }


        public void SaveParam(XmlElement element)
        {
            // The stored path is used by LoadParam as is, with no check that the file still
            // exists.
            ObdeVio.ExtFun.AddChild(element, XML_ALARMFOLDER, m_AlarmFolder);
            ObdeVio.ExtFun.AddChild(element, XML_ALARMFILEPATH, m_AlarmFilePath);
        }

        public void LoadParam(XmlNode node)
        {
            ObdeVio.ExtFun.GetValue(node, XML_ALARMFOLDER, ref m_AlarmFolder);
            ObdeVio.ExtFun.GetValue(node, XML_ALARMFILEPATH, ref m_AlarmFilePath);
        }
    }
}
