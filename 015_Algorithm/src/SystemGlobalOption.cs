/*
 * Holds program-wide settings as three parameter objects, plus string constants for option keys
 * and GUID-format identifiers, and offers two path helpers. Clone returns a copy in which each
 * parameter object is replaced by its own Clone result. Save and Load pass one XML node to the
 * three objects in the same order: system parameters, then project run parameters, then export
 * parameters. ParseString splits a backslash-separated path into directory, name and suffix.
 * GetDir makes sure a directory string ends in a backslash.
 */
using System;
using System.Xml;

namespace Algorithm
{
    public class SystemGlobalOption
    {
        public const string ONLINE_RUN_SERIALNUMBER = "OnLineRunSerialNumber";
        public const string PRJ_RUN_SERIALNUMBER = "PrjRunSerialNumber";

        /// <summary>
        /// These identifiers are plain strings that mix upper- and lower-case hex digits, so an
        /// ordinal string comparison against them must match that exact casing.
        /// </summary>
        public const string INSTRUMENT_CONTROL_GUID = "BE2DDC3D-230E-4A6A-9502-30D3AF268705";//油污染事故报告
        public const string TIME_ANALYSIS_GUID = "437EBEBE-DD9B-4F54-96AC-752878ED376B";//时域分析工具
        public const string MATH_ANALYSIS_GUID = "ADA510AF-AF13-4B86-A8AE-F58B40DE9012";//统计分析工具
        public const string SPECTRUM_ANALYSIS_GUID = "85D1EA8B-AEF5-4FF3-9EAF-F9436E94C21F";//谱分析工具
        public const string MULTIRUN_ANALYSIS_GUID = "040A809D-36DE-423D-BA9C-DDBF74B57FB6";//多通道分析工具
        public const string PCB_ANALYSIS_GUID = "D5644EA6-EAA1-41FB-B610-9790D06A7ABE";//PCB统计
        public const string MTS_ANALYSIS_GUID = "BE2BAE12-A7F0-4F71-909D-64003DD06C92";//MTS分析小工具
        public const string ANALYSISELECCHEMISTRY_TYPE = "0C8CB868-0E93-4119-9EEE-E98B7F5C4988";//传感器自检

        public const string EXPERIMENTUDP_GUID = "0F890522-B885-478C-8B06-7EE8E94BD3B0";
        public const string ORDER_GUID = "FC95877B-5D5A-4635-B503-2433DBACEA29";

        public const string ANALOG_PARAM_GUID = "575F7D0E-2283-49AA-AA17-E898F9BC5B32";//模拟量列表设置
        public const string ROTATE_PARAM_GUID = "BE4C2A86-8708-431C-BE21-582EF50090A9";//转速量列表设置
        public const string SIGNALSOUCE_PARAM_GUID = "408328BB-2584-47DC-A3AB-B496B0EF3C61";//信号源列表设置
        public const string GPS_PARAM_GUID = "E28D62D3-1353-4A6F-AD77-1B6F71A74058";//GPS列表设置
        public const string CAN_PARAM_GUID = "523CBEB6-920F-412C-BE24-23A3A60EB44B";//CAN通道列表设置
        public const string VIDEO_PARAM_GUID = "E9279C3D-6BA5-4268-ABDD-17B59A15A9A4";//专项标记视频列表设置
        public const string PLUS_PARAM_GUID = "7383822d-b949-4e6e-913d-df51c56dc250";//时钟脉冲式采集参数设置
        public const string AUDIO_PARAM_GUID = "9dbab9a2-256e-45ee-a767-7ed48c1c4011";//噪声采集参数设置
        public const string OUTDATA_PARAM_GUID = "984ea03b-2e49-4cdf-9aed-348a931bf0c5";//外部数据源列表设置
        public const string DIGITAL_PARAM_GUID = "31f9037f-cf51-4168-8842-4852d9930acd";//数字量列表设置
        public const string WIRELESS_PARAM_GUID = "65c2d208-2f22-4262-8720-ff19dc160fad";//无线电台列表设置
        public const string COMFORCE_PARAM_GUID = "74fab3a4-66f0-4486-b43c-a09a4238a8aa";//匀速牵引力列表设置
        public const string FATIGUE_PARAM_GUID = "D2883A1B-E15E-4C0F-9F6B-D5CA6DA855E4";//焊缝应力采集列表设置
        public const string DIO_PARAM_GUID = "1F293E27-40A1-46F1-9935-9FB168E5D1F2";//数字量列表设置
        public const string SCALECLIQUE_PARAM_GUID = "6427B8BB-D821-4FE1-9F43-F6DBBC39A995";//刻度仪采集参数
        public const string RS422_PARAM_GUID = "614EF510-DD7B-4909-8122-AD44F6190CFE";//和机车通信列表设置

