/*
 * Holds one row of the IO output trigger grid: display strings and drop-down choices for a
 * Channel.IOOutputBindTrigChnCondition, plus the conversions between them. InitSpectrumSignal
 * turns the condition into strings: the trigger level times 100, the bools as localized texts, and
 * the analog channel key as a time signal name. PropertyChangedHandler does the reverse when a
 * property changes, then calls InitSpectrumSignal to normalize the strings. The time and IO signal
 * lists used for name lookups are static, so SetParam on any instance changes them for all rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ObdeVio;

namespace ParamCommonControl
{
    public class IOSpectrumSignal : NotifyPropertyChanged
    {
        /// <summary>
        /// Static, so every row shares it; GetAnalogChns and both name-to-key lookups read it.
        /// </summary>
        public static List<Algorithm.TimeSignal> m_lstTimeSignal = new List<Algorithm.TimeSignal>();
        public static List<Algorithm.IOBaseSignal> m_lstIOSignal = new List<Algorithm.IOBaseSignal>();
        string selectedSignalText; // 通道名
        public string SelectedSignalText
        {
            get
            {
                return selectedSignalText;
            }
            set
            {
                selectedSignalText = value;
                OnPropertyChanged("SelectedSignalText");
            }
        }
        /// <summary>
        /// The condition this row edits. The handler does nothing while it is null, and
        /// InitSpectrumSignal dereferences it.
        /// </summary>
        Channel.IOOutputBindTrigChnCondition selectedIOCondition;
        public Channel.IOOutputBindTrigChnCondition SelectedIOCondition
        {
            get
            {
                return selectedIOCondition;
            }
            set
            {
                selectedIOCondition = value;
                OnPropertyChanged("SelectedIOCondition");
            }
        }
        List<Algorithm.TimeSignal> timeSignals; // 模拟通道的名称
        public List<Algorithm.TimeSignal> TimeSignals
        {
            get
            {
                return timeSignals;
            }
            set
            {
                timeSignals = value;
            }
        }

        List<string> iosignals;
        /// <summary>
        /// Neither this setter nor TimeSignals raises a change notification, so a binding sees a
        /// new list only when it reads the property again.
        /// </summary>
        public List<string> IOsignals
        {
            get
            {
                return iosignals;
            }
            set
            {
                iosignals = value;
            }
        }
        string triggerLevel;
        public string TriggerLevel
        {
            get
            {
                return triggerLevel;
            }
            set
            {
                triggerLevel = value;
                OnPropertyChanged("TriggerLevel");
            }
        }
        string trueTriggerLevel;
        public string TrueTriggerLevel
        {
            get
            {
                return trueTriggerLevel;
            }
            set
            {
                trueTriggerLevel = value;
                OnPropertyChanged("TriggerLevel");
            }
        }

        List<string> triggerLevels;
        public List<string> TriggerLevels
        {
            get
            {
                return triggerLevels;
            }
            set
            {
                triggerLevels = value;
                OnPropertyChanged("TriggerLevels");
            }
        }
        string trigOutOne;
        public string TrigOutOne
        {
            get
            {
                return trigOutOne;
            }
            set
            {
                trigOutOne = value;
                OnPropertyChanged("TrigOutOne");
            }
        }
        string dwctrlStatus;
        public string DwctrlStatus
        {
            get
            {
                return dwctrlStatus;
            }
            set
            {
                dwctrlStatus = value;
                OnPropertyChanged("DwctrlStatus");
            }
        }
        List<string> trigOutOnes;
        public List<string> TrigOutOnes
        {
            get
            {
                return trigOutOnes;
            }
            set
            {
                trigOutOnes = value;
                OnPropertyChanged("TrigOutOnes");
            }
        }

        List<string> dwStatuss;
        public List<string> DwStatuss
        {
            get
            {
                return dwStatuss;
            }
            set
            {
                dwStatuss = value;
                OnPropertyChanged("DwStatuss");
            }
        }
        public string analogChn;
        public string AnalogChn
        {
            get
            {
                return analogChn;
            }
            set
            {
                analogChn = value;
                OnPropertyChanged("AnalogChn");
            }
        }
        List<string> analogChns;
        public List<string> AnalogChns
        {
            get
            {
                return analogChns;
            }
            set
            {
                analogChns = value;
                OnPropertyChanged("AnalogChns");
            }
        }

        /// <summary>
        /// Attached to the row's own PropertyChanged. It detaches itself while running so the
        /// property writes made by InitSpectrumSignal do not call it again, then reattaches at the
        /// end; an exception in between leaves it detached.
        /// </summary>
        public void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            IOSpectrumSignal ioOMA = sender as IOSpectrumSignal;
            Channel.IOOutputBindTrigChnCondition condition = ioOMA.selectedIOCondition;
            // With no condition to write into, it returns before detaching, so the subscription
            // stays intact.
            if (condition == null)
                return;
            ioOMA.PropertyChanged -= PropertyChangedHandler;
            switch (e.PropertyName)
            {
                case "SelectedSignalText":
                    
                        // If no IO signal carries the name, the fresh default IOBaseSignal
                        // supplies the key and index written below.
                        Algorithm.IOBaseSignal ioBaseSignal = new Algorithm.IOBaseSignal();
                        foreach (Algorithm.IOBaseSignal signal in m_lstIOSignal)
                        {
                            if (signal.GetName() == ioOMA.SelectedSignalText)
                            {
                                ioBaseSignal = signal;
                                break;
                            }
                        }
                        
                       
                        condition.m_IOChn = ioBaseSignal.GetChannelKey();
                        condition.m_IOIndex = ioBaseSignal.GetDataIndex();
                    break;
                case "AnalogChn":
                    Channel.Channel_Key chnKey = new Channel.Channel_Key();
                    // The text with id 31202 is the first entry GetAnalogChns offers; choosing it
                    // stores group id -1 and an empty IP. Any other name with no matching time
                    // signal leaves a default Channel_Key.
                    if (analogChn != MultiLanguage.GetText(31202))
                    {
                        foreach (Algorithm.TimeSignal signal in m_lstTimeSignal)
                        {
                            if (signal.GetName().Equals(analogChn))
                            {
                                chnKey = signal.GetChannelKey();
                                break;
                            }
                        }
                    }
                    else
                    {
                        chnKey.m_nChannelGroupID = -1;
                        chnKey.m_strIP = "";
                    }
                    condition.m_AnalogChn = chnKey;
                    break;
                case "TriggerLevel":
                    // The grid shows a percent and the condition stores a fraction, so "40"
                    // becomes 0.4.
                    condition.m_fltTriggerLevel = ExtFun.ToFloat(ioOMA.TriggerLevel) / 100f;
                    break;
                case "TrigOutOne":
                    // The first entry of GetTrigOutOne maps to true; any other text maps to false.
                    if (ioOMA.TrigOutOne.Equals(MultiLanguage.GetText(31204)))
                        condition.m_bTrigOutOne = true;
                    else
                        condition.m_bTrigOutOne = false;
                    break;
                case "DwctrlStatus":
                    if (ioOMA.DwctrlStatus.Equals(MultiLanguage.GetText(1789)))
                        condition.m_DWCtrlStatus = true;
                    else
                        condition.m_DWCtrlStatus = false;
                    break;
                default:
                    break;
            }

            // Rewrites every display property from the updated condition, so a typed "50" is
            // stored as 0.5 and shown again as 0.5 × 100 = "50".
            InitSpectrumSignal();

            ioOMA.PropertyChanged += PropertyChangedHandler;
        }
        /// <summary>
        /// Rebuilds the drop-down lists and display strings from selectedIOCondition, so it must
        /// not run while that is null. Each setter raises PropertyChanged, which enters
        /// PropertyChangedHandler if it is attached at that moment.
        /// </summary>
        public void InitSpectrumSignal()
        {
            TriggerLevels = GetTriggerLevel();
            TrigOutOnes = GetTrigOutOne();
            AnalogChns = GetAnalogChns();
            DwStatuss = GetDwstatuss();
            // Assigning the same value only re-raises the SelectedIOCondition notification.
            SelectedIOCondition = selectedIOCondition;
            // Falls back to the 31202 text when no time signal's key matches the condition's
            // analog channel.
            string chnName = MultiLanguage.GetText(31202);
            foreach (Algorithm.TimeSignal signal in m_lstTimeSignal)
            {
                if (SelectedIOCondition.m_AnalogChn.IsSame(signal.GetChannelKey()))
                {
                    chnName = signal.GetName();
                    break;
                }
            }

            AnalogChn = chnName;
            TriggerLevel = (SelectedIOCondition.m_fltTriggerLevel * 100).ToString();
            TrigOutOne = SelectedIOCondition.m_bTrigOutOne ? MultiLanguage.GetText(31204) : MultiLanguage.GetText(31205);
            DwctrlStatus = SelectedIOCondition.m_DWCtrlStatus ? MultiLanguage.GetText(1789) : MultiLanguage.GetText(1790);
        }

        /// <summary>
        /// An instance method, but it writes the static lists, so the change applies to every row.
        /// </summary>
        public void SetParam(List<Algorithm.TimeSignal> lstSignal, List<Algorithm.IOBaseSignal> lstIOSignal)
        {
            m_lstTimeSignal = lstSignal;
            m_lstIOSignal = lstIOSignal;
        }
        /// <summary>
        /// The 31202 text comes first, then the time signal names in list order; two time signals
        /// give three entries.
        /// </summary>
        public static List<string> GetAnalogChns()
        {
            List<string> analogChns = new List<string>();
            analogChns.Add(MultiLanguage.GetText(31202));
            for (int i = 0; i < m_lstTimeSignal.Count; i++)
            {
                analogChns.Add(m_lstTimeSignal[i].GetName());
            }
            return analogChns;
        }
        /// <summary>
        /// Nine percent strings, 10 to 90, which PropertyChangedHandler turns into 0.1 to 0.9.
        /// </summary>
        public static List<string> GetTriggerLevel()
        {
            List<string> trigOutOnes = new List<string>() { "10", "20", "30", "40", "50", "60", "70", "80", "90" };

            return trigOutOnes;
        }

        /// <summary>
        /// Order matters: the first text means true in both PropertyChangedHandler and
        /// InitSpectrumSignal.
        /// </summary>
        public static List<string> GetTrigOutOne()
        {
            List<string> trigOutOnes = new List<string>() { MultiLanguage.GetText(31204), MultiLanguage.GetText(31205) };

            return trigOutOnes;
        }

        /// <summary>
        /// Same ordering rule: the first text (id 1789) means a DW control status of true.
        /// </summary>
        public static List<string> GetDwstatuss()
        {
            List<string> dwStatuss = new List<string>() { MultiLanguage.GetText(1789), MultiLanguage.GetText(1790) };

            return dwStatuss;
        }
    }
}
