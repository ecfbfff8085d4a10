/*
 * Groups OrderAlgorithm instances around one shared OrderAlgorithmParam, a rennelia signal and a
 * phase signal, and passes their data through two helper objects. Each parameter setter writes the
 * shared object and pushes the value to every OrderAlgorithm in m_Algorithms. Many setters also
 * call ResetParam, which resubscribes the signal events and clears both helpers. InitOrderHelper
 * picks the rennelia helper from resample data and the IsHzOrder and IsNewOrder flags, and
 * InitTimeHelp then picks the time helper; PrepareSample runs them in that order before sampling.
 * Data-change events reach UpdateDataSource, which advances the helpers' step machine, and signals
 * are found again after clone or open by their stored serial numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ObdeVio;
using System.ComponentModel;

namespace Algorithm
{
    public class OrderGroup : Group, INotifyPropertyChanged
    {
        /// <summary>
        /// XML element names for the three flags inside the OrderGroup element. LoadGroup and
        /// SaveGroup both use them, so renaming one stops saved groups from restoring that flag.
        /// </summary>
        private const string IsHzOrderString = "IsHzOrder";
        private const string IsNewOrderString = "IsNewOrder";
        private const string IsNewHelperString = "IsNewHelper";
        /// <summary>
        /// Because this is a field-like event, only code in this class can raise it, and
        /// FireSendResultData is where that happens, with this group as the argument.
        /// </summary>
        public event Action<Group> SendResultDataToSocketEvent;
        /// <summary>
        /// The rennelia helper and the time helper are given this same instance by reference, so
        /// they see every later edit. Each algorithm holds its own Clone instead, which is why
        /// every setter below must also push the value to the algorithms one by one.
        /// </summary>
        protected OrderAlgorithmParam m_OrderParam;
        /// <summary>
        /// Set through SetRenneliaChannel. Its serial number is kept in m_OrderParam.CanvSignal so
        /// the clone and open paths can find the signal again.
        /// </summary>
        private Signal rennelia;
        private Signal m_RenneliaSignal
        {
            get { return rennelia; }
            set { rennelia = value; }
        }
        /// <summary>
        /// Set through SetPhaseSignal. Its serial number is kept in m_OrderParam.PhaseSignal for
        /// the same lookup after clone or open.
        /// </summary>
        private Signal phase;
        private Signal m_PhaseSignal
        {
            get { return phase; }
            set { phase = value; }
        }
        /// <summary>
        /// isHzOrder and isNewOrder select the rennelia helper type in InitOrderHelper. isNewHelper
        /// selects NewTimeHelper in InitTimeHelp. Code should change them through the properties,
        /// except where the fields are read back for saving.
        /// </summary>
        private bool isHzOrder = false;
        private bool isNewOrder = false;
        private bool isNewHelper = false;
        private IRenneliaHelper m_RenneliaHelper;
        private ITimeHelper m_TimeHelper;
        /// <summary>
        /// Starts at construction time, so no result time is written during the first 10 seconds of
        /// the group's life.
        /// </summary>
        private DateTime m_LastWriteTime = DateTime.Now;
        /// <summary>
        /// DeleteOrderAlgorithm resets this to -1.
        /// </summary>
        public int oldStatus = -1;
        /// <summary>
        /// Only the time helper is created here; the rennelia helper waits for InitOrderHelper. The
        /// group code is 14.
        /// </summary>
        public OrderGroup()
        {
            m_GroupType = 14;
            m_GroupName = "Order";
            m_OrderParam = new OrderAlgorithmParam();
            m_TimeHelper = new TimeHelper();
            // The time helper receives the group's own parameter object rather than a clone, so it
            // needs no re-assignment when a setter changes a value.
            m_TimeHelper.OrderAlgParam = m_OrderParam;
        }
        public void FireSendResultData()
        {
            // With no subscribers the call does nothing.
            if (SendResultDataToSocketEvent != null)
            {
                SendResultDataToSocketEvent(this);
            }
        }

        /// <summary>
        /// Throttles writes to the query to at most one every 10 seconds. For example, after a
        /// write at t=0, a call at t=9.9 s is dropped, while a call at t=10.0 s writes and moves
        /// the reference time to 10.0 s. The stored text is whatever ExtFun.GetLinuxTime returns
        /// for the current time, converted with ToString.
        /// </summary>
        public void WriteProduceOrderResultTime()
        {
            DateTime datetime = DateTime.Now;
            if ((datetime - m_LastWriteTime).TotalSeconds >= 10)
            {
                m_Query.WriteDataValue("OrderResultTime", ExtFun.GetLinuxTime(datetime).ToString());
                m_LastWriteTime = datetime;
            }
        }
        #region 2017.7.27 add 火车阶次相关参数
        /// <summary>
        /// 火车阶次标识
        /// </summary>
        public bool IsHzOrder
        {
            get { return isHzOrder; }
            set 
            { 
                isHzOrder = value; 
                // Any assignment, even of the same value, calls InitOrderHelper. That rebuilds or
                // rewires the rennelia helper and clears its partial state.
                InitOrderHelper(); 
            }
        }
        /// <summary>
        /// 如是火车阶次，是否采用新的算法
        /// </summary>
        public bool IsNewOrder
        {
            get { return isNewOrder; }
            set
            {
                isNewOrder = value;
                // Same effect as IsHzOrder. IsHzOrder takes precedence inside InitOrderHelper, so
                // with both set the RenneliaHelperEx type is chosen.
                InitOrderHelper(); 
            }
        }
        /// <summary>
        /// 火车阶次是否采用新的辅助数据处理方式
        /// </summary>
        public bool IsNewHelper
        {
            get { return isNewHelper; }
            set
            {
                // Unlike the other two flags, this one rebuilds nothing. InitTimeHelp reads it, so
                // the change takes effect at the next PrepareSample.
                isNewHelper = value;
            }
        }
        /// <summary>
        /// 火车阶次的序号
        /// </summary>
        public int SerialID{get;set;}
        /// <summary>
        /// 火车阶次通道的名字
        /// </summary>
        public string Name
        {
            get { return this.GroupName; }
            set  {
                // Name is a view of GroupName. PropertyChanged is raised only when the value is
                // set through Name, not when GroupName is changed directly.
                this.GroupName = value;
                OnPropertyChanged("Name");
            }
        }
        /// <summary>
        /// 绑定界面初始通道
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;//继承接口必须做的一件事情
        public void OnPropertyChanged(string propertyName)
        {
            // With no subscribers nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
        #region Order 算法参数
        /// <summary>
        /// 是否启用速度触发生成数据
        /// </summary>
        public bool IsUseCanValue
        {
            // Enabling virtual speed values changes which signals feed the helpers. Both helpers
            // are therefore cleared and the time helper is relinked before ResetParam rebinds
            // events. While this is on, the phase signal stays unsubscribed. m_RenneliaHelper must
            // already exist.
            get { return m_OrderParam.IsUseVirtualRenneliaValue; }
            set
            {
                // Comparing through the getter makes assigning an unchanged value a no-op, so no
                // helper is cleared. Every setter below follows the same pattern.
                if (IsUseCanValue != value)
                {
                    m_OrderParam.IsUseVirtualRenneliaValue = value;
                    // The filter keeps only OrderAlgorithm entries, which makes the cast in the
                    // foreach valid. ToList takes a snapshot before the loop runs.
                    List<DHAlgorithm> ListInfo = m_Algorithms.Where(info => info is OrderAlgorithm).ToList();
                    foreach (OrderAlgorithm info in ListInfo)
                    {
                        info.SetIsCanValue(value); 
                    }
                    m_RenneliaHelper.ParamClear();
                    m_TimeHelper.ParamClear();
                    List<Signal> signalList = null;
                    List<OrderAlgorithm> algList = null;
                    // Rebuilds the time helper's pairing of source signals and algorithms, because
                    // the set of signals that feed the helpers has changed.
                    GetTimeSignal(out signalList, out algList);
                    m_TimeHelper.LinkAlgo(signalList, algList);
                    ResetParam();
                }  
            }
        }
        /// <summary>
        /// 启用的速度值
        /// </summary>
        public int UseCanValue
        {
            get { return m_OrderParam.CanValue; }
            set
            {
                // Unlike most setters, this one does not call ResetParam, so the helpers keep
                // their current state and read the new CanValue through the shared parameter
                // object. The SpeedNormal setter also overwrites CanValue.
                if (UseCanValue != value)
                {
                    m_OrderParam.CanValue = value;
                    List<DHAlgorithm> ListInfo = m_Algorithms.Where(info => info is OrderAlgorithm).ToList();
                    foreach (OrderAlgorithm info in ListInfo)
                    {
                        info.SetCanValue(value);
                    }
                }
            }
        }
        /// <summary>
        /// 速度跟随方式
        /// </summary>
        public SpeedStatus CanSpeedStatus
        {
            get { return m_OrderParam.CanSpeedStatus; }
            set
            {
                if (CanSpeedStatus != value)
                {
                    m_OrderParam.CanSpeedStatus = value;
                    List<DHAlgorithm> ListInfo = m_Algorithms.Where(info => info is OrderAlgorithm).ToList();
                    foreach (OrderAlgorithm info in ListInfo)
                    {
                        info.SetCanSpeedStatus(value);
                    }
                    // ResetParam runs here after the algorithms have received the new value. In
                    // the setters from CanUpLimit on, it runs before the push instead.
                    ResetParam();
                }
            }
        }
        /// <summary>
        /// 速度跟随点数
        /// </summary>
        public int CanSpeedSpan
        {
            get { return m_OrderParam.CanSpeedSpan; }
            set
            {
                if (CanSpeedSpan != value)
                {
                    m_OrderParam.CanSpeedSpan = value;
                    List<DHAlgorithm> ListInfo = m_Algorithms.Where(info => info is OrderAlgorithm).ToList();
                    foreach (OrderAlgorithm info in ListInfo)
                    {
                        info.SetCanSpeedSpan(value);
                    }
                    ResetParam();
                }
            }
        }
        /// <summary>
        /// 速度上限
        /// </summary>
        public int CanUpLimit
        {
            get { return m_OrderParam.CanUpLimit; }
            set
            {
                if (CanUpLimit != value)
                {
                    m_OrderParam.CanUpLimit = value;
                    // Both helpers are cleared and the signal events are rebound before the
                    // algorithms receive the new limit.
                    ResetParam();
                    List<DHAlgorithm> ListInfo = m_Algorithms.Where(info => info is OrderAlgorithm).ToList();
                    foreach (OrderAlgorithm info in ListInfo)
                    {
                        info.SetCanUpLimit(value);
                    }
                }
            }
        }
        /// <summary>
        /// 速度下限
        /// </summary>
        public int CanDownLimit
        {
            get { return m_OrderParam.CanDownLimit; }
            set
            {
                if (CanDownLimit != value)
                {
                    m_OrderParam.CanDownLimit = value;
                    ResetParam();
                    List<DHAlgorithm> ListInfo = m_Algorithms.Where(info => info is OrderAlgorithm).ToList();
                    foreach (OrderAlgorithm info in ListInfo)
                    {
                        info.SetCanDownLimit(value);
                    }
                }
            }
        }
        /// <summary>
        /// 速度过滤
        /// </summary>
        public bool IsCanAnalysis
        {
            get { return m_OrderParam.IsCanAnalysis; }
            set
            {
                if (IsCanAnalysis != value)
                {
                    m_OrderParam.IsCanAnalysis = value;
                    ResetParam();
                    List<DHAlgorithm> ListInfo = m_Algorithms.Where(info => info is OrderAlgorithm).ToList();
                    foreach (OrderAlgorithm info in ListInfo)
                    {
                        info.SetIsCanAnalysis(value);
                    }
                }
            }
        }
        /// <summary>
        /// 时间过滤
        /// </summary>
        public bool IsTimeAnalysis
        {
            get { return m_OrderParam.IsTimeAnalysis; }
            set
            {
                if (IsTimeAnalysis != value)
                {
                    m_OrderParam.IsTimeAnalysis = value;
                    ResetParam();
                    List<DHAlgorithm> ListInfo = m_Algorithms.Where(info => info is OrderAlgorithm).ToList();
                    foreach (OrderAlgorithm info in ListInfo)
                    {
                        info.SetIsTimeAnalysis(value);
                    }
                }
            }
        }
        /// <summary>
        /// 阶次上限
        /// </summary>
        public int OrderUpLimit
        {
            get { return m_OrderParam.OrderUpLimit; }
            set
            {
                if (OrderUpLimit != value)
                {
                    m_OrderParam.OrderUpLimit = value;
                    ResetParam(); 
                    List<DHAlgorithm> ListInfo = m_Algorithms.Where(info => info is OrderAlgorithm).ToList();
                    foreach (OrderAlgorithm info in ListInfo)
                    {
                        info.SetOrderUpLimit(value);
                    }
                }
            }
        }
        /// <summary>
        /// 阶比分辨率
        /// </summary>
        public int OrderResolution
        {
            get { return m_OrderParam.OrderResolution; }
            set
            {
                if (OrderResolution != value)
                {
                    m_OrderParam.OrderResolution = value;
                    ResetParam();
                    List<DHAlgorithm> ListInfo = m_Algorithms.Where(info => info is OrderAlgorithm).ToList();
                    foreach (OrderAlgorithm info in ListInfo)
                    {
                        info.SetOrderResolution(value);
                    }
                }
            }
        }
        /// <summary>
        /// 采样频率
        /// </summary>
        public float TimeSpan
        {
            get { return m_OrderParam.TimeSpan; }
            set
            {
                if (TimeSpan != value)
                {
                    m_OrderParam.TimeSpan = value;
                    ResetParam();
                    List<DHAlgorithm> ListInfo = m_Algorithms.Where(info => info is OrderAlgorithm).ToList();
                    foreach (OrderAlgorithm info in ListInfo)
                    {
                        info.SetTimeSpan(value);
                    }
                }
            }
        }
        /// <summary>
        /// 转速信号样本频率
        /// </summary>
        public float SampFreq
        {
            // Returns 0 when no rennelia signal is set, which makes ValidateParm skip its sample-rate
            // check.
            get
            {
                if (m_RenneliaSignal == null)
                {
                    return 0;
                }
                return m_RenneliaSignal.GetSampleFreq();
            }
        }
        /// <summary>
        /// 标准转速
        /// </summary>
        public int SpeedNormal
        {
            get { return m_OrderParam.SpeedNormal; }
            set
            {
                if (SpeedNormal != value)
                {
                    // One assignment derives three other values directly in the shared object,
                    // without going through their setters. For example, SpeedNormal 3000 with
                    // SpeedFluctuant 200 and SpeedLow 500 gives CanValue 3000, CanUpLimit 3200 and
                    // CanDownLimit 500. Only SetSpeedNormal is pushed to the algorithms.
                    m_OrderParam.SpeedNormal = value;
                    m_OrderParam.CanValue = value;
                    m_OrderParam.CanUpLimit = m_OrderParam.SpeedNormal + m_OrderParam.SpeedFluctuant;
                    m_OrderParam.CanDownLimit = m_OrderParam.SpeedLow;
                    ResetParam(); 
                    List<DHAlgorithm> ListInfo = m_Algorithms.Where(info => info is OrderAlgorithm).ToList();
                    foreach (OrderAlgorithm info in ListInfo)
                    {
                        info.SetSpeedNormal(value);
                    }
                }
            }
        }
        /// <summary>
        /// 速度波动范围
        /// </summary>
        public int SpeedFluctuant
        {
            get { return m_OrderParam.SpeedFluctuant; }
            set
            {
                if (SpeedFluctuant != value)
                {
                    m_OrderParam.SpeedFluctuant = value;
                    // Recomputes the upper bound from the current SpeedNormal. With SpeedNormal
                    // 3000, changing SpeedFluctuant to 150 gives CanUpLimit 3150. CanDownLimit is
                    // copied from SpeedLow again.
                    m_OrderParam.CanUpLimit = m_OrderParam.SpeedNormal + m_OrderParam.SpeedFluctuant;
                    m_OrderParam.CanDownLimit = m_OrderParam.SpeedLow;
                    ResetParam();
                    List<DHAlgorithm> ListInfo = m_Algorithms.Where(info => info is OrderAlgorithm).ToList();
                    foreach (OrderAlgorithm info in ListInfo)
                    {
                        info.SetSpeedFluctuant(value);
                    }
                }
            }
        }
        /// <summary>
        /// 低速界限
        /// </summary>
        public int SpeedLow
        {
            get { return m_OrderParam.SpeedLow; }
            set
            {
                if (SpeedLow != value)
                {
                    m_OrderParam.SpeedLow = value;
                    // CanDownLimit follows SpeedLow directly in the shared object. A SpeedLow of
                    // 500 gives a CanDownLimit of 500.
                    m_OrderParam.CanDownLimit = m_OrderParam.SpeedLow;
                    ResetParam();
                    List<DHAlgorithm> ListInfo = m_Algorithms.Where(info => info is OrderAlgorithm).ToList();
                    foreach (OrderAlgorithm info in ListInfo)
                    {
                        info.SetSpeedLow(value);
                    }
                }
            }
        }
        /// <summary>
        /// 分析分析块个数
        /// </summary>
        public int AnalysisBlocksize
        {
            get { return m_OrderParam.AnalysisBlockSize; }
            set
            {
                // This setter and the GeZhi, WinType and SpectrumType setters only push values to
                // the algorithms. They do not call ResetParam, so the helpers and event
                // subscriptions are left as they were.
                if (AnalysisBlocksize != value)
                {
                    m_OrderParam.AnalysisBlockSize = value;
                    List<DHAlgorithm> ListInfo = m_Algorithms.Where(info => info is OrderAlgorithm).ToList();
                    foreach (OrderAlgorithm info in ListInfo)
                    {
                        info.SetAnalysisBlockSize(value);
                    }
                }
            }
        }
        public float GeZhi
        {
            get { return m_OrderParam.GeZhi; }
            set
            {
                if (GeZhi != value)
                {
                    m_OrderParam.GeZhi = value;
                    List<DHAlgorithm> ListInfo = m_Algorithms.Where(info => info is OrderAlgorithm).ToList();
                    foreach (OrderAlgorithm info in ListInfo)
                    {
                        info.SetGeZhi(value);
                    }
                }
            }
        }
        public WIN_TYPE WinType
        {
            // The window type lives in the nested window parameters of the shared object, not
            // directly on it.
            get { return m_OrderParam.m_WindowParam.m_nWinType; }
            set
            {
                if (WinType != value)
                {
                    m_OrderParam.m_WindowParam.m_nWinType = value;
                    List<DHAlgorithm> ListInfo = m_Algorithms.Where(info => info is OrderAlgorithm).ToList();
                    foreach (OrderAlgorithm info in ListInfo)
                    {
                        info.SetWindowType(value);
                    }
                }
            }
        }
        public int SpectrumType
        {
            get { return m_OrderParam.SpectrumType; }
            set
            {
                if (SpectrumType != value)
                {
                    m_OrderParam.SpectrumType = value;
                    List<DHAlgorithm> ListInfo = m_Algorithms.Where(info => info is OrderAlgorithm).ToList();
                    foreach (OrderAlgorithm info in ListInfo)
                    {
                        info.SetSpectrumType(value);
                    }
                }
            }
        }
        //相位脉冲信号
        public string GetPhaseSignal()
        {
            // Returns the stored serial number, not the Signal. It can be out of step with the
            // current phase signal until SetPhaseSignal finishes.
            return m_OrderParam.PhaseSignal;
        }
        public void SetPhaseSignal(Signal signal)
        {
            List<DHAlgorithm> ListInfo = m_Algorithms.Where(info =>info is OrderAlgorithm).ToList();
            // The old phase signal is unhooked first, so replacing it never leaves handlers on a
            // signal the group no longer uses.
            DealSignalEvent(m_PhaseSignal, false);
            m_PhaseSignal = signal;
            ResetParam();
            if (m_PhaseSignal != null)
            {
                // ResetParam hooks the phase signal only when virtual rennelia values are off.
                // Removing and adding again here leaves exactly one subscription of each handler
                // in every case, and UpdateDataSource then drops type-50 data while virtual values
                // are on.
                DealSignalEvent(m_PhaseSignal, false);
                DealSignalEvent(m_PhaseSignal, true);
            }
            // The serial number is written after the swap. A null signal stores an empty string,
            // which the open path later passes to FindSignal.
            m_OrderParam.PhaseSignal = signal == null ? string.Empty : signal.GetSerialNumber();
        }
        /// <summary>
        /// Acts as a toggle: selecting a signal that already has an algorithm removes it, otherwise
        /// a new algorithm is created. The new algorithm is bound to the current rennelia and phase
        /// signals. signal must not be null.
        /// </summary>
        public void SetSelectSignal(Signal signal)
        {
            string str = signal.GetSerialNumber();
            DHAlgorithm algbase = FindAlgBaseSourceSignal(signal);
            if (algbase != null)
            {
                // The algorithm is taken out of the group list before DelAlgorithm runs on it.
                m_Algorithms.Remove(algbase);
                algbase.DelAlgorithm();
            }
            else
            {
                // CreateDHAlgorithm has already cloned the parameters, initialised the algorithm
                // and added it to the group. The next lines link the source and then assign a
                // second, fresh clone.
                OrderAlgorithm alg = CreateDHAlgorithm();
                if (alg != null)
                {
                    alg.LinkSourceSignal(signal);
                    alg.OrderParam = m_OrderParam.Clone();
                    // The rennelia and phase signals are passed as they are, so either may be null
                    // when it has not been chosen yet.
                    alg.SetCanvSignal(m_RenneliaSignal);
                    alg.SetPhaseSignal(m_PhaseSignal);
                }
            }
            // Runs for both removal and addition, because the helpers' current cycle was built
            // from the old set of algorithms.
            ResetParam();
        }
        public void DelAlg(Signal signal)
        {
            DHAlgorithm algbase = FindAlgBaseSourceSignal(signal);
            // When the signal has no algorithm, nothing changes and the helpers are not cleared.
            if (algbase != null)
            {
                m_Algorithms.Remove(algbase);
                algbase.DelAlgorithm();
                ResetParam();
            }
        }
        private void canSignal_EventSampleFreqChanged(object sender, SignalEventArgs e)
        {
            // Re-runs the check when a subscribed signal's sample rate changes, using SpeedNormal
            // plus SpeedFluctuant as the upper bound. For example, 3000 + 200 gives 3200.
            ValidateParm(m_OrderParam.SpeedNormal + m_OrderParam.SpeedFluctuant, m_OrderParam.OrderUpLimit);
        }
        /// <summary>
        /// Returns 0 when no problem is found, 1 when all three filters (virtual speed value, speed
        /// filtering, time filtering) are off, 2 when the sample rate is too low, and 3 when both
        /// problems apply.
        /// </summary>
        public int ValidateParm(float upLimit, float orderUplimit)
        {
            int ret = 0;
            // An empty group is always reported as valid, whatever the settings.
            if(Algorithms.Count==0)
            {
                return ret;
            }
            // With no rennelia signal SampFreq is 0, so only this filter check can set the result.
            if (!IsUseCanValue && !IsCanAnalysis && !IsTimeAnalysis )
            {
                ret = 1;
            }
            // Clamps a zero or negative upper bound to 1 so the division below is never by zero or
            // negative.
            if (upLimit <= 0)
            {
                upLimit = 1;
            }
            // Flags the case where the rennelia sample rate cannot cover twice the highest order
            // frequency. For example, SampFreq 1000, upLimit 3000 and orderUplimit 32 give 60000 /
            // 192000 = 0.3125, which is below 1, so the result is 2. The division is in float, so
            // orderUplimit 0 gives infinity and no flag.
            if (SampFreq > 0 && SampFreq * 60 / (upLimit * orderUplimit * 2) < 1)
            {
                // Combines the codes: a result of 1 becomes 3, and a result of 0 becomes 2.
                ret = ret == 1 ? 3 : 2;
            }
            return ret;
        }
        public string GetCanChannel()
        {
            // Returns the stored serial number of the rennelia signal, not the Signal itself.
            return m_OrderParam.CanvSignal;
        }
        /// <summary>
        /// The old rennelia signal is unhooked before the swap; ResetParam hooks up the new one. A
        /// null signal leaves no rennelia and stores an empty serial number.
        /// </summary>
        public void SetRenneliaChannel(Signal signal)
        {
            // Unhooking the old signal first keeps it from delivering data to this group after the
            // swap.
            DealSignalEvent(m_RenneliaSignal, false);
            m_RenneliaSignal = signal;
            ResetParam();
            m_OrderParam.CanvSignal = signal == null ? string.Empty : signal.GetSerialNumber();
        }
        private void DealSignalEvent(Signal signal, bool isAdd)
        {
            // A null signal is ignored in both directions. Removing a handler that was never added
            // does nothing for .NET events, while adding twice creates two subscriptions, so
            // callers remove before they add.
            if (signal != null)
            {
                if (isAdd)
                {
                    signal.EventSampleFreqChanged += canSignal_EventSampleFreqChanged;
                    signal.EventDataChanged += UpdateDataSource;
                }
                else
                {
                    signal.EventSampleFreqChanged -= canSignal_EventSampleFreqChanged;
                    signal.EventDataChanged -= UpdateDataSource;
                }
            }
        }
        #endregion
        public bool Container(SChannel channel)
        {
            // channel must not be null. The result is true when some algorithm in the group has
            // channel.Signal as a source.
            return FindAlgBaseSourceSignal(channel.Signal) != null;
        }
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            // If the base clone is not an OrderGroup, the result is null and no parameters are
            // copied.
            OrderGroup ogrp = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew) as OrderGroup;
            if (ogrp == null)
            {
                return null;
            }
            // The copy gets the result of m_OrderParam.Clone(), so editing its parameters does not
            // touch this group's object. Its signals are rebound later by the ReplaceSourceSignal
            // methods.
            ogrp.m_OrderParam = this.m_OrderParam.Clone();
            return ogrp;
        }
        /// <summary>
        /// 通道之间事件绑定或拷贝可采用序列号对应,如算法与通道的关联绑定,通道之间事件的复制拷贝
        /// </summary>
        public override void ReplaceSourceSignalAfterClone(Dictionary<string, Signal> dictionary)
        {
            base.ReplaceSourceSignalAfterClone(dictionary);
            // Only serial numbers present in the dictionary cause a rebind. A missing serial
            // leaves the current signal and its subscriptions as they were.
            if (m_OrderParam.CanvSignal != null && dictionary.ContainsKey(m_OrderParam.CanvSignal))
            {
                SetRenneliaChannel(dictionary[m_OrderParam.CanvSignal]);
            }
            if (m_OrderParam.PhaseSignal != null && dictionary.ContainsKey(m_OrderParam.PhaseSignal))
            {
                SetPhaseSignal(dictionary[m_OrderParam.PhaseSignal]);

            }
        }
        public override void ReplaceSourceSignalAfterCloneOtherRun(List<string> sourceserials, List<Signal> signals, ILookupSignal look, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            base.ReplaceSourceSignalAfterCloneOtherRun(sourceserials,signals,look,sourceTimeAnalysis,desTimeAnalysis);
            // Passing the current signals again unhooks and rehooks their events and clears both
            // helpers after the base class has replaced the sources.
            SetRenneliaChannel(m_RenneliaSignal);
            SetPhaseSignal(m_PhaseSignal);
        }
        public override void RepalceSourceSignalAfterOpenRun(ILookupSignal find)
        {
            base.RepalceSourceSignalAfterOpenRun(find);
            // 18 and 50 are the same type codes UpdateDataSource uses for the rennelia and phase
            // signals. A failed lookup yields null and clears the stored serial.
            SetRenneliaChannel(find.FindSignal(18, m_OrderParam.CanvSignal));
            SetPhaseSignal(find.FindSignal(50, m_OrderParam.PhaseSignal));
        }
        public override void RepalceSourceSignalAfterCloneOtherRun(ILookupSignal iFind, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            base.RepalceSourceSignalAfterCloneOtherRun(iFind, sourceTimeAnalysis, desTimeAnalysis);
            // Looks up the signals by type code and stored serial across the source and
            // destination analyses. A null result removes the signal and stores an empty serial
            // number.
            Signal channel = Signal.FindSignal(18, m_OrderParam.CanvSignal, iFind, sourceTimeAnalysis, desTimeAnalysis);
            SetRenneliaChannel(channel);
            channel = Signal.FindSignal(50, m_OrderParam.PhaseSignal, iFind, sourceTimeAnalysis, desTimeAnalysis);
            SetPhaseSignal(channel);
        }
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            // Any other type code yields null, and no algorithm is created or added.
            if (t == OrderDefine.AlgorithmType)
            {
                OrderAlgorithm psa = CreateDHAlgorithm();
                return psa;
            }
            return null;
        }
        /// <summary>
        /// The parameters load first, then the flags go through their setters, which rebuild the
        /// rennelia helper. A missing element leaves its flag unchanged, unparsable text reads as
        /// false, and for repeated elements the last one wins.
        /// </summary>
        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            // When the element is missing, both the parameters and the flags keep their current
            // values and only the base class loads.
            XmlNode order = node.SelectSingleNode("OrderGroup");
            if (order != null)
            {
                m_OrderParam.Load(order);
                //集成了火车阶次的相关属性	2017.7.27 add
                XmlNodeList list = order.ChildNodes;
                // Three separate passes ensure IsHzOrder is applied before IsNewOrder and
                // IsNewHelper, whatever order the elements have in the file. Each of the first two
                // setters runs InitOrderHelper, so the helper can be rebuilt twice here.
                foreach (XmlNode node1 in list)
                {
                    if (node1.Name == IsHzOrderString)
                    {
                        bool isHz = false;
                        bool.TryParse(node1.InnerText, out isHz);
                        IsHzOrder = isHz;
                    }
                }
                foreach (XmlNode node1 in list)
                {
                    if (node1.Name == IsNewOrderString)
                    {
                        bool isNewOrder = false;
                        bool.TryParse(node1.InnerText, out isNewOrder);
                        IsNewOrder = isNewOrder;
                    }
                }
                foreach (XmlNode node1 in list)
                {
                    if (node1.Name == IsNewHelperString)
                    {
                        bool isNewHelper = false;
                        bool.TryParse(node1.InnerText, out isNewHelper);
                        this.IsNewHelper = isNewHelper;
                    }
                }
            }
            // The base class loads after this group's own element has been read.
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }
        public override void SaveGroup(System.Xml.XmlElement node)
        {
            // Writes a child element named OrderGroup, which is the same name LoadGroup selects,
            // and then writes the three flags from their fields.
            XmlElement order = node.OwnerDocument.CreateElement("OrderGroup");
            node.AppendChild(order);
            m_OrderParam.Save(order);
            order.AddChild(IsHzOrderString, isHzOrder);
            order.AddChild(IsNewOrderString, isNewOrder);
            order.AddChild(IsNewHelperString, isNewHelper);
            base.SaveGroup(node);
        }
        public override bool InitialGroup()//DHJ1402火车转速阶次
        {
            // The threshold comes from the query on every call and replaces any value loaded from
            // XML.
            m_OrderParam.ThresholdValue = this.m_Query.GetRotateValidValue();
            string value = m_Query.GetDataValue("CanSpeedDown"); 
            int CanSpeedDownVale;
            // A missing or empty value leaves PreCanSpeedDown unchanged. Text that does not parse
            // makes TryParse output 0, so 0 is stored; for example, "abc" stores 0.
            if (!string.IsNullOrEmpty(value))
            {
                int.TryParse(value, out CanSpeedDownVale);
                m_OrderParam.PreCanSpeedDown = CanSpeedDownVale;
            }
            value = m_Query.GetDataValue("DHJ1402");
            bool hzOrder = false;
            // Only text that parses to exactly 1 turns the flag on, so "2" or "true" read as
            // false. A missing value also sets false, which overrides any value LoadGroup
            // restored.
            if (!string.IsNullOrEmpty(value))
            {
                int rt = 0;
                if (int.TryParse(value, out rt) && rt == 1)
                {
                    hzOrder = true;
                }
            }
            // Goes through the setter, so the rennelia helper is rebuilt right away.
            this.IsHzOrder = hzOrder;
            value = m_Query.GetDataValue("DH5922NOrder");       //Order阶比插件不再调用LookupTable中的数据，而是使用新的方式，单独处理火车阶次
            bool HuoCheOrder = false;
            if (!string.IsNullOrEmpty(value))
            {
                int rt = 0;
                if (int.TryParse(value, out rt) && rt == 1)
                {
                    HuoCheOrder = true;
                }
            }
            // Same rule as the DHJ1402 value: only the integer 1 turns it on, and the setter
            // rebuilds the rennelia helper.
            this.IsNewOrder = HuoCheOrder;
            value = m_Query.GetDataValue("Is604Order");
            bool isOrder = false;
            if (!string.IsNullOrEmpty(value))
            {
                int rt = 0;
                if (int.TryParse(value, out rt) && rt == 1)
                {
                    isOrder = true;
                }
            }
            // Same rule again. This flag changes nothing until InitTimeHelp runs in PrepareSample.
            this.IsNewHelper = isOrder;
            return base.InitialGroup();
        }
        /// <summary>
        /// Helpers are rebuilt before sampling starts; InitTimeHelp reads the flags that
        /// InitOrderHelper has already applied. The restart-abnormal flag is only ever set to true
        /// here, from a stored RenneliaAbnorm of 1 or a sudden-speed entry matching the rennelia channel.
        /// The stored ids are one higher than the signal's own ids.
        /// </summary>
        public override void PrepareSample(Sample_Info sampleInfo)
        {
            InitOrderHelper();
            InitTimeHelp();
            byte orderup, cyccount;
            // Recomputed on every preparation, so it can switch back to false when the resampled
            // sources are gone. UpdateDataSource reads it to skip phase data.
            m_OrderParam.IsSourceSignalResampleData = IsExistSourceSignalResampleData(out orderup,out cyccount);
            if (IsOnLine() && IsHzOrder)
            {
                // A missing value fails TryParse and leaves the restart flag unchanged.
                string value = m_Query.GetDataValue("RenneliaAbnorm");
                int rt = 0;
                if (int.TryParse(value, out rt) && rt == 1)
                {
                    m_TimeHelper.OrderAlgParam.RestartAbnormalStatus = true;
                }
                List<SuddenSpeed> list = SuddenSpeed.GetLastSuddenSpeed(m_Query);
                if (list != null && list.Count > 0&&m_RenneliaSignal!=null)
                {
                    int machineid = m_RenneliaSignal.GetMachineID() + 1;
                    int channelid = m_RenneliaSignal.GetMacChnID() + 1;
                    // Only the first matching entry matters, so duplicates in the list have no
                    // further effect.
                    SuddenSpeed speedinfo = list.Where(s => s.m_MachineId == machineid && s.m_ChannelId == channelid).FirstOrDefault();
                    if (speedinfo != null)
                    {
                        m_TimeHelper.OrderAlgParam.RestartAbnormalStatus = true;
                    }
                }
            }
            base.PrepareSample(sampleInfo);
        }
        public OrderAlgorithm CreateDHAlgorithm()
        {
            // Each new algorithm gets its own clone of the current group parameters, and
            // InitialAlgorithm runs before it is added to the group.
            OrderAlgorithm psa = new OrderAlgorithm();
            psa.OrderParam = this.m_OrderParam.Clone();
            InitialAlgorithm(psa);
            AddAlgorithm(psa);
            return psa;
        }
        public void DeleteOrderAlgorithm()
        {
            oldStatus = -1;
            // The signal references are kept after unhooking. A later ResetParam or channel setter
            // subscribes them again.
            DealSignalEvent(m_RenneliaSignal, false);
            DealSignalEvent(m_PhaseSignal, false);
            DeleteAllAlgorithm();
        }
        /// <summary>
        /// Builds two parallel lists, pairing signals[k] with algs[k]. Each algorithm contributes
        /// only the first of its sources that passes ValidationSignalType, and an algorithm with no
        /// such source is left out of both lists.
        /// </summary>
        private void GetTimeSignal(out List<Signal> signals, out List<OrderAlgorithm> algs)
        {
            signals = new List<Signal>();
            algs = new List<OrderAlgorithm>();
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                for (int j = 0; j < m_Algorithms[i].SourceSignals.Count; j++)
                {
                    if (OrderAlgorithmHelper.ValidationSignalType(m_Algorithms[i].SourceSignals[j]))
                    {
                        signals.Add(m_Algorithms[i].SourceSignals[j]);
                        algs.Add(m_Algorithms[i] as OrderAlgorithm);
                        break;
                    }
                }
            }
        }
        private bool IsDegOrder()
        {
            // Only the first source of the first algorithm decides. An empty group, or a first
            // algorithm with no sources, returns false.
            if (m_Algorithms.Count > 0 && m_Algorithms[0].SourceSignals.Count > 0)
            {
                if (m_Algorithms[0].SourceSignals[0].GetSignalType() == 182)
                {
                    return true;
                }
                return false;
            }
            return false;
        }
        /// <summary>
        /// Drives one processing step per data-change event as a small state machine kept in
        /// m_RenneliaHelper.MiddleParam.DealStep. Type 18 is the rennelia channel, type 50 the phase
        /// channel, and anything else is a vibration channel. preStep is captured before the switch
        /// so the catch-up loop below can tell whether the rennelia stage had already finished before
        /// this event. m_RenneliaHelper and its MiddleParam must be non-null here, because preStep
        /// reads them before any check.
        /// </summary>
        public void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            if (args.datachangesignal == null)
            {
                // Events without a changed signal are ignored before any helper state is read.
                return;
            }
            Signal changeSignal = args.datachangesignal;
            int changetype = changeSignal.GetSignalType();
            // Snapshot of the step before this event. The loop below runs only when this value was
            // DealFinish.
            OrderDealStep preStep = m_RenneliaHelper.MiddleParam.DealStep;
            switch (changetype)
            {
                case 18:
                    if (m_OrderParam.IsUseVirtualRenneliaValue)
                    { return; }
                    // Rennelia data is only consumed while waiting for rennelia or after a finished
                    // pass. If the helper advances to DealTimeSignal, the time helper receives the
                    // wrap info before any vibration data is processed.
                    if (m_RenneliaHelper.MiddleParam.DealStep == OrderDealStep.DealRennelia || m_RenneliaHelper.MiddleParam.DealStep == OrderDealStep.DealFinish)
                    {
                        m_RenneliaHelper.AnalysisModeDeal(changeSignal, m_RenneliaHelper.MiddleParam.AnalysisModel);
                        if (m_RenneliaHelper.MiddleParam.DealStep == OrderDealStep.DealTimeSignal)
                        {
                            m_TimeHelper.SetWrapInfo(m_RenneliaHelper.MiddleParam);
                        }
                    }
                    break;
                case 50:
                    // Phase pulses are ignored with virtual rennelia values or resampled sources.
                    // Otherwise they are used only while the rennelia helper is waiting in DealPhase.
                    if (m_OrderParam.IsUseVirtualRenneliaValue || m_OrderParam.IsSourceSignalResampleData)
                    {
                        return;
                    }
                    if (m_RenneliaHelper.MiddleParam != null && m_RenneliaHelper.MiddleParam.DealStep == OrderDealStep.DealPhase)
                    {
                        m_RenneliaHelper.PhaseDeal(changeSignal);
                        if (m_RenneliaHelper.MiddleParam.DealStep == OrderDealStep.DealTimeSignal)
                        {
                            m_TimeHelper.SetWrapInfo(m_RenneliaHelper.MiddleParam);
                        }
                    }
                    break;
                default:
                    // Vibration data is processed only once the rennelia stage has produced
                    // DealTimeSignal, or at any time when virtual rennelia values replace the
                    // measured speed.
                    if ((m_RenneliaHelper.MiddleParam.DealStep == OrderDealStep.DealTimeSignal || m_OrderParam.IsUseVirtualRenneliaValue) && OrderAlgorithmHelper.ValidationSignalType(changeSignal))//转速DealFinish,处理时间信号
                    {
                        // ParallDeal works on the signals and algorithms that InitTimeHelp or
                        // IsUseCanValue linked. It does not receive changeSignal itself.
                        m_TimeHelper.ParallDeal();
                    }
                    break;
            }

            //以上是正常流程，判断自动调频，满足条件再次进入处理,即增加一个处理流程，判断8cyc-1,20160625 连续处理  火车流程，速度信号是二等处理方式
            while (!m_RenneliaHelper.MiddleParam.IsCurrentCycOver && preStep == OrderDealStep.DealFinish && IsNewOrder && changetype != 18 && changetype != 50 && !m_OrderParam.IsUseVirtualRenneliaValue && !m_OrderParam.IsSourceSignalResampleData)
            {
                if (m_RenneliaHelper.MiddleParam.DealStep != OrderDealStep.DealFinish)
                {
                    // Stops when the previous pass left the helper waiting, for example in
                    // DealRennelia or DealPhase, so no step is forced without new data.
                    break;
                }
                m_RenneliaHelper.AnalysisModeDeal(m_RenneliaSignal, m_RenneliaHelper.MiddleParam.AnalysisModel);
                if (m_RenneliaHelper.MiddleParam.DealStep == OrderDealStep.DealTimeSignal)
                {
                    m_TimeHelper.SetWrapInfo(m_RenneliaHelper.MiddleParam);
                }
                if (m_RenneliaHelper.MiddleParam.DealStep == OrderDealStep.DealPhase)
                {
                    // Phase handling runs only when the rennelia pass stopped at DealPhase, which
                    // mirrors the type-50 branch above.
                    m_RenneliaHelper.PhaseDeal(m_PhaseSignal);
                    if (m_RenneliaHelper.MiddleParam.DealStep == OrderDealStep.DealTimeSignal)
                    {
                        m_TimeHelper.SetWrapInfo(m_RenneliaHelper.MiddleParam);
                    }
                }
                if (m_RenneliaHelper.MiddleParam.DealStep == OrderDealStep.DealTimeSignal || m_OrderParam.IsUseVirtualRenneliaValue)//转速DealFinish,处理时间信号
                {
                    m_TimeHelper.ParallDeal();
                }
            }
        }
        /// <summary>
        /// Every handler is removed before it is added again, so repeated calls never stack
        /// duplicate subscriptions. The phase signal is re-subscribed only when measured rennelia data
        /// is used. Both helpers are cleared so that no partial cycle survives a parameter change.
        /// </summary>
        protected void ResetParam()
        {
            DealSignalEvent(m_RenneliaSignal, false);
            DealSignalEvent(m_PhaseSignal, false);
            // The phase signal is hooked only when measured rennelia data is in use.
            if (!m_OrderParam.IsUseVirtualRenneliaValue)
            {
                DealSignalEvent(m_PhaseSignal, true);
            }
            DealSignalEvent(m_RenneliaSignal, true);
            // The null checks let this run before InitOrderHelper has created the rennelia helper,
            // for example from setters during LoadGroup or from SetPhaseSignal.
            if (m_RenneliaHelper != null)
            {
                m_RenneliaHelper.ParamClear();
            }
            if (m_TimeHelper != null)
            {
                m_TimeHelper.ParamClear();
            }
        }
        /// <summary>
        /// Order of choice: IsNewHelper first, then resampled source data, then IsDegOrder, then
        /// the plain TimeHelper. NewTimeHelper and DegTimeHelper are always created fresh. A helper
        /// that is already a ResampleTimeHelper or TimeHelper, or derives from one, is reused.
        /// </summary>
        protected void InitTimeHelp()
        {
            byte orderup, cycCount;
            if (IsNewHelper)
            {
                m_TimeHelper = new NewTimeHelper();
            }
            else if (IsExistSourceSignalResampleData(out orderup,out cycCount))
            {
                if (!(m_TimeHelper is ResampleTimeHelper))
                {
                    m_TimeHelper = new ResampleTimeHelper();
                }
            }
            else if(IsDegOrder())
            {
                m_TimeHelper = new DegTimeHelper();
            }
            else
            {
                if (!(m_TimeHelper is TimeHelper))
                {
                    m_TimeHelper = new TimeHelper();
                }
            }
            // Whichever helper is chosen is rewired to the shared parameters and the current
            // flags. It is then relinked and cleared, so any wrap info from an earlier cycle is
            // dropped.
            m_TimeHelper.OrderAlgParam = m_OrderParam;
            m_TimeHelper.IsHzOrder = IsHzOrder;
            m_TimeHelper.IsNewOrder = IsNewOrder;
            List<Signal> signalList = null;
            List<OrderAlgorithm> algList = null;
            GetTimeSignal(out signalList, out algList);
            m_TimeHelper.LinkAlgo(signalList, algList);
            m_TimeHelper.ParamClear();
        }
        /// <summary>
        /// Resampled source data takes precedence over the train-order flags. An existing helper is
        /// kept when it already has the wanted type. Whichever helper results is always rewired to
        /// this group's query and shared parameters, then cleared. m_RenneliaHelper is null until this
        /// runs, so events must not reach UpdateDataSource earlier.
        /// </summary>
        protected void InitOrderHelper()
        {
            byte orderup,cycCount;
            // Resampled source data wins over both flags. For example, with IsHzOrder true and a
            // resampled source present, a RenneliaResampleHelper is used.
            if (IsExistSourceSignalResampleData(out orderup,out cycCount))
            {
                if (m_RenneliaHelper == null)
                {
                    m_RenneliaHelper = new RenneliaResampleHelper();
                }
                else 
                {
                    if (!(m_RenneliaHelper is RenneliaResampleHelper))
                    {
                        m_RenneliaHelper = new RenneliaResampleHelper();
                    }
                }
            }
            else if (m_RenneliaHelper == null)
            {
                // IsHzOrder beats IsNewOrder, so with both true the RenneliaHelperEx type is
                // created.
                if (isHzOrder)
                {
                    m_RenneliaHelper = new RenneliaHelperEx();
                }
                else if (isNewOrder)
                {
                    m_RenneliaHelper = new NewRenneliaHelper();
                }
                else
                {
                    m_RenneliaHelper = new RenneliaHelper();
                }
            }
            else 
            {
                if (isHzOrder)
                {
                    // The is checks also accept derived types, so a helper that derives from the
                    // wanted type is kept rather than replaced.
                    if (!(m_RenneliaHelper is RenneliaHelperEx))
                    {
                        m_RenneliaHelper = new RenneliaHelperEx();
                    }
                }
                else if (isNewOrder)
                {
                    if (!(m_RenneliaHelper is NewRenneliaHelper))
                    {
                        m_RenneliaHelper = new NewRenneliaHelper();
                    }
                }
                else
                {
                    if (!(m_RenneliaHelper is RenneliaHelper))
                    {
                        m_RenneliaHelper = new RenneliaHelper();
                    }
                }
            }
            // Runs for both new and reused helpers, so a reused helper also gets this group's
            // current query and parameter object and loses its partial state.
            m_RenneliaHelper.m_IQuery = m_Query;
            m_RenneliaHelper.OrderGroup = this;
            m_RenneliaHelper.OrderAlgParam = m_OrderParam;
            m_RenneliaHelper.ParamClear();
        }
        /// <summary>
        /// Returns the first source signal whose Resample flag is true and that also carries
        /// CycCount and OrderLimit. When none is found, the out values stay at 8 and 32. The stored
        /// values must be boxed exactly as bool and int, since unboxing any other type throws
        /// InvalidCastException.
        /// </summary>
        private bool IsExistSourceSignalResampleData(out byte orderup, out byte cycCount)
        {
            // These defaults are returned through the out parameters whenever the method returns
            // false.
            cycCount = 8;
            orderup = 32;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                for (int j = 0; j < m_Algorithms[i].SourceSignals.Count; j++)
                {
                    Signal signal = m_Algorithms[i].SourceSignals[j];
                    object value;
                    if (signal.GetParamValue("Resample", null, out value))
                    {
                        // A Resample value of false, or a true value without both CycCount and
                        // OrderLimit, does not stop the scan. The next source signal is checked.
                        bool isResample = (bool)value;
                        object value1, value2;
                        if (isResample && signal.GetParamValue("CycCount", null, out value1) && signal.GetParamValue("OrderLimit", null, out value2))
                        {
                            // Each value is unboxed as int and then narrowed to byte. In the
                            // default unchecked context a value above 255 wraps; for example, 300
                            // becomes 44.
                            cycCount = (byte)(int)value1;
                            orderup = (byte)(int)value2;
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Forces the group settings to match resampled source data: the order limit and resolution
        /// come from the signal, virtual speed values and time filtering are turned off, and speed
        /// filtering is turned on. Each assignment goes through its setter, so every algorithm
        /// receives it. Turning IsUseCanValue off dereferences m_RenneliaHelper, which requires
        /// InitOrderHelper to have run.
        /// </summary>
        public bool CheckAndChangeOrderAlgParamCorrect()
        {
            byte orderup, cyccount;
            if (!IsExistSourceSignalResampleData(out orderup,out cyccount))
            {
                return false;
            }
            // Set only to true here. A false return leaves the flag as it was, and PrepareSample
            // recomputes it in both directions.
            this.m_OrderParam.IsSourceSignalResampleData = true;
            if (OrderUpLimit != orderup)
            {
                // Goes through the setter, so ResetParam runs and every algorithm receives the
                // limit. For example, an OrderLimit of 32 and a CycCount of 8 give OrderUpLimit 32
                // and OrderResolution 8.
                OrderUpLimit = orderup;
            }
            if (OrderResolution != cyccount)
            {
                OrderResolution = cyccount;
            }
            if (IsUseCanValue)
            {
                IsUseCanValue = false;
            }
            if (IsTimeAnalysis)
            {
                IsTimeAnalysis = false;
            }
            if (!IsCanAnalysis)
            {
                IsCanAnalysis = true;
            }
            return true;
        }

        public override bool IsNeedGroup()
        {
            // Always true for this group type.
            return true;
        }
    }
}
