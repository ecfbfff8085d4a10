/*
 * User control that acts as its own parameter panel for IParamControl callers. GetParamControl
 * returns this same instance, so whatever hosts the panel places this control directly.
 */
using System.Windows;
using System.Windows.Controls;

namespace ViewControl
{
    public partial class PlaneChannelView : System.Windows.Controls.UserControl, IParamControl
    {
        public PlaneChannelView()
        {
            InitializeComponent();
        }

        #region 参数配置接口
        //获取参数配置界面
        public System.Windows.Controls.UserControl GetParamControl()
        {
            return this;
        }

        //更改显示的图谱
        public void SetChat(Display.Chat chat, CommonControl control)
        {
        }

        //还原参数
        public void ResetParam()
        {

        }

        public void SetViewSync(bool bSync)
        {
            
        }

        public void AddChildControl(System.Windows.Controls.UserControl control)
        {

        }

        /// <summary>
        /// Returns null, so callers get no view-sync check box from this control.
        /// </summary>
        public System.Windows.Controls.CheckBox GetViewSyncCheckBox()
        {
            return null;
        }

        public void DisposeControl()
        {

        }
        #endregion
    }
}
