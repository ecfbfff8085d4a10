/*
 * A WPF control that edits SetupParam's precision, analysis points, filter rank count and cutoff
 * frequency. On each filter change it recomputes an IntegralDiffFilter and gives it to pPanel.
 * Init binds the parameter block. SetSignalFreqEvent ties the filter to one signal's sample rate
 * and follows that signal's rate changes. A change to analysis points raises
 * EventAnalysisPointsChanged. Changes to rank count or cutoff raise EventFilterParamChanged, so
 * the host can react.
 */
using System;
using System.Windows;
using FenbeVel;
using System.Windows.Controls;
using PreviewControl;
using Algorithm;

namespace ViewControl.Views
{
  public partial class ParamSetting : UserControl
  {
    #region 自定义事件
    public event EventHandler<EventArgs> EventAnalysisPointsChanged;
    public event EventHandler<EventArgs> EventFilterParamChanged;
    #endregion

    private SetupParam m_SetupParam;

    /// <summary>
    /// Used as the filter rate until a signal is given.
    /// </summary>
    private float m_fltSampleFreq = 1000;
    private Signal m_Signal;

    private IntegralDiffFilter m_aFilter = new IntegralDiffFilter();

    #region 初始化
    public ParamSetting()
    {
      InitializeComponent();

      nrAnalysisPoints.Items.Clear();
      // Offers block sizes 2^7 to 2^15, that is, 128 to 32768.
      for (int i = 7; i < 16; i++)
      {
        nrAnalysisPoints.Items.Add((int)Math.Pow(2, i));
      }

      // Removing the handlers before adding them means each handler is attached only once.
      this.DelEvent();
      this.AddEvent();
    }

    /// <summary>
    /// Must run before the user edits anything, because every handler writes into m_SetupParam.
    /// </summary>
    public void Init(SetupParam setupParam)
    {
      this.m_SetupParam = setupParam;

      nrAnalysisPoints.Value = m_SetupParam.m_nAnalysisPoints;
      this.UpdateAmpPhaseCtrl();
    }

    /// <summary>
    /// Unsubscribes from the previous signal so that only one signal drives the rate. The new
    /// delegate removes the old one because delegate equality compares the target and the method.
    /// </summary>
    public void SetSignalFreqEvent(Signal signal)
    {
      if (signal == null)
      {
        return;
      }

      if (m_Signal != null)
      {
        m_Signal.EventSampleFreqChanged -= new EventHandler<SignalEventArgs>(signal_EventSampleFreqChanged);
      }
      m_Signal = signal;
      m_Signal.EventSampleFreqChanged += new EventHandler<SignalEventArgs>(signal_EventSampleFreqChanged);

      m_fltSampleFreq = signal.GetSampleFreq();
      this.UpdateAmpPhaseCtrl();
    }

    public void Dispose()
    {
      pPanel.Dispose();
      wfhost.Dispose();

      if (m_Signal != null)
      {
        m_Signal.EventSampleFreqChanged -= new EventHandler<SignalEventArgs>(signal_EventSampleFreqChanged);
      }
    }
    #endregion

    #region 事件
    private void AddEvent()
    {
      this.nrPrecision.ValueChanged += new RoutedEventHandler(Precision_Changed);
      this.nrAnalysisPoints.ValueChanged += new RoutedEventHandler(AnalysisPoints_Changed);
      this.nrRankCount.ValueChanged += new RoutedEventHandler(RankCount_Changed);
      this.nbDownFreq.ValueChanged += new RoutedEventHandler(DownFreq_Changed);
    }
    private void DelEvent()
    {
      this.nrPrecision.ValueChanged -= new RoutedEventHandler(Precision_Changed);
      this.nrAnalysisPoints.ValueChanged -= new RoutedEventHandler(AnalysisPoints_Changed);
      this.nrRankCount.ValueChanged -= new RoutedEventHandler(RankCount_Changed);
      this.nbDownFreq.ValueChanged -= new RoutedEventHandler(DownFreq_Changed);
    }

    private void Precision_Changed(object sender, RoutedEventArgs e)
    {
      m_SetupParam.m_nPrecision = nrPrecision.Value;
    }

    private void AnalysisPoints_Changed(object sender, RoutedEventArgs e)
    {
      m_SetupParam.m_nAnalysisPoints = nrAnalysisPoints.Value;

      //处理数据块大小改变时的事件
      if (this.EventAnalysisPointsChanged != null)
      {
          this.EventAnalysisPointsChanged(this, new System.EventArgs ());
      }
    }

    private void RankCount_Changed(object sender, RoutedEventArgs e)
    {
      m_SetupParam.m_nRankCount = nrRankCount.Value;
      this.UpdateAmpPhaseCtrl();

      if (this.EventFilterParamChanged != null)
      {
          this.EventFilterParamChanged(this, new System.EventArgs());
      }
    }

    private void DownFreq_Changed(object sender, RoutedEventArgs e)
    {
      // A TextBox with validation errors is ignored, so an invalid entry never reaches SetupParam.
      if (System.Windows.Controls.Validation.GetErrors(sender as System.Windows.Controls.TextBox).Count > 0)
      {
        return;
      }
      float fltDownFreq = (float)(nbDownFreq.Value);
      // Acts only when the value differs from the stored one by more than 1e-6 and the control
      // reports it valid. An unchanged value causes no new calculation and no event.
      if (Math.Abs(fltDownFreq - m_SetupParam.m_fltDownFreq) > 0.000001 && nbDownFreq.IsValid)
      {
        m_SetupParam.m_fltDownFreq = fltDownFreq;
        this.UpdateAmpPhaseCtrl();

        if (this.EventFilterParamChanged != null)
        {
            this.EventFilterParamChanged(this, new System.EventArgs());
        }
      }
    }
    #endregion

    /// <summary>
    /// The order matters. Band, rate and cutoff are set before CalCoef uses the rank count, and the
    /// phase and the min/max points come from the new coefficients. pPanel may be null when this
    /// runs, so it is checked.
    /// </summary>
    private void UpdateAmpPhaseCtrl()
    {
      // 根据滤波参数，形成Filter系数序列
      m_aFilter.SetBand(2);
      m_aFilter.SetRate(m_fltSampleFreq);
      m_aFilter.SetFreq2(m_SetupParam.m_fltDownFreq);
      m_aFilter.CalCoef(m_SetupParam.m_nRankCount);
      // 算低通滤波时剩余的相位值
      m_aFilter.getUnwrapedPhase();
      // 得出最大最小相位点
      m_aFilter.GetMaxMin();

      if (pPanel != null)
      {
        pPanel.SetIntegralDiffFilter(m_aFilter);
      }
    }

    private void signal_EventSampleFreqChanged(object sender, SignalEventArgs e)
    {
      // The new rate is read from the signal that raised the event.
      m_fltSampleFreq = (sender as Signal).GetSampleFreq();
      this.UpdateAmpPhaseCtrl();
    }
  }
}
