/*
 * Appends text lines to log files under Logs\WorkFlow below the application's base directory and
 * creates the folders when they are missing. All three writers share one lock, so calls into this
 * class write one at a time. Each writer rotates its file the same way: once the file exceeds 1
 * MiB, it is copied to a name with a timestamp suffix and then truncated before the new lines are
 * written. DataToStr renders one CAN frame as text for the channel-keyed source log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace ViewControl
{
    /// <summary>
    /// 打印工作流程
    /// </summary>
    public class WriteLogOperate
    {
        /// <summary>
        /// Guards directory creation, rotation and writing in every method of this class.
        /// </summary>
        protected static object m_lock = new object();

        /// <summary>
        /// 打印超过1M的数据大小
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="logtype"></param>
        public static void WriteLog(string msg, LogType logtype)
        {
            lock (m_lock)
            {
                String logDirFullPath = Path.Combine(ObdeVio.Utility.BaseDir, "Logs\\WorkFlow");
                if (!Directory.Exists(logDirFullPath))
                {
                    Directory.CreateDirectory(logDirFullPath);
                }

                // All messages go to this one file regardless of LogType; the type only appears in
                // the line text.
                FileInfo logfi = new FileInfo(Path.Combine(logDirFullPath, "WorkFlow.log"));
                StreamWriter writer = null;
                if (!logfi.Exists)
                {
                    writer = logfi.CreateText();
                }
                else if (logfi.Length > 1048576)//大于1M在文件夹下新建一个文件，并把以前的文件名加上日期备份
                {
                    // The size check runs before writing, so a file can grow somewhat past 1048576
                    // bytes with the last write. The timestamp goes down to hundredths of a
                    // second, and the copy overwrites any backup that already has the same name.
                    logfi.CopyTo(Path.Combine(logDirFullPath, string.Format("WorkFlow_{0}.log", DateTime.Now.ToString("yyyyMMddHHmmssff"))), true);
                    writer = logfi.CreateText();
                }
                else
                {
                    writer = logfi.AppendText();
                }
                using (writer)
                {
                    // Line format: "[LogType: type at local time to the second]", then a tab and
                    // the message.
                    writer.WriteLine("[LogType: {0} at {1}]\t{2}", logtype.ToString(), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), msg);
                }
                logfi = null;
            }
        }

        /// <summary>
        /// CAN设备接收来源数据
        /// </summary>
        public static void WriteCANSource(Channel.Channel_Key channelKey, List<Can_DataParam> lstmsg, string filename,string str = "Data:")
        {
            lock (m_lock)
            {
                String logDirFullPath = Path.Combine(ObdeVio.Utility.BaseDir, "Logs\\WorkFlow\\Source");
                if (!Directory.Exists(logDirFullPath))
                {
                    Directory.CreateDirectory(logDirFullPath);
                }

                // Each channel ID gets its own file; for example, a filename of "Rx" with ID 3
                // becomes "Rx(3).log".
                filename += string.Format("({0})", channelKey.m_nChannelID.ToString());
                FileInfo logfi = new FileInfo(Path.Combine(logDirFullPath, filename + ".log"));
                StreamWriter writer = null;
                if (!logfi.Exists)
                {
                    writer = logfi.CreateText();
                }
                else if (logfi.Length > 1048576)//大于1M在文件夹下新建一个文件，并把以前的文件名加上日期备份
                {
                    logfi.CopyTo(Path.Combine(logDirFullPath, string.Format(filename + "_{0}.log", DateTime.Now.ToString("yyyyMMddHHmmssff"))), true);
                    writer = logfi.CreateText();
                }
                else
                {
                    writer = logfi.AppendText();
                }
                using (writer as IDisposable)
                {
                    // Every line starts with the entry's time and
                    // "ChannelKey:group,IP,channel,cell|", followed by str and the formatted
                    // frame.
                    string strchannel = string.Format("{0}{1},{2},{3},{4}|","ChannelKey:", channelKey.m_nChannelGroupID, channelKey.m_strIP, channelKey.m_nChannelID, channelKey.m_nCellID);
                    for (int i = 0; i < lstmsg.Count; i++)
                    {
                        Can_DataParam temdata = lstmsg[i];
                        writer.WriteLine("{0}{1}{2}{3}", temdata.m_CurrentTime, strchannel,str, DataToStr(temdata.m_Can_Data));
                    }
                    // Empties the caller's list after all entries have been written.
                    lstmsg.Clear();
                    logfi = null;
                }
            }
        }

        /// <summary>
        /// Fields are separated by "|": signature, type, struct, the four IDs joined by commas, the
        /// data count, and then all eight data bytes joined by commas, whatever value nDataCount
        /// holds.
        /// </summary>
        public static string DataToStr(Algorithm.Can_Data canInfo)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(canInfo.cheadSignature.ToString());
            builder.Append("|");
            builder.Append(canInfo.nType.ToString());
            builder.Append("|");
            builder.Append(canInfo.nStruct.ToString());
            builder.Append("|");
            string[] ID = new string[4];
            for (int i = 0; i < 4; i++)
            {
                ID[i] = canInfo.ID[i].ToString();
            }
            string IDStr = string.Join(",",ID);
            builder.Append(IDStr);
            builder.Append("|");
            builder.Append(canInfo.nDataCount.ToString());
            builder.Append("|");
            string[] cData = new string[8];
            for (int i = 0; i < 8; i++)
            {
                cData[i] = canInfo.cData[i].ToString();
            }
            string cDataStr = string.Join(",", cData);
            builder.Append(cDataStr);
            return builder.ToString();
        }

        /// <summary>
        /// CAN设备接收来源数据
        /// </summary>
        public static void WriteCANSource(List<string> lstmsg,string filename, string str = "CAN")
        {
            lock (m_lock)
            {
                String logDirFullPath = Path.Combine(ObdeVio.Utility.BaseDir, "Logs\\WorkFlow\\Source");
                if (!Directory.Exists(logDirFullPath))
                {
                    Directory.CreateDirectory(logDirFullPath);
                }

                FileInfo logfi = new FileInfo(Path.Combine(logDirFullPath, filename + ".log"));
                StreamWriter writer = null;
                if (!logfi.Exists)
                {
                    writer = logfi.CreateText();
                }
                else if (logfi.Length > 1048576)//大于1M在文件夹下新建一个文件，并把以前的文件名加上日期备份
                {
                    logfi.CopyTo(Path.Combine(logDirFullPath, string.Format(filename+"_{0}.log", DateTime.Now.ToString("yyyyMMddHHmmssff"))), true);
                    writer = logfi.CreateText();
                }
                else
                {
                    writer = logfi.AppendText();
                }
                using (writer as IDisposable)
                {
                    foreach (string temdata in lstmsg)
                    {
                        // Unlike the channel-keyed overload, this one does not clear lstmsg, and
                        // the file name gets no channel suffix.
                        writer.WriteLine("[{0} ]\t{1}",str, temdata);
                    }
                    logfi = null;
                }
            }
        }
    }
}
