/*
 * Holds the strain-alarm group settings and per-channel alarm limits as plain values with XML
 * persistence. StrainAlarmLogParam keeps six settings; SaveLayOut writes each one as a child under
 * a fixed tag, and LoadLayOut reads the same tags back by ref into the fields. Clone gives a
 * memberwise copy, and IsSameParam compares all six fields. AlarmInfo follows the same pattern for
 * two frequency bounds and a Yuzhi value.
 */
using System.Xml;
namespace Algorithm
{
    /// <summary>
    /// 应变超限报警分析参数
    /// </summary>
    public class StrainAlarmLogParam
    {
        public const string XML_STRAINALARMPARAM = "StrainAlarmLogParm";
        /// <summary>
        /// The tag names below are shared by SaveLayOut and LoadLayOut, so renaming one changes
        /// which stored value is read back.
        /// </summary>
        const string Xml_IsUseChannelAlarm = "IsUseChannelAlarm";                          //是否启用通道声音报警
        const string Xml_IsUseAudioAlarm = "IsUseAudioAlarm";                             //是否启用全局声音报警
        const string Xml_IsOutPutAlarmLog = "IsOutPutAlarmLog";                         //是否输出报警日志
        const string Xml_AudioFilePath = "AudioFilePath";                               //报警声音文件路径
        const string Xml_AlarmLogPath = "AlarmLogPath";                                //报警日志路径
        const string Xml_IsAutoResetAlarmLog = "IsAutoResetAlarmLog";                  //是否自动重置报警
        bool _IsUseChannelAlarm;
        bool _IsUseAudioAlarm;
        bool _IsOutPutAlarmLog;
        bool _IsAutoResetAlarmLog;
        string _AudioFilePath;
        string _AlarmLogPath;

