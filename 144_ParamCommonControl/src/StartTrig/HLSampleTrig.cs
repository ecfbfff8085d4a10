/*
 * Trigger editor whose rows are DHHLSampleTrigger controls. It keeps its conditions in the
 * Valrolor start list whatever IsStart holds, draws channels from analog and IO channels, and
 * offers one-bit and output signals.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Common;
using Channel;
using Algorithm;

namespace ParamCommonControl.StartTrig
{
    /// <summary>
    /// 启动+脉冲界面
    /// </summary>
    internal class HLSampleTrig : SignalTrig
    {
        /// <summary>
        /// Each row in this view is a DHHLSampleTrigger, sharing the same store list as
        /// ValrolorTrig.
        /// </summary>
        protected override DHTrigger CreateDHTrigger()
        {
            return new DHHLSampleTrigger();
        }

        public override List<LevelTrigCondition> GetStoreLevel()
        {
            return m_InstrumentManage.GetValrolorAllStartStoreLevel();
        }

        /// <summary>
        /// Analog channels are gathered first, then IO channels. SetParam turns this list into the
        /// channel-to-signal map.
        /// </summary>
        protected override List<HardChannel> GetHardChannels()
        {
            List<HardChannel> lstRealHardChannel = new List<HardChannel>();
            //获取通道内无使能的硬件通道
            //采集通道的启动通道
            SignalTrigHelper.FillHardChannels(ChannelType.AnalogChannel, m_InstrumentManage, ref lstRealHardChannel);
            SignalTrigHelper.FillHardChannels(ChannelType.IoChannel, m_InstrumentManage, ref lstRealHardChannel);
            return lstRealHardChannel;
        }

        protected override void AddStoreLevel(LevelTrigCondition levelTrigCondition)
        {
            m_InstrumentManage.AddValrolorStartStoreLevel(levelTrigCondition);
        }

        protected override void DelStoreLevel(int index)
        {
            m_InstrumentManage.DelValrolorStartStoreLevel(index);
        }

        /// <summary>
        /// Only these two signal types are offered, both when a new row picks a free signal and
        /// when a stored condition is matched back to a signal.
        /// </summary>
        protected override List<int> GetConsiderSignalType()
        {
            return new List<int>() { SIGNAL_TYPE.E_SIGNAL_ONLY_ONE_BIT,
            SIGNAL_TYPE.E_SIGNAL_OUTPUT};
        }

        /// <summary>
        /// 添加触发条件规则
        /// </summary>
        /// <param name="element"></param>
        protected override void ClickAddButton(FrameworkElement element)
        {
            // Unlike the base version, adding a row here raises no parameter-changed event; the
            // condition is only stored and pushed to the channels.
            AddTrigger(null);
            SetChannelTrigger();
        }
    }
}
