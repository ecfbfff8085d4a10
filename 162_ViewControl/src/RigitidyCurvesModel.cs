/*
 * Holds the state behind the RigitidyCurvesChat view: a two-step position, the list of WpfParam
 * signal pairs, and the candidate signals those pairs can draw from. SetParam stores the signal
 * lookup, and InitSignal collects signals of two meter types and subscribes to their close and
 * status events, so a signal that closes or switches off is pulled out of every pair and out of
 * the candidate list. GetAllLeftSignal offers the candidates not yet used on one axis. SaveLayOut
 * and LoadLayOut store the pairs, the selected indices and the line height; LoadLayOut matches
 * saved signals against m_lstSignal, so InitSignal must run first.
 */
using System.Xml;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using ObdeVio;
using System;
using System.Windows.Input;
using FenbeVel;

namespace ViewControl
{
    public class RigitidyCurvesModel :NotifyPropertyChanged
    {
        const string XML_PARAM = "WpfParam";
        const string XML_SelParam = "SelParam";
        const string XML_ShowLineHeight = "ShowLineHeight";

        /// <summary>
        /// Every value of the RigitidyCurvesStep enum, filled by InitialLoadingSteps; the step
        /// commands index into it by position.
        /// </summary>
        private List<RigitidyCurvesStep> RigitidyCurvesSteps = new List<RigitidyCurvesStep>();

        private RigitidyCurvesStep rigitidyCurvesStep;
        private ICommand previewStepCmd;
        private ICommand nextStepCmd;
        /// <summary>
        /// Start out matching the first step; the RigitidyCurvesStep setter keeps the two opposite
        /// afterwards.
        /// </summary>
        private bool isFirst = true;
        private bool isLast = false;

        public ObservableCollection<WpfParam> m_WpfParams;
        public List<Algorithm.Signal> m_lstSignal;
        public bool m_IsAnalysis;
        public long m_CycStopStoreBlockSize;
        Algorithm.ILookupSignal m_iLookUpSignal;
        /// <summary>
        /// Selected indices, stored in the layout as a comma-separated list.
        /// </summary>
        public List<int> m_lstSelParam = new List<int>();
        /// <summary>
        /// Defaults to 1.0 and is kept when a loaded layout has no ShowLineHeight element.
        /// </summary>
        public double m_ShowLineHeight;
        public RigitidyCurvesModel()
        {
            // Steps are loaded before the commands are built because both commands index into
            // RigitidyCurvesSteps.
            InitialLoadingSteps();
            // The conditional yields 0 on both branches, so the preview command always selects the
            // step at index 0 whatever the current step is.
            previewStepCmd = new RelayCmd(delegate()
          {
              this.RigitidyCurvesStep = this.RigitidyCurvesSteps[RigitidyCurvesSteps.IndexOf(this.RigitidyCurvesStep)== 0 ? 0 :0 ];   //View is in first step
          });

            // Both branches yield 1, so the next command always selects the step at index 1; this
            // needs the enum to have at least two values.
            nextStepCmd = new RelayCmd(delegate()
            {
                this.RigitidyCurvesStep = this.RigitidyCurvesSteps[RigitidyCurvesSteps.IndexOf(this.RigitidyCurvesStep)== 0 ?  1: 1];//View is in last step
            });
            m_WpfParams = new ObservableCollection<WpfParam>();
            m_lstSignal = new List<Algorithm.Signal>();
            m_ShowLineHeight = 1.0;
        }

        /// <summary>
        /// Loading Tep
        /// </summary>
        private void InitialLoadingSteps()
        {
            // Enum.GetValues returns the values ordered by their underlying numbers, so list
            // positions follow those numbers.
            Array enumValArray = Enum.GetValues(typeof(RigitidyCurvesStep));

            foreach (Enum enumVal in enumValArray)
            {
                RigitidyCurvesSteps.Add((RigitidyCurvesStep)enumVal);
            }
        }

        public void ResetWpfParam(List<WpfParam> lstParam)
        {
            // Refills the same observable collection instead of replacing it, so bound views keep
            // their binding and see one clear followed by one add per item.
            m_WpfParams.Clear();
            lstParam.ForEach(delegate(WpfParam F)
            {
                m_WpfParams.Add(F);
            });
        }

        public void ResetData()
        {
            // Clears collected data and zeroes Rigitidy on every pair but keeps the pairs and
            // their signals; each display signal is emptied and its change event fired so plots
            // redraw empty.
            foreach (var item in m_WpfParams)
            {
                item.m_lstXdata.Clear();
                item.m_lstYdata.Clear();
                item.Rigitidy = 0;
                if (item.ShowSignal != null)
                {
                    item.ShowSignal.ClearBufferData();
                    item.ShowSignal.FireDataChangedEvent(false);
                }
            }
        }

