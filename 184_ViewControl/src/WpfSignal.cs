/*
 * Wraps one measured signal for WPF binding and turns either its current value or its balance
 * (zero) value into the SignalData text. Reads go through a DealData object: online for real-time
 * signals, analysis otherwise. GetCurrentPosValue fetches value and position, then rebuilds
 * SignalData, which raises PropertyChanged. The constructor subscribes to the signal's
 * sample-parameter event and re-reads on each change, so Dispose must be called to unsubscribe.
 */
using System.ComponentModel;
using Algorithm;
using Channel;
using ObdeVio;

namespace ViewControl
{
    public class WpfSignal : INotifyPropertyChanged
    {
        public Signal m_Signal;
        private HardChannel m_HardChannel;
        public long m_Pos = 0;
        private float m_SignalVal = 0;
        /// <summary>
        /// Latches to true after the first successful read and is never cleared.
        /// </summary>
        private bool m_IsGetValue = false;
        /// <summary>  
        /// 是否支持平衡结果显示
        /// </summary> 
        private bool m_IsSupportBalanceReresultDisplay;


        private DealData m_DealData;

        /// <summary>  
        /// 信号名称
        /// </summary>
        private string _SignalName = "";
        public string SignalName
        {
            get { return _SignalName; }
            set
            {
                // Notifies only on an actual change, so assigning the same name raises no event.
                if (_SignalName != value)
                {
                    _SignalName = value;
                    OnPropertyChanged("SignalName");
                }
            }
        }

        /// <summary>  
        /// 是否获取了值
        /// </summary> 
        public bool IsGetValue
        {
            get { return m_IsGetValue; }
        }

        private DisplayDataType m_DisplayDataType;
        /// <summary>
        /// Computed on every read and never announced through PropertyChanged. Unlike SignalData it
        /// ignores m_DisplayDataType and shows the live value, unless the not-balanced text takes
        /// its place.
        /// </summary>
        public string CurrentValue
        {
            get
            {

                if (IsNotBalance)
                {
                    return NoBalanceString;
                }
                if (m_Signal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_CAN)
                {
                    // CAN signals are formatted by CANSignal from the signal name and value
                    // instead of by plain rounding.
                    return CANSignal.GetCanSiganlDisplayString(m_Signal.GetName(), m_SignalVal, m_Dot);
                }
                else
                {
                    return ObdeVio.ExtFun.Round(m_SignalVal, m_Dot).ToString();
                }
            }
        }

        /// <summary>  
        /// 零点时的数值
        /// </summary>
        private string _BalanceVal = "";
        public string BalanceVal
        {
            get { return _BalanceVal; }
        }

        private static readonly string NoBalanceString;
        /// <summary>
        /// The not-balanced text is looked up once, when the type is first used, so a later
        /// language change does not update it.
        /// </summary>
        static WpfSignal()
        {
            NoBalanceString = MultiLanguage.GetText((int)LType.LangStaticMainView.SPTextNotBalancel);
        }

