/*
 * Watches the first source signal of a strain channel and raises an alarm when its data crosses
 * the configured limits. LoadDHAlgorithm restores the alarm settings into a WpfSignal and parses
 * its limit text into YuZhi or LowLimite/UpLimite; SaveAlgorithm writes the same keys back. On
 * each data update, UpdateDataSource reads the latest data and tests it by alarm type. On an
 * alarm, it asks the parent StrainAlarmLogGroup to sound, log, show the row and send the combined
 * status. m_StrainAlarmParam is normally the group's own object, passed in through SetAlarmParam.
 */
using System;
using System.Collections.Generic;
using ObdeVio;
using System.Xml;
using Algorithm.StrainAlarm;
namespace Algorithm
{
    public class StrainAlarmLogAlgorithm : DHAlgorithm
    {

        /// <summary>
        /// Accepts only time signals and gets a random GUID file name, so each instance saves under
        /// a distinct name.
        /// </summary>
        public StrainAlarmLogAlgorithm()
            : base()
        {
            m_AlgorithmType = AlgorithmDefine.StrainAlarmLogAlgorithmType;
            m_ExistSignalTypes.Add(SIGNAL_TYPE.SIGNAL_TYPE_TIME);
            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".strainAlarm";
            m_StrainAlarmParam = new StrainAlarmLogParam();
        }
      
        public override List<Signal> LinkSignal(params Signal[] sourceSignals)
        {
            if (sourceSignals == null || sourceSignals.Length < 0)
            {
                return m_DesSignals;
            }

            // Drops the existing links before linking the new sources, so a second call replaces
            // the links rather than adding to them.
            DelAlgorithm();

            for (int i = 0; i < sourceSignals.Length; i++)
            {
                AddSourceSignal(sourceSignals[i]);
            }
            return m_DesSignals;
        }
        public override Signal CreateSignal(int signalType)
        {
            return null;
        }

        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            try
            {
                // AlarmType is read before GetAlarmVal runs because the parse rule depends on the
                // type; an exception stops the reading here, but base loading still runs.
                alarmInfo = new StrainAlarm.WpfSignal();
                ExtFun.GetValue(node, "FileSuffix", ref m_FileSuffix);
                ExtFun.GetValue(node, "FileName", ref m_FileName);
                string pamvalue = "";
                ExtFun.GetValue(node, XML_ALARMSIGNAL_NAME, ref pamvalue);
                alarmInfo.SelectSignalName = pamvalue;

                ExtFun.GetValue(node, XML_ALARMSIGNAL_ID, ref pamvalue);
                alarmInfo.Id = pamvalue;

                ExtFun.GetValue(node, XML_ALARMSIGNAL_ALARMTYPE, ref pamvalue);
                alarmInfo.AlarmType = pamvalue;
                ExtFun.GetValue(node, XML_ALARMSIGNAL_ALARMINFO, ref pamvalue);
                alarmInfo.AlarmInfo = pamvalue;
                GetAlarmVal(alarmInfo.AlarmInfo);
                alarmInfo.m_StrainAlarmAlgorithm = this;
            }
            catch
            {
            }
          
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
           
        }
       

