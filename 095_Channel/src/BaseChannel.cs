using System;
using System.Collections.Generic;

namespace Channel
{
    /// <summary>
    /// 通道的基本信息：位置(机器IP/组/类型/通道/单元)、测量类型、名称和各项参数
    /// </summary>
    public partial class BaseChannel
    {
        public static float m_flt5916HFreq = 5;     //5916高频(HardWareCfg.ini SystemParameter 5916HFreq)

        //通道位置
        public string m_strMachineIP = "";
        public int m_nChannelGroupID;
        public int m_nChannelStyle;
        public int m_nChannelID;
        public int m_nCellID;
        public int m_nMachineID;
        public int m_nMacChnID;
        public int m_nInstrumentType;
        public int m_nInterfaceType;
        public bool m_bAssicateInstrument = true;   //与仪器关联
        public string m_strEID = "";                //传感器EID

        //补偿(修补)通道
        public string m_strRepairMachineIP = "";
        public int m_nRepairChannelGroupID = -1;
        public int m_nRepairChannelID = -1;
        public int m_nRepairCellID = -1;

        //名称和说明
        public string m_cMeaName = "";
        public string m_cDetail = "";

        //测量
        protected ushort m_nMeasureType;
        public int m_nMeterageType;
        public float m_fltFullValue;
        public float m_fltTransFactor = 1;
        public float m_fltZeroValue;
        public float m_fltRectifyCoief = 1;
        public float m_fltAlarmValue;
        public int m_nUseCoiefType;                 //0-不使用 1-线性系数 2-标定参数
        public int m_nSampleRate = 1;               //相对组采样频率的分频

        //状态
        public bool m_bChanUsedFlag;
        public bool m_bOnLineFlag;
        public bool m_bBalanceLock;
        public bool m_bHideChn;
        public bool m_bTEDSSensor;

        public MeasureInfo m_MeasureInfo = new MeasureInfo();
        public ChnTrigInfo m_TrigInfo = new ChnTrigInfo();
        public CalibrateParam m_CalibrateParam = new CalibrateParam();
        public CalibrateCoief m_CalirateCoief = new CalibrateCoief();
        public AmplifierInfo m_AmplifierInfo = new AmplifierInfo();
        public AcquisitionInfo m_AcquisitionInfo = new AcquisitionInfo();

        public ushort MeasureType
        {
            get { return m_nMeasureType; }
            set { m_nMeasureType = value; }
        }

        //内部单位写法与显示写法
        private static readonly string[,] s_UnitPairs =
        {
            { "ue", "με" },
            { "uE", "με" },
            { "um", "μm" },
            { "uV", "μV" },
            { "us", "μs" },
            { "Ohm", "Ω" },
            { "degC", "℃" },
        };

        //--------------------------------------------------
        // Function Name: CovertToCorrectUnit
        // Abstract:内部单位写法转为显示写法，如"um"->"μm"
        //--------------------------------------------------
        public static string CovertToCorrectUnit(string strUnit)
        {
            if (string.IsNullOrEmpty(strUnit))
                return strUnit;
            for (int i = 0; i < s_UnitPairs.GetLength(0); i++)
            {
                if (strUnit.StartsWith(s_UnitPairs[i, 0], StringComparison.Ordinal))
                    return s_UnitPairs[i, 1] + strUnit.Substring(s_UnitPairs[i, 0].Length);
            }
            return strUnit;
        }

        //--------------------------------------------------
        // Function Name: ConvertToChangedUnit
        // Abstract:显示写法转回内部写法，如"μm"->"um"、"²"->"^2"
        //--------------------------------------------------
        public static string ConvertToChangedUnit(string strText)
        {
            if (string.IsNullOrEmpty(strText))
                return strText;
            string str = strText.Replace("²", "^2");
            for (int i = 0; i < s_UnitPairs.GetLength(0); i++)
            {
                if (s_UnitPairs[i, 0] == "uE")
                    continue;
                str = str.Replace(s_UnitPairs[i, 1], s_UnitPairs[i, 0]);
            }
            return str;
        }
    }
}
