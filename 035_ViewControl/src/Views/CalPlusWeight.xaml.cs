/*
 * Drives one balancing step in which a calibration mass is calculated and then angle readings are
 * resolved into vectors, all read from and written to the shared BalanceData. Init sets up enable
 * and visibility states from FirstSetup. The calculate button then unlocks the angle inputs, and
 * the resolve button feeds them to BalanceHelper. After each button, subscribers to CalButtonEvent
 * are told whether the step is complete.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using Display;
using FenbeVel;

namespace ViewControl.Views
{
    public partial class CalPlusWeight : UserControl, BalancerInterface
    {
        public delegate void CalButtonHandler(object sender, EventArgs e);

        /// <summary>
        /// Custom accessors store subscribers in bo, so the class can check for listeners and
        /// invoke the delegate directly.
        /// </summary>
        public event CalButtonHandler CalButtonEvent
        {
            add { bo += value; }
            remove { bo -= value; }
        }
        CalButtonHandler bo;
        /// <summary>
        /// Set by the calculate button and never cleared. It gates both the angle inputs and
        /// Validate.
        /// </summary>
        bool CalWeightClick;
        private BalanceData balanceData;

        public CalPlusWeight(BalanceData balancer)
        {
            InitializeComponent();
            this.Background = Res.ForeKeyBrush;
            balanceData = balancer;
            // Bindings resolve against CalWeight rather than the whole BalanceData.
            this.DataContext = balanceData.CalWeight;
            Init();
        }

        private void btnCalWeight_Click(object sender, RoutedEventArgs e)
        {
            CalWeightClick = true;
            BalanceHelper.CalMass(balanceData);
            SetEnable();
            PageValidate();
        }

        /// <summary>
        /// 解算點擊事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnVectorParse_Click(object sender, RoutedEventArgs e)
        {
            // Angles are copied only for real-time data. Otherwise only the validation result is
            // raised.
            if (balanceData.IsRealTimeData)
            {
                balanceData.CalWeight.VectorOneAngle1Phase = (float)(txtFace1Angle1.Value);
                balanceData.CalWeight.VectorOneAngle2Phase = (float)(txtFace1Angle2.Value);
                // Index 0 selects the first plane. The second plane uses index 1, and only when
                // BalanceCount is 2.
                BalanceHelper.CalAngle(balanceData, 0);

                if (balanceData.FirstSetup.BalanceCount == 2)
                {
                    balanceData.CalWeight.VectorTwoAngle1Phase = (float)(txtFace2Angle1.Value);
                    balanceData.CalWeight.VectorTwoAngle2Phase = (float)(txtFace2Angle2.Value);
                    BalanceHelper.CalAngle(balanceData, 1);
                }
            }
            PageValidate();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            // When the flag is set, the influence-coefficient fields stay editable. Otherwise they
            // are locked and the coefficients are computed.
            if (balanceData.FirstSetup.IsEffeictCoeif)
            {
                CtrlExtFun.SetControlEnable(true, nbCoeifAmp, nbCoeifPhase, txtBToOneAmp, txtBtoOnePhase, nbAToTwoAmp, txtAToTwoPhase, txtBToTwoAmp, txtBToTwoPhase);
            }
            else
            {
                CtrlExtFun.SetControlEnable(false, nbCoeifAmp, nbCoeifPhase, txtBToOneAmp, txtBtoOnePhase, nbAToTwoAmp, txtAToTwoPhase, txtBToTwoAmp, txtBToTwoPhase);
                BalanceHelper.CalAffectCoeif(balanceData);
            }
            if (balanceData.FirstSetup.BalanceCount == 2)
                CtrlExtFun.SetControlVisible(true, cb2Face, cbOneFace);
            else
                CtrlExtFun.SetControlVisible(false, cb2Face, cbOneFace);
            // Enable first, then disable when the data is not real-time. The button ends up
            // enabled exactly when IsRealTimeData is true.
            CtrlExtFun.SetControlEnable(true, btnCalWeight);
            if (!balanceData.IsRealTimeData)
                CtrlExtFun.SetControlEnable(false, btnCalWeight);
            SetEnable();
        }


        /// <summary>
        /// 頁面校驗
        /// </summary>
        private void PageValidate()
        {
            // The boolean result of Validate is passed as the sender argument, and the event args
            // are null.
            if (bo != null) bo(Validate(), null);
        }

        /// <summary>
        /// 設置控件使能
        /// </summary>
        private void SetEnable()
        {
            // Before the calculate button is pressed, all four angle inputs stay disabled.
            if (CalWeightClick)
            {
                // With one plane, Init collapses cbOneFace, so a is true. With two planes it is
                // visible, so a is also true.
                bool a = (balanceData.FirstSetup.BalanceCount == 1 && cbOneFace.Visibility == Visibility.Collapsed) ? true : cbOneFace.Visibility == Visibility.Visible;
                CtrlExtFun.SetControlEnable(a, txtFace1Angle1, txtFace1Angle2);
                // The second-plane angles open only when cb2Face is visible, which means
                // BalanceCount is 2.
                bool b = cb2Face.Visibility == Visibility.Visible;
                CtrlExtFun.SetControlEnable(b, txtFace2Angle1, txtFace2Angle2);
            }
            else
            {
                CtrlExtFun.SetControlEnable(false, txtFace1Angle1, txtFace1Angle2);
                CtrlExtFun.SetControlEnable(false, txtFace2Angle1, txtFace2Angle2);
            }
        }
        #region ILayout 成员

        /// <summary>
        /// 返回整個子界面
        /// </summary>
        /// <returns></returns>
        public UserControl GetControl()
        {
            return this;
        }

        #endregion

        #region ILayout 成員

        public void Measure()
        {

        }



        #endregion

        #region ILayout 成員


        /// <summary>
        /// 計算校驗方法，如果數據完整性校驗通過返回true,反之false
        /// </summary>
        /// <returns></returns>
        public bool Validate()
        {
            // Without real-time data, the step counts as valid immediately.
            if (!balanceData.IsRealTimeData)
                return true;

            // With real-time data, the step is valid only after the calculate button has been
            // pressed and a handler is subscribed.
            if (CalWeightClick && bo != null)
            {
                return true;
            }

            return false;
        }

        #endregion

        #region ILayout 成員

        public void Stop()
        {

        }

        #endregion

        #region ILayout 成員


        /// <summary>
        /// 設置樣式
        /// </summary>
        /// <param name="Param"></param>
        public void SetStyleParam(StyleParamter Param)
        {

        }

        #endregion
    }
}
