/*
 * Holds one channel's settings as properties that raise change events, and the option lists
 * offered for them. RefreshParam copies values from the ChannelInfo28000 held in
 * m_ChannelInfo28000 into these properties. The option lists are rebuilt from '|'-separated
 * strings whenever a different ChannelParamList28000 is assigned. So m_ChannelInfo28000 must be
 * set before RefreshParam is called. The param list can be assigned at any time. The option lists
 * are cleared and refilled in place, never replaced, and no change event is raised for them.
 */
using System;
using System.Collections.Generic;

namespace ParamSetup
{
    public class WpfBaseChannelInfo : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Plain public field with no change event; RefreshParam reads it, and when it is null
        /// RefreshParam does nothing.
        /// </summary>
        public Channel.ChannelInfo28000 m_ChannelInfo28000;
        public Channel.ChannelParamList28000 m_ChannelParamList28000
        {
            get => _ChannelParamList28000;
            set
            {
                // Only a different reference triggers a rebuild. Reassigning the same instance
                // after its strings have changed leaves the lists as they were, so call InitItems
                // directly in that case.
                if (_ChannelParamList28000 != value)
                {
                    _ChannelParamList28000 = value;
                    // Assigning null also lands here, but InitItems returns at once, so the
                    // previous option lists are kept.
                    InitItems();
                }
            }
        }
        private Channel.ChannelParamList28000 _ChannelParamList28000;

        public Common.IHardWareCtrl m_HardWareUser
        {
            get;
            set;
        }

        /// <summary>
        /// Auto-property with no change event, unlike the channel parameters below.
        /// </summary>
        public string ChannelType
        {
            get;
            set;
        }

        public int ChnID
        {
            get => _ChnID;
            set
            {
                // The equality guard means repeated RefreshParam calls with unchanged values raise
                // no events.
                if (_ChnID != value)
                {
                    _ChnID = value;
                    OnPropertyChanged("ChnID");
                }
            }
        }
        private int _ChnID;

        public string ChnName
        {
            // Computed on each read with no backing field: ChnID 9 gives 9 / 4 = 2 and 9 % 4 = 1,
            // so "2-1". Integer division truncates toward zero, so ChnID -5 gives "-1--1".
            get => $"{ChnID / 4}-{ChnID % 4}";
        }

        public int CardType
        {
            get => _CardType;
            set
            {
                if (_CardType != value)
                {
                    _CardType = value;
                    OnPropertyChanged("CardType");
                }
            }
        }
        private int _CardType;

        public int MeasureType
        {
            get => _MeasureType;
            set
            {
                if (_MeasureType != value)
                {
                    _MeasureType = value;
                    OnPropertyChanged("MeasureType");
                }
            }
        }
        private int _MeasureType;

        public string WizardMode
        {
            get => _WizardMode;
            set
            {
                if (_WizardMode != value)
                {
                    _WizardMode = value;
                    OnPropertyChanged("WizardMode");
                }
            }
        }
        private string _WizardMode;

        public float FSIN
        {
            get => _FSIN;
            set
            {
                // Exact float comparison: a NaN value never equals itself, so assigning NaN raises
                // the event every time.
                if (_FSIN != value)
                {
                    _FSIN = value;
                    OnPropertyChanged("FSIN");
                }
            }
        }
        private float _FSIN;

        public float FSOUT
        {
            get => _FSOUT;
            set
            {
                if (_FSOUT != value)
                {
                    _FSOUT = value;
                    OnPropertyChanged("FSOUT");
                }
            }
        }
        private float _FSOUT;

        public float SEN
        {
            get => _SEN;
            set
            {
                if (_SEN != value)
                {
                    _SEN = value;
                    OnPropertyChanged("SEN");
                }
            }
        }
        private float _SEN;

        public float SENSOR
        {
            get => _SENSOR;
            set
            {
                if (_SENSOR != value)
                {
                    _SENSOR = value;
                    OnPropertyChanged("SENSOR");
                }
            }
        }
        private float _SENSOR;

