/*
 * WPF user control that hosts two WinForms ShearWaveChart instances and a depth label for a
 * ShearWaveSingleModel. SetParam must be called first. It stores the model and the signal list,
 * then runs Init, which detaches the model's DepthAndLchanged handler, builds the UI and attaches
 * the handler again. When the model raises that event, the depth text is refreshed and both charts
 * recompute speed. UpdateChartCursor moves both chart cursors and saves the model's XML.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Common;
using Microsoft.Win32;
using System.Windows.Interop;

namespace ViewControl
{
    /// <summary>
    /// MainPanel.xaml 的交互逻辑
    /// </summary>
    public partial class MainPanel : UserControl
    {
        IMainController m_MainController; 
        Algorithm.IProject m_IProject;
        public ShearWaveSingleModel m_ShearWaveSingleModel;
        /// <summary>
        /// Chart 1 is initialized with true and chart 2 with false. Both stay null until
        /// CreateChart runs and are set back to null by Dispose.
        /// </summary>
        protected ShearWaveChart m_Chart1 = null;
        protected ShearWaveChart m_Chart2 = null;

        /// <summary>
        /// Signals are bound only when this list holds exactly two: the first goes to chart 1 and
        /// the second to chart 2.
        /// </summary>
        List<Algorithm.Signal> m_lstSignal;

        public MainPanel()
        {
            InitializeComponent();
        }

        public void SetParam(ShearWaveSingleModel model, IMainController _MainController, Algorithm.IProject project, List<Algorithm.Signal> lstSignal)
        {
            m_ShearWaveSingleModel = model;
            m_MainController = _MainController;
            m_IProject = project;
            m_lstSignal = lstSignal;
            Init();
        }

        public void Init()
        {
            // Removing before adding means that calling Init again does not stack a second
            // subscription.
            RemoveEvent();
            InitUI();
            AddEvent();
        }

        public void InitUI()
        {
            CreateChart();
            SetDepth();
        }

        void AddEvent()
        {
            m_ShearWaveSingleModel.DepthAndLchanged += new Action(m_ShearWaveSingleModel_DepthAndLchanged);
        }
        void RemoveEvent()
        {
            // Delegates made from the same instance method compare equal, so this new Action
            // removes the one that AddEvent added.
            m_ShearWaveSingleModel.DepthAndLchanged -= new Action(m_ShearWaveSingleModel_DepthAndLchanged);
        }
        void m_ShearWaveSingleModel_DepthAndLchanged()
        {
            SetDepth();
            // The charts exist here because Init runs CreateChart before AddEvent.
            m_Chart1.RecalSpeed();
            m_Chart2.RecalSpeed();
        }

        void CreateChart()
        {
            // Each chart is created only when its field is null, so a repeated Init reuses the
            // charts and only rebinds the signals.
            if (m_Chart1 == null)
            {
                m_Chart1 = new ShearWaveChart();
                m_Chart1.Init(true, m_ShearWaveSingleModel);
                m_ChartPanel1.Controls.Add(m_Chart1);
                m_Chart1.Dock = System.Windows.Forms.DockStyle.Fill;
            }
            if (m_Chart2 == null)
            {
                m_Chart2 = new ShearWaveChart();
                m_Chart2.Init(false, m_ShearWaveSingleModel);
                m_ChartPanel2.Controls.Add(m_Chart2);
                m_Chart2.Dock = System.Windows.Forms.DockStyle.Fill;
            }
            // With any count other than two, the charts are left without a signal view.
            if (m_lstSignal.Count == 2)
            {
                m_Chart1.SetChartView(m_lstSignal[0]);
                m_Chart2.SetChartView(m_lstSignal[1]);
            }
        }

        public void Dispose()
        {
            // Each chart is detached from its panel, closed, disposed and nulled before its host
            // is disposed, and the model handler is removed last.
            m_ChartPanel1.Controls.Clear();
            if (m_Chart1 != null)
            {
                m_Chart1.CloseChat();
                m_Chart1.Dispose();
                m_Chart1 = null;
            }
            chn1WindowFormHost.Dispose();
            m_ChartPanel2.Controls.Clear();
            if (m_Chart2 != null)
            {
                m_Chart2.CloseChat();
                m_Chart2.Dispose();
                m_Chart2 = null;
            }
            chn2WindowFormHost.Dispose();
            RemoveEvent();
        }

        public void SetDepth()
        {
            // The format text comes from language resource 53695, with the model depth as its
            // argument.
            tbShowDepth.Text = string.Format(ObdeVio.MultiLanguage.GetText(53695), m_ShearWaveSingleModel.m_nDepth);
        }

        public void PrepareSample()
        {
            // This needs CreateChart to have run, or the chart fields are null.
            m_Chart1.Reset();
            m_Chart2.Reset();
        }

        public void UpdateChartCursor(int startPos1, int startPos2, int ds1, int ds2)
        {
            // Each chart gets its own start position and ds value.
            m_Chart1.ChangeCursor(startPos1, ds1);
            m_Chart2.ChangeCursor(startPos2, ds2);
            //剪切波视窗移动后需要保存数据，其它视窗浏览会用到
            m_ShearWaveSingleModel.SaveXml();
        }
    }
}