        //独立的导出模块
        public const string PCB_EXPORT_GUID = "2b351e2b-7153-49d5-98c1-6fef0d8f03f3";//PCB批量导出
        public const string STRESS_EXPORT_GUID = "10406c2d-4482-478a-989f-d6f579574462";//强度计算等批量导出
        public const string STATREPORT_EXPORT_GUID = "ccf0096b-e26e-4196-bd21-71a6abb91413";//output
        public const string VELMELIA_GUID = "14bd3aa7-0df3-4b60-903c-48aff6ef98ee";//报告 
        public const string SENSORCHECK_EXPORT_GUID = "8636DABA-01D5-440B-845F-BF68C37B5717";//传感器批量导出
        public const string RAINFLOW_EXPORT_GUID = "436B7A29-3748-4868-9A65-4419C92AFAC9";//雨流批量导出
        public const string ALLRUN_EXPORT_GUID = "B98858C6-215D-418C-A336-C9E98DC320EB";//定地批量导出
        public const string VELSATRO_EXPORT_GUID = "8B71BA48-1651-4CC1-B7F9-3893E457FB35";//批量导出
        public const string OCTAVEREPORT_EXPORT_GUID = "7742F275-E551-4AC6-AB11-973E35BCAEF0";//倍频程报表批量导出
        public const string DIFFERENT_SAMPLEFREQ_EXPORT_GUID = "D9B00497-6D8D-4FC4-A8BF-575CF0862B23";//不同采样频率批量导出
        public const string ALLRUN_EXPORT_STAT_GUID = "A89CD262-76AE-4990-B099-B33A3933069B";//定地批量导出
        public const string MODEL_GUID = "D1F3273F-7E9D-4947-8912-B9B3D3CF0554";       // 模态分析
        public const string STATIC_GUID = "add65ae9-d56e-43dc-ac5b-e24a7a98d085";      // 静态标定

        public const string JALVORIA_EXPORT_STAT_GUID = "CB5231DF-48B7-4DA0-9121-1565F3C9E743";//装载机(压力传感器)上下渠底板批量导出 
        public const string KNOCKEDDOWN_GUID = "51D9D651-0EFA-4087-9870-3E1C5C879986";  // 定位法查找突变窗口
        public const string JALVORIA_EXPORT_PENYOUQI_GUID = "E4E5CC69-E8BC-4E33-B019-03E5579BB3D1";//定位法查找振动被探测到的时间长度统计

        public const string DATAFILEOPTION = "DataFileOption";

        /// <summary>
        /// Clone, Save and Load all dereference these three fields without a null check, so each
        /// must be assigned before any of those calls, or a NullReferenceException is thrown.
        /// </summary>
        public ExportParam m_ExportParam;
        public ProjectRunParam m_ProjectRunParam;
        public DHSystemParam m_SystemOption;

        /// <summary>
        /// MemberwiseClone copies only the field references. Each of the three is then swapped for
        /// the result of its own Clone, so the copy doesn't hold the same three objects as this
        /// instance. The string constants are static and are not part of the copy.
        /// </summary>
        public SystemGlobalOption Clone()
        {
            SystemGlobalOption pSystemOption = (SystemGlobalOption)MemberwiseClone();
            pSystemOption.m_ExportParam = m_ExportParam.Clone();
            pSystemOption.m_ProjectRunParam = m_ProjectRunParam.Clone();
            pSystemOption.m_SystemOption = m_SystemOption.Clone();

            return pSystemOption;
        }

        /// <summary>
        /// All three objects get the same element, so they share one node rather than each getting
        /// a child of its own here.
        /// </summary>
        public void Save(XmlElement node)
        {
            //保存系统参数
            m_SystemOption.Save(node);

            //保存一般参数
            m_ProjectRunParam.Save(node);

            //保存packet参数
           m_ExportParam.Save(node);
        }

        /// <summary>
        /// Takes an XmlNode, whereas Save takes an XmlElement, and passes it to the three objects
        /// in the order Save wrote them.
        /// </summary>
        public void Load(XmlNode node)
        {
            //读取系统参数
            m_SystemOption.Load(node);

            //读取初始参数
            m_ProjectRunParam.Load(node);
            //读取packet参数
            m_ExportParam.Load(node);

        }

        /// <summary>
        /// Splits at the last backslash and the last dot of the name. "C:\data\run.dat" gives
        /// directory "C:\data\" (backslash kept), fileName "run" and fileSuffix "dat", and
        /// "a\b.tar.gz" gives name "b.tar" and suffix "gz". It returns false with all three outputs
        /// empty for a null or empty path, a path ending in a backslash, or a path with no
        /// backslash.
        /// </summary>
        public static bool ParseString(String path, out String directory, out String fileName, out String fileSuffix)
        {
            directory = "";
            fileName = "";
            fileSuffix = "";
            if (String.IsNullOrEmpty(path))
            {
                return false;
            }

            if (path.EndsWith("\\"))
            {
                return false;
            }
            int index = path.LastIndexOf("\\");
            if (index == -1)
            {
                return false;
            }
            // The directory includes the trailing backslash, so directory + fileName + "." +
            // fileSuffix rebuilds the input path.
            directory = path.Substring(0, index + 1);

            fileName = path.Substring(index + 1, (path.Length - index - 1));

            // Only a dot in the name counts. "C:\v1.0\run" fails here: directory is cleared,
            // fileName keeps "run" and fileSuffix stays empty.
            index = fileName.LastIndexOf(".");
            if (index == -1)
            {
                directory = "";
                return false;
            }
            fileSuffix = fileName.Substring(index + 1);
            fileName = fileName.Substring(0, index);

            return true;
        }

        /// <summary>
        /// Appends a backslash only when it is missing: "C:\data" becomes "C:\data\", "C:\data\"
        /// comes back as is, and an empty string becomes "\". A null argument throws.
        /// </summary>
        public static string GetDir(string directory)
        {
            if(!directory.EndsWith(@"\"))
                return string.Format(@"{0}\", directory);
            return directory;
        }
    }
}
