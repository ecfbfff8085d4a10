/*
 * Sets up a time-domain algorithm that owns one time signal plus any number of key-phase signals
 * in its destination list. LinkSourceSignal clears existing algorithms, creates the time signal
 * and opens a new single data file for it; LinkPhaseSignal adds key-phase signals. SaveAlgorithm
 * and LoadDHAlgorithm store two flags as child elements, and loading or cloning then reopens the
 * data file. At each sample start, PrepareSample decides whether the rotation value is computed
 * from data and prepares a key-phase process when key signals exist. It then builds a new
 * DataProcessCore from these. Lookups scan the destination list by signal type and cell ID.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ObdeVio;
using Channel;
using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 时域算法模型实现类
    /// </summary>
    public class TimeAlgorithm : DHHardwareAlgorithm
    {
        /// <summary>
        /// Set by LinkPhaseSignal, saved and loaded with the algorithm, and passed to the key-phase
        /// process in PrepareSample.
        /// </summary>
        protected bool m_bExtraKeyPhase;
        /// <summary>
        /// Refreshed at each PrepareSample from IsExistRepairChnOperator.
        /// </summary>
        public bool m_bExistRepairChn;
        protected bool m_IsAlone;
        /// <summary>
        /// Created on the first PrepareSample that finds key-phase signals, then reused; it may
        /// stay null.
        /// </summary>
        protected KeyPhaseProcess m_PhaseProcess;
        //转速基于2014进行解析
        protected bool m_b2014Rennelia = true;


        /// <summary>
        /// Owns the algorithm's data file; CloseFile closes the signals first and then this file.
        /// </summary>
        protected SingleFileProcess m_SingleFileProcess = new SingleFileProcess();
        /// <summary>
        /// Replaced with a new instance at every PrepareSample.
        /// </summary>
        public DataProcessCore m_DataProcess = new DataProcessCore();

        /// <summary>
        /// Element names for the two flags saved under the algorithm node.
        /// </summary>
        protected const string XML_EXTRA_KEYPHASE = "IsExtraKeyPhase";
        //转速基于2014进行解析
        protected const string XML_NEW_RENNELIA = "NewRennelia";
        /// <summary>
        /// 时域组按保存的算法类型重建算法时用的类型
        /// </summary>
        public enum TimeAlgorithmType
        {
            /// <summary>
            /// Same value as DHConstants.ALG_Time.
            /// </summary>
            Analysis_Time_Algorithm = DHConstants.ALG_Time,
        }

        public TimeAlgorithm()
            : base()
        {
            m_bExtraKeyPhase = false;
            m_AlgorithmType = DHConstants.ALG_Time;
            m_ExistSignalTypes.Add(SIGNAL_TYPE.SIGNAL_TYPE_TIME);
            // Both the time type and the key-phase type are registered, so CreateSignal can
            // rebuild either.
            m_ExistSignalTypes.Add(DHConstants.TYPE_LowKeyPhase);

        }
        public override void CloseFile()
        {
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                m_DesSignals[i].Close();
            }
            m_SingleFileProcess.CloseFile();
        }
        public override void DelAllFile()
        {
            // The file is closed before it is deleted.
            CloseFile();
            m_SingleFileProcess.DelFile();
        }

        public void SetDataOperator(SourceDataOperator fileoperator)
        {
            m_DataOperator = fileoperator;
        }

        public override void SaveAlgorithm(XmlElement node)
        {
            //保存算法基类参数
            base.SaveAlgorithm(node);
            //需要额外保存的内容->算法特有的参数
            XmlElement child = node.OwnerDocument.CreateElement(XML_EXTRA_KEYPHASE);
            // Stored as "True" or "False" by bool.ToString, which bool.TryParse reads back on
            // load.
            child.InnerText = m_bExtraKeyPhase.ToString();
            node.AppendChild(child);
            //转速基于2014进行解析
            child = node.OwnerDocument.CreateElement(XML_NEW_RENNELIA);
            child.InnerText = m_b2014Rennelia.ToString();
            node.AppendChild(child);
        }
        /// /// <summary>        
        /// 从保存的XML文件中读取通道列表的详细参数        
        /// /// </summary>
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            //读取算法基类参数
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
            //读取特有的参数
            XmlNode child2 = node.SelectSingleNode(XML_EXTRA_KEYPHASE);
            // If the element is missing, the current m_bExtraKeyPhase is kept.
            if (child2 != null)
                bool.TryParse(child2.InnerText, out m_bExtraKeyPhase);
            //转速基于2014进行解析
            child2 = node.SelectSingleNode(XML_NEW_RENNELIA);
            // A missing or unparsable NewRennelia element leaves the flag false, so such configs
            // use the older parsing.
            if (child2 != null)
                bool.TryParse(child2.InnerText, out m_b2014Rennelia);
            else
                m_b2014Rennelia = false;
            //加载文件数据流
            TimeSignal timeSignal = GetTimeSignal();
            // Runs after the base load has restored the signals; it needs a time signal to be
            // present.
            m_SingleFileProcess.OpenOrCreateFile(m_IsOnLineStatus, timeSignal, strDirectory, bNew, m_SampleDataCollect, timeSignal.GetTimeAttri().GetSaveBytes(),GetHardInstantBlockSize(),GetHardSampleFreq());

        }

        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            // The clone copies both flags, then opens its own file in strDirectory. It uses this
            // instance's sample collection, block size and sample frequency.
            TimeAlgorithm cloneAlg = base.Clone(cloneParentGroup, passparam, strDirectory, bNew) as TimeAlgorithm;
            cloneAlg.m_bExtraKeyPhase = m_bExtraKeyPhase;
            cloneAlg.m_b2014Rennelia = m_b2014Rennelia;

            TimeSignal timeSignal = cloneAlg.GetTimeSignal();
            cloneAlg.m_SingleFileProcess.OpenOrCreateFile(cloneAlg.m_IsOnLineStatus, timeSignal, strDirectory, bNew, m_SampleDataCollect, timeSignal.GetTimeAttri().GetSaveBytes(), GetHardInstantBlockSize(), GetHardSampleFreq());
            return cloneAlg;
        }

        public TimeSignal LinkSourceSignal(ChannelGroup groupchannel, HardChannel channel, string strSerialNumber)
        {
            //删除所有ALG
            DelAlgorithm();
            // Types are read after DelAlgorithm, which runs first.
            m_nInstrumentType = groupchannel.GetInstrumentType();
            m_nInterfaceType = groupchannel.GetInterfaceType();

            TimeSignal timeSignal = CreateTimeSignal();
            timeSignal.GetTimeAttri().m_IsRealTime = m_IsOnLineStatus;
            if (m_IsOnLineStatus)
                timeSignal.SetSerialNumber(strSerialNumber);
            else
                timeSignal.SetSerialNumber(Guid.NewGuid().ToString());
            timeSignal.UpdateSignalAttri(channel, groupchannel, false);
            // The file is always created new, in m_AlgDir.
            m_SingleFileProcess.OpenOrCreateFile(m_IsOnLineStatus, timeSignal, m_AlgDir, true, m_SampleDataCollect, timeSignal.GetTimeAttri().GetSaveBytes(), GetHardInstantBlockSize(), GetHardSampleFreq());
            return timeSignal;
        }
        public KeyPhaseSignal LinkPhaseSignal(ChannelGroup groupchannel, HardChannel channel, string strSerialNumber, bool bExtra=false)
        {
            // Key-phase signals get no data operator and SetStoreData(false), so their data is not
            // stored.
            KeyPhaseSignal pKeyPhaseSignal = CreatekeyPhaseSignal();
            pKeyPhaseSignal.GetkeyPhaseAttri().m_IsRealTime = m_IsOnLineStatus;
            pKeyPhaseSignal.SetStoreData(false);
            if (m_IsOnLineStatus)
                pKeyPhaseSignal.SetSerialNumber(strSerialNumber);
            else
                pKeyPhaseSignal.SetSerialNumber(Guid.NewGuid().ToString());
            pKeyPhaseSignal.UpdateSignalAttri(channel, groupchannel, false);
            // One flag covers the whole algorithm, so the most recent link decides it.
            m_bExtraKeyPhase = bExtra;
            return pKeyPhaseSignal;
        }
        public bool GetRepairChn(out int nRepairGroupChnID, out string strIP, out int nRepairChnID, out int nRepairCellID)
        {
            // With no time signal, all outputs are -1 or empty and the result is false.
            TimeSignal pTimeSignal = GetTimeSignal();
            if (pTimeSignal == null)
            {
                nRepairGroupChnID = -1;
                nRepairChnID = -1;
                nRepairCellID = -1;
                strIP = "";
                return false;
            }
            TimeChnAttri tca = pTimeSignal.GetTimeAttri();
            nRepairGroupChnID = tca.m_nRepairGroupChannelID;
            nRepairChnID = tca.m_nRepairChnID;
            nRepairCellID = tca.m_nRepairCellID;
            strIP = tca.m_strRepairMachineIP;
            return true;

        }
        /// <summary>
        /// 算法划分文件完成后的处理
        /// </summary>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);
            // Computed once per sample start.
            m_bExistRepairChn = IsExistRepairChnOperator();
            TimeSignal timeSignal = GetTimeSignal();
            // Rennelia is computed from the data only for a rotate-type rennelia with the newer parsing,
            // a supported instrument or interface type, and not the IsCustom5923 case.
            bool bSource4667 = false;
            bool bCalRennelia = false;
            if (timeSignal.GetTimeAttri().IsRotateRennelia())
            {
                // IsCustom5923 is checked only for rotate-type signals; otherwise bSource4667
                // stays false.
                bSource4667 = IsCustom5923();
                if (m_b2014Rennelia && IsNewParseRotateValue(m_nInstrumentType,m_nInterfaceType) && !bSource4667)
                {
                    bCalRennelia = true;
                }
            }
            List<KeyPhaseSignal> keyPhaseSignals = GetAllKeySignal();
            //1) 转速/相位处理
            if (keyPhaseSignals.Count > 0)
            {
                // The process is reused across sample starts; only its signal list and preparation
                // are renewed.
                if (m_PhaseProcess == null)
                {
                    m_PhaseProcess = new KeyPhaseProcess();
                }
                m_PhaseProcess.m_KeySignals = keyPhaseSignals;
                m_PhaseProcess.Prepare(m_nInstrumentType, m_nInterfaceType, m_bExtraKeyPhase,bSource4667);
            }
            else if (m_PhaseProcess != null)
            {
                // With no key signals, an existing process gets the empty list so it holds no
                // stale signals.
                m_PhaseProcess.m_KeySignals = keyPhaseSignals;
            }
            //2) 信号数据处理
            m_DataProcess = DataProcessCore.CreateDataProcess(timeSignal,m_PhaseProcess,bCalRennelia);
            ChangeMemoryBufferCount();
        }
        public override void StopSample()
        {
            base.StopSample();
        }
        public bool IsChannelUsed()
        {
            TimeSignal timesignal = GetTimeSignal();
            if (timesignal == null) return false ;
            return  timesignal.GetAttri().m_IsSignalUse ;
        }

        /// <summary>
        /// Matches by cast alone, while GetTimeSignal also requires the SIGNAL_TYPE_TIME type.
        /// </summary>
        public TimeSignal GetDesTimeSignal()
        {
            for (int i = 0; i < DesSignals.Count; i++)
            {
                TimeSignal signal = DesSignals[i] as TimeSignal;
                if (signal != null)
                {
                    return signal;
                }
            }
            return null;
        }
        /// <summary>
        /// 虚函数：实现一个空的SIGNAL（如果是MULTI_SIGNAL算法则先创建一个MULTI_SIGNAL）
        /// </summary>
        /// <param name="_type">空的SIGNAL类型</param>
        /// <returns>空的SIGNAL</returns>
        public override Signal CreateSignal(int _type)
        {
            Signal _signal = null;
            switch (_type)
            {
                case SIGNAL_TYPE.SIGNAL_TYPE_TIME:
                    _signal = CreateTimeSignal();
                    break;
                case DHConstants.TYPE_LowKeyPhase:
                    _signal = CreatekeyPhaseSignal();
                    break;
                default:
                    break;
            }
            return _signal;
        }
        /// <summary>
        /// 创建时域Signal
        /// </summary>
        protected TimeSignal CreateTimeSignal()
        {
            TimeSignal signal = new TimeSignal();
            this.InitSignal(signal);
            signal.SetDataOperator(this.m_DataOperator);
            this.AddDesSignal(signal);
            return signal;//返回创建的Signal
        }
        /// <summary>
        /// 创建转速Signal
        /// </summary>
        protected KeyPhaseSignal CreatekeyPhaseSignal()
        {
            KeyPhaseSignal signal = new KeyPhaseSignal();
            this.InitSignal(signal);
            this.AddDesSignal(signal);
            return signal;//返回创建的Signal
        }
        /// <summary>
        /// 取消增速面板时调用
        /// </summary>
        public void DelKeyPhaseSignal(int channelID, int cellID)
        {
            // Removes only the first signal matching both channel and cell, and returns at once
            // since the list has changed.
            for (int i = 0; i < DesSignals.Count; i++)
            {
                KeyPhaseSignal signalBase = DesSignals[i] as KeyPhaseSignal;
                if (signalBase != null && signalBase.GetChannelID() == channelID && signalBase.GetMacCellID() == cellID)
                {
                    DelDesSignal(signalBase);
                    return;
                }
            }
        }
        public TimeSignal FindTimeSignal(int nCellID)
        {
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                if (m_DesSignals[i].GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_TIME)  //TYPE_Time
                {
                    TimeSignal signal = m_DesSignals[i] as TimeSignal;
                    // Returns the first time signal whose cell ID matches, or null.
                    if (signal != null && signal.GetTimeAttri().m_MacCellID == nCellID)
                    {
                        return signal;
                    }
                }
            }
            return null;
        }
        public KeyPhaseSignal FindKeySignal(int nCellID)
        {
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                if (m_DesSignals[i].GetSignalType() == DHConstants.TYPE_LowKeyPhase)  //TYPE_LowKeyPhase
                {
                    KeyPhaseSignal signal = m_DesSignals[i] as KeyPhaseSignal;
                    if (signal != null && signal.GetkeyPhaseAttri().m_MacCellID == nCellID)
                    {
                        return signal;
                    }
                }
            }
            return null;
        }
        private TimeSignal GetTimeSignal()
        {
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                if (m_DesSignals[i].GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_TIME)  //TYPE_Time
                {
                    TimeSignal signal = m_DesSignals[i] as TimeSignal;
                    if (signal != null)
                    {
                        return signal;
                    }
                }
            }
            return null;
        }
        public KeyPhaseSignal GetKeySignal(int nCellID)
        {
            // Matches by GetMacCellID over the key-phase signals; returns null if none match.
            List<KeyPhaseSignal> lstkeyPhaseSignal = GetAllKeySignal();
            for (int i = 0; i < lstkeyPhaseSignal.Count; i++)
            {
                if (lstkeyPhaseSignal[i].GetMacCellID() == nCellID)
                {
                    return lstkeyPhaseSignal[i];
                }
            }
            return null;
        }
        private List<KeyPhaseSignal> GetAllKeySignal()
        {
            List<KeyPhaseSignal> keyphaseSignals = new List<KeyPhaseSignal>();
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                if (m_DesSignals[i].GetSignalType() == DHConstants.TYPE_LowKeyPhase)  //TYPE_LowKeyPhase
                {
                    KeyPhaseSignal signal = m_DesSignals[i] as KeyPhaseSignal;
                    if (signal != null)
                    {
                        keyphaseSignals.Add(signal);
                    }
                }
            }
            return keyphaseSignals;
        }
        public void SetRepairSignal(TimeSignal Repairsignal)
        {
            // The same repair signal is applied to every time signal in the list.
            for (int i = 0; i < DesSignals.Count; i++)
            {
                TimeSignal timeSignal = DesSignals[i] as TimeSignal;
                if (timeSignal != null)
                {
                    timeSignal.SetRepairSignal(Repairsignal);
                }
            }
        }

        public bool IsRepairSignalValid(TimeSignal sourceSignal)
        {
            // With no destination time signal, no repair source is valid.
            TimeSignal desSignal = GetDesTimeSignal();
            if (desSignal == null)
            {
                return false;
            }
            
            int nSourceMeasure = sourceSignal.GetMeasureType();
            int nDesMeasure = desSignal.GetMeasureType();

            // Both sides being strain is the only case with an extra check; sourceSignal must not
            // be null.
            if (nSourceMeasure == DHConstants.TYPE_STRAIN && nDesMeasure == DHConstants.TYPE_STRAIN)
            {
                //电桥类型为全桥或半桥的不能混合修正
                if ((sourceSignal.GetTimeAttri().m_StrainParam.m_nBridgeType == DHConstants.ET_Bridge_FullBridge
                        && desSignal.GetTimeAttri().m_StrainParam.m_nBridgeType == DHConstants.ET_Bridge_HalfBridge)
                    || (sourceSignal.GetTimeAttri().m_StrainParam.m_nBridgeType == DHConstants.ET_Bridge_HalfBridge
                        && desSignal.GetTimeAttri().m_StrainParam.m_nBridgeType == DHConstants.ET_Bridge_FullBridge))
                {
                    return false;
                }
            }
            // Other combinations defer to the destination attribute's rule for the source measure
            // type.
            return desSignal.GetTimeAttri().IsRepairSignalValid(nSourceMeasure);
        }

        /// <summary>
        /// 是否存在修正通道
        /// </summary>
        /// <returns></returns>
        public bool IsExistRepairChnOperator()
        {
            TimeSignal desSignal = GetTimeSignal();
            if (desSignal == null)
            {
                return false;
            }
            //没有修正设置
            if (desSignal.GetTimeAttri().m_nRepairChnID == -1)
            {
                return false;
            }
            //满足修正条件
            if (desSignal.GetTimeAttri().IsCanUseRepairSignal())
            {
                return true;
            }            
            return false;
        }
    }
}
