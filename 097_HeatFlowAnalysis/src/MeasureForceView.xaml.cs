/*
 * Hosts a run tree, a recorder view and a bottom table, and gives all three one MeasureForceModel
 * created in the constructor, so they work on shared state. Init must run before the children are
 * used, since it passes them the model. Close disposes each child control that exists.
 */
using System.Windows;
using System.Windows.Controls;
using ObdeVio;
using Algorithm;
using Display;
using Common;
using OperatorRespond;
using DisplayCommon;
using FenbeVel;

namespace HeatFlowAnalysis
{
    /// <summary>
    /// MeasureForceView.xaml 的交互逻辑
    /// </summary>
    public partial class MeasureForceView : UserControl
    {
        private MeasureForceModel m_MeasureForceModel;

        public MeasureForceView()
        {
            InitializeComponent();
            // Taking focus once loaded lets keyboard input reach this view.
            this.Loaded += new RoutedEventHandler(MeasureForceView_Loaded);
            m_MeasureForceModel = new MeasureForceModel();
        }

        void MeasureForceView_Loaded(object sender, RoutedEventArgs e)
        {
            this.Focus();
        }

        /// <summary>
        /// 初始化,重新分析MDI下来之后,需要重新构造控件
        /// </summary>
        public void Init()
        {
            RemoveEvent();
            // InitUI runs between RemoveEvent and AddEvent, so the children receive the model
            // before any events are wired.
            InitUI();
            AddEvent();
        }

        private void AddEvent()
        {
          
        }

        private void RemoveEvent()
        {
           
        }

        /// <summary>
        /// 重绘树型结构
        /// </summary>
        public void RefreshTreeControl()
        {
            m_RunTreeControl.InitTree();
        }

        private void InitUI()
        {
            // All three children get the same model object, so a change made through one is seen
            // by the others.
            m_RunTreeControl.SetParam(m_MeasureForceModel);
            m_RecorderView.SetParam(m_MeasureForceModel);
            m_BottomTable.SetParam(m_MeasureForceModel);
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public void Close()
        {
            Dispose();
        }

        private void Dispose()
        {
            // Each child is checked for null before Dispose, so a missing control is skipped
            // instead of throwing.
            if (m_RunTreeControl != null)
            {
                m_RunTreeControl.Dispose();
            }
            if (m_RecorderView != null)
            {
                m_RecorderView.Dispose();
            }
            if (m_BottomTable != null)
            {
                m_BottomTable.Dispose();
            }
        }

        public void SetChartStyle(ChartStyleParamSet style)
        {
            m_RecorderView.SetChartStyle(style);
        }
    }
}