        public bool IsUseChannelAlarm
        {
            get { return _IsUseChannelAlarm; }
            set { _IsUseChannelAlarm = value; }
        }
        public bool IsUseAudioAlarm
        {
            get { return _IsUseAudioAlarm; }
            set { _IsUseAudioAlarm = value; }
        }
        public bool IsOutPutAlarmLog
        {
            get { return _IsOutPutAlarmLog; }
            set { _IsOutPutAlarmLog = value; }
        }
        public bool IsAutoResetAlarmLog
        {
            get { return _IsAutoResetAlarmLog; }
            set { _IsAutoResetAlarmLog = value; }
        }
        public string AudioFilePath
        {
            get { return _AudioFilePath; }
            set { _AudioFilePath = value; }
        }
        public string AlarmLogPath
        {
            get { return _AlarmLogPath; }
            set { _AlarmLogPath = value; }
        }
        /// <summary>
        /// By default only alarm-log output is on, and both paths are empty strings rather than
        /// null.
        /// </summary>
        public StrainAlarmLogParam()
        {
            _IsUseChannelAlarm = false;
            _IsUseAudioAlarm = false;
            _IsOutPutAlarmLog = true;
            _IsAutoResetAlarmLog = false;
            _AudioFilePath = "";
            _AlarmLogPath = "";
        }
        /// <summary>
        /// A memberwise copy is enough here, since the fields are bools and immutable strings and
        /// changing the copy cannot affect the original.
        /// </summary>
        public StrainAlarmLogParam Clone()
        {
            return MemberwiseClone() as StrainAlarmLogParam;
        }
        /// <summary>
        /// Returns true only when all six fields match, with strings compared by value; alarmParam
        /// must be non-null.
        /// </summary>
        public bool IsSameParam(StrainAlarmLogParam alarmParam)
        {
            if (this._IsUseChannelAlarm != alarmParam._IsUseChannelAlarm
                 || this._IsUseAudioAlarm != alarmParam._IsUseAudioAlarm
                 || this._IsOutPutAlarmLog != alarmParam._IsOutPutAlarmLog
                 || this._AudioFilePath != alarmParam._AudioFilePath
                 || this._AlarmLogPath != alarmParam._AlarmLogPath
                 || this._IsAutoResetAlarmLog !=alarmParam._IsAutoResetAlarmLog)
            {                
                return false;
            }
            return true;
        }
        /// <summary>
        /// Writes the six settings in a fixed order under the element; LoadLayOut must use the same
        /// tags to restore them.
        /// </summary>
        public void SaveLayOut(XmlElement element)
        {
            ObdeVio.ExtFun.AddChild(element, Xml_IsUseChannelAlarm, _IsUseChannelAlarm);
            ObdeVio.ExtFun.AddChild(element, Xml_IsUseAudioAlarm, _IsUseAudioAlarm);
            ObdeVio.ExtFun.AddChild(element, Xml_IsOutPutAlarmLog, _IsOutPutAlarmLog);
            ObdeVio.ExtFun.AddChild(element, Xml_AudioFilePath, _AudioFilePath);
            ObdeVio.ExtFun.AddChild(element, Xml_AlarmLogPath, _AlarmLogPath);
            ObdeVio.ExtFun.AddChild(element, Xml_IsAutoResetAlarmLog, _IsAutoResetAlarmLog);
        }
        /// <summary>
        /// Each GetValue call receives its field by ref, so the value is loaded straight into the
        /// field it belongs to.
        /// </summary>
        public void LoadLayOut(XmlNode element)
        {

            ObdeVio.ExtFun.GetValue(element, Xml_IsUseChannelAlarm,ref _IsUseChannelAlarm);
            ObdeVio.ExtFun.GetValue(element, Xml_IsUseAudioAlarm,ref _IsUseAudioAlarm);
            ObdeVio.ExtFun.GetValue(element, Xml_IsOutPutAlarmLog,ref _IsOutPutAlarmLog);       
            ObdeVio.ExtFun.GetValue(element, Xml_AudioFilePath,ref _AudioFilePath); 
            ObdeVio.ExtFun.GetValue(element, Xml_AlarmLogPath,ref _AlarmLogPath); 
            ObdeVio.ExtFun.GetValue(element, Xml_IsAutoResetAlarmLog, ref _IsAutoResetAlarmLog); 
        }
    }
    /// <summary>
    /// Per-channel limit record made of two frequency bounds and a Yuzhi value, all floats, saved
    /// with the same AddChild/GetValue pattern as the group settings.
    /// </summary>
    public class AlarmInfo
    {
        private const string Xml_AlarmInfo = "AlarmInfo";
        private const string Xml_UpFreq = "UpFreq";		
        private const string Xml_LowFreq = "LowFreq";
        private const string Xml_Yuzhi = "Yuzhi";	
        float _UpFreq;
        float _LowFreq;
        float _Yuzhi;
        public float UpFreq
        {
            get { return _UpFreq; }
            set { _UpFreq = value; }
        }
        public float LowFreq
        {
            get { return _LowFreq; }
            set { _LowFreq = value; }
        }
        public float Yuzhi
        {
            get { return _Yuzhi; }
            set { _Yuzhi = value; }
        }
        /// <summary>
        /// Writes the three floats under their fixed tags; LoadLayOut below reads back the same
        /// three tags.
        /// </summary>
        public void SaveLayOut(XmlElement element)
        {
            ObdeVio.ExtFun.AddChild(element, Xml_UpFreq, _UpFreq);
            ObdeVio.ExtFun.AddChild(element, Xml_LowFreq, _LowFreq);
            ObdeVio.ExtFun.AddChild(element, Xml_Yuzhi, _Yuzhi);
        }
        public void LoadLayOut(XmlNode element)
        {
            ObdeVio.ExtFun.GetValue(element, Xml_UpFreq,ref _UpFreq);
            ObdeVio.ExtFun.GetValue(element, Xml_LowFreq,ref _LowFreq);
            ObdeVio.ExtFun.GetValue(element, Xml_Yuzhi,ref _Yuzhi);
        }
        /// <summary>
        /// Every field is a float value type, so the memberwise copy shares no state with the
        /// original.
        /// </summary>
        public AlarmInfo Clone()
        {
            AlarmInfo cloneParamInfo = this.MemberwiseClone() as AlarmInfo;
            return cloneParamInfo;
        }
    }
}
