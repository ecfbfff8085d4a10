/*
 * Hosts the WPF WorkFlowView inside a Windows Forms based WpfControl and ties it to the sampling
 * lifecycle. A mode read from the hardware INI file decides whether the view is shown: at 0 the
 * constructor leaves the content empty and painting collapses the view once a chat exists.
 * Sampling that saves data enables the view's buttons in PrepareSample and disposes the view in
 * EndSample. InitUI subscribes to machine link changes and CloseChat removes that subscription.
 */
using System;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Windows;
using Display;
using Algorithm;
using Common;

namespace ViewControl
{
    /// <summary>
    /// 继承自自定义的WpfControl,其中包含Chat等一些属性
    /// </summary>
    public class WorkFlowControl : WpfControl
    {
        private System.ComponentModel.IContainer components;
        private bool m_IsSamplingSave;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        /// <summary>
        /// Created together with the control, even when mode 0 keeps it out of the content.
        /// </summary>
        private WorkFlowView MainView = new WorkFlowView();
        public WorkFlowControl()
        {
            if (GetMode() == 0)
            {
                return;
            }
            this.Content = MainView;
        }
        /// <summary>
        /// 初始化UI
        /// </summary>
        public void InitUI()
        {
            this.MainView.SetParam(this.m_MainController, m_MainController.GetOnlineAnalysisTime() as AnalysisTime);
            // Paired with the unsubscription in CloseChat; without it the hardware controller
            // would keep calling this control.
            m_MainController.GetHardWareCtrl().MacLinkChanged += new EventHandler<EventArgs>(AutoConnectMachine_MacLinkChanged);
        }
        private void AutoConnectMachine_MacLinkChanged(object sender, EventArgs e)
        {
            if (GetMode() > 0)
            {
                // In any nonzero mode every link change calls RS485AutoControl with zero, null, an
                // empty string and a null pointer.
                m_MainController.GetHardWareCtrl().RS485AutoControl(0, null, "", IntPtr.Zero);
            }
        }
        /// <summary>
        /// PrepareSample重载
        /// </summary>
        /// <param name="sampleinfo"></param>
        /// <returns></returns>
        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            m_IsSamplingSave = false;
            //如果采样要求要保存数据
            if (sampleinfo.m_IsSaveData)  //(整个software采样要求是否存储数据)
            {
                MainView.SetAllBtnEnable(true);
                // Remembered so EndSample disposes the view only after runs that saved data.
                m_IsSamplingSave = true;
            }
            bool isSuccess = base.PrepareSample(sampleinfo);
            return isSuccess;
        }
        /// <summary>
        /// 采集结束时同步View界面数
        /// </summary>
        public override bool EndSample()
        {
            if (m_IsSamplingSave)
            {
                m_MainController.ShowTip("结束中...", false);
                MainView.Dispose();
                m_IsSamplingSave = false;
                m_MainController.HideTip();
            }
            // Buttons are disabled after every run, saving or not.
            MainView.SetAllBtnEnable(false);
            return base.EndSample();
        }
        /// <summary>
        /// 关闭窗口 
        /// 在停止文件采集前调用
        /// </summary>
        public override void CloseChat()
        {
            m_MainController.GetHardWareCtrl().MacLinkChanged -= AutoConnectMachine_MacLinkChanged;
            base.CloseChat();
        }
        /// <summary>
        /// 每次chat覆盖时判断参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void BaseControl_Paint(object sender, PaintEventArgs e)
        {
            base.BaseControl_Paint(sender, e);
            if(GetMode() == 0 && m_Chat != null)
            {
                MainView.SetVisiblity(Visibility.Collapsed);
            }
        }

        /// <summary>
        /// 手动控制、自动控制方式切换
        /// </summary>
        /// <returns></returns>
        private int GetMode()
        {
            ObdeVio.CommonIniFile ini = new ObdeVio.CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
            // The file is read again on each call, so a changed setting is picked up at the next
            // construction, paint or link change; the last argument is the default passed to
            // ReadInt.
            int nResult = ini.ReadInt("SystemParameter", "StartByHandOrAuto", 0);
            return nResult;
        }
    }    
}
