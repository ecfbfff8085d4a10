/*
 * Loads plugin-wide settings once, in the static constructor, from MapChannelID.ini under
 * Utility.CfgDir, and exposes them as static fields that the rest of the plugin reads. Every field
 * therefore holds its file value, or the listed default, before any member is first used.
 * GetSendFreqAndDataCount picks a send rate and per-packet sample count from the frequency table
 * built at startup. WriteLog flushes the shared m_lstLogInfo buffer to a rolling UDP.log file.
 */
using System;
using System.Collections.Generic;
using ObdeVio;
using System.IO;

namespace Algorithm
{
	/// <summary>
	/// 用于供本插件的公共函数
	/// </summary>
	public static partial class CommonDefine
	{
        public static string CfgFileName = "MapChannelID.ini";
        public static CommonIniFile m_IniFile;
        /// <summary>
        /// Inside this class the name System resolves to this section-name string, not the
        /// namespace, so a namespace-qualified System name written here needs the global:: prefix.
        /// </summary>
        public static string System = "System";
        public static string PacketNo = "PacketNo";
        public static string UDPGroup = "UDPGroup";

	    public static int SendSleepTime = 5;
        public static int BatchPackSendSleepTime = 5;
	    public static int ThreadSleepTime = 5;
	    public static int MaxPackageDelayCount = 100;
        public static bool Is5953E = false;
        public static int SplitCount = 10;
		/// <summary>
		/// 输出的数据包编号
		/// </summary>
		public static List<int> OutputPackSerialNum = new List<int>();
        /// <summary>
        /// 将需要设置的数据发送频率报数据个数
        /// </summary>
        public static List<SendUDPParam> m_lstSendPackageAndDataNumber;

	    #region 日志
        public static bool IsDebug = false;
        public static int LogInfoCount = 100;
        /// <summary>
        /// 记录的日志数据包编号
        /// </summary>
        public static List<int> LogPackSerialNum = new List<int>();
        public static List<string> m_lstLogInfo = new List<string>();

	    private static readonly object m_lock = new object();

        #endregion

        static CommonDefine()
        {
            m_IniFile = new CommonIniFile(Path.Combine(Utility.CfgDir,CfgFileName));
            SendSleepTime = m_IniFile.ReadInt(System, "SendSleepTime", 5);
            BatchPackSendSleepTime = m_IniFile.ReadInt(System, "BatchPackSendSleepTime", 5);
            ThreadSleepTime = m_IniFile.ReadInt(System, "ThreadSleepTime", 5);
            SplitCount = m_IniFile.ReadInt(System, "SplitCount", 10);
            MaxPackageDelayCount = m_IniFile.ReadInt(System, "MaxPackageDelayCount", 100);
            // Only the value 1 turns these flags on; any other number, including a missing key
            // read as 0, leaves them false.
            Is5953E = m_IniFile.ReadInt(System, "Is5953E", 0) == 1;
            IsDebug = m_IniFile.ReadInt(System, "Debug", 0) == 1;
            LogInfoCount = m_IniFile.ReadInt(System, "LogInfoCount", 100);
            string outputPack = m_IniFile.ReadString(System, "OutputPack", "");
            OutputPackSerialNum.Clear();
            // Empty tokens are skipped, so "" gives an empty list and "1,,3" gives [1, 3]. A
            // non-numeric token makes int.Parse throw inside the static constructor, which
            // surfaces as a TypeInitializationException on first use of the class.
            foreach (string pto in outputPack.Split(','))
            {
                if (!string.IsNullOrEmpty(pto))
                {
                    OutputPackSerialNum.Add(int.Parse(pto));
                }
            }
            LogPackSerialNum.Clear();
            string logtoke = m_IniFile.ReadString(System, "LogOutputPack", "1");
            foreach (string token in logtoke.Split(','))
            {
                if (!string.IsNullOrEmpty(token))
                {
                    LogPackSerialNum.Add(int.Parse(token));
                }
            }
            m_lstSendPackageAndDataNumber = new List<SendUDPParam>();
            InitSendPackageParam();
        }

