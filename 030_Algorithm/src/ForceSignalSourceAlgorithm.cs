/*
 * Sets up an algorithm that owns one force signal. LinkSourceSignal copies the instrument and
 * interface types from the channel group, then creates the signal, fills in its attributes from
 * the channel and marks it hidden. It then prepares the algorithm module; when offline, it also
 * forces the algorithm to running and creates new data files. CreateSignal is the type-keyed
 * factory used by the base class, and FindForceSignal reads the signal back from the destination
 * list.
 */
using System;
using ObdeVio;

namespace Algorithm
{
    public class ForceSignalSourceAlgorithm : DHHardwareAlgorithm
    {
        public ForceSignalSourceAlgorithm()
            : base()
        {
            m_AlgorithmType = DHConstants.ALG_Template;
            // Only the force signal type is registered, so CreateSignal returns null for any other
            // type.
            m_ExistSignalTypes.Add(SIGNAL_TYPE.SIGNAL_TYPE_FORCE_SIGNAL);
        }

        public ForceSignal LinkSourceSignal(Channel.ChannelGroup groupchannel, Channel.HardChannel channel, string strSerialNumber)
        {
            m_nInstrumentType = groupchannel.GetInstrumentType();
            m_nInterfaceType = groupchannel.GetInterfaceType();

            ForceSignal sourceSignal = CreateSignalSourceSignal();
            // The real-time flag follows the online state. When online the caller's hardware
            // serial is kept; offline, a new GUID is used, so each offline link gets a distinct
            // serial.
            sourceSignal.GetSignalSourceAttri().m_IsRealTime = m_IsOnLineStatus;
            if (m_IsOnLineStatus)
                sourceSignal.SetSerialNumber(strSerialNumber);
            else
                sourceSignal.SetSerialNumber(Guid.NewGuid().ToString());
            // false marks this as a first link, not an update of an existing signal.
            sourceSignal.UpdateSignalAttri(channel, groupchannel, false);
            sourceSignal.GetSignalSourceAttri().m_IsInside = true;  //函数发生器通道固定是隐藏通道
            PrepareAlgModule(false,true);
            // Offline there is no live acquisition, so the algorithm is forced into the running
            // state before its files are created fresh in m_AlgDir.
            if (!m_IsOnLineStatus)
            {
                //强制开启当前算法
                SetAlgSignalStatus(DHConstants.SIGNAL_RUNNING);
                CreateOrOpenFile(m_AlgDir, true);//创建所有新文件
            }
            return sourceSignal;
        }
        /// <summary>
        /// 虚函数：实现一个空的SIGNAL（如果是MULTI_SIGNAL算法则先创建一个MULTI_SIGNAL）
        /// </summary>
        /// <param name="_type">空的SIGNAL类型</param>
        /// <returns>空的SIGNAL</returns>
        public override Signal CreateSignal(int _type)
        {
            Signal _signal = null;
            // Unknown types fall through and return null.
            switch (_type)
            {
                case SIGNAL_TYPE.SIGNAL_TYPE_FORCE_SIGNAL:
                    _signal = CreateSignalSourceSignal();
                    break;
                default:
                    break;
            }
            return _signal;
        }
        /// <summary>
        /// 创建函数发生器Signal
        /// </summary>
        private ForceSignal CreateSignalSourceSignal()
        {
            ForceSignal signal = new ForceSignal();
            this.InitSignal(signal);
            // Adding the signal to the destination list is what lets FindForceSignal and the base
            // class see it.
            this.AddDesSignal(signal);
            return signal;//返回创建的Signal
        }
        /// <summary>
        /// 寻找函数发生器通道
        /// </summary>
        /// <returns>返回函数发生器信号</returns>
        public ForceSignal FindForceSignal()
        {
            // Returns the first ForceSignal in the destination list, or null when there is none.
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                ForceSignal signal = m_DesSignals[i] as ForceSignal;
                if (signal != null)
                {
                    return signal;
                }
            }
            return null;
        }

    }
}
