/*
 * Runs a WPF balancing view that works with one face or two faces. One MyHelper instance is the
 * view's DataContext and is also passed to MyHelper's static methods when the coefficient, weight
 * and angle buttons are clicked. The BalanceCount field, set by the face radio buttons, picks
 * between the one-face and two-face methods. Other radio handlers rewrite the unit labels and copy
 * the save or clean choice into the helper's IsKeep1 and IsKeep2 flags. TwoFaceShow and
 * TwoFaceWillShow show or hide the second-face elements, and Dispose detaches every Checked
 * handler the constructor attached.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
namespace ViewControl.Views
{
    /// <summary>
    /// MainBalance.xaml 的交互逻辑
    /// </summary>
    public partial class MainBalance : UserControl ,IDisposable
    {
        //添加参考页面需要的参数
        MyHelper balanceData;
        //平衡面的数量2个或者1个
        int BalanceCount;

        #region 切换面数，显示不同面数的界面
        //通过点击1面或者2面按钮将，将类型转换过
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BalanceCountChange(object sender, RoutedEventArgs e)
        {
            // The state of rbtnOne decides the mode, not the sender, so any Checked event while
            // rbtnOne is unchecked switches to two faces. Only Checked is handled, so unchecking a
            // button alone changes nothing.
            if (rbtnOne.IsChecked==true)
            {
                // BalanceCount is set here and read later by the calculation buttons at click time
                // to choose the one-face or two-face helper method.
                BalanceCount = 1;
                TwoFaceWillShow();
            }
            else
            {
                BalanceCount = 2;
                TwoFaceShow();
            }
        }    
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MainBalance()
        {
            // InitializeComponent creates the named elements used below, so touching them before
            // this call would throw a NullReferenceException.
            InitializeComponent();
            BalanceCount = 1;//默认为1
            balanceData = new MyHelper();
            // The bindings and the calculation methods both work on this one object.
            this.DataContext = balanceData;


            // Hiding the second-face elements here matches the default of one face, because the
            // radio handlers are not attached yet and cannot set the layout.
            TwoFaceWillShow();
            // Handlers are attached only after InitializeComponent, so any Checked events raised
            // while the markup loaded never reached them. The unit labels and IsKeep flags stay as
            // the markup and MyHelper left them until a button is checked.
            rbtnOne.Checked += new RoutedEventHandler(BalanceCountChange );
            rbtnTwo.Checked += new RoutedEventHandler(BalanceCountChange );
            //初始化速度单位
            WEIYI.Checked += new RoutedEventHandler(InitUnitChange);
            SPEED.Checked += new RoutedEventHandler(InitUnitChange);
            PASESPEED.Checked += new RoutedEventHandler(InitUnitChange);
            radioSave.Checked += new RoutedEventHandler(Checked);
            radioClean.Checked += new RoutedEventHandler(Checked);
            radioSave2.Checked += new RoutedEventHandler(Checked); 
            radioClean2.Checked += new RoutedEventHandler(Checked);
        }

        #region 单位切换
        /// <summary>
        /// 单位进行切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitUnitChange(object sender, RoutedEventArgs e)
        {
            // WEIYI is tested first, then SPEED, and the last branch covers every other state,
            // including PASESPEED being checked. All six labels get the same text, including
            // TwoFaceWillShow_Child14 while it is collapsed, so the second-face label is already
            // right when TwoFaceShow reveals it.
            if (WEIYI.IsChecked== true)
            {
                InitOneFace.Text = "μm";
                TwoFaceWillShow_Child14.Text = "μm";//第三列面的数据单位
                OneFaceTryFirst.Text = "μm";
                TwoFaceTryFirst.Text = "μm";
                OneFaceTrySecond.Text = "μm";
                TwoFaceTrySecond.Text = "μm";
            }
            else if (SPEED.IsChecked == true)
            {
                InitOneFace.Text = "mm/s";
                TwoFaceWillShow_Child14.Text = "mm/s";
                OneFaceTryFirst.Text = "mm/s";
                TwoFaceTryFirst.Text = "mm/s";
                OneFaceTrySecond.Text = "mm/s";
                TwoFaceTrySecond.Text = "mm/s";
            }
            else
            {
                InitOneFace.Text = "m/s²";
                TwoFaceWillShow_Child14.Text = "m/s²";
                OneFaceTryFirst.Text = "m/s²";
                TwoFaceTryFirst.Text = "m/s²";
                OneFaceTrySecond.Text = "m/s²";
                TwoFaceTrySecond.Text = "m/s²";
            }
        }
        #endregion

        #region 计算系数和权重
        /// <summary>
        /// 计算系数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnCalChange1_Click(object sender, RoutedEventArgs e)
        {
            // Any value other than 1 takes the two-face method. In this class, BalanceCount only
            // ever holds 1 or 2.
            if( BalanceCount == 1)
            {
                MyHelper.CalSingleCoeif(balanceData);
            }
            else
                MyHelper.CalDoubleCoeif(balanceData);

        }
        //计算重量
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnCalWeight_Click(object sender, RoutedEventArgs e)
        {
            // This uses the same one-face or two-face choice as the coefficient button, read from
            // BalanceCount when the click happens.
            if (BalanceCount == 1)
            {
                MyHelper.CalSignalWeight(balanceData);
            }
            else
                MyHelper.CalDoubleWeight(balanceData);

        }
        #endregion

        #region 计算角度
        /// <summary>
        /// 计算角度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            //按角度轉換
            MyHelper.CalAngle(balanceData,0 );
            // The angle for index 0 is always computed. Index 1 is computed only in two-face mode,
            // so with one face that index is left as it was.
            if (BalanceCount == 2)
            {
                MyHelper.CalAngle(balanceData,1 );
            }
        }

        #region 1面保存按钮界面选择1面
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Checked(object sender, RoutedEventArgs e)
        {
            // The two pairs are read on their own, whichever button raised the event. If neither
            // button of a pair is checked, that flag keeps its previous value instead of being
            // reset.
            if (radioSave.IsChecked == true)
            {
                balanceData.IsKeep1 = true;
            }
            else if (radioClean.IsChecked == true)
            {
                balanceData.IsKeep1 = false;
            }
            if (radioSave2.IsChecked == true)
            {
                balanceData.IsKeep2 = true;
            }
            else if (radioClean2.IsChecked == true)
            {
                balanceData.IsKeep2 = false;
            }
        }
        #endregion
        #endregion
        #region 划线问题

        //设置直线透明
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TwoFaceWillShow()
        {
            // Collapsed takes these elements out of the layout. The seven TwoFaceWillShow rows
            // also get height 0, so TwoFaceShow must restore their height, or they would stay at
            // zero height once visible again.
            TwoFaceWillShow1.Visibility = Visibility.Collapsed;
            TwoFaceWillShow2.Visibility = Visibility.Collapsed;
            TwoFaceWillShow3.Visibility = Visibility.Collapsed;
            TwoFaceWillShow4.Visibility = Visibility.Collapsed;
            TwoFaceWillShow5.Visibility = Visibility.Collapsed;
            TwoFaceWillShow6.Visibility = Visibility.Collapsed;
            TwoFaceWillShow7.Visibility = Visibility.Collapsed;
            TwoFaceWillShow_Child1.Visibility = Visibility.Collapsed;
            TwoFaceWillShow_Child2.Visibility = Visibility.Collapsed;
            TwoFaceWillShow_Child3.Visibility = Visibility.Collapsed;
            TwoFaceWillShow_Child4.Visibility = Visibility.Collapsed;
            TwoFaceWillShow_Child5.Visibility = Visibility.Collapsed;
            TwoFaceWillShow_Child6.Visibility = Visibility.Collapsed;
            TwoFaceWillShow_Child7.Visibility = Visibility.Collapsed;
            TwoFaceWillShow_Child8.Visibility = Visibility.Collapsed;
            TwoFaceWillShow_Child9.Visibility = Visibility.Collapsed;
            TwoFaceWillShow_Child10.Visibility = Visibility.Collapsed;
            TwoFaceWillShow_Child11.Visibility = Visibility.Collapsed;
            TwoFaceWillShow_Child12.Visibility = Visibility.Collapsed;
            TwoFaceWillShow_Child13.Visibility = Visibility.Collapsed;
            TwoFaceWillShow_Child14.Visibility = Visibility.Collapsed;
            TwoFaceWillShow_Child15.Visibility = Visibility.Collapsed;
            TwoFaceWillShow_Child16.Visibility = Visibility.Collapsed;
            TwoFaceWillShow_Child17.Visibility = Visibility.Collapsed;
            TwoFaceWillShow1.Height = 0;
            TwoFaceWillShow2.Height = 0;
            TwoFaceWillShow3.Height = 0;
            TwoFaceWillShow4.Height = 0;
            TwoFaceWillShow5.Height = 0;
            TwoFaceWillShow6.Height = 0;
            TwoFaceWillShow7.Height = 0;

        }
        //设置直线并且不透明
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TwoFaceShow()
        {
            TwoFaceWillShow1.Visibility = Visibility.Visible;
            TwoFaceWillShow2.Visibility = Visibility.Visible;
            TwoFaceWillShow3.Visibility = Visibility.Visible;
            TwoFaceWillShow4.Visibility = Visibility.Visible;
            TwoFaceWillShow5.Visibility = Visibility.Visible;
            TwoFaceWillShow6.Visibility = Visibility.Visible;
            TwoFaceWillShow7.Visibility = Visibility.Visible;
            TwoFaceWillShow_Child1.Visibility = Visibility.Visible;
            TwoFaceWillShow_Child2.Visibility = Visibility.Visible;
            TwoFaceWillShow_Child3.Visibility = Visibility.Visible;
            TwoFaceWillShow_Child4.Visibility = Visibility.Visible;
            TwoFaceWillShow_Child5.Visibility = Visibility.Visible;
            TwoFaceWillShow_Child6.Visibility = Visibility.Visible;
            TwoFaceWillShow_Child7.Visibility = Visibility.Visible;
            TwoFaceWillShow_Child8.Visibility = Visibility.Visible;
            TwoFaceWillShow_Child9.Visibility = Visibility.Visible;
            TwoFaceWillShow_Child10.Visibility = Visibility.Visible;
            TwoFaceWillShow_Child11.Visibility = Visibility.Visible;
            TwoFaceWillShow_Child12.Visibility = Visibility.Visible;
            TwoFaceWillShow_Child13.Visibility = Visibility.Visible;
            TwoFaceWillShow_Child14.Visibility = Visibility.Visible;
            TwoFaceWillShow_Child15.Visibility = Visibility.Visible;
            TwoFaceWillShow_Child16.Visibility = Visibility.Visible;
            TwoFaceWillShow_Child17.Visibility = Visibility.Visible;
            // Height 30 undoes the 0 set by TwoFaceWillShow. Only these seven rows carry an
            // explicit height, while the child elements just switch visibility.
            TwoFaceWillShow1.Height = 30;
            TwoFaceWillShow2.Height = 30;
            TwoFaceWillShow3.Height = 30;
            TwoFaceWillShow4.Height = 30;
            TwoFaceWillShow5.Height = 30;
            TwoFaceWillShow6.Height = 30;
            TwoFaceWillShow7.Height = 30;
        }
        #endregion

        #region 释放资源
        /// <summary>
        /// Nothing in this class calls Dispose, so the owner must call it to detach the nine
        /// Checked handlers the constructor added.
        /// </summary>
        public void Dispose()
        {
            // Removing with a new delegate works because delegates compare equal when target and
            // method match, so each line detaches the handler added in the constructor.
            // Visibility, heights and balanceData are left unchanged.
            radioSave.Checked -= new RoutedEventHandler(Checked);
            radioClean.Checked -= new RoutedEventHandler(Checked);
            radioSave2.Checked -= new RoutedEventHandler(Checked);
            radioClean2.Checked -= new RoutedEventHandler(Checked);
            rbtnOne.Checked -= new RoutedEventHandler(BalanceCountChange);
            rbtnTwo.Checked -= new RoutedEventHandler(BalanceCountChange);
            WEIYI.Checked -= new RoutedEventHandler(InitUnitChange);
            SPEED.Checked -= new RoutedEventHandler(InitUnitChange);
            PASESPEED.Checked -= new RoutedEventHandler(InitUnitChange);
        }

        #endregion
    }
}
