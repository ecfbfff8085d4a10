/*
 * A WPF control for the step before balancing measurement that shows one or two sets of resampling
 * and order charts and collects readings for each correction face. Measure binds the face signals
 * to the charts, with SignalFirst_EventDataChanged or SignalSecond_EventDataChanged as the
 * handler. Each data event runs FillData, which works out amplitudes and phases on the calling
 * thread, then hands them to the UI thread to update balanceData.InitData and a results list. That
 * list keeps a running average row at its end. Stop freezes the charts, removes the data handlers
 * and saves chart bitmaps into InitData, and unloading removes the unit-change handler added in
 * the constructor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Algorithm;
using System.Collections.ObjectModel;
using Display;
namespace ViewControl.Views
{
    public partial class PreMeasure : UserControl, BalancerInterface
    {
        /// <summary>
        /// Signal lookup object passed in by the caller; this control only stores it.
        /// </summary>
        Algorithm.ILookupSignal queryControl;
        /// <summary>
        /// Shared balancing state; FillData writes speed, amplitude, phase, message and result rows
        /// into its InitData.
        /// </summary>
        BalanceData balanceData;
        /// <summary>
        /// Supplies the row limit for the results lists and the text-output switch used by
        /// AddResult.
        /// </summary>
        private OutPutParam m_OutPutParam;
        /// <summary>
        /// Both radio buttons share one handler, and the unit-change subscription is made only when
        /// a balancer group exists and has a CAN signal for this algorithm.
        /// </summary>
        public PreMeasure(BalanceData balanceData, Algorithm.ILookupSignal queryControl, OutPutParam outPutParam)
        {
            InitializeComponent();
            this.balanceData = balanceData;
            this.queryControl = queryControl;
            this.m_OutPutParam = outPutParam;
            radio1.Checked += CheckedChange;
            radio2.Checked += CheckedChange;
            this.Unloaded += PreMeasure_Unloaded;
            Signal canSignal = BalanceHelper.BalancerGroup == null ? null : BalanceHelper.BalancerGroup.GetCanSignal(balanceData.AlgName);
            if (canSignal != null)
            {
                canSignal.EventUnitChanged += new EventHandler<SignalInfoChangeEventArgs>(UnitChanged);
            }
        }
        /// <summary>
        /// Keeps InitData.CanUnit in step with the CAN signal's unit whenever that signal reports a
        /// change.
        /// </summary>
        private void UnitChanged(object sender, SignalInfoChangeEventArgs e)
        {
            //单位改变了，重新修正幅值
            balanceData.InitData.CanUnit = e.datachangesignal.GetUnit();
        }
        /// <summary>
        /// Only radio1's state decides which chart pair is shown, so checking either radio lands
        /// here and gives the same result. A null (indeterminate) state counts as unchecked and
        /// shows the second pair.
        /// </summary>
        private void CheckedChange(object sender, RoutedEventArgs e)
        {
            bool? IsCheck = radio1.IsChecked;
            if (!IsCheck.HasValue || !IsCheck.Value)
            {
                FenbeVel.CtrlExtFun.SetControlVisible(false, hostResampling1, hostOrder1);
                FenbeVel.CtrlExtFun.SetControlVisible(true, hostResampling2, hostOrder2);
            }
            else
            {
                FenbeVel.CtrlExtFun.SetControlVisible(true, hostResampling1, hostOrder1);
                FenbeVel.CtrlExtFun.SetControlVisible(false, hostResampling2, hostOrder2);
            }
        }

        /// <summary>
        /// 控件卸载时移除单位改变的绑定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PreMeasure_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removing a newly built delegate works because C# delegate equality compares target
            // and method, so this matches the handler added in the constructor.
            Signal canSignal = BalanceHelper.BalancerGroup.GetCanSignal(balanceData.AlgName);
            if (canSignal != null)
            {
                canSignal.EventUnitChanged -= new EventHandler<SignalInfoChangeEventArgs>(UnitChanged);
            }
        }
        #region ILookupSignal 回调函数

        #region  滤波波数据处理

        /// <summary>
        /// 信号数据改变时的处理函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SignalFirst_EventDataChanged(object sender, DataChangedEventArgs e)
        {
            // The first-face handler; true sends its readings to the Amp1/Phase1 fields and the
            // Surface1 list.
            FillData(e.datachangesignal, true);

        }
        private void SignalSecond_EventDataChanged(object sender, DataChangedEventArgs e)
        {
            // The second-face handler; false sends its readings to the Amp2/Phase2 fields and the
            // Surface2 list.
            FillData(e.datachangesignal, false);
        }

        #endregion
        #endregion
        #region BalancerInterface 成员

        /// <summary>
        /// 做动平衡测量之前的初始化工作
        /// </summary>
        public void Measure()
        {

            //进行初始的数据绑定
            if (BalanceHelper.BalancerGroup != null)
            {
                // The second face is bound only when its tab is visible; channel index 1 is the
                // second face and index 0 the first.
                if (tb2Face.Visibility == System.Windows.Visibility.Visible)
                {
                    BalanceHelper.BindSignalToPage(ctlResampling2, ctlOrder2, SignalSecond_EventDataChanged, balanceData.AlgName, 1);
                }
                BalanceHelper.BindSignalToPage(ctlResampling1, ctlOrder1, SignalFirst_EventDataChanged, balanceData.AlgName, 0);
            }

        }

        /// <summary>
        /// 做动平衡测量以后的停止工作
        /// </summary>
        public void Stop()
        {
            BalancerGroup group = BalanceHelper.BalancerGroup;
            // All four charts are frozen, even when only one face was bound.
            ctlOrder1.isFreez = true;
            ctlResampling1.isFreez = true;
            ctlOrder2.isFreez = true;
            ctlResampling2.isFreez = true;

            //移除信号的绑定,防止在切屏的时候继续测量
            if (group != null)
            {
                // Signal index 0 loses the first-face handler and every higher index loses the
                // second-face handler, matching the channel indices used in Measure.
                for (int i = 0; i < balanceData.FirstSetup.BalanceCount; i++)
                {
                    Signal order = group.GetBodeSignal(balanceData.AlgName, i);
                    if (order == null)
                        continue;
                    if (i == 0)
                        order.EventDataChanged -= new EventHandler<DataChangedEventArgs>(SignalFirst_EventDataChanged);
                    else
                        order.EventDataChanged -= new EventHandler<DataChangedEventArgs>(SignalSecond_EventDataChanged);
                }
            }
            balanceData.InitData.Order1Bitmap = ctlOrder1.GetCurrentBitmap();
            // The second order chart is given the first one's size before capture, so both saved
            // bitmaps have the same dimensions.
            ctlOrder2.Width = ctlOrder1.Width;
            ctlOrder2.Height = ctlOrder1.Height;
            balanceData.InitData.Order2Bitmap = ctlOrder2.GetCurrentBitmap();
        }

        /// <summary>
        /// 获取控件
        /// </summary>
        /// <returns></returns>
        public UserControl GetControl()
        {
            return this;
        }

        /// <summary>
        /// 检测当前的数据是否正确
        /// </summary>
        /// <returns></returns>
        public bool Validate()
        {
            // Stays false until FillData has received a reading with a positive statValue, because
            // CanSpeed1 is set only there.
            return balanceData.InitData.CanSpeed1 > 0;
        }

        #endregion
        #region  私有函数

        /// <summary>
        /// 当触发信号时,更改当前数据
        /// </summary>
        /// <param name="signal">哪个信号来信</param>
        /// <param name="isFirstFace">是否为第一个信号</param>

        private void FillData(Signal signal, bool isFirstFace)
        {
            // An empty or missing buffer is ignored, so InitData and the result lists keep their
            // previous values.
            STATDATA stat = signal.GetLastStatBuffer();
            if (stat.zData == null || stat.zData.Length == 0)
                return;
            float tongPingValue = 0;
            // The fourth value from the end is read only when the buffer holds more than four
            // values; otherwise it stays 0.
            if (stat.zData.Length > 4)
                tongPingValue = stat.zData[stat.zData.Length - 4];
            float renneliaValue = stat.statValue;

            // Positions 8 and 9 give the pair for the 1X amplitude and phase, and positions 16 and
            // 17 give the 2X pair.
            float amp1X = ObdeVio.Utility.CalAmp(stat.zData[8], stat.zData[9]);
            float phase1X = ObdeVio.Utility.CalPhaseToAngle(stat.zData[8], stat.zData[9]);
            //下面是二倍频的数据
            float amp2X = ObdeVio.Utility.CalAmp(stat.zData[16], stat.zData[17]);
            float phase2X = ObdeVio.Utility.CalPhaseToAngle(stat.zData[16], stat.zData[17]);
            PreMeasure this_ = this;
            // All values are computed before this call, and the delegate captures them as locals,
            // so only finished numbers reach the UI thread. The UI work is queued rather than
            // awaited.
            this.Dispatcher.BeginInvoke(new Action(delegate
            {
                // Both speed fields get the same statValue, whichever face sent the event.
                this_.balanceData.InitData.CanSpeed1 = this_.balanceData.InitData.CanSpeed2 = renneliaValue;

                //采样频率不足时给出提示
                float sampleFreq = signal.GetSampleFreq();
                // Warns when the sample rate is below 64 samples per revolution, taking the rennelia
                // value as revolutions per minute. Example: at 3000 rpm the limit is 3000 * 64 /
                // 60 = 3200 Hz.
                if (sampleFreq < renneliaValue * 64.0f / 60)
                {
                    this_.balanceData.InitData.CanMessage = ObdeVio.MultiLanguage.GetText(3316);
                }
                else
                {
                    this_.balanceData.InitData.CanMessage = "";
                }

                if (isFirstFace)
                {
                    this_.balanceData.InitData.Amp1 = amp1X;
                    this_.balanceData.InitData.Phase1 = phase1X;
                    // The speed argument is CanSpeed1, which was just set to this reading's
                    // statValue.
                    this_.AddResult(this_.balanceData.InitData.m_Surface1Results,
                       tongPingValue, amp1X, phase1X,
                       amp2X, phase2X,
                      this_.balanceData.InitData.CanSpeed1, "Surface1.txt");
                    return;
                }
                this_.balanceData.InitData.Amp2 = amp1X;
                this_.balanceData.InitData.Phase2 = phase1X;
                this_.AddResult(this_.balanceData.InitData.m_Surface2Results,
                  tongPingValue, amp1X, phase1X,
                  amp2X, phase2X,
                 this_.balanceData.InitData.CanSpeed1, "Surface2.txt");

            }));
        }
        /// <summary>
        /// 控件添加数据
        /// </summary>
        /// <param name="lstResult"></param>
        /// <param name="tongPingValue"></param>
        /// <param name="amp1X"></param>
        /// <param name="phase1X"></param>
        /// <param name="amp2X"></param>
        /// <param name="phase2X"></param>
        /// <param name="renneliaValue"></param>
        /// <param name="fileName"></param>
        private void AddResult(ObservableCollection<WpfResult> lstResult,
             float tongPingValue, float amp1X, float phase1X, float amp2X, float phase2X,
             float renneliaValue, string fileName)
        {

            // The list holds measurement rows followed by one average row flagged true. On the
            // first reading both rows are added with the same values.
            if (lstResult.Count == 0)
            {
                WpfResult result = WpfResult.CreateWpfResult("1", false, tongPingValue, amp1X, phase1X, amp2X, phase2X, renneliaValue);
                lstResult.Add(result);
                WpfResult avgResult = WpfResult.CreateWpfResult(ObdeVio.MultiLanguage.GetText(3295), true,
                    result.TongPingValue, result.Amp1X, result.Phase1X, result.Amp2X, result.Phase2X, result.RenneliaValue);
                lstResult.Add(avgResult);

            }
            else
            {
                // Trims the oldest rows from the front so the list can grow back to MaxRowCount
                // entries, average included. Example: MaxRowCount 10 and Count 11 gives j = 0, so
                // one row goes, leaving 10, and the insert brings it back to 11.
                if (lstResult.Count >= m_OutPutParam.MaxRowCount + 1)  //超过最大数，删除，只显示最大数
                {
                    int j = lstResult.Count - (m_OutPutParam.MaxRowCount + 1);
                    for (int i = 0; i <= j; i++)
                    {
                        lstResult.RemoveAt(0);
                    }
                }

                // The Id given here is temporary, because the loop below renumbers every
                // measurement row.
                WpfResult result = WpfResult.CreateWpfResult((lstResult.Count).ToString(), false, tongPingValue, amp1X, phase1X, amp2X, phase2X, renneliaValue);
                // Inserting at Count - 1 puts the new row just before the average row, so the
                // average stays last.
                lstResult.Insert(lstResult.Count - 1, result);

                //设置序号
                for (int i = 0; i < lstResult.Count - 1; i++)
                {
                    WpfResult dr = lstResult[i];
                    dr.Id = (i + 1).ToString();

                }

              
                    //去除当前行，全部计算平均值
                float tongpingAll = 0;
                float amp1All = 0;
                float phase1All = 0;
                float amp2All = 0;
                float phase2All = 0;
                float speedAll = 0;

                for (int i = 0; i < lstResult.Count - 1; i++)
                {
                    WpfResult dr = lstResult[i];


                    tongpingAll += dr.TongPingValue;
                    amp1All += dr.Amp1X;
                    phase1All += dr.Phase1X;
                    amp2All += dr.Amp2X;
                    phase2All += dr.Phase2X;
                    speedAll += dr.RenneliaValue;

                }

                //计算当前行的平均值
                int k = lstResult.Count - 1;
                // k is the number of measurement rows. Example: amplitudes 2 and 4 give k = 2 and
                // an average of 3.
                lstResult[lstResult.Count - 1].CopyResult(tongpingAll / k, amp1All / k, phase1All / k, amp2All / k, phase2All / k, speedAll / k);

            }
            // Every reading is written out when enabled, whether it started the list or was
            // appended.
            if (m_OutPutParam.IsOutPutToTxt)
            {
                m_OutPutParam.WriteToTxt(fileName, tongPingValue, amp1X, phase1X, amp2X, phase2X, renneliaValue, false);
            }
        }

        #endregion

        #region 用户界面特效方法

        /// <summary>
        /// 设置此用户控件的界面风格
        /// </summary>
        /// <param name="Param"></param>
        public void SetStyleParam(StyleParamter Param)
        {
            ctlResampling1.SetStyleParam(Param);
            ctlOrder1.SetStyleParam(Param);
            // The second chart pair is styled only when more than one balance face is set up.
            if (balanceData.FirstSetup.BalanceCount > 1)
            {
                ctlResampling2.SetStyleParam(Param);
                ctlOrder2.SetStyleParam(Param);
            }
        }
        #endregion
    }
}
