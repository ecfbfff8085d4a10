/*
 * A WPF control that runs damping analysis on a NormalModesModel and plots the model's current
 * transfer curve in a hosted chart. The start/stop button toggles the model's damping state and a
 * DispatcherTimer. Each tick asks the model to process; when that succeeds, the curve is drawn
 * into desSignal and running time builds up until the model's limit sends control back through the
 * same toggle. On load the control sets up damping, binds desSignal to the first output spectrum
 * signal once, and follows the first input signal's sample-frequency changes. Save writes the
 * model's damping ratio into a parameter file, and Dispose stops the timer and closes the chart.
 */
namespace ViewControl
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Algorithm;
    using Display;
    using ZalneBex;

    /// <summary>
    /// CalDampView.xaml 的交互逻辑
    /// </summary>
    public partial class CalDampView : UserControl, IDisposable
    {
        /// <summary>
        /// Caps redraws at this rate; Button_Click_Status turns it into a minimum timer interval of
        /// 250 ms.
        /// </summary>
        private const double maxFPS = 4; // 显示频率过高会导致卡顿
        /// <summary>
        /// Counts start attempts made while DampEnable is false; from the second attempt on, the
        /// user must confirm a warning dialog.
        /// </summary>
        private int operateCount; // 操作本功能的次数
        private NormalModesModel nmm;
        private Signal desSignal; // 显示 desSignal
        /// <summary>
        /// False until the first Render after desSignal is created has compared the chart's
        /// frequency range with the model's range.
        /// </summary>
        private bool bSetted;

        // 计时器
        private System.Windows.Threading.DispatcherTimer timer;
        /// <summary>
        /// 一段阻尼分析的运行时间（秒）
        /// </summary>
        private double secRunning;


        /// <summary>
        /// 计时器的事件处理函数
        /// </summary>
        private void OnTimer(object sender, EventArgs e)
        {
            // Only a true result from ProcessDamp redraws and adds one interval to secRunning, so
            // ticks returning false do not count toward the limit.
            bool bAnalysised = nmm.ProcessDamp();
            if (bAnalysised)
            {
                Render(nmm.CurrentTransferCurve);

                // job的运行时间
                secRunning += timer.Interval.TotalSeconds;

                // Example: with a 250 ms interval and a 10 s limit, 40 ticks give exactly 10.0,
                // which is not above the limit, so the 41st tick (10.25 s) calls the toggle.
                if (secRunning > nmm.SecLimitedForDamp)
                {
                    Button_Click_Status(null, null);
                }
            }
        }
        public CalDampView(NormalModesModel model)
        {
            InitializeComponent();
            this.nmm = model;

            //显示频率控件初始化
            this.wfInputControl.InitChat(null);
            // The timer is created but not started here; its 500 ms interval is replaced when a
            // run starts.
            timer = new System.Windows.Threading.DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(500);
            timer.Tick += new EventHandler(OnTimer);
        }

        /// <summary>
        /// 样式改变事件处理函数。
        /// </summary>
        /// <param name="sp">样式参数。</param>
        public void OnStyleChanged(StyleParamter sp)
        {
            // A null style is ignored, leaving the chart style unchanged.
            if (sp != null)
            {
                wfInputControl.GetChat().SetStyleParam(sp);
            }
        }

        #region UI 事件处理

        /// <summary>
        /// 改变状态（开始/停止）。
        /// </summary>
        /// <param name="sender">动态传递参数。</param>
        /// <param name="e">动态传递参数。</param>
        private void Button_Click_Status(object sender, RoutedEventArgs e)
        {
            // GetValueOrDefault covers both a false result and a closed dialog (null), so either
            // one returns before the timer or the model is touched.
            if (!nmm.DampEnable)
            {
                this.operateCount++;
                if (this.operateCount > 1)
                {
                    bool? isOk = FenbeVel.DHMsgBox.ShowDialog(4938, FenbeVel.DHMsgBoxIcon.Warning, false);
                    if (!isOk.GetValueOrDefault() || !isOk.HasValue)
                    {
                        return;
                    }
                }
            }

            this.timer.Stop();
            if (!nmm.DampEnable)
            {
                // If InitDamp fails, the method returns with the timer already stopped and the
                // damping state unchanged.
                if (!nmm.InitDamp())
                {
                    return;
                }
                double interval = nmm.Interval;
                // Example: a model Interval of 100 ms means 10 frames per second, which is above
                // 4, so 250 ms is used; an Interval of 500 ms gives 2 and is kept.
                if (1000 / interval > maxFPS)
                {
                    interval = 250; // 不超过 4FPS
                }
                timer.Interval = TimeSpan.FromMilliseconds(interval);
                // Each fresh start measures the time limit from zero.
                secRunning = 0;
            }
            nmm.ChangeDampStatus();
            timer.Start(); // 启动定时器
        }

        /// <summary>
        /// 显示频率输入界面加载完毕事件处理函数。
        /// </summary>
        /// <param name="sender">动态传递参数。</param>
        /// <param name="e">动态传递参数。</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on every Loaded event, and its result is not checked here.
            nmm.InitDamp();
            // desSignal is created only once; on later loads the else branch instead brings its
            // block size and sample rate in line with the model.
            if (nmm.OutputSpectrumSignals != null && nmm.OutputSpectrumSignals.Count > 0 && desSignal == null)
            {
                desSignal = NomalHelper.InitControlAndSignal(this.wfInputControl, nmm.OutputSpectrumSignals[0].SelectedSignal, nmm.CurrentTransferCurve.Name, nmm.ProcessDataLength, -1, -1);
                // Forces the next Render to check the chart's frequency range again for the new
                // signal.
                bSetted = false;
            }
            else
            {
                AnalysisPoint_SelectionChanged(null, null); // 信号类型判断
                SelectedSignal_EventSampleFreqChanged(null, null); // 信号采样频率判断
            }
            if (nmm.InputSpectrumSignals != null && nmm.InputSpectrumSignals.Count > 0)
            {
                // Removing before adding keeps repeated Loaded events from attaching the handler
                // more than once.
                nmm.InputSpectrumSignals[0].SelectedSignal.EventSampleFreqChanged -= SelectedSignal_EventSampleFreqChanged;
                nmm.InputSpectrumSignals[0].SelectedSignal.EventSampleFreqChanged += SelectedSignal_EventSampleFreqChanged;

            }
        }

        /// <summary>
        /// 阻尼识别计算按钮的事件处理函数。
        /// </summary>
        /// <param name="sender">动态传递参数。</param>
        /// <param name="e">动态传递参数。</param>
        private void Button_Click_Caculate(object sender, RoutedEventArgs e)
        {
            nmm.CaculateDamp();
        }

        /// <summary>
        /// 渲染
        /// </summary>
        private void Render(double[] x, double[] y, PreviewControl.CommonPreview chart)
        {
            NomalHelper.FillData(desSignal, ObdeVio.ExtFun.ToSingle(x), ObdeVio.ExtFun.ToSingle(y));
            // The range check runs once; bSetted becomes true even if the query fails, so it is
            // not retried.
            if (!bSetted)
            {
                QueryCommand freqQuery = new QueryCommand(47);
                if (ExtFun.QueryCmd(this.wfInputControl.GetChat(), freqQuery, 47))
                {
                    // The chart returns its current start and stop values in the two query
                    // parameters; SetMaxMin is sent only when they differ from the model's
                    // StartFreq and EndFreq.
                    double start = ((double)freqQuery.m_wParam);
                    double stop = ((double)freqQuery.m_lParam);
                    if (start != this.nmm.StartFreq || stop != this.nmm.EndFreq)
                    {
                        SetMaxMin();
                    }
                }
                bSetted = true;
            }
        }

        /// <summary>
        /// 保存按钮的事件和处理函数。
        /// </summary>
        /// <param name="sender">动态传递参数。</param>
        /// <param name="e">动态传递参数。</param>
        private void Button_Click_Save(object sender, RoutedEventArgs e)
        {
            // Without parameter info or a path, error message 4937 is shown and nothing is
            // written.
            if (nmm.CurrentParamInfo == null || string.IsNullOrEmpty(nmm.CurrentParamInfoPath))
            {
                FenbeVel.WpfUtil.WinMsgBox(4937, FenbeVel.DHMsgBoxIcon.Error);
            }
            else
            {
                // The file is reloaded from disk and every ModelParam gets the same nmm.Damp; a
                // null load writes nothing and gives no message.
                ModelParamFileInfo mpf = ModelParamFile.Load(nmm.CurrentParamInfoPath);
                if (mpf != null)
                {
                    foreach (ModelParam mp in mpf.Params)
                    {
                        mp.DampingRatio = nmm.Damp;
                    }
                    ModelParamFile.Write(nmm.CurrentParamInfoPath, mpf);
                }
            }
        }

        /// <summary>
        /// 计算信号频率上下限。
        /// </summary>
        /// <param name="min">最小频率。</param>
        /// <param name="max">最大频率。</param>
        private void GetBoundary(ref double min, ref double max)
        {
            // The incoming values are ignored and always replaced by the model's range.
            min = nmm.StartFreq;
            max = nmm.EndFreq;
        }

        /// <summary>
        /// 值改变的事件处理函数。
        /// </summary>
        /// <param name="sender">动态传递参数。</param>
        /// <param name="e">动态传递参数。</param>
        private void NumericBox_ValueChanged(object sender, RoutedEventArgs e)
        {
            this.SetMaxMin();
        }

        /// <summary>
        /// 设置时域和频域频率范围。
        /// </summary>
        private void SetMaxMin()
        {
            double min = 0;
            double max = 0;
            GetBoundary(ref min, ref max);
            // Sends the model's StartFreq and EndFreq to the chart as its min/max pair.
            ExtFun.SendCmd(this.wfInputControl.GetChat(), 118, min, max);
        }

        /// <summary>
        /// 选择改变的事件处理函数。
        /// </summary>
        /// <param name="sender">动态传递参数。</param>
        /// <param name="e">动态传递参数。</param>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Redraws first, then renames the signal, and renames only if both desSignal and the
            // current curve exist.
            Render(nmm.CurrentTransferCurve);
            if (this.desSignal != null && this.nmm.CurrentTransferCurve != null)
            {
                this.desSignal.ChangeSignalName(this.nmm.CurrentTransferCurve.Name);
            }
        }

        /// <summary>
        /// 显示函数频响函数。
        /// </summary>
        /// <param name="curve">函数。</param>
        private void Render(TransferCurve curve)
        {
            if (curve != null && curve.X != null && curve.Y != null)
            {
                // Only the first GetMaxScreenSize points are copied, e.g. 1024 of a longer curve;
                // Array.Copy throws if X or Y is shorter than that length.
                int len = nmm.GetMaxScreenSize();
                double[] x = new double[len];
                double[] y = new double[len];
                Array.Copy(curve.X, x, len);
                Array.Copy(curve.Y, y, len);
                Render(x, y, this.wfInputControl);
            }
        }


        /// <summary>
        /// 分析点选择改变的事件处理函数。
        /// </summary>
        /// <param name="sender">动态传递参数。</param>
        /// <param name="e">动态传递参数。</param>
        private void AnalysisPoint_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changing the block size resets desSignal and clears the chart, so no old data stays
            // mixed with blocks of the new size.
            if (desSignal != null && desSignal.GetAnalysisBlockSize() != nmm.ProcessDataLength)
            {
                desSignal.SetAnalysisBlockSize(nmm.ProcessDataLength);
                desSignal.Reset();
                ExtFun.SendCmd(this.wfInputControl.GetChat(), 138, null, null); // 数据清 0
            }
        }

        /// <summary>
        /// 采样频率变化的事件处理函数。
        /// </summary>
        /// <param name="sender">动态传递参数。</param>
        /// <param name="e">动态传递参数。</param>
        private void SelectedSignal_EventSampleFreqChanged(object sender, SignalEventArgs e)
        {
            // The display signal always copies the first output signal's rate, whichever signal
            // raised the event; on a change its data is reset and the chart cleared.
            if (desSignal != null && nmm.OutputSpectrumSignals != null && nmm.OutputSpectrumSignals.Count > 0
                && desSignal.GetSampleFreq() != nmm.OutputSpectrumSignals[0].SelectedSignal.GetSampleFreq())
            {
                desSignal.SetSampleFreq(nmm.OutputSpectrumSignals[0].SelectedSignal.GetSampleFreq(), 1);
                desSignal.Reset();
                ExtFun.SendCmd(this.wfInputControl.GetChat(), 138, null, null); // 数据清 0
            }
        }
        #endregion
        /// <summary>
        /// 释放资源。
        /// </summary>
        public void Dispose()
        {
            // The timer is stopped and unhooked before the chart closes, so no later tick can
            // render into a closed chart.
            this.timer.Stop();
            this.timer.Tick -= OnTimer;
            this.wfInputControl.CloseChat();
            this.host1.Dispose();
        }
    }
}
