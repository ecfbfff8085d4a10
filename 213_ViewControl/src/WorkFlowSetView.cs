using System.Windows;
using System.Windows.Controls;
using Display;

namespace ViewControl
{
    /// <summary>
    /// WorkFlowSetView.xaml 的交互逻辑
    /// 用于设置属性参数界面的使用（demo）
    /// </summary>
    public partial class WorkFlowSetView : UserControl, IParamControl
    {
        /// <summary>
        /// Replaced by SetChat; the instance created in the constructor only keeps the field
        /// non-null before a chat is attached.
        /// </summary>
        private WorkFlowChat m_WorkFlowChat;
        public WorkFlowSetView()
        {
            InitializeComponent();
            m_WorkFlowChat = new WorkFlowChat();
        }
        /// <summary>
        /// 开放给父界面使用的接口,
        /// 父界面通过此函数获得要显示的属性界面。IParamControl接口为DHFFDisplayControl公共接口，实现此接口
        /// 一般用于设置工作流对应的输入输出参数或者通道的参数
        /// </summary>
        /// <returns></returns>
        public UserControl GetParamControl()
        {
            //此例程返回本身界面为例。一般情况下，用户要根据显示属性的实际情况实现新界面，并返回该界面。
            return this;
        }
        /// <summary>
        /// 开放给父界面使用的接口,设置与父界面关联的Chat,
        /// 用于获取、显示当前chat的输入输出信息，并将显示属性界面修改后的值传给chat.
        /// </summary>
        /// <param name="chat"></param>
        /// <param name="control"></param>
        public void SetChat(Chat chat, CommonControl control)
        {
            // The as cast leaves the field null when the chat passed in is not a WorkFlowChat.
            m_WorkFlowChat = chat as WorkFlowChat;
        }
        /// <summary>
        /// 暂时不用
        /// </summary>
        public void ResetParam()          //用于有参数文件的情况，父界面传进参数文件名，调用该函数设置本界面的参数值
        {
        }
        /// <summary>
        /// 设置是否同步；当前界面不支持同步，不做处理
        /// </summary>
        /// <param name="bSync"></param>
        public void SetViewSync(bool bSync)
        {
        }
        /// <summary>
        /// 暂时不能用
        /// </summary>
        /// <param name="control"></param>
        public void AddChildControl(UserControl control)
        {
            return;
        }
        /// <summary>
        /// 用户获取UserControl中checkbox；一般情况下子类界面实现该函数，如当前界面不支持同步，则返回null；
        /// </summary>
        /// <returns></returns>
        public CheckBox GetViewSyncCheckBox()
        {
            // Returning null tells the parent this view has no sync checkbox.
            return null;
        }
        /// <summary>
        /// 暂时不用
        /// </summary>
        public void DisposeControl()
        {
            return;
        }
    }
}
