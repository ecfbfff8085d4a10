/*
 * Base class for RS485 device panels. SetParam stores the main controller and the hardware
 * channel, then calls the InitUI hook so a subclass can build its controls from that channel.
 * Start and stop requests reach the hardware through SendStatus. TimeTickLoad prepares a
 * one-second dispatcher timer whose ticks call the RefreshDatas hook, but it does not start it;
 * subclasses start and stop it themselves.
 */
using System;
using System.Windows.Controls;
using Channel;
using Common;

namespace MilaRix
{
    public class RS485ViewBase:UserControl
    {
        protected IMainController m_MainController;
        protected HardChannel m_HardChannel;

        public bool IsStart = false;
        /// <summary>
        /// Null until TimeTickLoad runs, which is why Dispose checks it before removing the tick
        /// handler.
        /// </summary>
        public System.Windows.Threading.DispatcherTimer m_Timer;
        public bool IsSampling;
        public bool IsDownLoad = false;

        public void SetParam(IMainController mainController,HardChannel hardchannel)
        {
            m_MainController = mainController;
            m_HardChannel = hardchannel;
            InitUI();
        }

        public HardChannel GetRS485HardChannel()
        {
            return m_HardChannel;
        }

        protected void TimeTickLoad()
        {
            m_Timer = new System.Windows.Threading.DispatcherTimer();
            m_Timer.Interval = System.TimeSpan.FromSeconds(1);
            m_Timer.Tick += new EventHandler(m_Timer_Tick);
        }

        void m_Timer_Tick(object sender, EventArgs e)
        {
            RefreshDatas();
        }

        protected virtual void InitUI()
        {}

        /// <summary>
        /// Builds a key from the current channel and puts the status code into its first
        /// coefficient: 1 from SendStart, 2 from SendStop. It returns whatever the hardware control
        /// reports. SetParam must run first, because both fields are dereferenced here.
        /// </summary>
        protected bool SendStatus(float status)
        {
            Channel_Key channelkey = new Channel_Key(m_HardChannel);
            channelkey.m_fltCoief1 = status;
            return m_MainController.GetHardWareCtrl().ComAutoControllInstrument(channelkey);
        }

        public virtual bool SendStop()
        {
            return SendStatus(2);
        }

        public virtual bool SendStart()
        {
            return SendStatus(1);
        }

        public virtual void DownLoadParam()
        {}

        public virtual void Dispose()
        {
            if (m_Timer != null)
            {
                m_Timer.Tick -= new EventHandler(m_Timer_Tick);
            }
        }

        protected virtual void RefreshDatas()
        {}

        public virtual void SetBtnEnable(bool isenable)
        {}

        public virtual void SetDownBtnEnable(bool isenable)
        { }
    }
}
