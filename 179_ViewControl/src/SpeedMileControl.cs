/*
 * Wraps MainPanel as the content of a chart control and creates the recorder chart it shows,
 * through the plugin manager with a fixed identifier. The constructor builds the panel and the
 * chart. Init later passes the analysis flag, preview, controller and project to both, and the
 * size handler keeps the chart fitted. Sampling start and end, signal selection, closing and
 * disposal go to MainPanel and the recorder chart, and the chart's mouse, key and delete events
 * are re-raised as this control's own.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Display;
using Common;
using ObdeVio;
using System.Drawing;
using System.Windows.Forms;
using Channel;
using Algorithm;

namespace ViewControl
{
    public class SpeedMileControl : WpfControl
    {
        /// <summary>
        /// 主面板
        /// </summary>
        public MainPanel MainPanel;
        /// <summary>
        /// 转速里程参数对象
        /// </summary>
        public SpeedMileParam m_SpeedMileParam;
        /// <summary>
        /// 记录仪通道图
        /// </summary>
        public CommonControl m_RecorderChart;
       
        /// <summary>
        /// 记录仪视图对象
        /// </summary>
        public IParamControl m_RecorderView;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="maincontroller">主控制器</param>
        public SpeedMileControl(IMainController maincontroller)
        {
            // The controller must be set before CreateRecorderView, which uses it for the plugin
            // manager and chart style. MainPanel must also exist first, because the new chart is
            // handed to it.
            m_MainController = maincontroller;
            m_SpeedMileParam = new SpeedMileParam();

            Content = MainPanel = new MainPanel();
            CreateRecorderView();
            this.SizeChanged += new EventHandler(SpeedMileControl_SizeChanged);
        }

        private void SpeedMileControl_SizeChanged(object sender, EventArgs e)
        {
            if (m_RecorderChart == null)
            {
                return;
            }
            // Keeps the chart as wide as this control and 53 less than the chart rectangle's
            // height; a rectangle 500 high gives 447.
            m_RecorderChart.Size = GetRecorderSize();

        }

        /// <summary>
        /// 创建记录仪图
        /// </summary>
        public void CreateRecorderView()
        {
            // The chart is created 53 shorter than this control, the same margin GetRecorderSize
            // keeps. It is handed to MainPanel only when both the chart and its parameter view
            // exist.
            CreateViewPanel(m_DataPreView, "68A2CEEA-53C9-41AF-A4D7-B661A92C8424", null, Width, Height - 53, false, out m_RecorderChart, out m_RecorderView);
            if (m_RecorderChart != null && m_RecorderView != null)
            {
                MainPanel.InitRecorderControl(m_RecorderChart as BaseControl, this);
            }
        }

        /// <summary>
        /// 获取记录仪图的尺寸
        /// </summary>
        /// <returns></returns>
        public System.Drawing.Size GetRecorderSize()
        {
            return new System.Drawing.Size(this.Width, GetChartRect().Height - 53);
        }


        /// <summary>
        /// 初始化不可预置参数部分
        /// </summary>
        public void Init()
        {
            // Reads m_DataPreView, m_IsAnalysis and m_Project at call time and copies them into
            // the chart and MainPanel.
            m_RecorderChart.SetDataPreview(m_DataPreView);
            (m_RecorderChart as BaseControl).SetIsAnalysis(m_IsAnalysis);
            m_RecorderChart.GetChat().m_isAnalysisChat = m_IsAnalysis;
            MainPanel.SetParam(m_IsAnalysis, m_SpeedMileParam, m_DataPreView.GetTimeArea(), m_MainController, m_Project);
        }

        /// <summary>
        /// 创建视图方法
        /// </summary>
        /// <param name="nWidth"></param>
        /// <param name="nHeight"></param>
        /// <param name="isProjectChat">时候是专题图</param>
        private void CreateViewPanel(IDataPreview preview, string chatserialnumber, List<string> lstPrjControl, int nWidth, int nHeight, bool isProjectChat, out CommonControl baseControl, out IParamControl paramcontrol)
        {
            // Both outputs start null and stay null if the plugin manager returns no control.
            baseControl = null;
            paramcontrol = null;

            ChatPluginManage mgr = new ChatPluginManage();
            mgr.m_DataPreview = preview;
            mgr.m_isAnalysisStatus = m_IsAnalysis;
            mgr.m_MainController = m_MainController;
            mgr.GetBaseControl(chatserialnumber, nWidth, nHeight, lstPrjControl, isProjectChat, out baseControl, out paramcontrol);
            if (baseControl == null)
            {
                return;
            }
            baseControl.GetChat().SetStyleParam(m_MainController.GetChartStyle().GetStyle());
            baseControl.InitControl(false);

            // Mouse, key and delete events of the inner chart are passed on as if this control
            // raised them.
            baseControl.MouseDown += new System.Windows.Forms.MouseEventHandler(baseControl_MouseDown);
            baseControl.MouseMove += new System.Windows.Forms.MouseEventHandler(baseControl_MouseMove);
            baseControl.MouseUp += new System.Windows.Forms.MouseEventHandler(baseControl_MouseUp);
            baseControl.KeyDown += new System.Windows.Forms.KeyEventHandler(baseControl_KeyDown);
            baseControl.EventDelPanel += new Action<CommonControl>(baseControl_EventDelPanel);
            paramcontrol.SetChat(baseControl.GetChat(), baseControl);
            // The title uses text ID 51701, the same ID the plugin registers as ChatNameID.
            baseControl.GetChat().m_strTitle = MultiLanguage.GetText(51701);

        }

        private void baseControl_EventDelPanel(CommonControl commonControl)
        {
            this.FireDelPanel();
        }

        private void baseControl_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            ProcessDialogKey(e.KeyData);
        }

        private void baseControl_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            BaseControl_MouseUp(this, e);
        }

        private void baseControl_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            BaseControl_MouseMove(this, e);
        }

        private void baseControl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            OnMouseDown(e);
        }

        /// <summary>
        /// 重写CommonControl中的接口
        /// </summary>
        public override void SetChat(Chat chat)
        {
            // Only stores the chat, with no further setup.
            m_Chat = chat;
        }

        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            bool bSample = base.PrepareSample(sampleinfo);
            // MainPanel locks tbFazhi only when sampling with data saving. The recorder chart is
            // prepared in every case, and the base result is returned.
            if (sampleinfo.m_IsSampling && sampleinfo.m_IsSaveData)
            {
                MainPanel.PrepareSample();
            }
            m_RecorderChart.PrepareSample(sampleinfo);
            return bSample;
        }

        public override bool EndSample()
        {
            //方法重载，如果需要使用此方法，请使用base.EndSample()调用基类方法
            MainPanel.EndSample();
            m_RecorderChart.EndSample();
            // The panel and recorder chart are ended before the base, and the base result is
            // returned.
            return base.EndSample();
        }

        public override void ChangeSelectLine(List<SignalInfo> lstSignalInfo, bool bAdd)
        {
            // The selected serial is copied to the recorder chart first, so it works from the same
            // selection.
            m_RecorderChart.m_SelSignalSerial = m_SelSignalSerial;
            (m_RecorderChart as BaseControl).ChangeSelectLine(lstSignalInfo, bAdd);
        }
        public override void ChangeSelectLine(SignalInfo signainfo)
        {
            m_RecorderChart.m_SelSignalSerial = m_SelSignalSerial;
            m_RecorderChart.ChangeSelectLine(signainfo);
        }


        public override void CloseChat()
        {
            //记录仪统计视图关闭
            MainPanel.Dispose();
            // MainPanel.Dispose has already cleared the shared list and closed the recorder chart;
            // the size handler is then detached before the base close.
            m_SpeedMileParam.RemoveAll();
            this.SizeChanged -= SpeedMileControl_SizeChanged;

            base.CloseChat();
        }


        /// <summary>
        /// 重写Dispose事件
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // The recorder chart is disposed after the base disposal.
            m_RecorderChart.Dispose();
        }

        
    }

}