        protected const String XML_ALARMSIGNAL_NAME = "ALARMSIGNALNAME";
        protected const String XML_ALARMSIGNAL_ID = "ALARMSIGNALID";
        const string Xml_AlarmInfo = "AlarmInfo";
        protected const String XML_ALARMSIGNAL_ALARMTYPE = "ALARMTYPE";
        protected const String XML_ALARMSIGNAL_ALARMINFO = "ALARMINFO";
        /// <summary>
        /// Writes the keys LoadDHAlgorithm reads; alarmInfo must already be set by loading or by
        /// SetWpfSignal.
        /// </summary>
        public override void SaveAlgorithm(System.Xml.XmlElement node)
        {
            ExtFun.AddChild(node, "FileSuffix", m_FileSuffix);
            ExtFun.AddChild(node, "FileName", m_FileName);
            ExtFun.AddChild(node, XML_ALARMSIGNAL_NAME, alarmInfo.SelectSignalName);
            ExtFun.AddChild(node, XML_ALARMSIGNAL_ID, alarmInfo.Id);
            ExtFun.AddChild(node, XML_ALARMSIGNAL_ALARMTYPE, alarmInfo.AlarmType);
            ExtFun.AddChild(node, XML_ALARMSIGNAL_ALARMINFO, alarmInfo.AlarmInfo);
            base.SaveAlgorithm(node);
        }
        /// <summary>
        /// Types above 2 expect "min,max" as the panel writes it, with min less than max, e.g.
        /// "-5,5"; types 1 and 2 expect one threshold. Bad input leaves the current limits unchanged.
        /// </summary>
        void GetAlarmVal(String strAllInfo)
        {
            string[] alldata = strAllInfo.Split(new char[] { ',' });
            // For example, type 3 with "3,2" fails the order check and keeps the previous limits,
            // and "1;2" splits into one part and is ignored.
            int nAlarmType = alarmInfo.GetAlarmTypeVal();
            if (nAlarmType > 2)
            {
                if (alldata.Length != 2)
                {
                    return;
                }
                float minVal;
                if (!float.TryParse(alldata[0], out minVal))
                {
                    return;
                }
                float maxVal;
                if (!float.TryParse(alldata[1], out maxVal) || minVal >= maxVal)
                {
                    return;
                }
                LowLimite = minVal;
                UpLimite = maxVal;
            }
            else
            {
                if (alldata.Length != 1)
                {
                    return;
                }
                float tmpVal;
                if (!float.TryParse(alldata[0], out tmpVal))
                {
                    return;
                }
                YuZhi = tmpVal;
            }
           
        }


        public StrainAlarmLogParam m_StrainAlarmParam;
        public bool NewAlarmStatus;

