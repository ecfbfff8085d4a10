/*
 * Hosts a channel-editing view in a window. SetChannelView puts the view in row 1 of gridRoot and
 * titles the window with the view's channel ID. Closing the window disposes that view, and first
 * calls CancelHard on it when the close came from the window's cancel button. Dragging works only
 * from the top strip of the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ParamSetup
{
    /// <summary>
    /// EditChannalWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EditChannalWindow : Window
    {
        public EditChannalWindow()
        {
            InitializeComponent();

            this.MouseLeftButtonDown += new MouseButtonEventHandler(EditChannal_MouseLeftButtonDown);

            this.Closed += new System.EventHandler(EditChannalWindow_Closed);

            // Starts as the window Title; SetChannelView replaces this text once an
            // EditChannalView is added.
            this.tbTitle.Text = this.Title;
            this.DataContext = this;
            this.Activated += new System.EventHandler(EditChannalWindow_Activated);
        }

        private void EditChannalWindow_Closed(object sender, System.EventArgs e)
        {
            // Reads the third child of gridRoot, the slot the control added by SetChannelView is
            // expected to occupy; any other control there is neither cancelled nor disposed.
            EditChannalView editChannal = this.gridRoot.Children[2] as EditChannalView;
            if (editChannal != null)
            {
                if (IsClickRightTopCancleButton)
                {
                    editChannal.CancelHard();
                }
                editChannal.Dispose();
            }
        }
        private void EditChannalWindow_Activated(object sender, System.EventArgs e)
        {
            // Cleared on each activation, so the flag is true only when Button_Click set it just
            // before closing.
            IsClickRightTopCancleButton = false;
        }
        /// <summary>
        /// 是否点右上角取消按钮
        /// </summary>
        public bool IsClickRightTopCancleButton
        {
            get;
            set;
        }

        /// <summary>
        /// 鼠标点特定区域能拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditChannal_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a press inside a strip 20 pixels high across the full window width starts a
            // drag; a click at y = 35, for example, is ignored.
            Rect titleRect = new Rect(0, 0, this.Width, 20);
            if (titleRect.Contains(e.GetPosition(this)))
                this.DragMove();
        }
        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Must be set before Close, because the Closed handler reads it to decide whether to
            // call CancelHard.
            IsClickRightTopCancleButton = true;

            this.Close();
        }

        /// <summary>
        /// 设置将要编辑的通道视图
        /// </summary>
        /// <param name="uc"></param>
        public void SetChannelView(System.Windows.Controls.UserControl uc)
        {
            gridRoot.Children.Add(uc);
            uc.SetValue(System.Windows.Controls.Grid.RowProperty, 1);
            EditChannalView edit = uc as EditChannalView;
            if (edit != null)
            {
                // The title becomes the localized text for key 410 followed by the channel ID; a
                // control that is not an EditChannalView keeps the previous title.
                this.tbTitle.Text = string.Format(ObdeVio.MultiLanguage.GetText(410) + " {0}", edit.channel.ID);
            }
        }
    }
}
