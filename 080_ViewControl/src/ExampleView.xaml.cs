using System.Windows;
using System.Windows.Controls;
using Display;

namespace ViewControl
{
    /// <summary>
    /// ExampleView.xaml 的交互逻辑
    /// </summary>
    public partial class ExampleView : System.Windows.Controls.UserControl, IParamControl
    {

        /// <summary>
        /// Empty parameter panel: the interface members below do nothing, and no view-sync checkbox
        /// is offered.
        /// </summary>
        public ExampleView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 获取XAML UserControl控件句柄
        /// </summary>
        /// <returns>XAML UserControl控件句柄</returns>
        public UserControl GetParamControl()
        {
            return this;
        }
        /// <summary>
        /// 设置Chat应用
        /// </summary>
        /// <param name="chat">Chat句柄</param>
        public void SetChat(Chat chat, CommonControl control)
        {

        }
        /// <summary>
        /// 复位参数显示
        /// </summary>
        public void ResetParam()
        {

        }
        /// <summary>
        /// 设置参数同步
        /// </summary>
        /// <param name="bSync">窗口是否同步</param>
        public void SetViewSync(bool bSync)
        {

        }
        /// <summary>
        /// 添加子控件
        /// </summary>
        /// <param name="control"></param>
        public void AddChildControl(System.Windows.Controls.UserControl control)
        {

        }
        /// <summary>
        /// Null means this view has no sync checkbox.
        /// </summary>
        public System.Windows.Controls.CheckBox GetViewSyncCheckBox()
        {
            return null;
        }
        /// <summary>
        /// 销毁控件
        /// </summary>
        public void DisposeControl()
        {

        }
  


       
    }
}
