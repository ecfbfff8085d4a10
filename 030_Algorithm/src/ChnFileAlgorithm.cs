using System;
using System.Collections.Generic;
using Channel;

namespace Algorithm
{
    /// <summary>
    /// 一个通道一个信号、数据存在所属组的多通道文件里的硬件算法（数字、莫格位置IO、输出通道）的共用部分：
    /// 组把本通道的数据交给ReceiveProcessData，计算时按信号系数（curdata*m_ACoief + m_OffsetCoief）换算后存入信号缓存，
    /// 再由FireAllDataChangeEvent通知
    /// </summary>
    public abstract class ChnFileAlgorithm : DHHardwareAlgorithm
    {
        private struct RECEIVE_DATA
        {
            public int nInstantIndex;
            public long nDataPos;
            public float[] data;
        }

        private List<RECEIVE_DATA> m_lstReceive = new List<RECEIVE_DATA>();
        private bool m_bReceiveData;

        protected abstract HardWareSignal NewSignal();

        public override Signal CreateSignal(int _type)
        {
            return m_ExistSignalTypes.Contains(_type) ? CreateChnSignal() : null;
        }

        protected HardWareSignal CreateChnSignal()
        {
            HardWareSignal signal = NewSignal();
            InitSignal(signal);
            signal.SetDataOperator(m_DataOperator);
            AddDesSignal(signal);
            return signal;
        }

        /// <summary>
        /// 组的数据管理对象，算法和信号共用
        /// </summary>
        public void SetDataOperator(SourceDataOperator dataOperator)
        {
            m_DataOperator = dataOperator;
            foreach (Signal signal in m_DesSignals)
            {
                signal.SetDataOperator(dataOperator);
            }
        }

        /// <summary>
        /// 删除原有信号后按通道新建一个信号；在线用给定序列号，离线用新的GUID
        /// </summary>
        protected HardWareSignal LinkChannelSignal(ChannelGroup groupchannel, HardChannel channel, string strSerialNumber)
        {
            // 数据文件属于组，只删除信号，不删文件
            DeleteAllSourceSignal();
            DeleteAllDesSignal();
            m_nInstrumentType = groupchannel.GetInstrumentType();
            m_nInterfaceType = groupchannel.GetInterfaceType();
            HardWareSignal signal = CreateChnSignal();
            signal.GetAttri().m_IsRealTime = m_IsOnLineStatus;
            signal.SetSerialNumber(m_IsOnLineStatus ? strSerialNumber : Guid.NewGuid().ToString());
            signal.UpdateSignalAttri(channel, groupchannel, false);
            return signal;
        }

        /// <summary>
        /// 数据文件由组打开、关闭和删除，算法只关闭自己的信号
        /// </summary>
        public override void CloseFile()
        {
            foreach (Signal signal in m_DesSignals)
            {
                signal.Close();
            }
        }

        public override void DelAllFile()
        {
            CloseFile();
        }

        /// <summary>
        /// 第一个目的信号
        /// </summary>
        protected T GetChnSignal<T>() where T : Signal
        {
            return m_DesSignals.Count == 0 ? null : m_DesSignals[0] as T;
        }

        /// <summary>
        /// 收下本通道的一块数据（组的缓冲区会被下一通道复用，所以复制一份），X值由位置和采样频率决定不需传入
        /// </summary>
        public void ReceiveProcessData(int nInstantIndex, long nDataPos, float[] buffer, double[] xData, int nCount)
        {
            RECEIVE_DATA data;
            data.nInstantIndex = nInstantIndex;
            data.nDataPos = nDataPos;
            data.data = new float[nCount];
            Array.Copy(buffer, data.data, nCount);
            m_lstReceive.Add(data);
        }

        /// <summary>
        /// 把收下的数据换算后存入信号缓存；dataOperator为存盘组的数据管理对象，信号从它读回放数据
        /// </summary>
        protected void CalChnData(SourceDataOperator dataOperator)
        {
            Signal signal = GetChnSignal<Signal>();
            if (signal == null)
            {
                m_lstReceive.Clear();
                return;
            }
            if (dataOperator != null)
            {
                signal.SetDataOperator(dataOperator);
            }
            SignalAttri attri = signal.GetAttri();
            foreach (RECEIVE_DATA data in m_lstReceive)
            {
                if (attri.m_ACoief != 1.0f || attri.m_OffsetCoief != 0.0f)
                {
                    for (int i = 0; i < data.data.Length; i++)
                    {
                        data.data[i] = data.data[i] * attri.m_ACoief + attri.m_OffsetCoief;
                    }
                }
                signal.SaveSerialDataToBuffer(data.nInstantIndex, data.nDataPos, data.data.Length, data.data, 0, false);
                m_bReceiveData = true;
            }
            m_lstReceive.Clear();
        }

        /// <summary>
        /// 上次通知后收到过数据时，通知各信号数据已改变
        /// </summary>
        public void FireAllDataChangeEvent()
        {
            if (!m_bReceiveData)
            {
                return;
            }
            m_bReceiveData = false;
            foreach (Signal signal in m_DesSignals)
            {
                signal.FireDataChangedEvent(false);
            }
        }

        public override void PrepareSample(Sample_Info sampleinfo)
        {
            m_lstReceive.Clear();
            m_bReceiveData = false;
            base.PrepareSample(sampleinfo);
        }
    }
}
