/*
 * Shared constants and ini-driven settings for the view controls. On first use of CommonDefine,
 * the static constructor reads digit counts from MTSParamInfo.ini and column limits from the
 * hardware config file, overwriting the field defaults.
 */
using Algorithm;
using System.Collections.Generic;
using ObdeVio;
using System.IO;


namespace ViewControl
{
    public struct Chn_StoreInfo
    {
        /// <summary>
        /// Marks every field as unset with 65535 (ushort.MaxValue), including the two int fields.
        /// </summary>
        public void SetDefaultValue()
        {
            m_SignalType = ushort.MaxValue;
            m_GroupChannelID = ushort.MaxValue;
            m_MachineID = ushort.MaxValue;
            m_MacChnID = ushort.MaxValue;
            m_DataIndex = ushort.MaxValue;
        }
        public ushort m_SignalType;
        public int m_GroupChannelID;
        public int m_MachineID;
        public ushort m_MacChnID;
        public ushort m_DataIndex;
    }

    public static class CommonDefine
    {
        /// <summary>
        /// Static field initializers run before this body, so the ini values replace defaults such
        /// as 3, 20 and 80.
        /// </summary>
        static CommonDefine()
        {
            InitDigitalCount();

            InitMaxBufferCount();

        }
        public static System.Drawing.Color CommonColor = System.Drawing.Color.White;
        public static System.Drawing.Color SelectColor = System.Drawing.Color.Yellow;
        public static string TimeFormat = "yyyy-MM-dd HH:mm:ss";
        public static string StaticStatusParamPath = Path.Combine(Utility.ParamDir, "StaticStatusChat.xml");

        /// <summary>
        /// Digit count per measure type, keyed by the MTSMeasureType value as an int.
        /// </summary>
        public static Dictionary<int, int> m_DicDigital = new Dictionary<int, int>();

        public static int YBHDigitalCount = 3;

        public static int OnLineMTSMaxColumnCount = 20;

        public static int AnalysisMTSMaxColumnCount = 80;

        /// <summary>
        /// Page size for the sample status filter window; unlike the other limits it is not read
        /// from any ini file.
        /// </summary>
        public static int FilterMaxColumnCount = 200;

        public static void InitDigitalCount()
        {
            CommonIniFile commonIniFile = new CommonIniFile(Path.Combine(Utility.CfgDir, "MTSParamInfo.ini"));
            // One section per measure type from MT_None up to, but not including, MT_Count, e.g.
            // MeasureType0; a missing key yields 3.
            for (int i = (int)MTSMeasureType.MT_None; i < (int)MTSMeasureType.MT_Count; i++)
            {
                string strSection = "MeasureType" + i.ToString();
                int nCount = commonIniFile.ReadInt(strSection, "DigitalCount", 3);
                m_DicDigital[i] = nCount;
            }
            YBHDigitalCount = commonIniFile.ReadInt("YBH", "DigitalCount", 2);
        }

        private static void InitMaxBufferCount()
        {
            CommonIniFile commonIniFile = new CommonIniFile(ValteRio.HardWareCfgPath);

            OnLineMTSMaxColumnCount = commonIniFile.ReadInt("SystemParameter", "OnLineMTSMaxColumnCount", 20);
            AnalysisMTSMaxColumnCount = commonIniFile.ReadInt("SystemParameter", "AnalysisMTSMaxColumnCount", 80);
        }
    }
}
