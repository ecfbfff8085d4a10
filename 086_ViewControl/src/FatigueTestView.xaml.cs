/*
 * Hosts child parameter controls inside a stack panel and holds the model for a two-step fatigue
 * test setup. FatigueTestView implements IParamControl, but apart from adding, returning and
 * clearing children its members do nothing. FatigueTestModel keeps the strain parameters, the raw
 * microstrain signals available for binding, selection lists and the current wizard step. SetParam
 * with a signal lookup fills m_lstSignal and subscribes to each signal's close and status events;
 * those events unbind and drop the signal. SaveLayOut and LoadLayOut write into and read from a
 * caller-supplied XML element, and LoadLayOut rebinds parameters against m_lstSignal, so signals
 * must be initialised first; Dispose unsubscribes and empties every list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Display;
using Algorithm;
using ObdeVio;
using System.Xml;
using System.Xml.Serialization;
using ViewControl;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace ViewControl
{
    public partial class FatigueTestView : UserControl,IParamControl
    {
        public FatigueTestView()
        {
            InitializeComponent();
        }
        #region IParamControl 成员

        public void SetParam(IParamControl control)
        {
            // The cast goes through object so any IParamControl can be passed; a control that is
            // not a UIElement becomes null before Add.
            m_Stackpanel.Children.Add(((object)control) as UIElement);
        }

        public UserControl GetParamControl()
        {
            return this;
        }
        /// <summary>
        /// These IParamControl members are intentionally empty here and return nothing useful to
        /// callers.
        /// </summary>
        public void SetChat(Display.Chat chat, CommonControl control)
        {
            return;
        }
        public void ResetParam()
        {
            return;
        }

        public void SetViewSync(bool bSync)
        {
            return;
        }

        public void AddChildControl(UserControl control)
        {
            return;
        }

        /// <summary>
        /// No view-sync checkbox exists in this control, so callers receive null.
        /// </summary>
        public System.Windows.Controls.CheckBox GetViewSyncCheckBox()
        {
            return null;
        }
        public void DisposeControl()
        {
            // Removes the children added by SetParam; nothing else is released.
            m_Stackpanel.Children.Clear();
        }
        #endregion

    }

    /// <summary>
    /// InitialLoadingSteps reads this enum with Enum.GetValues, so member order sets step order:
    /// ParamSetup is index 0 and Result index 1.
    /// </summary>
    public enum FatigueTestStep
    {
        ParamSetup,
        Result
    }

    public enum NodeType
    {
        AllStrain,
        Strain,
        YBH,
        AllYBH
    }

    public class FatigueTestModel : NotifyPropertyChanged
    {
        private const string XML_StrainPARAM = "WpfStrainParam";
        private const string XML_LoadPARAM = "WpfLoadParam";
        private const string XML_YBHGROUPSerialNumber = "YBHGroupSerialNumber";
        private const string XML_SelParam = "SelParam";
        private const string XML_SelSignalName = "SelSignalName";
        /// <summary>
        /// Backing field for FatigueTestStep; its default is ParamSetup, which matches the initial
        /// isFirst = true, isLast = false.
        /// </summary>
        private FatigueTestStep rigitidyCurvesStep;
        private List<FatigueTestStep> FatigueTestSteps = new List<FatigueTestStep>();
        private System.Windows.Input.ICommand previewStepCmd;
        private System.Windows.Input.ICommand nextStepCmd;
        private bool isFirst = true;
        private bool isLast = false;
        /// <summary>
        /// Filled in place by ResetWpfStrainParam and LoadLayOut so bound views keep the same
        /// collection instance.
        /// </summary>
        public ObservableCollection<WpfParam> m_WpfStrainParams;
        /// <summary>
        /// Selected parameter ids, saved and loaded as a comma-separated string.
        /// </summary>
        public List<int> m_lstSelStrainParam = new List<int>();

        /// <summary>
        /// Only signals that passed the InitSignal filter and carry this model's event handlers.
        /// </summary>
        public List<Signal> m_lstSignal;
        public List<string> m_lstSelYBH = new List<string>();
        /// <summary>
        /// Chooses which group serial SaveLayOut writes: the group's own when true, its associate
        /// group's when false.
        /// </summary>
        public bool m_IsAnalysis = false;
        /// <summary>
        /// Set by LoadLayOut from the saved serial; m_YBHGroup itself is not resolved from it here.
        /// </summary>
        public string m_YBHGroupSerialNumber;
        public Group m_YBHGroup;
        public FatigueTestModel()
        {
            InitialLoadingSteps();

            // Preview always selects FatigueTestSteps[0] and next always selects [1], so the two
            // commands act as jumps to ParamSetup and Result rather than relative moves.
            previewStepCmd = new FenbeVel.RelayCmd(() =>
            {
                int index = FatigueTestSteps.IndexOf(FatigueTestStep);
                FatigueTestStep = FatigueTestSteps[0];
            });

            nextStepCmd = new FenbeVel.RelayCmd(() =>
            {
                int index = FatigueTestSteps.IndexOf(FatigueTestStep);
                FatigueTestStep = FatigueTestSteps[1];
            });
            m_WpfStrainParams = new ObservableCollection<WpfParam>();
            m_lstSignal = new List<Signal>();
        }
        private void InitialLoadingSteps()
        {
            Array arr = Enum.GetValues(typeof(FatigueTestStep));
            foreach (FatigueTestStep step in arr)
            {
                FatigueTestSteps.Add(step);
            }
        }

        /// <summary>
        /// Clearing and re-adding keeps the same ObservableCollection instance, so bindings stay
        /// attached; each Add raises its own change notification.
        /// </summary>
        public void ResetWpfStrainParam(List<WpfParam> lstParam)
        {
            m_WpfStrainParams.Clear();
            lstParam.ForEach(F =>
            {
                m_WpfStrainParams.Add(F);
            });
        }
        /// <summary>
        /// Asks the lookup for signals of group id 1 only; m_iLookUpSignal must have been set
        /// through SetParam first.
        /// </summary>
        private List<Signal> GetAllSignal()
        {
            List<int> lstGroupId = new List<int>() { 1 };
            List<Signal> lstSignal = new List<Signal>();
            m_iLookUpSignal.FindSignal(lstGroupId, ref lstSignal, true, false);
            return lstSignal;
        }
        private ILookupSignal m_iLookUpSignal;
        /// <summary>
        /// Storing the lookup immediately rebuilds the signal list.
        /// </summary>
        public void SetParam(ILookupSignal iLookUpSignal)
        {
            m_iLookUpSignal = iLookUpSignal;
            InitSignal();
        }

        /// <summary>
        /// RemoveSignal runs first so repeated calls do not attach handlers twice or duplicate
        /// entries; only strain signals measured as raw microstrain are kept and subscribed.
        /// </summary>
        public void InitSignal()
        {
            RemoveSignal();
            List<Signal> lstSignal = GetAllSignal();
            lstSignal.ForEach(F =>
            {
                if (F.GetMeasureType() == (int)MeasureType.STRAIN && F.GetMeterageType() == (int)MeterageType.MTG_MICROSTRAIN_RAW)
                {
                    F.EventSignalClosed += new EventHandler<SignalEventArgs>(signal_EventSignalClosed);
                    F.EventStatusChanged += new EventHandler<SignalEventArgs>(signal_EventStatusChanged);
                    m_lstSignal.Add(F);
                }
            });
        }
        /// <summary>
        /// Only a transition to the off status unbinds the signal; other status changes are
        /// ignored.
        /// </summary>
        void signal_EventStatusChanged(object sender, SignalEventArgs e)
        {
            if (!e.datachangesignal.IsSignalStatusON())
            {
                RemoveInvalidSignal(e.datachangesignal);
            }
        }

        void signal_EventSignalClosed(object sender, SignalEventArgs e)
        {
            RemoveInvalidSignal(e.datachangesignal);
        }

        /// <summary>
        /// Unsubscribing with new delegate instances works because delegates compare equal when
        /// target and method match.
        /// </summary>
        public void RemoveSignal()
        {
            foreach (var signal in m_lstSignal)
            {
                signal.EventSignalClosed -= new EventHandler<SignalEventArgs>(signal_EventSignalClosed);
                signal.EventStatusChanged -= new EventHandler<SignalEventArgs>(signal_EventStatusChanged);
            }
            m_lstSignal.Clear();
        }
        /// <summary>
        /// Only the first parameter bound to the signal is reset, and it gets a WpfSignal wrapping
        /// null rather than a null LoadSignal; the signal is then unsubscribed and dropped from
        /// m_lstSignal.
        /// </summary>
        private void RemoveInvalidSignal(Signal signal)
        {
            foreach (WpfParam param in m_WpfStrainParams)
            {
                if (param.LoadSignal.Signal == signal)
                {
                    param.LoadSignal = new WpfSignal(null);
                    break;
                }
            }
            for (int i = 0; i < m_lstSignal.Count; i++)
            {
                if (m_lstSignal[i] == signal)
                {
                    signal.EventSignalClosed -= new EventHandler<SignalEventArgs>(signal_EventSignalClosed);
                    signal.EventStatusChanged -= new EventHandler<SignalEventArgs>(signal_EventStatusChanged);
                    m_lstSignal.Remove(signal);
                }
            }
        }

        /// <summary>
        /// Returns strain signals not yet bound to any parameter, each wrapped in a new WpfSignal;
        /// e.g. with signals A, B, C and parameters bound to A and C, the result wraps only B.
        /// </summary>
        public List<WpfSignal> GetAllLeftStrainSignal()
        {
            List<Signal> lstTempSignal = m_lstSignal.FindAll(F =>
            {
                return F.GetMeasureType() == (int)MeasureType.STRAIN
                              && F.GetMeterageType() == (int)MeterageType.MTG_MICROSTRAIN_RAW;
            });
            for (int i = 0; i < m_WpfStrainParams.Count; i++)
            {
                if (m_WpfStrainParams[i].LoadSignal != null
                     && lstTempSignal.Contains(m_WpfStrainParams[i].LoadSignal.Signal))
                {
                    lstTempSignal.Remove(m_WpfStrainParams[i].LoadSignal.Signal);
                }
            }
            List<WpfSignal> lstWpfSignal = new List<WpfSignal>();
            foreach (var signal in lstTempSignal)
            {
                lstWpfSignal.Add(new WpfSignal(signal));
            }
            return lstWpfSignal;
        }
        //step change
        public FatigueTestStep FatigueTestStep
        {
            get
            {
                return this.rigitidyCurvesStep;
            }
            set
            {
                if (rigitidyCurvesStep != value)
                {
                    rigitidyCurvesStep = value;
                    // With two steps, any value other than ParamSetup counts as the last step, so
                    // IsFirst and IsLast are always opposites after a change.
                    if (value == FatigueTestStep.ParamSetup)
                    {
                        IsFirst = true;
                        IsLast = false;
                    }
                    else
                    {
                        IsLast = true;
                        IsFirst = false;
                    }
                    OnPropertyChanged("FatigueTestStep");
                }
            }
        }
        /// <summary>
        /// XmlIgnore affects only XmlSerializer; SaveLayOut and LoadLayOut write the layout by
        /// hand.
        /// </summary>
        [XmlIgnore]
        public bool IsFirst
        {
            get
            {
                return this.isFirst;
            }
            set
            {
                if (isFirst != value)
                {
                    isFirst = value;
                    OnPropertyChanged("IsFirst");
                }
            }
        }
        [XmlIgnore]
        public bool IsLast
        {
            get
            {
                return this.isLast;
            }
            set
            {
                if (isLast != value)
                {
                    isLast = value;
                    OnPropertyChanged("IsLast");
                }
            }
        }


        [XmlIgnore]
        public System.Windows.Input.ICommand PreviewStepCommand
        {
            get
            {
                return this.previewStepCmd;
            }
            set
            {
                if (this.previewStepCmd != value)
                {
                    previewStepCmd = value;
                    OnPropertyChanged("PreviewStepCommand");
                }
            }
        }
        [XmlIgnore]
        public System.Windows.Input.ICommand NextStepCommand
        {
            get
            {
                return this.nextStepCmd;
            }
            set
            {
                if (this.nextStepCmd != value)
                {
                    nextStepCmd = value;
                    OnPropertyChanged("NextStepCommand");
                }
            }
        }
        
       
        /// <summary>
        /// Appends one WpfStrainParam child per parameter, then the group serial, then both
        /// selection lists; each list entry is followed by a comma, so ids 3 and 7 become "3,7,".
        /// </summary>
        public void SaveLayOut(XmlElement element)
        {
            //save position  paramInfo
            foreach (WpfParam data in m_WpfStrainParams)
            {
                XmlElement child = element.OwnerDocument.CreateElement(XML_StrainPARAM);
                data.SaveLayOut(child);
                element.AppendChild(child);
            }
            // Both branches write under the same element name, so LoadLayOut cannot tell which
            // group's serial was stored.
            if (m_IsAnalysis)
            {
                if (m_YBHGroup != null)
                {
                    ObdeVio.ExtFun.AddChild(element,XML_YBHGROUPSerialNumber,m_YBHGroup.SerialNumber);
                }
            }
            else
            {
                if (m_YBHGroup != null && m_YBHGroup.m_AssociateGroup != null)
                {
                    ObdeVio.ExtFun.AddChild(element, XML_YBHGROUPSerialNumber, m_YBHGroup.m_AssociateGroup.SerialNumber);
                }
            }
            //save sel param
            {
                // The trailing comma after the last entry produces an empty piece on load, which
                // the loader skips.
                string str = "";
                foreach (int id in m_lstSelStrainParam)
                {
                    str += id + ",";
                }
                ObdeVio.ExtFun.AddChild(element, XML_SelParam, str);
                //save sel ybh
                str = "";
                foreach (string sName in m_lstSelYBH)
                {
                    str += sName + ",";
                }
                ObdeVio.ExtFun.AddChild(element, XML_SelSignalName, str);
            }
        }
        public void LoadLayOut(XmlNode node)
        {
            XmlNode positionsNode = node.SelectSingleNode(XML_YBHGROUPSerialNumber);
            if (positionsNode != null)
            {
                // InnerXml is read rather than InnerText, so any markup inside the element would
                // be kept as text.
                m_YBHGroupSerialNumber = positionsNode.InnerXml;
            }
            // Each WpfParam loads its own fields and rebinds against the current m_lstSignal, so
            // signals must be initialised before this call.
            m_WpfStrainParams.Clear();
            XmlNodeList layOutNodes = node.SelectNodes(XML_StrainPARAM);
            if (layOutNodes != null)
            {
                
                for (int i = 0; i < layOutNodes.Count; i++)
                {
                    WpfParam wpfParam = new WpfParam();
                    wpfParam.LoadLayOut(layOutNodes[i],m_lstSignal);
                    m_WpfStrainParams.Add(wpfParam);
                }
            }
            m_lstSelStrainParam.Clear();
            XmlNode selParamNode = node.SelectSingleNode(XML_SelParam);
            if (selParamNode != null)
            {
                string selParamStr = selParamNode.InnerText;
                if (!string.IsNullOrEmpty(selParamStr))
                {
                    string[] strArr = selParamStr.Split(',');
                    for (int i = 0; i < strArr.Length; i++)
                    {
                        if (string.IsNullOrEmpty(strArr[i]))
                        {
                            continue;
                        }
                        // int.Parse throws FormatException on any non-empty piece that is not an
                        // integer.
                        m_lstSelStrainParam.Add(int.Parse(strArr[i]));
                    }
                }
            }

            // Signal names follow the same comma format, with empty pieces skipped.
            m_lstSelYBH.Clear();
            selParamNode = node.SelectSingleNode(XML_SelSignalName);
            if (selParamNode != null)
            {
                string selNameStr = selParamNode.InnerText;
                if (!string.IsNullOrEmpty(selNameStr))
                {
                    string[] strArr = selNameStr.Split(',');
                    for (int i = 0; i < strArr.Length; i++)
                    {
                        if (string.IsNullOrEmpty(strArr[i]))
                        {
                            continue;
                        }
                        m_lstSelYBH.Add(strArr[i]);  
                    }
                }
            }
        }

        public void Dispose()
        {
            m_WpfStrainParams.Clear();
            // Walking backwards lets Remove run inside the loop without skipping entries; each
            // signal is unsubscribed before removal.
            for (int i = m_lstSignal.Count - 1; i >= 0; i--)
            {
                Signal sign = m_lstSignal[i];
                sign.EventSignalClosed -= new EventHandler<SignalEventArgs>(signal_EventSignalClosed);
                sign.EventStatusChanged -= new EventHandler<SignalEventArgs>(signal_EventStatusChanged);
                m_lstSignal.Remove(sign);
            }
            m_lstSignal.Clear();
            // Clearing the step list leaves the step commands with no steps to index, so the model
            // is not meant to be reused after Dispose.
            FatigueTestSteps.Clear();
            m_lstSelYBH.Clear();
            m_lstSelStrainParam.Clear();
        }
    }
}
