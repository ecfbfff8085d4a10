/*
 * Holds a bindable copy of one SweptGroup's sweep settings and pushes later edits back to that
 * group. The constructor copies the settings from the group's SweptAlgParam through the property
 * setters while isInitEnd is false, so during that phase the setters only store values and raise
 * change notifications. Once isInitEnd is set, every setter except lstDiscerningMethod's forwards
 * an accepted value to the group, either through a Change method or by assigning the group's
 * matching property. Several setters clamp or reject input, and some changes cascade into other
 * properties.
 */
using System;
using System.Collections.Generic;
using ObdeVio;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Algorithm
{
    public class SweptInfo : ObdeVio.NotifyPropertyChanged
    {
        /// <summary>
        /// Highest end frequency EndFreq accepts once construction is done, shared by all
        /// instances; while it is still 0, any end frequency is first cut to 0 and then lifted to
        /// StartFreq + 1.
        /// </summary>
        public static float UpperLimit;
        /// <summary>
        /// False while the constructor copies values in; setters check it to skip forwarding to the
        /// group, the start/end clamping and the fast-measurement side effects.
        /// </summary>
        private bool isInitEnd = false;
        private SweptGroup m_SweptGroup = null;

        private int _sweptType;         //扫描类型    0 指数 1 线性 2 准峰
        private int _sweptDirection;    //步进方向    0 升序  1 降序  2 快速测量
        private int _startFreq = 3;     //起始频率    单位kHz       
        private int _endFreq = 9;       //终止频率    单位kHz       
        private int _sweptRapidity = 1; //扫描速度    Hz/s      
        private int _spectrumLines;     //显示线数  
        private bool _autoStop;         //自动停止
        /// <summary>
        /// Cleared when the fast-measurement direction is chosen and set again for the other
        /// directions, but only after construction.
        /// </summary>
        private bool _isCanAuto = true;


        private bool _CalMethodAmp;
        private bool _CalMethodAve;
        private bool _CalMethodRms;
        private bool _CalMethodFilter;
        private bool _CalMethodHarmonic;

        private List<String> _lstDiscerningMethod;

        private int _DiscerningMethod;
        private int _CycCount;

        /// <summary>
        /// The copy order matters only in that SweptType is set before StartFreq, so the start
        /// frequency is checked against the loaded sweep type rather than the default 0.
        /// </summary>
        public SweptInfo(SweptGroup group)
        {
            m_SweptGroup = group;

            SweptAlgParam sweptAlgParam = group.m_SweptAlgParam;

            SweptType =
            sweptAlgParam.SweptType;
            SweptDirection =
            sweptAlgParam.m_nSweptDirection;
            StartFreq =
            sweptAlgParam.StartFreq;
            EndFreq =
            sweptAlgParam.EndFreq;
            SweptRapidity =
            sweptAlgParam.m_fltSweptRapidity;
            SpectrumLines =
            sweptAlgParam.SpectrumLines;
            AutoStop =
            sweptAlgParam.m_bAutoStop;
            CalMethodAmp =
            sweptAlgParam.m_CalPeak;
            CalMethodAve =
            sweptAlgParam.m_CalAve;
            CalMethodRms =
            sweptAlgParam.m_CalRms;
            CalMethodFilter =
            sweptAlgParam.m_CalFilter;
            CalMethodHarmonic =
            sweptAlgParam.m_CalHarmonic;
            CycCount =
            sweptAlgParam.m_CycCount;

            // The two localized entries are added before DiscerningMethod is assigned, so the list
            // exists when that property's change notification is raised.
            lstDiscerningMethod = new List<string>();
            lstDiscerningMethod.Add(
                MultiLanguage.GetText(5514));
            lstDiscerningMethod.Add(
                MultiLanguage.GetText(5515));

            DiscerningMethod =
            sweptAlgParam.DiscerningMethod;

            // From here on, every accepted change is also sent to m_SweptGroup.
            isInitEnd = true;
        }    
 
        public int SweptType
        {
            get { return _sweptType; }
            set
            {
                if (value.Equals(_sweptType))
                    return;

                _sweptType = value;

                OnPropertyChanged("SweptType");

                // Switching to linear with a start of 0 forces StartFreq to 1; after construction
                // this makes the group receive ChangeStartFreq(1) before ChangeSweptType.
                if (SweptType == 1)
                {
                    if (StartFreq == 0)//为0时，强制为1hz
                    {
                        StartFreq = 1;
                    }
                }
                if (isInitEnd)
                {
                    m_SweptGroup.ChangeSweptType(value);
                }
            }
        }
        public int SweptDirection
        {
            get { return _sweptDirection; }
            set
            {
                if (!value.Equals(_sweptDirection))
                {
                    _sweptDirection = value;
                    OnPropertyChanged("SweptDirection");
                    // Fast-measurement handling is skipped during construction, so a loaded
                    // direction of 2 leaves IsCanAuto true and AutoStop as loaded.
                    if (isInitEnd)
                    {
                        m_SweptGroup.ChangeSweptDirection(value);

                        // Fast measurement turns AutoStop off first, which itself calls
                        // ChangeAutoStop(false), and then disables IsCanAuto.
                        if (value == 2)//快速测量
                        {
                            AutoStop = false;
                            IsCanAuto = false;
                        }
                        else
                        {
                            IsCanAuto = true;
                        }
                    }
                }
            }
        }
        public double StartFreq
        {
            get { return _startFreq; }
            set
            {
                // The int field is compared with a double, so 3.0 counts as unchanged and returns
                // here, while 3.4 goes on and is stored as 3; the notification still fires so a
                // bound control re-reads the kept value.
                if (_startFreq == value)
                {
                    OnPropertyChanged("StartFreq");
                    return;
                }
                // Only linear (type 1, at least 0.001) and exponential (type 0, at least 0) accept
                // a start; for any other type or a smaller value the field keeps its old value.
                if ((1 == SweptType && value >= 0.001)
                    || (0 == SweptType && value >= 0))
                {
                    if (isInitEnd)
                    {
                        // Keeps the start below the end: with EndFreq 9, an input of 12 becomes 8.
                        if (value >= EndFreq)
                            value = EndFreq - 1;
                    }
                    _startFreq = (int)value;
                    if (isInitEnd)
                    {
                        // The group is told only when its own parameter differs, so a value
                        // already held there is not sent again.
                        if (m_SweptGroup.m_SweptAlgParam.StartFreq != _startFreq)
                        {
                            m_SweptGroup.ChangeStartFreq(_startFreq);
                        }
                    }
                }
                OnPropertyChanged("StartFreq");
            }
        }
        public double EndFreq
        {
            get { return _endFreq; }
            set
            {
                if (_endFreq == value)
                {
                    OnPropertyChanged("EndFreq");
                    return;
                }
                // Values below 1 are ignored and the old end frequency stays.
                if (value >= 1)
                {
                    if (isInitEnd)
                    {
                        // The upper limit is applied before the start check, so the start check
                        // wins: with StartFreq 8 and UpperLimit 5, an input of 10 becomes 5 and
                        // then 9.
                        if (value >= UpperLimit)//上限 由算法返回
                            value = UpperLimit;
                        if (value <= StartFreq)
                            value = StartFreq + 1;
                    }
                    _endFreq = (int)value;
                    if (isInitEnd)
                    {
                        if (m_SweptGroup.m_SweptAlgParam.EndFreq != _endFreq)
                        {
                            m_SweptGroup.ChangeEndFreq(_endFreq);
                        }
                    }
                }
                OnPropertyChanged("EndFreq");
            }
        }
        public double SweptRapidity
        {
            get { return _sweptRapidity; }
            set
            {
                if (!value.Equals(_sweptRapidity))
                {
                    // Rates below 1 Hz/s are raised to 1.
                    if (value < 1)
                        value = 1;
                    // The field keeps the truncated int, so 2.5 is stored as 2, while the group
                    // below receives the untruncated 2.5 as a float.
                    _sweptRapidity = (int)value;
                    OnPropertyChanged("SweptRapidity");
                    if (isInitEnd)
                    {
                        m_SweptGroup.ChangeSweptRapidity((float)value);
                    }
                }
            }
        }
        public int SpectrumLines
        {
            get { return _spectrumLines; }
            set
            {
                if (!value.Equals(_spectrumLines))
                {
                    _spectrumLines = value;
                    OnPropertyChanged("SpectrumLines");
                    if (isInitEnd)
                    {
                        m_SweptGroup.ChangeSpectrumLines(value);
                    }
                }
            }
        }

        public bool AutoStop
        {
            get { return _autoStop; }
            set
            {
                if (!value.Equals(_autoStop))
                {
                    _autoStop = value;
                    OnPropertyChanged("AutoStop");

                    if (isInitEnd)
                    {
                        m_SweptGroup.ChangeAutoStop(value);
                    }
                }
            }
        }


        /// <summary>
        /// Any change re-sends the current AutoStop value to the group rather than the new
        /// IsCanAuto value.
        /// </summary>
        public bool IsCanAuto
        {
            get { return _isCanAuto; }
            set
            {
                if (!value.Equals(_isCanAuto))
                {
                    _isCanAuto = value;
                    OnPropertyChanged("IsCanAuto");
                    if (isInitEnd)
                    {
                        m_SweptGroup.ChangeAutoStop(_autoStop);
                    }
                }
            }
        }
        /// <summary>
        /// Unlike the frequency and type setters, these calculation flags update the group before
        /// raising their notification.
        /// </summary>
        public bool CalMethodAmp
        {
            get { return _CalMethodAmp; }
            set
            {
                if (_CalMethodAmp == value)
                    return;
                _CalMethodAmp = value;
                if (isInitEnd)
                {
                    m_SweptGroup.CalMethodAmp = value;
                }
                OnPropertyChanged("CalMethodAmp");
            }
        }

        public bool CalMethodAve
        {
            get { return _CalMethodAve; }
            set
            {
                if (_CalMethodAve == value)
                    return;
                _CalMethodAve = value;
                if (isInitEnd)
                {
                    m_SweptGroup.CalMethodAve = value;
                }
                OnPropertyChanged("CalMethodAve");
            }
        }

        public bool CalMethodRms
        {
            get { return _CalMethodRms; }
            set
            {
                if (_CalMethodRms == value)
                    return;
                _CalMethodRms = value;
                if (isInitEnd)
                {
                    m_SweptGroup.CalMethodRms = value;
                }
                OnPropertyChanged("CalMethodRms");
            }
        }


        public bool CalMethodFilter
        {
            get { return _CalMethodFilter; }
            set
            {
                if (_CalMethodFilter == value)
                    return;
                _CalMethodFilter = value;
                if (isInitEnd)
                {
                    m_SweptGroup.CalMethodFilter = value;
                }
                OnPropertyChanged("CalMethodFilter");
            }
        }
        public bool CalMethodHarmonic
        {
            get { return _CalMethodHarmonic; }
            set
            {
                if (_CalMethodHarmonic == value)
                    return;
                _CalMethodHarmonic = value;
                if (isInitEnd)
                {
                    m_SweptGroup.CalMethodHarmonic = value;
                }
                OnPropertyChanged("CalMethodHarmonic");                
            }
        }

        /// <summary>
        /// Plain storage with no notification or forwarding; the constructor fills it with two
        /// localized entries.
        /// </summary>
        public List<string> lstDiscerningMethod
        {
            get { return _lstDiscerningMethod; }
            set { _lstDiscerningMethod = value; }
        }
        /// <summary>
        /// The value is passed to the group unchecked against the size of lstDiscerningMethod.
        /// </summary>
        public int DiscerningMethod
        {
            get { return _DiscerningMethod; }
            set
            {
                if (_DiscerningMethod == value)
                    return;
                _DiscerningMethod = value;
                OnPropertyChanged("DiscerningMethod");
                if (isInitEnd)
                {
                    m_SweptGroup.DiscerningMethod = value;
                }
            }
        }

        public int CycCount
        {
            get { return _CycCount; }
            set
            {               
                if (_CycCount != value)
                {
                    // Only 1 to 10 is accepted; anything else is dropped without a notification,
                    // so a loaded count of 0 or above 10 leaves the field at 0.
                    if (value > 0 && value <= 10)
                    {
                        _CycCount = value;
                        if (isInitEnd)
                        {
                            // Assigns the group's count only when it differs, so equal values are
                            // not written again.
                            if (m_SweptGroup.CycCount != value)
                            {
                                m_SweptGroup.CycCount = value;
                            }
                        }
                        OnPropertyChanged("CycCount");
                    }
                }                
            }
        }
    }
}