        private List<Algorithm.Signal> GetAllSignal()
        {
            // Only meter type 1 is requested from the lookup; InitSignal narrows the result
            // further.
            List<int> lstMeterType = new List<int>() { 1 };
            List<Algorithm.Signal> lstSignal = new List<Algorithm.Signal>();
            // m_iLookUpSignal is assigned only in SetParam, so this must not run before SetParam.
            m_iLookUpSignal.FindSignal(lstMeterType, ref lstSignal, true, false);
            return lstSignal;
        }

        public void SetParam(Algorithm.ILookupSignal iLookUpSignal)
        {
            m_iLookUpSignal = iLookUpSignal;
            InitSignal();
        }

        public void InitSignal()
        {
            // Unsubscribing and clearing first keeps a repeated call from adding the same signal
            // and handler twice.
            RemoveSignal();
            var lstSignal = GetAllSignal();
            lstSignal.ForEach(delegate(Algorithm.Signal F)
            {
                // Only the two meter types that GetAllLeftSignal later splits between X and Y are
                // kept and watched.
                if (F.GetMeterageType() == (int)Algorithm.CommonMethodPropery.TraningMeterType.同步旋转机
                    || F.GetMeterageType() == (int)Algorithm.CommonMethodPropery.TraningMeterType.通频趋势)
                {
                    F.EventSignalClosed += signal_EventSignalClosed;
                    F.EventStatusChanged += signal_EventStatusChanged;
                    m_lstSignal.Add(F);
                }
            });
        }

        void signal_EventStatusChanged(object sender, Algorithm.SignalEventArgs e)
        {
            // A status change that leaves the signal on is ignored; only a switch to off removes
            // it.
            if (!e.datachangesignal.IsSignalStatusON())
            {
                RemoveInvalidSignal(e.datachangesignal);
            }
        }

        void signal_EventSignalClosed(object sender, Algorithm.SignalEventArgs e)
        {
            RemoveInvalidSignal(e.datachangesignal);
        }

        public void RemoveSignal()
        {
            // Handlers are detached before the list is cleared so the dropped signals no longer
            // call back into this model.
            foreach (var item in m_lstSignal)
            {
                item.EventSignalClosed -= signal_EventSignalClosed;
                item.EventStatusChanged -= signal_EventStatusChanged;
            }
            m_lstSignal.Clear();
        }

        void RemoveInvalidSignal(Algorithm.Signal signal)
        {
            foreach (var item in m_WpfParams)
            {
                // The departing signal is replaced by an empty WpfSignal rather than null, so code
                // reading XSignal.Signal or YSignal.Signal keeps working; the WpfParam setter then
                // finds the pair incomplete and builds no new display signal.
                if (item.XSignal.Signal == signal)
                {
                    item.XSignal = new WpfSignal(null);
                }
                if (item.YSignal.Signal == signal)
                {
                    item.YSignal = new WpfSignal(null);
                }
            }

            // Detaches this model's handlers from the departing signal and drops it from the
            // candidate list.
            for (int i = 0; i < m_lstSignal.Count; i++)
            {
                if (m_lstSignal[i] == signal)
                {
                    signal.EventSignalClosed -= signal_EventSignalClosed;
                    signal.EventStatusChanged -= signal_EventStatusChanged;
                    m_lstSignal.Remove(signal);
                }
            }
        }

        public List<WpfSignal> GetAllLeftSignal(bool isX)
        {
            // X candidates come from the 同步旋转机 meter type and Y candidates from 通频趋势.
            var type = isX ? (int)Algorithm.CommonMethodPropery.TraningMeterType.同步旋转机
                : (int)Algorithm.CommonMethodPropery.TraningMeterType.通频趋势;
            List<Algorithm.Signal> lstSignal = m_lstSignal.FindAll(delegate(Algorithm.Signal F)
                {
                    return F.GetMeterageType() == type;
                });

            // Drops signals already assigned on the same axis in any pair. Example: X candidates
            // A, B and C with one pair using A give back B and C.
            for (int i = 0; i < m_WpfParams.Count; i++)
            {
                if (isX && (m_WpfParams[i].XSignal != null) && lstSignal.Contains(m_WpfParams[i].XSignal.Signal))
                {
                    lstSignal.Remove(m_WpfParams[i].XSignal.Signal);
                }
                else if (!isX && (m_WpfParams[i].YSignal != null) && lstSignal.Contains(m_WpfParams[i].YSignal.Signal))
                {
                    lstSignal.Remove(m_WpfParams[i].YSignal.Signal);
                }
            }

            List<WpfSignal> lstWpfSignal = new List<WpfSignal>();
            foreach (var item in lstSignal)
            {
                // Each remaining signal is wrapped in a new WpfSignal, so the returned objects are
                // not the ones held by any pair.
                lstWpfSignal.Add(new WpfSignal(item));
            }
            return lstWpfSignal;
        }

