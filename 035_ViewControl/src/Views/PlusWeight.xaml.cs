/*
 * Shows and records one face of a trial-weight balancing step: a reckoned trial mass, the keep or
 * remove choice, and live speed, amplitude and phase readings. The constructor binds the view to
 * Weight1 or Weight2 of the shared BalanceData, chosen by index, and the Loaded handler fills in
 * the reckoned masses. Measure subscribes to data-changed events of signal 0 and, when more than
 * one face is balanced, signal 1. Each event runs FillData, which writes readings into the
 * selected weight object. Stop or unloading removes these subscriptions, and Validate reports
 * whether enough has been measured to continue.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ObdeVio;
using Algorithm;
using Display;
using ViewControl.Views;

namespace ViewControl.Views
{
    /// <summary>
    /// PlusWeight.xaml 的交互逻辑
    /// </summary>
    public partial class PlusWeight : UserControl, BalancerInterface
    {
        #region **********成员变量**********

        private BalanceData balanceData;
        /// <summary>
        /// Selects Weight1 when 0 and Weight2 for any other value; it is fixed at construction.
        /// </summary>
        private int index; //0：第一面；1：第二面

        #endregion

        #region **********构造函数**********

        public PlusWeight(BalanceData balanceData, int index)
        {
            InitializeComponent();
            this.Background = null;
            this.index = index;
            this.balanceData = balanceData;
            tbTipInfo.Tag = "Special";
            // Bindings in the XAML resolve against the weight object for this face.
            this.DataContext = index == 0 ? balanceData.Weight1 : balanceData.Weight2;
            // Both radio buttons share one handler, which reads the buttons' state rather than the
            // sender.
            radioKeep.Checked += new RoutedEventHandler(Checked);
            radioRemove.Checked += new RoutedEventHandler(Checked);
            this.Loaded += (s, e) =>
            {
                // The reckoned mass always uses the first face's rotor weight, radius and speed
                // from FirstSetup and InitData, whichever face this control shows.
                float rotorWeight = (float)balanceData.FirstSetup.RotorWeight1;
                float radius = (float)balanceData.FirstSetup.Radius1;
                float[] mass = BalanceHelper.CalReckonMass(rotorWeight, balanceData.InitData.CanSpeed1, radius, balanceData.FirstSetup.BalanceLevel);

                // The second-face text is shown only for exactly two balance faces; Hidden keeps
                // its layout space reserved.
                if (balanceData.FirstSetup.BalanceCount == 2)
                {
                    tbFace2.Visibility = Visibility.Visible;
                }
                else
                {
                    tbFace2.Visibility = Visibility.Hidden;
                }

                // The two values from CalReckonMass go to the left and right trial mass fields of
                // this face's weight object.
                if (index == 0)
                {
                    balanceData.Weight1.WeighUpLeft = mass[0];
                    balanceData.Weight1.WeighUpRight = mass[1];
                }
                else
                {
                    balanceData.Weight2.WeighUpLeft = mass[0];
                    balanceData.Weight2.WeighUpRight = mass[1];
                }

                SetTipInfo();
            };
            InitImageSource();
        }

        private void InitImageSource()
        {
            // Any language value other than "chinese" falls back to the English image.
            if (ObdeVio.MultiLanguage.LanguageType == "chinese")
            {
                xiangwei.Source = this.FindResource("XiangWeiImage") as ImageSource;
            }
            else
            {
                xiangwei.Source = this.FindResource("XiangWeiImage_english") as ImageSource;
            }
        }

        #endregion

        #region **********公有方法**********

        private BalanceWeight GetCurrentBalanceWeight()
        {
            if (index == 0)
            {
                return balanceData.Weight1;
            }
            else
            {
                return balanceData.Weight2;
            }
        }



        private void Checked(object sender, RoutedEventArgs e)
        {
            BalanceWeight balanceWeight = GetCurrentBalanceWeight();

            // If neither button is checked, IsKeep is left unchanged.
            if (radioKeep.IsChecked == true)
            {
                balanceWeight.IsKeep = true;
            }
            else if (radioRemove.IsChecked == true)
            {
                balanceWeight.IsKeep = false;
            }
        }

        /// <summary>
        /// 第一面数据改变事件
        /// </summary>
        private void FirstSignal_EventDataChanged(object sender, Algorithm.DataChangedEventArgs e)
        {
            // Passes on the signal carried by the event, so FillData reads that signal's latest
            // buffer into the first-face fields.
            FillData(e.datachangesignal, true);
        }

        /// <summary>
        /// 第二面数据改变事件
        /// </summary>
        private void SecondSignal_EventChanged(object sender, Algorithm.DataChangedEventArgs e)
        {
            FillData(e.datachangesignal, false);
        }

        /// <summary>
        /// 开始测量
        /// </summary>
        public void Measure()
        {
            Signal signal;
            // The second signal is wired only when more than one face is balanced, and a null
            // lookup result is skipped silently.
            if (balanceData.FirstSetup.BalanceCount > 1)
            {
                Signal secondSignal = BalanceHelper.BalancerGroup.GetBodeSignal(balanceData.AlgName, 1);
                if (secondSignal != null)
                {
                    secondSignal.EventDataChanged += new EventHandler<Algorithm.DataChangedEventArgs>(SecondSignal_EventChanged);
                    // Removing a fresh delegate works because delegates compare equal by target
                    // and method, so unloading the control detaches the handler added just above.
                    this.Unloaded += (s, e) =>
                    {
                        secondSignal.EventDataChanged -= new EventHandler<Algorithm.DataChangedEventArgs>(SecondSignal_EventChanged);
                    };
                }
            }

            // The first signal is wired whatever the face count, so the first-face fields are
            // filled in every case.
            signal = BalanceHelper.BalancerGroup.GetBodeSignal(balanceData.AlgName, 0);
            if (signal != null)
            {
                signal.EventDataChanged += new EventHandler<Algorithm.DataChangedEventArgs>(FirstSignal_EventDataChanged);
                this.Unloaded += (s, e) =>
                {
                    signal.EventDataChanged -= new EventHandler<Algorithm.DataChangedEventArgs>(FirstSignal_EventDataChanged);
                };
            }
        }

        /// <summary>
        /// 结束测量
        /// </summary>
        public void Stop()
        {
            Signal signal;
            signal = BalanceHelper.BalancerGroup.GetBodeSignal(balanceData.AlgName, 0);
            if (signal != null)
            {
                signal.EventDataChanged -= new EventHandler<Algorithm.DataChangedEventArgs>(FirstSignal_EventDataChanged);
            }

            // Signal 1 is detached only when the face count is exactly two.
            if (balanceData.FirstSetup.BalanceCount == 2)
            {
                signal = BalanceHelper.BalancerGroup.GetBodeSignal(balanceData.AlgName, 1);
                if (signal != null)
                {
                    signal.EventDataChanged -= new EventHandler<Algorithm.DataChangedEventArgs>(SecondSignal_EventChanged);
                }
            }

            SetTipInfo();
        }

        private void SetTipInfo()
        {
            string tipInfo;
            tipInfo = "";
            // The tip box is always set to an empty string, so both Loaded and Stop clear it.
            tbTipInfo.Text = tipInfo;
        }

        /// <summary>
        /// 获得当前控价
        /// </summary>
        /// <returns></returns>
        public UserControl GetControl()
        {
            return this;
        }

        /// <summary>
        /// 数据验证
        /// </summary>
        /// <returns></returns>
        public bool Validate()
        {
            // Returns true only when the selected weight has a positive CanSpeed1, a positive
            // MeasureWeigh and a valid nbLocation entry. CanSpeed1 is checked for both faces, and
            // every other case returns false.
            if (index == 0)
            {
                if (balanceData.Weight1.CanSpeed1 > 0 && balanceData.Weight1.MeasureWeigh > 0)
                {
                    return nbLocation.IsValid;
                }
            }
            else
            {
                if (balanceData.Weight2.CanSpeed1 > 0 && balanceData.Weight2.MeasureWeigh > 0)
                {
                    return nbLocation.IsValid;
                }
            }
            return false;

        }

        /// <summary>
        /// 设置样式
        /// </summary>
        /// <param name="Param"></param>
        public void SetStyleParam(StyleParamter Param)
        {

        }

        #endregion

        /// <summary>
        /// 填充数据
        /// </summary>
        /// <param name="signal"></param>
        private void FillData(Signal signal, bool isFirstFace)
        {
            // Both signals write into the same weight object chosen by index; isFirstFace only
            // picks which set of speed, amplitude and phase fields is filled.
            STATDATA statData = signal.GetLastStatBuffer(); //获取最新的统计的数据
            BalanceWeight balanceWeight = GetCurrentBalanceWeight();

            // Despite its name, this holds the reference amplitude from InitData that the
            // amplitude change rate is measured against.
            float dstSpeed = isFirstFace ? balanceData.InitData.Amp1 : balanceData.InitData.Amp2;
            float sampleFreq = signal.GetSampleFreq();

            if (isFirstFace)
            {
                balanceWeight.CanSpeed1 = statData.statValue;

                // Warns when the sample rate gives fewer than 64 samples per revolution. At 3000
                // rpm the limit is 3000 × 64 / 60 = 3200, so a sample rate below 3200 sets text
                // 3316; otherwise the message is cleared.
                if (sampleFreq < balanceWeight.CanSpeed1 * 64f / 60)
                {
                    balanceWeight.CanMessage = MultiLanguage.GetText(3316);
                }
                else
                {
                    balanceWeight.CanMessage = "";
                }

                // Amplitude and phase both come from elements 8 and 9 of the statistics buffer,
                // and each value is wrapped in a one-element array because BalanceHelper.Validate
                // takes and returns arrays.
                balanceWeight.Amp1 = BalanceHelper.Validate(new float[] { ObdeVio.Utility.CalAmp(statData.zData[8], statData.zData[9]) })[0];
                balanceWeight.Phase1 = BalanceHelper.Validate(new float[] { ObdeVio.Utility.CalPhaseToAngle(statData.zData[8], statData.zData[9]) })[0];

                // Percent change from the reference: an amplitude of 12 against a reference of 10
                // gives (12 − 10) / 10 × 100 = 20. A zero reference makes the float division
                // infinite or NaN before Validate sees it.
                balanceWeight.AmpRate1 = BalanceHelper.Validate(new float[] { (balanceWeight.Amp1 - dstSpeed) / dstSpeed * 100 })[0];//幅值变化率
            }
            else
            {
                // Same steps as the first face, writing the face-2 fields and CanMessage2 from the
                // second signal's buffer.
                balanceWeight.CanSpeed2 = statData.statValue;

                if (sampleFreq < balanceWeight.CanSpeed2 * 64f / 60)
                {
                    balanceWeight.CanMessage2 = MultiLanguage.GetText(3316);
                }
                else
                {
                    balanceWeight.CanMessage2 = "";
                }

                balanceWeight.Amp2 = BalanceHelper.Validate(new float[] { ObdeVio.Utility.CalAmp(statData.zData[8], statData.zData[9]) })[0];
                balanceWeight.Phase2 = BalanceHelper.Validate(new float[] { ObdeVio.Utility.CalPhaseToAngle(statData.zData[8], statData.zData[9]) })[0];
                balanceWeight.AmpRate2 = BalanceHelper.Validate(new float[] { (balanceWeight.Amp2 - dstSpeed) / dstSpeed * 100 })[0];
            }
        }
    }
}