        StrainAlarm.WpfSignal alarmInfo;
        /// <summary>
        /// Single threshold used by alarm types 1 and 2.
        /// </summary>
        public float YuZhi;
        public float LowLimite;
        /// <summary>
        /// Range used by types 3 and 4; until limits are parsed, they stay at 0 and 1.
        /// </summary>
        public float UpLimite = 1f;
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            try
            {
                // 1、如果都未起用则无需更新数据;
                if (!IsExistSourceSignal() || alarmInfo == null)
                {
                    return;
                }
                // 1、获得当前道的数据。
                Signal signal = SourceSignals[0];
                List<DATAPOS> ca = null;
                float[] data = null;
                // 获得当前道的数据。
                int offs = 0;
                bool bFlag;
                bool bRet = m_ProcessData.GetProcessData(signal, ref data, 0, out offs, out ca, out bFlag, false);
                if (bRet == false) // 读数据失败
                {
                    return;
                }

                // The end position is the last block's start plus its count: nTotalDataPos 4000
                // with nPerDataCount 1000 gives 5000, which is passed with offs to SetPosCount.
                long iEndPos = ca[ca.Count - 1].nTotalDataPos + ca[ca.Count - 1].nPerDataCount;
                // 设置数据点数
                m_ProcessData.SetPosCount(offs, iEndPos);
                float alarmValue;
                float minVal;
                bool genAlarm = false;
                float tmpAlarmVal = 0;
                float tmpVal;
                // Type 2 alarms when the maximum is above YuZhi, and type 1 when the minimum is
                // below it; each reports that extreme, and minVal holds the maximum in case 2.
                // Types 3 and 4 scan every sample, alarming on values strictly inside or outside
                // LowLimite..UpLimite respectively, and report the last match. For example, type 4
                // with limits -5..5 and data {1, 7, -8} reports -8. Any other type never alarms.
                switch (alarmInfo.GetAlarmTypeVal())
                {
                    case 2:
                        ExtFun.GetMax(data, out minVal);
                        if (minVal > YuZhi)
                        {
                            tmpAlarmVal = minVal;
                            genAlarm = true;
                        }
                        break;
                    case 1:
                        ExtFun.GetMin(data, out minVal);
                        if (minVal < YuZhi)
                        {
                            tmpAlarmVal = minVal;
                            genAlarm = true;
                        }
                        break;
                    case 3:
                        foreach (var item in data)
                        {
                            tmpVal = item;
                            if (tmpVal < UpLimite && tmpVal > LowLimite)
                            {
                                tmpAlarmVal = tmpVal;
                                genAlarm = true;
                            }
                        }
                        break; ;
                    case 4:
                        foreach (var item in data)
                        {
                            tmpVal = item;
                            // 超上线或低下限 产生报警
                            if (tmpVal > UpLimite || tmpVal < LowLimite)
                            {
                                tmpAlarmVal = tmpVal;
                                genAlarm = true;
                            }
                        }
                        break; ;
                }
                StrainAlarmLogGroup tmpStrainAlarm = m_ParentGroup as StrainAlarmLogGroup;
                if (genAlarm == true)
                {
                    // With channel alarm turned off, a detected alarm changes nothing, not even
                    // NewAlarmStatus.
                    if (m_StrainAlarmParam.IsUseChannelAlarm == true) //启用通道报警
                    {
                        // 发生报警
                        tmpStrainAlarm.AudioAlarm();

                        alarmValue = tmpAlarmVal;
                        // 记入文件
                        AddAlarmValue(signal, alarmValue);

                        // 更新当前报警信息界面信息
                        tmpStrainAlarm.AddAlarmInfo(signal, alarmValue.ToString());

                        // Set before SendAlarmStatus because the group combines the flags of all
                        // its algorithms.
                        NewAlarmStatus = genAlarm;
                        // 发送报警状态
                        tmpStrainAlarm.SendAlarmStatus();
                    }
                }
                else
                {
                    // 没有报警且需要自动复位
                    if (tmpStrainAlarm.GetIsAutoReset() == true)
                    {
                        // Without auto reset, the flag stays true after the data recovers, so the
                        // group's combined status stays 1.
                        NewAlarmStatus = genAlarm;
                        // 发送报警状态
                        tmpStrainAlarm.SendAlarmStatus();
                    }
                }              
            }
            catch (Exception e)
            {
            }
        }
        private void AddAlarmValue(Signal alarmSignal, float alarmValue)
        {
            StrainAlarmLogGroup group = m_ParentGroup as StrainAlarmLogGroup;
            String tm = DateTime.Now.ToString();
            String chlid = GetChannelId();
            // The log row uses the first source's channel id and unit, with the current local
            // time.
            group.WriteAlarmLog(chlid, tm, alarmValue.ToString(), alarmSignal.GetUnit());
        }

        /// <summary>
        /// Uses the same one-based machine-channel format as the window rows; returns an empty
        /// string when no source is linked.
        /// </summary>
        public string GetChannelId()
        {
            if (SourceSignals.Count == 0)
            {
                return "";
            }
            Signal signal = SourceSignals[0];
            int nmachineid = signal.GetMachineID() + 1;
            int nmacChnId = signal.GetMacChnID() + 1;

            string sChlid = nmachineid.ToString() + "-";
            if (nmacChnId >= 1 && nmacChnId <= 9)
            {
                sChlid += "0" + nmacChnId;
            }
            else
            {
                sChlid += nmacChnId;
            }
            return sChlid;
        }
        /// <summary>
        /// Replaces the settings object that UpdateDataSource tests against and SaveAlgorithm
        /// writes out.
        /// </summary>
        public void SetWpfSignal(WpfSignal signal)
        {
            alarmInfo = signal;

            AllParamSignalFileReset();
        }
        public WpfSignal GetWpfSignal()
        {
            return alarmInfo;
        }
        public void SetIsAutoReset(bool isAutoReset)
        {
            m_StrainAlarmParam.IsAutoResetAlarmLog = isAutoReset;
        }
        public void SetIsOutPutAlarmLog(bool isOutPut)
        {
            m_StrainAlarmParam.IsOutPutAlarmLog = isOutPut;
        }

        public void SetOutPutLogPath(String logPath)
        {
            m_StrainAlarmParam.AlarmLogPath = logPath;
        }

        public string GetChannelName()
        {
            if (SourceSignals.Count == 0)
            {
                return "";
            }
            return SourceSignals[0].GetName();
        }
        /// <summary>
        /// Stores the reference, not a copy, so later edits made through the group reach this
        /// algorithm.
        /// </summary>
        public void SetAlarmParam(StrainAlarmLogParam param)
        {
            m_StrainAlarmParam = param;
        }
    }
}