        public RigitidyCurvesStep RigitidyCurvesStep
        {
            get { return rigitidyCurvesStep; }
            set
            {
                // Setting the same step again raises no events; otherwise IsFirst and IsLast are
                // kept mutually exclusive, with every step other than ParamSetup counting as last.
                if (rigitidyCurvesStep != value)
                {
                    rigitidyCurvesStep = value;
                    if (value == RigitidyCurvesStep.ParamSetup)
                    {
                        IsFirst = true;
                        IsLast = false;
                    }
                    else
                    {
                        IsLast = true;
                        IsFirst = false; ;
                    }
                    // Raised after IsFirst and IsLast have already changed, so step listeners see
                    // flags that match the new step.
                    OnPropertyChanged("RigitidyCurvesStep");
                }
            }
        }

        /// <summary>
        /// The flags and commands below are runtime-only and left out of XmlSerializer output.
        /// </summary>
        [XmlIgnore]
        public bool IsFirst
        {
            get { return isFirst; }
            set
            {
                // Notification fires only on an actual change of value.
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
            get { return isLast; }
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
        public ICommand PreviewStepCommand
        {
            get { return previewStepCmd; }
            set
            {
                if (previewStepCmd != value)
                {
                    previewStepCmd = value;
                    OnPropertyChanged("PreviewStepCommand");
                }
            }
        }

        [XmlIgnore]
        public ICommand NextStepCommand
        {
            get { return nextStepCmd; }
            set
            {
                if (nextStepCmd != value)
                {
                    nextStepCmd = value;
                    OnPropertyChanged("NextStepCommand");
                }
            }
        }

        public void SaveLayOut(XmlElement element)
        {
            // Each pair becomes a WpfParam child element; selected indices are joined with a
            // trailing comma, so [2, 5] is written as "2,5,".
            foreach (WpfParam param in m_WpfParams)
            {
                XmlElement childele = element.OwnerDocument.CreateElement(XML_PARAM);
                param.SaveLayOut(childele);
                element.AppendChild(childele);
            }
            string strSelected = "";
            foreach (var item in m_lstSelParam)
            {
                strSelected += item + ",";
            }
            element.AddChild(XML_SelParam, strSelected);
            element.AddChild(XML_ShowLineHeight, m_ShowLineHeight);
        }

        public void LoadLayOut(XmlNode node)
        {
            // Existing pairs are discarded first; saved signals are matched against m_lstSignal,
            // so pairs load with empty sides if InitSignal has not filled it.
            m_WpfParams.Clear();
            XmlNodeList list = node.SelectNodes(XML_PARAM);
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    WpfParam param = new WpfParam();
                    param.LoadLayOut(list[i],m_lstSignal);
                    m_WpfParams.Add(param);
                }
            }

            m_lstSelParam.Clear();
            XmlNode chatParamNode = node.SelectSingleNode(XML_SelParam);
            if (chatParamNode != null)
            {
                var str = chatParamNode.InnerText;
                if (!string.IsNullOrEmpty(str))
                {
                    var strSplit = str.Split(new char[] { ',' });
                    for (int j = 0; j < strSplit.Length; j++)
                    {
                        // Empty pieces, such as the one after the trailing comma, are skipped;
                        // int.Parse throws on any other non-numeric piece.
                        if (!string.IsNullOrEmpty(strSplit[j]))
                        {
                            m_lstSelParam.Add(int.Parse(strSplit[j]));
                        }
                    }
                }
            }
            XmlNode tolHeightNode = node.SelectSingleNode(XML_ShowLineHeight);
            if (tolHeightNode != null)
            {
                m_ShowLineHeight = ObdeVio.ExtFun.ToDouble(tolHeightNode.InnerText);
            }
        }

        public void Dispose()
        {
            // Detaches handlers from every watched signal and empties all lists, including the
            // step list that both commands index into.
            m_WpfParams.Clear();
            for (int i = 0; i < m_lstSignal.Count; i++)
            {
                var item = m_lstSignal[i];
                item.EventSignalClosed -= signal_EventSignalClosed;
                item.EventStatusChanged -= signal_EventStatusChanged;
            }
            m_lstSignal.Clear();
            m_lstSelParam.Clear();
            RigitidyCurvesSteps.Clear();
        }
    }
}