        /// <summary>
        /// Kept as text although the source value is a float; RefreshParam stores its ToString
        /// form, which follows the current culture's number formatting.
        /// </summary>
        public string REQ
        {
            get => _REQ;
            set
            {
                if (_REQ != value)
                {
                    _REQ = value;
                    OnPropertyChanged("REQ");
                }
            }
        }
        private string _REQ;

        public float ACT
        {
            get => _ACT;
            set
            {
                if (_ACT != value)
                {
                    _ACT = value;
                    OnPropertyChanged("ACT");
                }
            }
        }
        private float _ACT;

        public float Gain
        {
            get => _Gain;
            set
            {
                if (_Gain != value)
                {
                    _Gain = value;
                    OnPropertyChanged("Gain");
                }
            }
        }
        private float _Gain;

        /// <summary>
        /// Text form of a float, filled by RefreshParam the same way as REQ.
        /// </summary>
        public string PRG
        {
            get => _PRG;
            set
            {
                if (_PRG != value)
                {
                    _PRG = value;
                    OnPropertyChanged("PRG");
                }
            }
        }
        private string _PRG;

        public float POG
        {
            get => _POG;
            set
            {
                if (_POG != value)
                {
                    _POG = value;
                    OnPropertyChanged("POG");
                }
            }
        }
        private float _POG;

        public float FC
        {
            get => _FC;
            set
            {
                if (_FC != value)
                {
                    _FC = value;
                    OnPropertyChanged("FC");
                }
            }
        }
        private float _FC;

        public string FTYPE
        {
            get => _FTYPE;
            set
            {
                if (_FTYPE != value)
                {
                    _FTYPE = value;
                    OnPropertyChanged("FTYPE");
                }
            }
        }
        private string _FTYPE;

        public string BYP
        {
            get => _BYP;
            set
            {
                if (_BYP != value)
                {
                    _BYP = value;
                    OnPropertyChanged("BYP");
                }
            }
        }
        private string _BYP;

        public string CPL
        {
            get => _CPL;
            set
            {
                if (_CPL != value)
                {
                    _CPL = value;
                    OnPropertyChanged("CPL");
                }
            }
        }
        private string _CPL;
        
        #region Items

        /// <summary>
        /// The setter is public, but replacing a list after construction raises no change event and
        /// InitItems then fills the new instance.
        /// </summary>
        public System.Collections.Generic.List<string> WizardModeItems
        {
            get;
            set;
        }

        public System.Collections.Generic.List<string> FTYPEItems
        {
            get;
            set;
        }

        public System.Collections.Generic.List<string> BYPItems
        {
            get;
            set;
        }

        public System.Collections.Generic.List<string> CPLItems
        {
            get;
            set;
        }

        public System.Collections.Generic.List<string> PRGItems
        {
            get;
            set;
        }

        public System.Collections.Generic.List<string> REQItems
        {
            get;
            set;
        }

        public System.Collections.Generic.List<string> ChargeResetItems
        {
            get;
            set;
        }

        #endregion Items

        /// <summary>
        /// The lists must exist before InitItems runs, because it calls Clear and Add on them. Here
        /// InitItems returns immediately, since no param list has been assigned yet.
        /// </summary>
        public WpfBaseChannelInfo()
        {
            WizardModeItems = new System.Collections.Generic.List<string>();
            FTYPEItems = new System.Collections.Generic.List<string>();
            BYPItems = new System.Collections.Generic.List<string>();
            CPLItems = new System.Collections.Generic.List<string>();
            PRGItems = new System.Collections.Generic.List<string>();
            REQItems = new System.Collections.Generic.List<string>();
            ChargeResetItems = new System.Collections.Generic.List<string>();
            InitItems();
        }


