/*
 * Clickable lock toggle. A left click on the border flips the IsCanBalance dependency property,
 * and its change callback swaps the border background and lock image to match. True shows the
 * unlocked image on white; false shows the locked image on the brush read from the bgColor
 * resource.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System;
using System.Windows.Media.Imaging;

namespace ParamSetup
{
    /// <summary>
    /// Interaction logic for LockButton.xaml
    /// </summary>
    public partial class LockButton : UserControl
    {
        #region External Property

        public static readonly DependencyProperty IsCanBalanceProperty = DependencyProperty.Register(
            "IsCanBalance", typeof(bool), typeof(LockButton), new UIPropertyMetadata(true, IsCanBalanceChanged));
        
        public bool IsCanBalance
        {
            get { return (bool)this.GetValue(IsCanBalanceProperty); }
            set { this.SetValue(IsCanBalanceProperty, value);}
        }
				
		#endregion External Property

        #region Event Handle
        /// <summary>
        /// WPF calls this only when the value actually changes, so the registered default of true
        /// never runs it on its own.
        /// </summary>
        private static void IsCanBalanceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LockButton lb = d as LockButton;
            if (lb == null)
            {
                return;
            }
            string img = "";
            SolidColorBrush br ;
            if (lb.IsCanBalance)
            {
                img = UnLockImg;
                br = Brushes.White;
            }
            else
            {
                img = LockImg;
                br = lb.m_Brush;
            }
            //这里都可以用Trigger实现，为了方便，就采用后台设置值了
            lb.bd.Background = br;
            // A new BitmapImage is built from the relative path on every change.
            lb.img.Source = new BitmapImage(new Uri(img, UriKind.Relative));
        }

        void bd_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            IsCanBalance = !IsCanBalance;
        }
        #endregion Event Handle

        #region Ctor
        public LockButton()
        {
            InitializeComponent();
            // FindResource throws if bgColor cannot be found, and the cast requires the resource
            // to be a SolidColorBrush.
            m_Brush = (SolidColorBrush)FindResource("bgColor");
        }
        #endregion Ctor

        #region Define var
        private const string LockImg = "/AnalogSetup;Component/Source/Images/balanceLock.png";
        private const string UnLockImg = "/AnalogSetup;Component/Source/Images/balanceUnLock.png";
        private SolidColorBrush m_Brush;
		#endregion Define var
    }
}
