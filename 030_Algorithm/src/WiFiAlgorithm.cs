/*
 * Sets up an algorithm that owns a WiFi signal. It links the signal the same way as the
 * force-signal algorithm: create, set serial, update, prepare the module, and offline force
 * running and create files. Incoming data blocks are copied into a buffer by ReceiveProcessData.
 * CalWiFiData turns each buffered block into one value stored on the signal.
 * FireAllDataChangeEvent clears the buffer and raises data-changed on every signal, so the
 * expected order is receive, calculate, then fire. PrepareSample also empties the buffer at each
 * sample start.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ObdeVio;
using Channel;

namespace Algorithm
{
    /// <summary>
    /// 时域算法模型实现类
    /// </summary>
    public class WiFiAlgorithm : DHHardwareAlgorithm
    {
        /// <summary>
        /// Holds copied blocks until FireAllDataChangeEvent or PrepareSample clears them.
        /// </summary>
        protected List<STATIC_DATA> m_lststaticbuffer = new List<STATIC_DATA>();
        public WiFiAlgorithm()            
        : base()
        {
            m_AlgorithmType = DHConstants.ALG_WiFi;
            // Only the WiFi signal type is registered, so CreateSignal returns null for other
            // types.
            m_ExistSignalTypes.Add(SIGNAL_TYPE.SIGNAL_TYPE_WIFI);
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
                case SIGNAL_TYPE.SIGNAL_TYPE_WIFI:
                    _signal = CreateWiFiSignal();
                    break;
                default:
                    break;
            }
            return _signal;
        }
        /// <summary>
        /// 创建时域Signal
        /// </summary>
        protected WiFiSignal CreateWiFiSignal()
        {
            WiFiSignal signal = new WiFiSignal();
            this.InitSignal(signal);
            signal.SetDataOperator(this.m_DataOperator);
            this.AddDesSignal(signal);
            return signal;//返回创建的Signal
        }

        /// <summary>
        /// Checks only the first destination signal; if that one is not a WiFiSignal, the result is
        /// null.
        /// </summary>
        public WiFiSignal FindWiFiSignal()
        {
            if (DesSignals.Count != 0)
            {
                return DesSignals[0] as WiFiSignal;
            }
            return null;
        }

        public WiFiSignal LinkSourceSignal(ChannelGroup group, HardChannel hardchannel, string strSerialNumber)
        {
            m_nInstrumentType = group.GetInstrumentType();
            m_nInterfaceType = group.GetInterfaceType();

            WiFiSignal wifiSignal = CreateWiFiSignal();
            wifiSignal.GetWiFiAttri().m_IsRealTime = m_IsOnLineStatus;
            // Online links keep the hardware serial; offline links get a new GUID.
            if (m_IsOnLineStatus)
                wifiSignal.SetSerialNumber(strSerialNumber);
            else
                wifiSignal.SetSerialNumber(Guid.NewGuid().ToString());
            wifiSignal.UpdateSignalAttri(hardchannel, group, false);
            // Offline, the algorithm is forced to running and new files are created in m_AlgDir,
            // as in the force-signal algorithm.
            PrepareAlgModule(false, true);
            if (!m_IsOnLineStatus)
            {
                //强制开启当前算法
                SetAlgSignalStatus(DHConstants.SIGNAL_RUNNING);
                CreateOrOpenFile(m_AlgDir, true);//创建所有新文件
            }
            return wifiSignal;
        }

        public void ReceiveProcessData(int nBlockIndex, long nDataPos, byte[] data, int nBytesCount)
        {
            STATIC_DATA temp;
            
            temp.nBlockIndex = nBlockIndex;
            temp.nPos = nDataPos;
            // The block is copied so the caller may reuse its array. Buffer.BlockCopy throws if
            // nBytesCount exceeds the source length.
            temp.data = new byte[nBytesCount];
            Buffer.BlockCopy(data, 0, temp.data, 0, nBytesCount);
            m_lststaticbuffer.Add(temp);
        }

        public void CalWiFiData()
        {
            WiFiSignal signal = FindWiFiSignal();
            // Does nothing when the buffer is empty or no WiFi signal exists.
            if (m_lststaticbuffer.Count == 0 || signal == null) return;
            float fData = 0;
            float fxcoord = 0;
            for (int i = 0; i < m_lststaticbuffer.Count; i++)
            {
                // The x coordinate is the sample position divided by the sample frequency; for
                // example, position 2000 at 1000 Hz gives 2 s.
                fxcoord = m_lststaticbuffer[i].nPos / signal.GetSampleFreq();
                // Reads the first four bytes as an Int32 in machine byte order, so each block
                // needs at least four bytes.
                fData = BitConverter.ToInt32(m_lststaticbuffer[i].data, 0);
                // The buffer is not cleared here, so a second call saves the same blocks again.
                signal.SaveStatDataToBuffer(m_lststaticbuffer[i].nBlockIndex, 0, fData, fxcoord, null, false);
            }
        }
        public void FireAllDataChangeEvent()
        {
            // Events fire only when something was buffered, and the buffer is emptied first.
            if (m_lststaticbuffer.Count != 0)
            {
                m_lststaticbuffer.Clear();
                for (int i = 0; i < m_DesSignals.Count; i++)
                {
                    m_DesSignals[i].FireDataChangedEvent(false);
                }
            }
        }

        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);
            // Emptied after the base preparation so a new run starts with no leftover blocks.
            m_lststaticbuffer.Clear();
        }
    }
}