        /// <summary>
        /// Each list is cleared and refilled from its string split on '|': "A|B|C" gives three
        /// items. An empty string gives a single empty item, and adjacent separators give empty
        /// entries between them. A null string throws. Because the lists are handled in order, a
        /// throw leaves the earlier lists refilled and the later ones untouched.
        /// </summary>
        public virtual void InitItems()
        {
            if (m_ChannelParamList28000 == null)
            {
                return;
            }

            // Cleared first so a second call replaces entries rather than appending duplicates.
            WizardModeItems.Clear();
            string strWizardModeList = m_ChannelParamList28000.m_strWizardModeList;
            foreach (string item in strWizardModeList.Split('|'))
            {
                WizardModeItems.Add(item);
            }

            FTYPEItems.Clear();
            string strFTYPEList = m_ChannelParamList28000.m_strFTYPEList;
            foreach (string item in strFTYPEList.Split('|'))
            {
                FTYPEItems.Add(item);
            }
            BYPItems.Clear();
            string strBYPList = m_ChannelParamList28000.m_strBYPList;
            foreach (string item in strBYPList.Split('|'))
            {
                BYPItems.Add(item);
            }
            CPLItems.Clear();
            string strCPLList = m_ChannelParamList28000.m_strCPLList;
            foreach (string item in strCPLList.Split('|'))
            {
                CPLItems.Add(item);
            }
            PRGItems.Clear();
            string strPRGList = m_ChannelParamList28000.m_strPRGList;
            foreach (string item in strPRGList.Split('|'))
            {
                PRGItems.Add(item);
            }
            REQItems.Clear();
            string strREQList = m_ChannelParamList28000.m_strREQList;
            foreach (string item in strREQList.Split('|'))
            {
                REQItems.Add(item);
            }
            // The charge-reset list has no matching property in this class; it is only exposed for
            // selection.
            ChargeResetItems.Clear();
            string strChargeResetList = m_ChannelParamList28000.m_strChargeResetList;
            foreach (string item in strChargeResetList.Split('|'))
            {
                ChargeResetItems.Add(item);
            }
        }


        /// <summary>
        /// Virtual, so derived channel types can add fields. Every assignment passes through the
        /// property setters, so only values that actually differ raise PropertyChanged.
        /// </summary>
        public virtual void RefreshParam()
        {
            if (m_ChannelInfo28000 == null)
            {
                return;
            }
            // If m_pChannelParam is null, the three identity fields are already set before the
            // first parameter read throws.
            ChnID = m_ChannelInfo28000.m_nChnID;
            CardType = m_ChannelInfo28000.m_nCardType;
            MeasureType = m_ChannelInfo28000.m_nMeasureType;
            WizardMode = m_ChannelInfo28000.m_pChannelParam.m_strWizardMode;
            FSIN = m_ChannelInfo28000.m_pChannelParam.m_fltFSIN;
            FSOUT = m_ChannelInfo28000.m_pChannelParam.m_fltFSOUT;
            SEN = m_ChannelInfo28000.m_pChannelParam.m_fltSEN;
            SENSOR = m_ChannelInfo28000.m_pChannelParam.m_fltSENSOR;
            // The float is converted to text here to match the string-typed REQ property.
            REQ = m_ChannelInfo28000.m_pChannelParam.m_fltREQ.ToString();
            ACT = m_ChannelInfo28000.m_pChannelParam.m_fltACT;
            Gain = m_ChannelInfo28000.m_pChannelParam.m_fltGain;
            PRG = m_ChannelInfo28000.m_pChannelParam.m_fltPRG.ToString();
            POG = m_ChannelInfo28000.m_pChannelParam.m_fltPOG;
            FC = m_ChannelInfo28000.m_pChannelParam.m_fltFC;
            FTYPE = m_ChannelInfo28000.m_pChannelParam.m_strFTYPE;
            BYP = m_ChannelInfo28000.m_pChannelParam.m_strBYP;
            CPL = m_ChannelInfo28000.m_pChannelParam.m_strCPL;
        }


        /// <summary>
        /// Raised by every notifying setter; no event is raised for the option lists or for
        /// ChnName.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string name)
        {
            // The null-conditional call makes this a no-op when nothing is subscribed. Callers
            // pass literal names, which must match the property names exactly for listeners to
            // react.
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }
    }
}
