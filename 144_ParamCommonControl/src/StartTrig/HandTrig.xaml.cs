/*
 * Parameter view for the manual start-trigger case; it has no inputs or handlers, so Refresh and
 * Dispose do nothing and the class only decides its own visibility.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace ParamCommonControl.StartTrig
{
    /// <summary>
    /// HandTrig.xaml 的交互逻辑
    /// </summary>
    public partial class HandTrig : IParamView
    {
        public HandTrig()
        {
            InitializeComponent();
        }

        #region IParamView
        /// <summary>
        /// 刷新界面
        /// </summary>
        public override void Refresh()
        {
            //nothing to do
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public override void Dispose()
        {
            //nothing to do
        }
        /// <summary>
        /// 采集类型为：存储，启动条件为手动模式
        /// </summary>
        public override bool GetVisibility()
        {
            int nTeamID = GetCurrentTeamId();
            // Visible only for store type 1 combined with start-store type 0 of the current team;
            // every other pair hides the view.
            if (m_InstrumentManage.GetStoreType() == 1 && m_InstrumentManage.GetStartStoreType(nTeamID) == 0)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region 界面验证

        #endregion

        #region 按键事件
       
        #endregion

    }
}
