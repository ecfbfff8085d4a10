/*
 * Holds the extra settings of a calibration test: header strings, units, channel types, statistics
 * and alternation times, signal references and min/max values. SetHeadInfo fills the header fields
 * from a '|'-separated string and reports whether anything changed. SaveLayOut writes the fields
 * into an XML element through ExtFun helpers, and LoadLayOut reads the same element names back.
 * Signals are not stored as objects. They are saved as type, machine ID and channel ID, and on
 * load they are looked up in a supplied signal list.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace MilaRix
{
    public class DemarcateExtraParam
    {
        /// <summary>
        /// 导出打印序号
        /// </summary>
        public int m_nExportTimes;
        public string m_strLastFileName = "";
        #region xml config info
        /// <summary>
        /// Element names shared by SaveLayOut and LoadLayOut. Changing a value means XML saved
        /// earlier no longer supplies that field. Of the signal fields, only ShakeYBSignal and
        /// PendulumYBSignal are persisted.
        /// </summary>
        private const string XML_SAVEPATH = "savePath";
        private const string XML_STATTIME = "statTime";
        private const string XML_ALTERNATIONTIME = "alternationTime";
        private const string XML_MANIPULATEMAN = "manipulateMan";
        private const string XML_CHECKMAN = "checkMan";

        private const string XML_EXAMINATIONNAME = "examinationName";
        private const string XML_EXAMINATIONTYPE = "examinationType";
        private const string XML_UPPLYWOOD = "upPlyWood";
        private const string XML_DOWNPLYWOOD = "downPlyWood";
        private const string XML_LOADTIMES = "LoadTimes";
        private const string XML_POWERUNIT = "powerUnit";
        private const string XML_DISMOVEMENTUNIT = "disMovementUnit";
        private const string XML_SHAKECHNTYPE = "ShakeChnType";
        private const string XML_PENDULUMTYPE = "PendulumType";
        private const string XML_SHAKESIGNALTYPE = "ShakeSignalType";
        private const string XML_SHAKESIGNALMACHINEID = "ShakeMachindeId";
        private const string XML_SHAKESIGNALCHNID = "ShakeChnId";
        private const string XML_PENDULUMSIGNALTYPE = "PendulumSignalType";
        private const string XML_PENDULUMSIGNALMACHINEID = "PendulumMachineId";
        private const string XML_PENDULUMSIGNALCHNID = "PendulumChnId";
        #endregion
        /// <summary>
        /// 动夹头YB曲线
        /// </summary>
        public Algorithm.Signal ShakeYBSignal;
        /// <summary>
        /// 摆锤传感器YB曲线
        /// </summary>
        public Algorithm.Signal PendulumYBSignal;
        /// <summary>
        /// 动夹头位移
        /// </summary>
        public Algorithm.Signal ShakeDisplacementSignal;
        /// <summary>
        /// 摆锤传感器位移
        /// </summary>
        public Algorithm.Signal PendulumDisplacementSignal;
        /// <summary>
        /// 偏心率
        /// </summary>
        public Algorithm.Signal EccentricitySignal;
        /// <summary>
        /// 当前打印数据的存储路径
        /// </summary>
        public string m_strSavePath;
        /// <summary>
        /// 当前曲线的统计时间
        /// </summary>
        public int m_nStatTime;
        /// <summary>
        /// 交变时间
        /// </summary>
        public float m_fltAlternationTime;

        /// <summary>
        /// 试验名字
        /// </summary>
        public string m_strExaminationName;

        /// <summary>
        /// 上压板,拉压标定时为传感器类型
        /// </summary>
        public string m_strUpPlyWood;

        /// <summary>
        /// 下压板,拉压标定时为传感器名称
        /// </summary>
        public string m_strDownPlyWood;

        /// <summary>
        /// 测试类型
        /// </summary>
        public string m_strExaminationType;

        /// <summary>
        /// 标定次数
        /// </summary>
        public int m_nLoadTimes;

        /// <summary>
        /// 力通道单位
        /// </summary>
        public string m_strPowerChnUnit;

        /// <summary>
        /// 位移通道单位
        /// </summary>
        public string m_strDisplacementChnUnit;

        /// <summary>
        /// 动夹头通道类型
        /// </summary>
        public int m_nShakeChnType;

        /// <summary>
        /// 摆锤传感器通道类型
        /// </summary>
        public int m_nPendulumType;

        /// <summary>
        /// 动夹头测量值最大值
        /// </summary>
        public float m_fltShakePowMax;

        /// <summary>
        /// 动夹头测量值最小值
        /// </summary>
        public float m_fltShakePowMin;

        /// <summary>
        /// 动夹头位移最大值
        /// </summary>
        public float m_fltShakeDisplacementMax;

        /// <summary>
        /// 动夹头位移最小值
        /// </summary>
        public float m_fltShakeDisplacementMin;

        /// <summary>
        /// 摆锤传感器测量值最大值
        /// </summary>
        public float m_fltPendulumPowMax;

        /// <summary>
        /// 摆锤传感器测量值最小值
        /// </summary>
        public float m_fltPendulumPowMin;

        /// <summary>
        /// 摆锤传感器位移最大值
        /// </summary>
        public float m_fltPendulumDisplacementMax;

        /// <summary>
        /// 摆锤传感器位移最小值
        /// </summary>
        public float m_fltPendulumDisplacementMin;

        /// <summary>
        /// 偏心率最大值
        /// </summary>
        public float m_fltEccentricityMax;

        /// <summary>
        /// 偏心率最小值
        /// </summary>
        public float m_fltEccentricityMin;
        

        /// <summary>
        /// Defaults are export counter 0, alternation time 0.5 and statistics time 20. The string
        /// fields start null, except m_strLastFileName.
        /// </summary>
        public DemarcateExtraParam()
        {
            m_nExportTimes = 0;
            m_fltAlternationTime = 0.5f;
            m_nStatTime = 20;
        }



        /// <summary>
        /// 设置试验的头部信息
        /// </summary>
        public bool SetHeadInfo(string headInfo)
        {
            // Null or empty input returns false and changes nothing.
            bool result = false;
            if (string.IsNullOrEmpty(headInfo))
            {
                return result;
            }
            string[] destStr = headInfo.Split('|');
            // Parts are read in order as name, upper plate, lower plate, examination type,
            // displacement unit, force unit and load count. Fewer than seven parts changes nothing
            // and returns false, and parts after the seventh are ignored. Example: stored Test1,
            // A, B, T, mm, kN, 3 with input "Test1|A|B|T|mm|kN|4" changes only the count and
            // returns true.
            if (destStr.Length >= 7)
            {
                if (m_strExaminationName != destStr[0])
                {
                    result = true;
                    m_strExaminationName = destStr[0];
                }
                if (m_strUpPlyWood != destStr[1])
                {
                    result = true;
                    m_strUpPlyWood = destStr[1];
                }
                if (m_strDownPlyWood != destStr[2])
                {
                    result = true;
                    m_strDownPlyWood = destStr[2];
                }
                if (m_strExaminationType != destStr[3])
                {
                    result = true;
                    m_strExaminationType = destStr[3];
                }
                if (m_strDisplacementChnUnit != destStr[4])
                {
                    result = true;
                    m_strDisplacementChnUnit = destStr[4];
                }
                if (m_strPowerChnUnit != destStr[5])
                {
                    result = true;
                    m_strPowerChnUnit = destStr[5];
                }
                // The count is compared as text, so "03" differs from a stored 3: it is reparsed
                // to 3 and true is returned although the value is the same. int.Parse throws on a
                // non-numeric part, after the first six fields have already been assigned.
                if (m_nLoadTimes.ToString() != destStr[6])
                {
                    result = true;
                    m_nLoadTimes = int.Parse(destStr[6]);
                }
            }
            return result;
        }

        /// <summary>
        /// 保存试验的基本参数
        /// </summary>
        /// <param name="node">试验参数结点</param>
        public void SaveLayOut(XmlElement node)
        {
            // Writes every scalar field into its own child element, using the constants above as
            // names.
            ObdeVio.ExtFun.AddChild(node, XML_SAVEPATH, m_strSavePath);
            ObdeVio.ExtFun.AddChild(node, XML_STATTIME, m_nStatTime);
            ObdeVio.ExtFun.AddChild(node, XML_ALTERNATIONTIME, m_fltAlternationTime);
            ObdeVio.ExtFun.AddChild(node, XML_EXAMINATIONNAME, m_strExaminationName);
            ObdeVio.ExtFun.AddChild(node, XML_EXAMINATIONTYPE, m_strExaminationType);
            ObdeVio.ExtFun.AddChild(node, XML_UPPLYWOOD, m_strUpPlyWood);
            ObdeVio.ExtFun.AddChild(node, XML_DOWNPLYWOOD, m_strDownPlyWood);
            ObdeVio.ExtFun.AddChild(node, XML_LOADTIMES, m_nLoadTimes);
            ObdeVio.ExtFun.AddChild(node, XML_POWERUNIT, m_strPowerChnUnit);
            ObdeVio.ExtFun.AddChild(node, XML_DISMOVEMENTUNIT, m_strDisplacementChnUnit);
            ObdeVio.ExtFun.AddChild(node, XML_SHAKECHNTYPE, m_nShakeChnType);
            ObdeVio.ExtFun.AddChild(node, XML_PENDULUMTYPE, m_nPendulumType);
            // A signal's identity is written only when that signal is set. Otherwise its three
            // elements are absent, and LoadLayOut starts that lookup from -1.
            if (ShakeYBSignal != null)
            {
                ObdeVio.ExtFun.AddChild(node, XML_SHAKESIGNALTYPE, ShakeYBSignal.GetSignalType());
                ObdeVio.ExtFun.AddChild(node, XML_SHAKESIGNALMACHINEID, ShakeYBSignal.GetMachineID());
                ObdeVio.ExtFun.AddChild(node, XML_SHAKESIGNALCHNID, ShakeYBSignal.GetChannelID());
            }
            if (PendulumYBSignal != null)
            {
                ObdeVio.ExtFun.AddChild(node, XML_PENDULUMSIGNALTYPE, PendulumYBSignal.GetSignalType());
                ObdeVio.ExtFun.AddChild(node, XML_PENDULUMSIGNALMACHINEID, PendulumYBSignal.GetMachineID());
                ObdeVio.ExtFun.AddChild(node, XML_PENDULUMSIGNALCHNID, PendulumYBSignal.GetChannelID());
            }
        }

        /// <summary>
        /// 加载试验的XML基本参数信息
        /// </summary>
        /// <param name="node">选择的试验参数结点</param>
        /// <param name="lstSignal">总体通道</param>
        public void LoadLayOut(XmlNode node, List<Algorithm.Signal> lstSignal)
        {
            // Each element is read into its field by reference. lstSignal must hold the live
            // signals, since the two saved signals are rebuilt by matching identifiers.
            ObdeVio.ExtFun.GetValue(node, XML_SAVEPATH, ref m_strSavePath);
            ObdeVio.ExtFun.GetValue(node, XML_STATTIME, ref m_nStatTime);
            ObdeVio.ExtFun.GetValue(node, XML_ALTERNATIONTIME, ref m_fltAlternationTime);

            ObdeVio.ExtFun.GetValue(node, XML_EXAMINATIONNAME, ref m_strExaminationName);
            ObdeVio.ExtFun.GetValue(node, XML_EXAMINATIONTYPE, ref m_strExaminationType);
            ObdeVio.ExtFun.GetValue(node, XML_UPPLYWOOD, ref m_strUpPlyWood);
            ObdeVio.ExtFun.GetValue(node, XML_DOWNPLYWOOD, ref m_strDownPlyWood);
            ObdeVio.ExtFun.GetValue(node, XML_LOADTIMES, ref m_nLoadTimes);
            ObdeVio.ExtFun.GetValue(node, XML_POWERUNIT, ref m_strPowerChnUnit);
            ObdeVio.ExtFun.GetValue(node, XML_DISMOVEMENTUNIT, ref m_strDisplacementChnUnit);
            ObdeVio.ExtFun.GetValue(node, XML_SHAKECHNTYPE, ref m_nShakeChnType);
            ObdeVio.ExtFun.GetValue(node, XML_PENDULUMTYPE, ref m_nPendulumType);

            // Identifiers start at -1 before each lookup. They are reset again below so the
            // pendulum lookup never begins from the shake signal's values.
            int signaltype = -1;
            int machineid = -1;
            int chnid = -1;
            ObdeVio.ExtFun.GetValue(node, XML_SHAKESIGNALTYPE, ref signaltype);
            ObdeVio.ExtFun.GetValue(node, XML_SHAKESIGNALMACHINEID, ref machineid);
            ObdeVio.ExtFun.GetValue(node, XML_SHAKESIGNALCHNID, ref chnid);
            // The found flag is discarded. With no match the field becomes null, replacing any
            // earlier reference.
            GetSignal(lstSignal, signaltype, machineid, chnid, out ShakeYBSignal);
            signaltype = -1;
            machineid = -1;
            chnid = -1;
            ObdeVio.ExtFun.GetValue(node, XML_PENDULUMSIGNALTYPE, ref signaltype);
            ObdeVio.ExtFun.GetValue(node, XML_PENDULUMSIGNALMACHINEID, ref machineid);
            ObdeVio.ExtFun.GetValue(node, XML_PENDULUMSIGNALCHNID, ref chnid);
            GetSignal(lstSignal, signaltype, machineid, chnid, out PendulumYBSignal);
        }

        /// <summary>
        /// Linear search returning the first signal whose type, machine ID and channel ID all
        /// match. With no match, findSignal is null and false is returned. A null list throws in
        /// the foreach.
        /// </summary>
        private bool GetSignal(List<Algorithm.Signal> lstSignal, int signalType, int machineId, int chnid, out Algorithm.Signal findSignal)
        {
            bool result = false;
            findSignal = null;
            foreach (Algorithm.Signal signal in lstSignal)
            {
                if (signal.GetSignalType() == signalType &&
                  signal.GetMachineID() == machineId &&
                  signal.GetChannelID() == chnid)
                {
                    findSignal = signal;
                    result = true;
                    break;
                }
            }
            return result;
        }
    }
}