		/// <summary>
		/// 从配置文件读取各频率类型的发送频率和每包数据个数
		/// </summary>
        private static void InitSendPackageParam()
        {
            m_lstSendPackageAndDataNumber.Clear();
            // Reads sections FreqType0 to FreqType{count-1}. Each section has FreqNumber entries
            // Freq0, Freq1 and so on, each a "min,max,sendFreq,dataCount" string, so
            // "0,1000,10,50" gives the range up to 1000, send rate 10 and 50 samples per packet.
            int count = m_IniFile.ReadInt(System, "FreqTypeCount", 0);
            for (int i = 0; i < count; i++)
            {
                int freqNumber = m_IniFile.ReadInt("FreqType" + i, "FreqNumber", 0);
                for (int j = 0; j < freqNumber; j++)
                {
                    string freq = m_IniFile.ReadString("FreqType" + i, "Freq" + j, "");
                    string[] freqSplit = freq.Split(',');
                    int minFreq;
                    int maxFreq;
                    int sendFreq;
                    short dataCount;
                    // An entry with fewer than four fields, or with any non-numeric field, is
                    // skipped without error. MaxChnCount is not set here and stays 0.
                    if (freqSplit.Length >= 4 && int.TryParse(freqSplit[0], out minFreq) && int.TryParse(freqSplit[1], out maxFreq) && int.TryParse(freqSplit[2], out sendFreq) && short.TryParse(freqSplit[3], out dataCount))
                    {
                        SendUDPParam spa = new SendUDPParam();
                        spa.MinSampleFreq = minFreq;
                        spa.MaxSampleFreq = maxFreq;
                        spa.SendUDPFreq = sendFreq;
                        spa.DataCount = dataCount;
                        spa.FreqType = i;
                        m_lstSendPackageAndDataNumber.Add(spa);
                    }
                }
            }
        }

        /// <summary>
        /// 通过参数调整存储频率和每包数据个数
        /// 要求每包数据的数据量控制在1420以内，即  数据个数*通道个数*发送频率 < 1420
        /// </summary>
        /// <param name="type">频率类型</param>
        /// <param name="sampleFreq">传入的采样频率</param>
        /// <param name="spa">传出的发送频率和数据个数</param>
        /// <returns>返回是否找到匹配的参数</returns>
	    public static bool GetSendFreqAndDataCount(int type, float sampleFreq, ref SendUDPParam spa)
	    {
	        bool isFind = false;
	        // Entries of the given FreqType are tried in file order, and the first whose range
	        // holds sampleFreq wins. The lower bound is exclusive and the upper inclusive, so with
	        // ranges 0–1000 and 1000–5000 a value of 1000 takes the first. When nothing matches,
	        // false is returned and spa is left as passed in. When something matches, spa refers
	        // to the table's own object, so changing it alters the cached table.
	        foreach (SendUDPParam param in m_lstSendPackageAndDataNumber.FindAll(F => F.FreqType == type))
	        {
	            if (param.MinSampleFreq < sampleFreq && param.MaxSampleFreq >= sampleFreq)
	            {
	                isFind = true;
	                spa = param;
                    break;
	            }
	        }
            return isFind;
	    }
        public static void WriteLog()
        {
            lock(m_lock)
            {
                string dir = Path.Combine(Utility.BaseDir, "Logs");
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                FileInfo fi = new FileInfo(Path.Combine(dir, "UDP.log"));
                StreamWriter sw;
                if (!fi.Exists)
                {
                    sw = fi.CreateText();
                }
                else if (fi.Length > (1024 * 256))
                {
                    fi.CopyTo(Path.Combine(dir, string.Format("UDP{0}.log", DateTime.Now.ToString("yyyyMMddHHmmssff"))), true);
                    sw = fi.CreateText();
                }
                else
                {
                    sw = fi.AppendText();
                }

                using (sw)
                {
                    // Each line is stamped with the flush time, not the time the entry was queued;
                    // the buffer is cleared only after all entries are written.
                    m_lstLogInfo.ForEach(F=>sw.WriteLine("[ Log Level: at {0} ]\t{1}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), F));
                }
                fi = null;
                m_lstLogInfo.Clear();    
            }
        }
	}

    /// <summary>
    /// 发包类
    /// </summary>
    public class SendUDPParam
    {
        /// <summary>
        /// One row of the frequency table: FreqType is the section index, and the two
        /// sample-frequency bounds form the range tested by GetSendFreqAndDataCount.
        /// </summary>
        public int FreqType = 0;
        public int MinSampleFreq = 0;
        public int MaxSampleFreq = 0;
        public int SendUDPFreq = 0;
        public Int16 DataCount = 0;
        public int MaxChnCount = 0;
    }
}
