/*
 * Hosts the AC speciality view inside the chart framework: the constructor builds one
 * ACSpecialityGlobal and shows its main panel, and Init links that global to the parameter view,
 * the controller and a signal source. In analysis mode with a project the source is the project's
 * active run; otherwise it is the online signal query. FindAllSignal makes the same choice each
 * time signals are reloaded. Sampling start and end, time-area changes and style changes are
 * passed to the global's main panel, and CloseChat removes all three handlers Init attached before
 * disposing the global.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Display;
using System.Windows.Forms;
using ObdeVio;
using Algorithm;

namespace ViewControl
{
    public class ACSpecialityControl : WpfControl
    {
        private ACSpecialityGlobal m_Global;
        public ACSpecialityControl()
        {
            m_Global = new ACSpecialityGlobal();
            Content = m_Global.m_MainPanel;//设置界面
        }

        /// <summary>
        /// Copies the base-class controller and analysis flag into the global before calling its
        /// Init, so the global has them while it initialises. ChatPlugin.GetBaseControl calls this
        /// after InitBaseControl, passing the parameter view it created.
        /// </summary>
        public void Init(ACSpecialityView ampView)
        {
            m_Global.m_ACSpecialityView = ampView;
            m_Global.m_MainController = m_MainController;
            m_Global.m_IsAnalysis = m_IsAnalysis;

            ILookupSignal querySignal = null;
            if (m_IsAnalysis && m_Project != null)
            {
                querySignal = m_Project.GetActiveIRun();
            }
            else
            {
                querySignal = m_OnlineSignalQuery;
            }
            m_Global.Init(querySignal);

            Chat chat = GetChat();
            // The chat answers queries and saves layout through m_StaticGlobal, so it gets the
            // global here; until then its ReSetStyleParam skips the global.
            if (chat is ACSpecialityChat)
            {
                (chat as ACSpecialityChat).m_StaticGlobal = m_Global;
            }

            {
                Chat chat1 = m_Global.m_MainPanel.m_Chart1.GetChat();
                // Both charts report their max/min changes to SetPreViewMaxMin; CloseChat removes
                // these same subscriptions.
                chat1.ChatMaxMinChanged += new Func<object, ChatMaxMinEventArgs, bool>(SetPreViewMaxMin);
            }

            {
                Chat chat2 = m_Global.m_MainPanel.m_Chart2.GetChat();
                chat2.ChatMaxMinChanged += new Func<object, ChatMaxMinEventArgs, bool>(SetPreViewMaxMin);
            }

            if (m_Project != null)
            {
                m_Project.ActiveRunChanged += new EventHandler<EventActiveRunArgs>(m_Project_ActiveRunChanged);
            }
            // If the control opens while sampling is already running, the parameter view is locked
            // and a sample is prepared with an empty Sample_Info, as if sampling had just started.
            if (m_MainController.IsSampling())
            {
                m_Global.m_ACSpecialityView.SetControlStatus(false);
                PrepareSample(new Sample_Info());
            }
        }

        void m_Project_ActiveRunChanged(object sender, EventArgs e)
        {
            UpdateSignal();
        }

        public void UpdateSignal()
        {
            List<Signal> lstSignal;
            FindAllSignal(out lstSignal);
            m_Global.ReloadWpfGroupInfo(lstSignal);
        }

        /// <summary>
        /// Collects signals of the five listed types. With no source (no active run and no online
        /// query) the list stays empty, and the groups are rebuilt against an empty list.
        /// </summary>
        private void FindAllSignal(out List<Signal> lstAllSignal)
        {
            lstAllSignal = new List<Signal>();
            List<int> lstSignalTypeId = new List<int>();

            lstSignalTypeId.Add((int)SignalType.SIGNAL_RECORD);//录波
            lstSignalTypeId.Add((int)SignalType.SIGNAL_TIMER);//定时
            lstSignalTypeId.Add((int)SignalType.SIGNAL_SWITCH);//动作余量
            lstSignalTypeId.Add((int)SignalType.SIGNAL_PD);
            lstSignalTypeId.Add((int)SignalType.SIGNAL_FAULT);

            ILookupSignal querySignal = null;
            if (m_IsAnalysis && m_Project != null)
            {
                querySignal = m_Project.GetActiveIRun();
            }
            else
            {
                querySignal = m_OnlineSignalQuery;
            }
            if (querySignal != null)
            {
                querySignal.FindSignal(lstSignalTypeId, ref lstAllSignal,
                   true, false);
            }
        }
        /// <summary>
        /// A new delegate for the same target and method compares equal to the one added in Init,
        /// so these removals detach the original handlers.
        /// </summary>
        public override void CloseChat()
        {
            Chat chat1 = m_Global.m_MainPanel.m_Chart1.GetChat();
            chat1.ChatMaxMinChanged -= new Func<object, ChatMaxMinEventArgs, bool>(SetPreViewMaxMin);

            Chat chat2 = m_Global.m_MainPanel.m_Chart2.GetChat();
            chat2.ChatMaxMinChanged -= new Func<object, ChatMaxMinEventArgs, bool>(SetPreViewMaxMin);

            if (m_Project != null)
            {
                m_Project.ActiveRunChanged -= new EventHandler<EventActiveRunArgs>(m_Project_ActiveRunChanged);
            }
            m_Global.Dispose();
            base.CloseChat();
        }

        /// <summary>
        /// Only in online mode is the preview selection reset and the parameter view locked. In
        /// both modes the panel prepares first and then receives the sample info, and the base
        /// result is returned unchanged.
        /// </summary>
        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            bool bRet = base.PrepareSample(sampleinfo);

            if (!m_IsAnalysis)
            {
                m_Global.m_MainPanel.CommonPreviewChangeSelectLine();//预览区域召唤不改变当前空值方加载的数据长度
                m_Global.m_ACSpecialityView.SetControlStatus(false);
            }

            m_Global.m_MainPanel.PrepareSample();
            m_Global.m_MainPanel.PrepareSampleInfo(sampleinfo);
            return bRet;
        }

        /// <summary>
        /// Unlocks the parameter view in every mode, undoing the lock set in Init or PrepareSample.
        /// </summary>
        public override bool EndSample()
        {
            bool bRet = base.EndSample();

            m_Global.m_MainPanel.EndSample();
            m_Global.m_ACSpecialityView.SetControlStatus(true);

            return bRet;
        }

        /// <summary>
        /// Only analysis mode with non-null info forwards the time area to the panel; online mode
        /// stops after the base call.
        /// </summary>
        public override void SetTimeArea(PreviewInfo info)
        {
            base.SetTimeArea(info);

            if (info != null && m_IsAnalysis)
            {
                long m_nFileStart = (long)info.StartTime;
                int m_nSampleFreq = (int)info.SampleFreq;

                long m_nFileEnd = (long)info.EndTime;
                long m_nFileStep = (long)info.StartTime;
                int m_nSigleFreq = (int)info.SampleFreq;

                m_Global.m_MainPanel.SetTimeArea(info);
            }
        }

        public void SetSytleParam(StyleParamter styleParamter)
        {
            m_Global.m_MainPanel.SetStyleParamter(styleParamter);
        }
    }
}