        /// <summary>
        /// True only when balance display is supported and the stored balance text is exactly the
        /// not-balanced text; with support off it is always false.
        /// </summary>
        private bool IsNotBalance
        {
            get
            {
                if (m_IsSupportBalanceReresultDisplay)
                {
                    if (!string.IsNullOrEmpty(_BalanceVal) && _BalanceVal == NoBalanceString)
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>  
        /// 数据
        /// </summary>
        private string _SignalData = "";
        /// <summary>
        /// Unlike SignalName, this setter raises PropertyChanged even when the text is unchanged.
        /// </summary>
        public string SignalData
        {
            get { return _SignalData; }
            set
            {
                _SignalData = value;
                OnPropertyChanged("SignalData");
            }
        }
        /// <summary>  
        /// 小数位数
        /// </summary> 
        private int m_Dot = 3;

        /// <summary>  
        /// 构造函数  
        /// </summary>  
        /// <param name="hardChannel"></param>
        /// <param name="signal"></param>
        /// <param name="digitalCount"></param>
        /// <param name="displayDataType"></param>
        /// <param name="isSupportBalanceReresultDisplay"></param>
        public WpfSignal(HardChannel hardChannel, Signal signal, int digitalCount, DisplayDataType displayDataType, bool isSupportBalanceReresultDisplay)
        {
            m_Signal = signal;
            m_HardChannel = hardChannel;
            // Through this handler the signal holds a reference to this object until Dispose
            // removes it.
            signal.EventSampleParamChanged += SignalSampleParamChangedEvent;
            SignalName = signal.GetName();
            m_DisplayDataType = displayDataType;
            m_IsSupportBalanceReresultDisplay = isSupportBalanceReresultDisplay;
            if (signal.IsRealTime())
            {
                m_DealData = new OnlineDealData(signal);
            }
            else
            {
                m_DealData = new AnalysisDealData(signal);
            }
            m_Dot = digitalCount;
        }

        /// <summary>
        /// Only stores the type; SignalData keeps its old text until the next GetCurrentPosValue or
        /// ChangeDigitalCount.
        /// </summary>
        public void ChangeDisplayDataType(DisplayDataType displayType)
        {
            m_DisplayDataType = displayType;
        }

        /// <summary>  
        /// 获取零点值  
        /// </summary>  
        public void GetBalanceData()
        {
            if (m_Signal == null || m_HardChannel == null)
            {
                return;
            }
            // A balanced channel's zero value is converted through the signal's ZeroValue
            // parameter and stored as text; otherwise the not-balanced text is stored. SignalData
            // is not rebuilt here.
            if (m_HardChannel.IsBalance())
            {
                object valueParam = null;
                m_Signal.GetParamValue("ZeroValue", m_HardChannel.m_fltZeroValue, out valueParam);
                _BalanceVal = valueParam.ToString();
            }
            else
            {
                _BalanceVal = NoBalanceString;
            }
        }

        /// <summary>  
        /// 设置平衡数值
        /// </summary>  
        /// <param name="balanceData"></param>
        public void SetBalaceData(string balanceData)
        {
            // Stores the text as given; passing the not-balanced text makes IsNotBalance true when
            // balance display is supported.
            _BalanceVal = balanceData;
        }

        /// <summary>  
        /// 获取处理数据对象  
        /// </summary>  
        public DealData GetDealData()
        {
            return m_DealData;
        }

        public void GetCurrentPosValue()
        {
            if (m_Signal == null)
            {
                return;
            }
            float val = 0;
            long pos = 0;
            if (m_DealData != null)
            {
                // Whatever the read outputs is kept even when it reports failure; with no
                // DealData, value and position both stay 0.
                bool isSuccess = m_DealData.GetCurrentPosValue(out val, out pos);
                if (isSuccess && !m_IsGetValue)
                {
                    m_IsGetValue = true;
                }
            }
            m_SignalVal = val;
            m_Pos = pos;
            SetSignalData();
        }

        /// <summary>  
        /// 获得平均值  
        /// </summary>  
        /// <param name="pos"></param>
        /// <param name="dataTakenInterval"></param>
        /// <param name="isGetAve"></param>
        public float GetAveValue(long pos, float dataTakenInterval, out bool isGetAve)
        {
            // Returns 0 with isGetAve false when there is no signal or no DealData. The result
            // passes through ExtFun.Round with m_Dot, and SignalData is left alone.
            isGetAve = false;
            if (m_Signal == null)
            {
                return 0;
            }
            // 获取数据  
            float val = 0;
            if (m_DealData != null)
            {
                isGetAve = m_DealData.GetAveValue(pos, dataTakenInterval, out val);
            }
            return ObdeVio.ExtFun.Round(val, m_Dot);
        }

        /// <summary>
        /// In SignalValue mode the text is the current value, or the not-balanced text in its
        /// place. In other modes it is the balance text: "0.12345" parses and goes through
        /// ExtFun.Round with m_Dot, while the not-balanced text or an empty string passes through
        /// unchanged.
        /// </summary>
        private void SetSignalData()
        {
            string instrData;
            if (m_DisplayDataType == DisplayDataType.SignalValue)
            {
                if (IsNotBalance)
                {
                    instrData = _BalanceVal;
                }
                else
                {
                    var val = m_SignalVal;
                    if (m_Signal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_CAN)
                    {
                        instrData = CANSignal.GetCanSiganlDisplayString(m_Signal.GetName(), val, m_Dot);
                    }
                    else
                    {
                        var roundVal = ObdeVio.ExtFun.Round(val, m_Dot);
                        instrData = roundVal.ToString();
                    }
                }

            }
            else
            {
                float balanceVal;
                // Parsing uses the current culture, so the balance text must use its decimal
                // separator to be rounded.
                if (float.TryParse(_BalanceVal, out balanceVal))
                {
                    instrData = ObdeVio.ExtFun.Round(balanceVal, m_Dot).ToString();
                }
                else
                {
                    instrData = _BalanceVal;
                }
            }
            SignalData = instrData;
        }

        public void ChangeDigitalCount(int digitalCount)
        {
            // Unlike ChangeDisplayDataType, this rebuilds SignalData at once.
            m_Dot = digitalCount;
            SetSignalData();
        }

        /// <summary>
        /// 信号采集参数发生变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SignalSampleParamChangedEvent(object sender, SignalEventArgs e)
        {
            GetCurrentPosValue();
        }

        /// <summary>
        /// The class does not implement IDisposable, so owners must call this themselves to detach
        /// from the signal's event.
        /// </summary>
        public void Dispose()
        {
            if (m_Signal != null)
            {
                m_Signal.EventSampleParamChanged -= SignalSampleParamChangedEvent;
            }
        }
        /// <summary>  
        /// 实现INotifyPropertyChanged 接口中的PropertyChanged 事件  
        /// </summary> 
        public event PropertyChangedEventHandler PropertyChanged;

        //从类的外部触发该事件  
        public void OnPropertyChanged(string propertyName)
        {
            // Nothing is raised when no one is subscribed, for example before a binding attaches.
            if (PropertyChanged != null)
            {
                //触发该事件  
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
