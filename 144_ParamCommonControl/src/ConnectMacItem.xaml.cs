/*
 * Lets the user act on the ConnectionItem bound as data context. The remove button stops sampling
 * through the item's controller and then flags the item. Dragging over sliderButton switches
 * LinkStatus: the press stores the pointer position, and each later move with the left button held
 * is compared with it. A leftward drag sets the status to true and a rightward drag sets it to
 * null. The counter tempi carries over between moves, so a switch needs several move events.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenbeVel;

namespace ParamCommonControl
{
    /// <summary>
    /// ConnectMacItem.xaml 的交互逻辑
    /// </summary>
    public partial class ConnectMacItem : UserControl
    {
        /// <summary>
        /// Compared with tempi, which counts mouse-move events rather than pixels.
        /// </summary>
        private static double MOVE_DISTANCE = 5;
        double tempi = 0;
        System.Windows.Point m_ptDown = new System.Windows.Point();
        public ConnectMacItem()
        {
            InitializeComponent();
            this.btnRemove.Content = ObdeVio.MultiLanguage.GetText((int)ModuleMsgID.RemoveChannel);
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            var v = (sender as FrameworkElement).DataContext;
            ConnectionItem item = v as ConnectionItem;
            // The button's own DataContext is used. If the item has no controller, nothing is
            // stopped and IsRemove stays false.
            if (item.m_MainController == null)
            {
                return;
            }
            // Sampling is stopped before IsRemove is set and its notification raised.
            item.m_MainController.StopSample(false);
            if (item != null)
            {
                item.IsRemove = true;
            }
        }

        private void Button_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_ptDown=e.GetPosition(sliderButton);
        }
        private void Button_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }

        private void Button_MouseMove(object sender, MouseEventArgs e)
        {
            ConnectionItem item = this.DataContext as ConnectionItem;
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Counts every move while the button is held. With MOVE_DISTANCE 5, moves 1 to 5
                // do nothing, and move 6 switches the status and resets the count to 0.
                tempi++;
                if (m_ptDown.X > e.GetPosition(sliderButton).X)
                {
                    if (tempi > MOVE_DISTANCE)
                    {
                        if (item != null)
                        {
                            // Only an unset status becomes true; an existing true or false is
                            // kept.
                            if (!item.LinkStatus.HasValue)
                            {
                                 item.LinkStatus = true;
                            }
                            
                        }
                        tempi = 0;
                    }
                }
                else if (m_ptDown.X < e.GetPosition(sliderButton).X)
                {
                    if (tempi > MOVE_DISTANCE)
                    {
                        if(item != null)
                        {
                            // A rightward drag clears true or false back to null.
                            if (item.LinkStatus.HasValue)
                            {
                                 item.LinkStatus = null;
                            }
                        }
                        tempi = 0;
                    }
                }
            }
        }
    }
}
