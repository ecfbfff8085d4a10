/*
 * Provides two bool dependency properties, both defaulting to true. ShowLd shows or collapses a
 * fixed set of named controls, and ShowCalculate shows or collapses cb1 alone. Because cb1 is also
 * in the ShowLd set, every ShowLd change reapplies ShowCalculate afterwards. After either property
 * changes, cb1's visibility therefore follows ShowCalculate.
 */
using System.Windows;
using System.Windows.Controls;

namespace Algorithm
{
    /// <summary>
    /// PowerSettupView.xaml 的交互逻辑
    /// </summary>
    public partial class PowerSettupView : UserControl
    {
        public static readonly DependencyProperty ShowLdProperty
            = DependencyProperty.Register("ShowLd", typeof(bool), typeof(PowerSettupView), new PropertyMetadata(true, ShowLd_PropertyChanged));

        public static readonly DependencyProperty ShowCalculateProperty
            = DependencyProperty.Register("ShowCalculate", typeof(bool), typeof(PowerSettupView), new PropertyMetadata(true, ShowCalculate_PropertyChanged));

        private FrameworkElement[] ldControls;

        public bool ShowLd
        {
            get { return (bool)GetValue(ShowLdProperty); }
            set { SetValue(ShowLdProperty, value); }
        }

        public bool ShowCalculate
        {
            get { return (bool)GetValue(ShowCalculateProperty); }
            set { SetValue(ShowCalculateProperty, value); }
        }

        public PowerSettupView()
        {
            this.InitializeComponent();
            // Built after InitializeComponent, when the named elements exist. The null check in
            // SynchLdControlsState covers a ShowLd change that comes before this line.
            ldControls = new FrameworkElement[] { tb1, tb2, tb3, tb4, cb1, txt1, txt2 };
        }

        /// <summary>
        /// Registered change callback; it forwards to the instance overload of the control whose
        /// ShowLd changed.
        /// </summary>
        private static void ShowLd_PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as PowerSettupView).ShowLd_PropertyChanged(e);
        }

        private void ShowLd_PropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                SynchLdControlsState(Visibility.Visible);
            }
            else
            {
                SynchLdControlsState(Visibility.Collapsed);
            }
        }

        private void SynchLdControlsState(Visibility v)
        {
            if (ldControls != null)
            {
                foreach (var element in ldControls)
                {
                    if (element != null)
                    {
                        element.Visibility = v;
                    }
                }
            }
            // Needed because cb1 is in ldControls; without it, setting ShowLd to true would show
            // cb1 even while ShowCalculate is false.
            SetShowCalculate(ShowCalculate);
        }

        /// <summary>
        /// Registered change callback; it forwards the new value to the instance overload.
        /// </summary>
        private static void ShowCalculate_PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((PowerSettupView)d).ShowCalculate_PropertyChanged(e);
        }

        private void ShowCalculate_PropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            SetShowCalculate((bool)e.NewValue);
        }

        private void SetShowCalculate(bool b)
        {
            if (b)
            {
                cb1.Visibility = Visibility.Visible;
            }
            else
            {
                cb1.Visibility = Visibility.Collapsed;
            }
        }
    }
}
