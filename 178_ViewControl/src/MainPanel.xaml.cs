/*
 * Hosts the sound-statistics wizard: Previous, Next and Calculate buttons above a border whose
 * child is the step view the SoundStatMgr currently holds. Each button forwards to the manager.
 * Navigation and layout loading are followed by RefreshUI, which re-reads the enabled states and
 * swaps the border's child. The manager owns the views and does the work; this panel only reflects
 * its state.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Algorithm;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using MSOffice;
using FenbeVel;
using Display;
using ObdeVio;

namespace ViewControl
{
    public partial class MainPanel : System.Windows.Controls.UserControl
    {
        #region 字段
        private SoundStatMgr m_SoundStatMgr;
        #endregion
        public MainPanel()
        {
            InitializeComponent();
            m_SoundStatMgr = new SoundStatMgr();
        }

        #region 公共方法

        /// <summary>
        /// Handlers are detached before and reattached after, so calling Init again does not stack
        /// duplicate handlers, and no click reaches the manager while it resets. The tip delegates
        /// are stored by the manager and used when the calculation step is built.
        /// </summary>
        public void Init(List<Signal> lstSignal, Action<string, bool> showTip, Action hideTip,double startTime, double endTime)
        {
            RemoveEvent();
            m_SoundStatMgr.Init(lstSignal, startTime, endTime, showTip, hideTip);
            RefreshUI();
            AddEvent();
        }

        #region 方法

        #region private

        /// <summary>
        /// At AlgorithmSet only Next is enabled; at Cal, Previous and Calculate are enabled. A null
        /// view empties the border, and reassigning the view already shown is skipped.
        /// </summary>
        private void RefreshUI()
        {
            btnPre.IsEnabled = m_SoundStatMgr.IsPreEnable();
            btnNext.IsEnabled = m_SoundStatMgr.IsNextEnable();
            btnCal.IsEnabled = m_SoundStatMgr.IsCalEnable();

            BaseView view = m_SoundStatMgr.GetShowView();
            if (view == null)
            {
                m_ContentBorder.Child = null;
                return;
            }

            if (m_ContentBorder.Child == view)
            {
                return;
            }
            m_ContentBorder.Child = view;
        }

        #endregion

        #endregion
        #endregion


        #region ViewChat可见方法

        public void ChangeTimeArea(double startTime, double endTime)
        {
            m_SoundStatMgr.ChangeTimeArea(startTime, endTime);
        }

        #endregion

        #region 事件

        private void AddEvent()
        {
            btnPre.Click += new RoutedEventHandler(btnPre_Click);
            btnNext.Click += new RoutedEventHandler(btnNext_Click);
            btnCal.Click += new RoutedEventHandler(btnCal_Click);
        }

        private void RemoveEvent()
        {
            btnPre.Click -= new RoutedEventHandler(btnPre_Click);
            btnNext.Click -= new RoutedEventHandler(btnNext_Click);
            btnCal.Click -= new RoutedEventHandler(btnCal_Click);
        }

        /// <summary>
        /// There is no RefreshUI here because calculating stays on the same step and view, and the
        /// CalView updates its own grid.
        /// </summary>
        private void btnCal_Click(object sender, RoutedEventArgs e)
        {
            m_SoundStatMgr.Cal();
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            m_SoundStatMgr.Next();
            RefreshUI();
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            m_SoundStatMgr.Pre();
            RefreshUI();
        }
        #endregion

        #region ViewChat公共方法
        public void SaveLayOut(System.Xml.XmlElement element)
        {
            m_SoundStatMgr.SaveLayOut(element);
        }
        public void LoadLayOut(System.Xml.XmlNode node)
        {
            // Loading can change the current step, so the buttons and the shown view are refreshed
            // afterwards.
            m_SoundStatMgr.LoadLayOut(node);
            RefreshUI();
        }
        public void SetStyleParam(Display.StyleParamter styleParamter)
        {
            m_SoundStatMgr.SetStyleParam(styleParamter);
        }
        public void Dispose()
        {
            RemoveEvent();
            m_SoundStatMgr.Dispose();
        }
        #endregion
    }
}
