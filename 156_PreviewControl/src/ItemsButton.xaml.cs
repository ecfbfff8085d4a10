/*
 * Shows a channel switch with three signal states, deciding which of its on, offline and off
 * buttons and its save items are shown, checked and enabled. Button clicks only set SignalStatus,
 * and its change callback does all the visual updating. IsShowOFFline picks the switch-off path:
 * when true, the on button leads to the intermediate offline state, and when false it goes
 * straight to off. IsSaveChecked is cleared whenever the channel leaves the on state and is
 * toggled by the save button.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PreviewControl
{
    /// <summary>
    /// ItemsButton.xaml 的交互逻辑
    /// </summary>
    public partial class ItemsButton : UserControl
    {
        public ItemsButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Status codes for SignalStatus; the change callback treats any value other than 0 or 1,
        /// such as the default -1, the same as 2.
        /// </summary>
        public const int SIGNAL_STATUS_ON = 0;     //信号开状态
        public const int SIGNAL_STATUS_OFFLINE = 1;//信号关闭，但未完全关闭
        public const int SIGNAL_STATUS_OFF = 2;    //信号关闭状态

        #region 依赖属性

        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(ItemsButton)) ;
        /// <summary>
        /// 内容
        /// </summary>
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// The default of -1 raises no callback, so the buttons keep their XAML state until a
        /// status is first set; setting the same value again also raises nothing.
        /// </summary>
        public static DependencyProperty SignalStatusProperty =
            DependencyProperty.Register("SignalStatus", typeof(int), typeof(ItemsButton), new PropertyMetadata(-1, OnSignalStatusChange));
        //某信道信号状态
        public int SignalStatus
        {
            get { return (int)GetValue(SignalStatusProperty); }
            set { SetValue(SignalStatusProperty, value); }
        }
        //信号状态切换
        private static void OnSignalStatusChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ItemsButton item = (ItemsButton)d;
            int signalStatus = (int)e.NewValue;
            //点ON后
            if (signalStatus == SIGNAL_STATUS_ON)
            {
                item.IsSaveChecked = true;
                item.btnON.Visibility = Visibility.Visible;
                item.btnON.IsChecked = true;

                item.itemSaves.Visibility = Visibility.Visible;

                item.btnOFF.Visibility = Visibility.Collapsed;
                item.btnOFFline.Visibility = Visibility.Collapsed;

                item.btnOFFline.IsEnabled = true;
                item.btnOFF.IsEnabled = true;
            }
            else if (signalStatus == SIGNAL_STATUS_OFFLINE)
            {
                item.IsSaveChecked = false;
                item.btnON.IsChecked = false;
                item.btnOFFline.IsChecked = true;

                item.btnON.Visibility = Visibility.Collapsed;

                item.itemSaves.Visibility = Visibility.Visible;
                item.btnOFFline.Visibility = Visibility.Visible;

                // In offline, the offline button is clickable only when IsShowOFFline is false,
                // where a click completes the switch-off.
                item.btnOFFline.IsEnabled = !item.IsShowOFFline;
                item.btnOFF.IsEnabled = true;
            }
            else
            {
                // Reached for SIGNAL_STATUS_OFF and any unknown value; all checks are cleared and
                // only the off button stays visible.
                item.IsSaveChecked = false;
                item.btnON.IsChecked = false;
                item.btnOFFline.IsChecked = false;

                item.btnON.Visibility = Visibility.Collapsed;
                item.btnOFFline.Visibility = Visibility.Collapsed;
                item.itemSaves.Visibility = Visibility.Collapsed;

                item.btnOFF.Visibility = Visibility.Visible;

                item.btnOFFline.IsEnabled = true;
                // With IsShowOFFline true the off button is disabled here, and IsShowOFFlineChange
                // applies the same rule when the flag changes later.
                item.btnOFF.IsEnabled = !item.IsShowOFFline;
            }           
        }

        public static readonly DependencyProperty IsSaveCheckedProperty =
            DependencyProperty.Register("IsSaveChecked", typeof(bool), typeof(ItemsButton), new PropertyMetadata(false));
        public bool IsSaveChecked
        {
            get { return (bool)GetValue(IsSaveCheckedProperty); }
            set { SetValue(IsSaveCheckedProperty, value); }
        }

        /// <summary>
        /// Defaults to true, so by default switching off passes through the offline state.
        /// </summary>
        public static DependencyProperty IsShowOFFlineProperty =
            DependencyProperty.Register("IsShowOFFline", typeof(bool), typeof(ItemsButton), new PropertyMetadata(true, IsShowOFFlineChange));
        public bool IsShowOFFline
        {
            get { return (bool)GetValue(IsShowOFFlineProperty); }
            set { SetValue(IsShowOFFlineProperty, value); }
        }

        private static void IsShowOFFlineChange(DependencyObject d,DependencyPropertyChangedEventArgs e)
        {
            ItemsButton item = (ItemsButton)d;
            // Only in the off state does the flag also set the offline button's visibility; the
            // other states set it in OnSignalStatusChange.
            if (item.SignalStatus == SIGNAL_STATUS_OFF)
            {
                item.btnOFFline.Visibility = item.IsShowOFFline ? Visibility.Visible : Visibility.Collapsed;
            }
            if (item.IsShowOFFline == false)
            {
                item.btnOFF.IsEnabled = true;
            }
            else
            {
                item.btnOFF.IsEnabled = false;
            }
        }

        #endregion 依赖属性

        #region Event

        private void btnON_Click(object sender, RoutedEventArgs e)
        {
            // A click on the checked on button switches it off; for example, with IsShowOFFline
            // true, status 0 becomes 1 and the callback shows the offline button.
            if (IsShowOFFline == false)
            {
                SignalStatus = SIGNAL_STATUS_OFF;
            }
            else
            {
                SignalStatus = SIGNAL_STATUS_OFFLINE;
            }

            return;
        }

        private void btnOFF_Click(object sender, RoutedEventArgs e)
        {
            // Turning the channel on re-enables both off-path buttons for the next switch-off.
            SignalStatus = SIGNAL_STATUS_ON;
            return;
        }

        private void btnOFFline_Click(object sender, RoutedEventArgs e)
        {
            // While offline is shown as a distinct step, clicks here leave the status unchanged.
            if (IsShowOFFline)
            {
                return;
            }
            //确信号完全关闭
            SignalStatus = SIGNAL_STATUS_OFF;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Status changes also set this flag, so a manual choice lasts only until the next
            // status change.
            if (IsSaveChecked)
            {                
                IsSaveChecked = false;
                return;
            }
            IsSaveChecked = true;
        }


        #endregion Event
    }
}
