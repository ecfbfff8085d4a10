/*
 * Hosts a MainPanel as WPF content inside a chart control. It relays the host's cursor, time-area,
 * signal selection and sampling calls to that panel and, when one exists, to the panel's nested
 * FFT control. Init copies the analysis flag, project and online query into the panel and, unless
 * IsForWord is set, creates a second view through the plugin manager for the panel's FFT display.
 * Base-class handling runs before the panel is told, and closing the chat disposes the panel.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using ObdeVio;

namespace ViewControl
{
    class ModelControl : WpfControl
    {
        #region 成员变量
        public MainPanel MainControl;
        #endregion
        #region 构造函数
        /// <summary>
        /// isForWord is stored on the panel rather than here, and Init reads it back from there to
        /// decide whether to build the nested view.
        /// </summary>
        public ModelControl(MainPanel mainControl, bool isForWord = false)
        {
            MainControl = mainControl;
            m_CanExportToWord = true;
            m_CanResetCursor = false;
            this.Content = MainControl;
            this.MainControl.IsForWord = isForWord;
        }
        #endregion


        #region 私有函数

        /// <summary>
        /// ModelView.SetChat calls this once, after the first chat is attached. The nested view
        /// goes to InitFFTODS only if both returned parts are non-null; InitMpType runs in either
        /// mode.
        /// </summary>
        public void Init()
        {
            this.MainControl.IsAnalysis = this.m_IsAnalysis;
            this.MainControl.Project = this.m_Project;
            this.MainControl.OnlineQuery = this.m_OnlineSignalQuery;
            if (!this.MainControl.IsForWord)
            {
                CommonControl commonControl;
                IParamControl paramControl;
                //根据不同的图形类型取得chatid号
                //实频谱
                CreateViewPanel(this.m_DataPreView, "499716D9-63DD-4FBA-854A-0AEE1FED679E", null, 300, 300, false, out commonControl, out paramControl);
                if (commonControl != null && paramControl != null)
                {
                    this.MainControl.InitFFTODS(commonControl as BaseControl, paramControl);
                }
            }
            this.MainControl.InitMpType();
        }

        public override void SetTimeArea(Algorithm.PreviewInfo info)
        {
            base.SetTimeArea(info);
            // The panel is moved to the new anchor after the base class has stored the time area,
            // and the nested FFT control is updated last.
            MainControl.SetAnchorPoint(info.InstantIndex, info.YellowLinePos);
            if (this.MainControl.m_FFTControl != null)
            {
                this.MainControl.m_FFTControl.SetTimeArea(info);
            }
        }
        public override void SetAnchorPoint(int nIntantIndex, double dbPoint)
        {
            base.SetAnchorPoint(nIntantIndex, dbPoint);

            MainControl.SetAnchorPoint(nIntantIndex, dbPoint);
            if (this.MainControl.m_FFTControl != null)
            {
                this.MainControl.m_FFTControl.SetAnchorPoint(nIntantIndex, dbPoint);
            }
        }

        protected override void InitPopMenu()
        {
            base.InitPopMenu();

            // When m_IsRunInWord or m_IsAnalysis is set, a fresh menu is assigned to m_ViewPopMenu
            // before the export-to-image entry is added to it.
            if (m_IsRunInWord || m_IsAnalysis)
            {
                ContextMenuStrip popupMenu;
                popupMenu = new System.Windows.Forms.ContextMenuStrip();
                m_ViewPopMenu = popupMenu;
                SetMenuForExport((int)MainWindowInterface.LOGAREATOBMP, "10505", ToBmpInWord);
            }
        }

        #endregion

        /// <summary>
        /// Fills the plugin manager with this control's preview, analysis flag and main controller
        /// before asking it for the control pair. It then applies the current chart style to the
        /// new chat and binds the parameter control to that chat.
        /// </summary>
        void CreateViewPanel(Algorithm.IDataPreview preview, string chatserialnumber, List<string> lstPrjControl, int nWidth, int nHeight, bool isProjectChat, out CommonControl baseControl, out IParamControl paramcontrol)
        {
            baseControl = null;
            paramcontrol = null;

            ChatPluginManage pluginManager = new ChatPluginManage();


            pluginManager.m_DataPreview = preview;
            pluginManager.m_isAnalysisStatus = m_IsAnalysis;
            pluginManager.m_MainController = m_MainController;
            pluginManager.GetBaseControl(chatserialnumber, nWidth, nHeight, lstPrjControl, isProjectChat, out baseControl, out paramcontrol);

            baseControl.GetChat().SetStyleParam(m_MainController.GetChartStyle().GetStyle());
            paramcontrol.SetChat(baseControl.GetChat(), baseControl);
        }
        //选择显示basecontrol视图的信号变化
        public override void ChangeSelectLine(Algorithm.SignalInfo signainfo)
        {
            MainControl.ChangeSelectLine(signainfo);
        }
        public override void ChangeSelectLine(List<Algorithm.SignalInfo> lstsignainfo, bool bAdd)
        {
            MainControl.ChangeSelectLine(lstsignainfo, bAdd);
        }

        //添加上因导出word, 获取控件全部序号时没有增加此视图时序号的bug
        public override string[] GetSelectSignal()
        {
            return MainControl.GetSelectSignal();
        }

        #region  interface Algorithm.IBasicProcessor
        /// <summary>
        /// The panel learns of the new sample after the base class, and the value returned is the
        /// base class's result alone.
        /// </summary>
        public override bool PrepareSample(Algorithm.Sample_Info sampleinfo)
        {
            bool ret = base.PrepareSample(sampleinfo);

            MainControl.PrepareSample(sampleinfo);

            return ret;
        }

        public override bool EndSample()
        {
            bool ret = base.EndSample();

            MainControl.EndSample();

            return ret;
        }
        #endregion

        public override void CloseChat()
        {
            base.CloseChat();
            MainControl.Dispose();
        }
    }

}
