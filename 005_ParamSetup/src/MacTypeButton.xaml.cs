/*
 * Small user control that forwards its button click, along with the control's instrument and
 * interface type codes, to subscribers of MacTypeClick.
 */
namespace ParamSetup
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// 机器类型的放大缩小按钮
    /// </summary>
    public partial class MacTypeButton : UserControl
    {
        /// <summary>
        /// These are static, so all instances share them; they are read only in the constructor, so
        /// a change affects only controls created afterwards.
        /// </summary>
        public static Double CtlWidth = 70;
        public static Double CtlHeight = 22;

        /// <summary>
        /// 机器类型的单机还是当时同步
        /// </summary>
        public int instrumentType;

        /// <summary>
        /// 机器接口的网口还是USB口接口
        /// </summary>
        public int interfaceType;

        /// <summary>
        /// 该机箱类型的放大缩小按钮是否点击
        /// </summary>
        public event Action<Int32, Int32, Button> MacTypeClick;

        /// <summary>
        /// 构造函数
        /// </summary>
        public MacTypeButton()
        {
            InitializeComponent();

            this.Width = CtlWidth;
            this.Height = CtlHeight;
        }

        /// <summary>
        /// 点击某个机箱类型的放大缩小按钮
        /// </summary>
        /// <param name="sender">事件来源</param>
        /// <param name="e">事件参数</param>
        private void btnMacType_Click(object sender, RoutedEventArgs e)
        {
            if (MacTypeClick != null)
            {
                // Passes the btn element rather than sender, plus the two int fields as they are
                // at click time; nothing is raised when there are no subscribers.
                MacTypeClick(instrumentType, interfaceType, btn);
            }
        }
    }
}
