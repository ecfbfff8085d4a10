/*
 * Trigger editor whose rows are DHValrolorTrigger controls. Its conditions live in the Valrolor
 * start list whatever IsStart holds. Signals come from analog, output, ValrolorIo and IO channels,
 * and digital and output groups are allowed. Adding a row stores the condition and pushes it to
 * the hardware without raising a parameter-changed event.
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
    /// 由于在多队时启动停止条件的逻辑复杂所以在大师的时候与普通的触发条件界面分开写
    /// </summary>
    internal class ValrolorTrig : SignalTrig
    {

        /// <summary>
        /// Each row in this view is a DHValrolorTrigger.
        /// </summary>
        protected override DHTrigger CreateDHTrigger()
        {
            return new DHValrolorTrigger();
        }

        /// <summary>
        /// HLSampleTrig reads the same list, so both views see and edit the same conditions.
        /// </summary>
        public override List<LevelTrigCondition> GetStoreLevel()
        {
            return m_InstrumentManage.GetValrolorAllStartStoreLevel();
        }

        /// <summary>
        /// Gathers analog, output, ValrolorIo and IO channels, in that order.
        /// </summary>
        protected override List<HardChannel> GetHardChannels()
        {
            List<HardChannel> lstRealHardChannel = new List<HardChannel>();
            //获取通道内无使能的硬件通道
            //采集通道的启动通道
            SignalTrigHelper.FillHardChannels(ChannelType.AnalogChannel, m_InstrumentManage, ref lstRealHardChannel);
            //开入开出通道的启动条件
            SignalTrigHelper.FillHardChannels(ChannelType.OutChannel, m_InstrumentManage, ref lstRealHardChannel);
            SignalTrigHelper.FillHardChannels(ChannelType.ValrolorIo, m_InstrumentManage, ref lstRealHardChannel);
            SignalTrigHelper.FillHardChannels(ChannelType.IoChannel, m_InstrumentManage, ref lstRealHardChannel);
            return lstRealHardChannel;
        }

        /// <summary>
        /// The store ignores IsStart here, but SetChannelTrigger still returns early when IsStart
        /// is false. Whether conditions reach the hardware therefore still depends on that flag.
        /// </summary>
        protected override void AddStoreLevel(LevelTrigCondition levelTrigCondition)
        {
            m_InstrumentManage.AddValrolorStartStoreLevel(levelTrigCondition);
        }

        protected override void DelStoreLevel(int index)
        {
            m_InstrumentManage.DelValrolorStartStoreLevel(index);
        }

        /// <summary>
        /// Group signals are included, so a new row may pick a digital or output group signal;
        /// SetChannelTrigger gives output group signals Out_Down polarity by default.
        /// </summary>
        protected override List<int> GetConsiderSignalType()
        {
            return new List<int>() { SIGNAL_TYPE.E_SIGNAL_ONLY_ONE_BIT,
            SIGNAL_TYPE.E_SIGNAL_DIGITALGROUP,
            SIGNAL_TYPE.E_SIGNAL_OUTPUTGROUP,
            SIGNAL_TYPE.E_SIGNAL_OUTPUT};
        }

        /// <summary>
        /// 添加触发条件规则
        /// </summary>
        /// <param name="element"></param>
        protected override void ClickAddButton(FrameworkElement element)
        {
            // No parameter-changed event is raised after the add, unlike in the base class.
            AddTrigger(null);
            SetChannelTrigger();
        }
    }
}
