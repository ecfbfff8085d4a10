/*
 * Window that hosts a StoringRule control and closes on OK. SetParam configures the control from
 * the main controller. The Closed handler detaches the OK handler, removes the control from the
 * panel and disposes it.
 */
using System.Windows;
using System;
using Common;
using Algorithm;
namespace ParamCommonControl
{
    
    /// <summary>
    /// 规则选项窗口
    /// </summary>
    public partial class StoreRuleWindow : Window
    {
        /// <summary>
        /// 存储规则控件
        /// </summary>
        private StoringRule m_StoringRule;
        /// <summary>
        /// 构造函数
        /// </summary>
        public StoreRuleWindow()
        {
            InitializeComponent();
            m_StoringRule = new StoringRule();
            // m_StoringRule is created once here and lives until the window closes.
            controlPanel.Child = m_StoringRule;
            Closed += StoreRuleWindow_Closed;
        }
        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="iMainController"></param>
        public void SetParam(IMainController iMainController)
        {
            // After the window has closed, the control is null and SetParam does nothing.
            if (m_StoringRule == null)
            {
                return;
            }
            // Removing the handler before adding it keeps a single OK handler even when SetParam
            // is called more than once.
            RemoveEvent();//先移除事件
            string tmp = iMainController.GetQuery().GetDataValue("IsProjectPathVisible");
            bool bv = false;
            // Only the exact value "1" shows the project path and the left tree; any other value,
            // including null, hides both.
            if (tmp == "1")
            {
                bv = true;
            }
            m_StoringRule.SetProjectPathVisible(bv);
            m_StoringRule.SetLeftTreeVisible(bv);
            m_StoringRule.SetSearchInstrument(iMainController, iMainController.GetHardWareCtrl(), iMainController.GetOnlineAnalysisTime() as AnalysisTime);
           AddEvent();//添加事件
        }
        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvent()
        {
            btnOK.Click += btnOK_Click;
        }
        /// <summary>
        /// 移除事件
        /// </summary>
        private void RemoveEvent()
        {
            btnOK.Click -= btnOK_Click;
        }
        /// <summary>
        /// 确定事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        /// <summary>
        /// 窗口关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StoreRuleWindow_Closed(object sender, EventArgs e)
        {
            RemoveEvent();
            // The control is detached from the panel before it is disposed and the reference
            // cleared.
            this.controlPanel.Child = null;
            if (m_StoringRule != null)
            {
                m_StoringRule.Dispose();
                m_StoringRule = null;
            }
        }
    }
}
