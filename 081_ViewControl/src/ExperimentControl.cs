/*
 * Hosts a WPF MainPanel inside a WpfControl and passes the sampling lifecycle and input events on
 * to that panel and to the ExpritmentView given to Init. Init must run before PrepareSample,
 * EndSample or an active-run change, because those call the stored view without a null check. The
 * signal source given to the view depends on m_IsAnalysis. In analysis mode it is the project's
 * active run, fetched again each time the project raises ActiveRunChanged; otherwise it is the
 * online signal query. CloseChat removes that handler and disposes the panel.
 */
using Algorithm;
using ObdeVio;
using Display;
using System;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Xml;

namespace ViewControl
{
    public class ExperimentControl : WpfControl
    {
        private MainPanel m_MainPanel;

        private ExpritmentView m_LoadExpritmentView;
        /// <summary>
        /// The panel gets its back-reference to this control before it becomes the content, and
        /// cursor resetting is turned off for this control.
        /// </summary>
        public ExperimentControl()
        {
            m_CanResetCursor = false;

            m_MainPanel = new MainPanel();
            m_MainPanel.ExperimentControl = this;

            this.Content = m_MainPanel;
        }

        /// <summary>
        /// Picks the source by mode: the project's active run in analysis mode, otherwise the
        /// online signal query. It is called again on each run change, so it always reflects the
        /// current active run.
        /// </summary>
        private ILookupSignal GetLookUpSignal()
        {
            ILookupSignal iLookUpSignal = null;
            if (m_IsAnalysis)
            {
                iLookUpSignal = m_Project.GetActiveIRun();
            }
            else
            {
                iLookUpSignal = m_OnlineSignalQuery;
            }

            return iLookUpSignal;
        }

        public void Init(ExpritmentView loadExpritmentView)
        {
            m_LoadExpritmentView = loadExpritmentView;

            //实验面板不显示录波数据的时候也不显示时间轴
            bool isHideTimeLine = false;
            // The time line is hidden only while the controller is sampling and that sampling is
            // not scope sampling; with no controller it stays shown.
            if(null != m_MainController && m_MainController.IsSampling() && !m_MainController.IsScopeSample())
            {
                isHideTimeLine = true;
            }

            loadExpritmentView.SetParam(m_MainPanel, m_MainController, GetLookUpSignal(), m_IsAnalysis, isHideTimeLine);

            if (m_IsAnalysis)
            {
                // Subscribed only in analysis mode. CloseChat removes it with a new delegate
                // instance, which works because delegates compare equal by target and method.
                m_Project.ActiveRunChanged += new EventHandler<EventActiveRunArgs> (ExperimentControl_ActiveRunChanged);
            }
        }

        void ExperimentControl_ActiveRunChanged (object sender, EventArgs e)
        {
            // Once the control is disposed, the event is ignored instead of being passed to the
            // view.
            if (this.IsDisposed)
            {
                return;
            }
            m_LoadExpritmentView.ChangeLookUpSignal(GetLookUpSignal());
        }

        public void SetSytleParam(StyleParamter styleParamter)
        {
            m_MainPanel.SetStyleParamter(styleParamter);
        }

        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            bool ret=base.PrepareSample(sampleinfo);

            bool isSampling = false;
            // The view is told that sampling started only when data is both sampled and saved.
            if (sampleinfo.m_IsSampling && sampleinfo.m_IsSaveData)
            {
                isSampling = true;
            }

            // Online mode only: the panel's signal list, data and balance values are refreshed
            // before the view starts.
            if (!m_IsAnalysis)
            {
                bool bSignalListChange = this.m_MainPanel.IsSignalListChanged();

                //如果是定点抓拍，则需要删除之前的数据及图标
                if(sampleinfo.m_IsSaveData && !sampleinfo.m_IsKeepSample)
                {
                    m_MainPanel.DeleteRecordFile();
                }

                //如果信号发生了变化或者是定点抓拍则需要重新填充信号信息
                if (bSignalListChange || (sampleinfo.m_IsSaveData && !sampleinfo.m_IsKeepSample))
                {
                    this.m_MainPanel.RestartSampleStatus();

                    this.m_MainPanel.ReFillSignalName();
                    this.m_MainPanel.ClearData();

                    // The number of RefreshUI passes is read as a number from text resource 38833,
                    // not from a constant.
                    int count = MultiLanguage.GetText(38833).ToInt();
                    for (int i = 0; i < count; i++)
                    {
                        this.m_MainPanel.RefreshUI(false);
                    }
                }

                // Balance data is fetched, applied and then used to refresh the shown values, in
                // that order, on every online prepare whether or not the signals changed.
                this.m_MainPanel.GetNewBalanceData();
                this.m_MainPanel.SetBalanceData();
                this.m_MainPanel.RefreshRealOrBalanceValue();
            }
            // Runs in both modes, after the base class has prepared.
            m_LoadExpritmentView.StartSample(isSampling);

            return ret;
        }

        public override bool EndSample()
        {
            bool ret = base.EndSample();

            m_LoadExpritmentView.StopSample();

            return ret;
        }

        public override void CloseChat()
        {
            m_Project.ActiveRunChanged -= new EventHandler<EventActiveRunArgs>(ExperimentControl_ActiveRunChanged);
            base.CloseChat();

            // The panel is disposed only after the base close has run.
            if (null != m_MainPanel)
            {
                m_MainPanel.Dispose();
            }
        }

        public void CalEnd()
        {
        }

        /// <summary>
        /// These Fire methods send forwarded WinForms input through the same handlers that native
        /// events use.
        /// </summary>
        public void FireKeyDownEvent(System.Windows.Forms.KeyEventArgs args)
        {
            ProcessDialogKey(args.KeyData);
        }

        public void FireMouseDownEvent(System.Windows.Forms.MouseEventArgs args)
        {
            OnMouseDown(args);
        }

        public void FireMouseMoveEvent(System.Windows.Forms.MouseEventArgs args)
        {
            BaseControl_MouseMove(this, args);
        }

        public void FireMouseUpEvent(System.Windows.Forms.MouseEventArgs args)
        {
            BaseControl_MouseUp(this, args);
        }

        public override void SaveLayOut(XmlElement element, int containerHeight, int containerWidth, ReplaceOnlineSignalInfo replaceInfo)
        {
            base.SaveLayOut(element, containerHeight, containerWidth, replaceInfo);
        }
    }
}
