/*
 * Creates signal-source signals for hardware channels and links them to a source signal.
 * LinkSourceSignal sets the instrument and interface types, creates and configures the new signal,
 * adds the source, and prepares the module. When offline it also creates the data file.
 * FindSignalSourceSignal later looks a signal up by channel and cell.
 */
using System;

namespace Algorithm
{
    /// <summary>
    /// Hardware algorithm for signal-source channels. Unlike the rennelia link, it adds the source
    /// signal without checking for duplicates.
    /// </summary>
    public class SignalSourceAlgorithm : DHHardwareAlgorithm
    {
        public SignalSourceAlgorithm()
            : base()
        {
            m_ExistSignalTypes.Add((int)DHSignalType.SignalType_SignalSource);
        }

        public SignalSourceSignal LinkSourceSignal(Signal signal, Channel.ChannelGroup groupchannel,
            Channel.HardChannel channel, string strSerialNumber)
        {
            m_nInstrumentType = groupchannel.GetInstrumentType();
            m_nInterfaceType = groupchannel.GetInterfaceType();

            SignalSourceSignal eventSignal = CreateSignalSourceSignal();
            eventSignal.GetSignalSourceAttri().m_IsRealTime = m_IsOnLineStatus;
            // Online signals keep the instrument's serial number; offline signals get a new GUID.
            if (m_IsOnLineStatus)
            {
                eventSignal.SetSerialNumber(strSerialNumber);
            }
            else
            {
                eventSignal.SetSerialNumber(Guid.NewGuid().ToString());
            }

            eventSignal.UpdateSignalAttri(channel, groupchannel, false);
            eventSignal.GetSignalSourceAttri().m_IsInside = false;
            // 如果是从文件读数据,这里的测试数据文件必须已经打开。
            AddSourceSignal(signal);

            // 创建内部信号和计算模块
            PrepareAlgModule();
            // 如果此时signal.IsStoreData()==false,则GetAlgSignalStatus()->0,就不会创建文件;
            if (!m_IsOnLineStatus)
            {
                SetAlgSignalStatus(1);
                CreateOrOpenFile(m_AlgDir, true);
            }

            return eventSignal;
        }

        /// <summary>
        /// Only the signal-source type is created; other types return null.
        /// </summary>
        public override Signal CreateSignal(int _type)
        {
            Signal signal = null;
            switch (_type)
            {
                case (int)DHSignalType.SignalType_SignalSource:
                    signal = CreateSignalSourceSignal();
                    break;
                default: break;
            }
            return signal;
        }
        /// <summary>
        /// Unlike CreateRenneliaSignal, this attaches no data index or data operator to the signal.
        /// </summary>
        private SignalSourceSignal CreateSignalSourceSignal()
        {
            SignalSourceSignal signal = new SignalSourceSignal();
            InitSignal(signal);

            AddDesSignal(signal);
            return signal;
        }

        /// <summary>
        /// Returns the first signal that matches both channel ID and cell ID, or null.
        /// </summary>
        public virtual SignalSourceSignal FindSignalSourceSignal(int nChannelID, int nCellID)
        {
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                SignalSourceSignal OriSourceSignal = m_DesSignals[i] as SignalSourceSignal;
                if (OriSourceSignal != null && OriSourceSignal.GetSignalSourceAttri().m_nChnID == nChannelID
                    && OriSourceSignal.GetSignalSourceAttri().m_MacCellID == nCellID)
                {
                    return OriSourceSignal;
                }
            }
            return null;
        }
    }
}
