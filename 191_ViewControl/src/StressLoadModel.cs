/*
 * Holds the state of the stress-load chart: the strain and load parameter collections, the signals
 * that can be assigned to them, the parameter selections, and the current step with its first/last
 * flags and step commands. SetParam must run first; it stores the signal lookup and fills
 * m_lstSignal, subscribing to each signal's close and status events. When a signal closes or
 * switches off, it is detached from any parameter using it and dropped from the list. SaveLayOut
 * and LoadLayOut move the parameters and selections to and from XML, resolving saved signals
 * against m_lstSignal, and Dispose unsubscribes and clears everything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

using Algorithm;

using System.Xml.Serialization;
using System.Xml;
using FenbeVel;
using System.Windows.Input;
using ObdeVio;

namespace ViewControl
{
    public class StressLoadModel : NotifyPropertyChanged
    {
        /// <summary>
        /// 应变参数
        /// </summary>
        private const string XML_StrainPARAM = "WpfStrainParam";
        /// <summary>
        /// 加载参数
        /// </summary>
        private const string XML_LoadPARAM = "WpfLoadParam";
        /// <summary>
        /// 应变参数选择
        /// </summary>
        private const string XML_SelStrainParam = "SelStrainParam";
        /// <summary>
        /// 加载参数选择
        /// </summary>
        private const string XML_SelLoadParam = "SelLoadParam";

        /// <summary>
        /// Filled once in the constructor with every StressLoadStep value, in the order
        /// Enum.GetValues returns them (by underlying value); the step commands index into it.
        /// </summary>
        private List<StressLoadStep> StressLoadSteps = new List<StressLoadStep>();
        //刚度曲线的加载步骤
        private StressLoadStep rigitidyCurvesStep;
        //命令
        private ICommand previewStepCmd;
        private ICommand nextStepCmd;

        //是否是第一步
        private bool isFirst = true;
        //是否是最后一步
        private bool isLast;

        /// <summary>
        /// 应变参数
        /// </summary>
        public ObservableCollection<WpfParam> m_WpfStrainParams;
        /// <summary>
        /// 加载参数
        /// </summary>
        public ObservableCollection<WpfParam> m_WpfLoadParams;
        /// <summary>
        /// 应变参数
        /// </summary>
        public List<Signal> m_lstSignal;
        /// <summary>
        /// 应变参数选择
        /// </summary>
        public List<int> m_lstSelStrainParam = new List<int>();
        /// <summary>
        /// 加载参数选择
        /// </summary>
        public List<int> m_lstSelLoadParam = new List<int>();

        //是否为分析状态
        public bool m_IsAnalysis;
        /// <summary>
        /// Must be set through SetParam before InitSignal is called, because GetAllSignal calls
        /// into it.
        /// </summary>
        private ILookupSignal m_iLookUpSignal;

        public StressLoadModel()
        {
            // The step list must be filled before either command runs, because each command
            // indexes it directly.
            InitialLoadingSteps();

            previewStepCmd = new RelayCmd(() =>
            {
                int index = StressLoadSteps.IndexOf(StressLoadStep);
                // Always selects the first enum value, whatever the current step is.
                StressLoadStep = StressLoadSteps[0];
            });

            nextStepCmd = new RelayCmd(() =>
            {
                int index = StressLoadSteps.IndexOf(StressLoadStep);
                // Always selects the second enum value; the setter then sets IsLast unless that
                // value is ParamSetup.
                StressLoadStep = StressLoadSteps[1];
            });

            // Within this class, the three collections are created only here; later resets clear
            // and refill these same instances rather than replacing them.
            m_WpfStrainParams = new ObservableCollection<WpfParam>();
            m_WpfLoadParams = new ObservableCollection<WpfParam>();
            m_lstSignal = new List<Signal>();
        }

        private void InitialLoadingSteps()
        {
            // Adds each enum value, so the list has as many entries as StressLoadStep has values.
            Array arrGDSteps = Enum.GetValues(typeof(StressLoadStep));
            foreach (object step in arrGDSteps)
            {
                StressLoadSteps.Add((StressLoadStep)step);
            }
        }

        public void ResetWpfStrainParam(List<WpfParam> lstParam)
        {
            // Clears and refills the same collection instead of replacing it, so CollectionChanged
            // observers see a reset followed by one add per item.
            m_WpfStrainParams.Clear();
            lstParam.ForEach((j) =>
            {
                m_WpfStrainParams.Add(j);
            });
        }

        public void ResetWpfLoadParam(List<WpfParam> lstParam)
        {
            // Uses the same clear-then-add pattern as the strain list, applied to the load
            // parameters.
            m_WpfLoadParams.Clear();
            lstParam.ForEach((j) =>
            {
                m_WpfLoadParams.Add(j);
            });
        }

        /// <summary>
        /// 获取所有信号
        /// </summary>
        private List<Signal> GetAllSignal()
        {
            // Asks the lookup for signals of the single type ST_Act only; the two boolean flags
            // are passed through as given.
            List<int> lstSignalType = new List<int> { (int)SignalConst.ENUM_Signal_Type.ST_Act };

            List<Signal> lstsig = new List<Signal>();

            m_iLookUpSignal.FindSignal(lstSignalType, ref lstsig, true, false);

            return lstsig;
        }

        public void SetParam(ILookupSignal iLookUpSignal)
        {
            m_iLookUpSignal = iLookUpSignal;

            // Rebuilds m_lstSignal right away from the new lookup.
            InitSignal();
        }

        public void InitSignal()
        {
            // Unsubscribes from and clears the previous signals first, so calling InitSignal again
            // neither duplicates list entries nor leaves old handlers attached.
            RemoveSignal();

            List<Signal> lstSignalAll = GetAllSignal();


            lstSignalAll.ForEach((j) =>
            {
                // Load signals are kept whatever their measure type; the return ends this lambda
                // call, acting like continue, so a signal is never added twice.
                if (j.GetMeterageType() == (int)SignalConst.ENUM_Meterage_Type.MT_Load)
                {
                    //监听信号关闭事件
                    j.EventSignalClosed += new EventHandler<SignalEventArgs>(signal_EventSignalClosed);
                    j.EventStatusChanged += new EventHandler<SignalEventArgs>(signal_EventStatusChanged);
                    m_lstSignal.Add(j);
                    return;
                }
                // Strain signals are kept only when the measure type is static and the meterage
                // type is static strain; every other signal is ignored.
                if (j.GetMeasureType() == (int)SignalConst.ENUM_Measure_Type.MST_STATIC && j.GetMeterageType() == (int)SignalConst.ENUM_Meterage_Type.MT_Strain_Static)
                {
                    //监听信号关闭事件
                    j.EventSignalClosed += new EventHandler<SignalEventArgs>(signal_EventSignalClosed);
                    j.EventStatusChanged += new EventHandler<SignalEventArgs>(signal_EventStatusChanged);
                    m_lstSignal.Add(j);
                }
            });
        }

        void signal_EventStatusChanged(object sender, SignalEventArgs e)
        {
            // Only a status change to off counts; a signal turning on is ignored.
            if (!e.datachangesignal.IsSignalStatusON())
            {
                RemoveInvalidSignal(e.datachangesignal);
            }
        }

        void signal_EventSignalClosed(object sender, SignalEventArgs e)
        {
            RemoveInvalidSignal(e.datachangesignal);
        }

        public void RemoveSignal()
        {
            //记录关闭的信号
            foreach (Signal sig in m_lstSignal)
            {
                // A new delegate for the same instance and method equals the subscribed one, so -=
                // removes the existing handler.
                sig.EventSignalClosed -= new EventHandler<SignalEventArgs>(signal_EventSignalClosed);
                sig.EventStatusChanged -= new EventHandler<SignalEventArgs>(signal_EventStatusChanged);
            }

            // Handlers are removed before the list is emptied, because afterwards the model holds
            // no reference to the old signals.
            m_lstSignal.Clear();
        }

        private void RemoveInvalidSignal(Signal signal)
        {
            //移除应变参数
            foreach (WpfParam param in m_WpfStrainParams)
            {
                // Only the first strain parameter holding this signal is detached; the parameter
                // stays in the collection with an empty WpfSignal.
                if (param.LoadSignal.Signal == signal)
                {
                    param.LoadSignal = new WpfSignal(null);
                    break;
                }
            }

            //移除加载参数
            foreach (WpfParam param in m_WpfLoadParams)
            {
                // Load parameters are handled the same way: the first match gets an empty
                // WpfSignal and the loop stops.
                if (param.LoadSignal.Signal == signal)
                {
                    param.LoadSignal = new WpfSignal(null);
                    break;
                }
            }

            for (int i = 0; i < m_lstSignal.Count; ++i)
            {
                //所有信号列表
                if (m_lstSignal[i] == signal)
                {
                    //移除事件监听
                    signal.EventSignalClosed -= new EventHandler<SignalEventArgs>(signal_EventSignalClosed);
                    signal.EventStatusChanged -= new EventHandler<SignalEventArgs>(signal_EventStatusChanged);

                    m_lstSignal.Remove(signal);
                }
            }
        }

        /// <summary>
        /// 所有未选择的静态应变信号
        /// </summary>
        public List<WpfSignal> GetAllLeftStrainSignal()
        {
            // Applies the same static-strain filter that InitSignal uses, then subtracts signals
            // already assigned to strain parameters. For example, three strain signals with one
            // assigned returns two new WpfSignal wrappers.
            List<Signal> sigList = m_lstSignal.FindAll(j =>
            {
                return ((j.GetMeasureType() == (int)SignalConst.ENUM_Measure_Type.MST_STATIC) && j.GetMeterageType() == (int)SignalConst.ENUM_Meterage_Type.MT_Strain_Static);
            });

            for (int i = 0; i < m_WpfStrainParams.Count; ++i)
            {
                // Contains guards the removal, and parameters with a null LoadSignal are skipped.
                if (m_WpfStrainParams[i].LoadSignal != null && sigList.Contains(m_WpfStrainParams[i].LoadSignal.Signal))
                {
                    sigList.Remove(m_WpfStrainParams[i].LoadSignal.Signal);
                }
            }

            List<WpfSignal> wpfSignalList = new List<WpfSignal>();
            foreach (Signal sig in sigList)
            {
                wpfSignalList.Add(new WpfSignal(sig));
            }

            return wpfSignalList;
        }

        /// <summary>
        /// 所有未选择的力信号
        /// </summary>
        public List<WpfSignal> GetAllLeftLoadSignal()
        {
            // Returns load signals of any measure type, minus those already assigned to load
            // parameters; a new list of fresh WpfSignal wrappers is built on each call.
            List<Signal> sigList = m_lstSignal.FindAll(j =>
            {
                return j.GetMeterageType() == (int)SignalConst.ENUM_Meterage_Type.MT_Load;
            });

            for (int i = 0; i < m_WpfLoadParams.Count; ++i)
            {
                if (m_WpfLoadParams[i].LoadSignal != null && sigList.Contains(m_WpfLoadParams[i].LoadSignal.Signal))
                {
                    sigList.Remove(m_WpfLoadParams[i].LoadSignal.Signal);
                }
            }

            List<WpfSignal> wpfSignalList = new List<WpfSignal>();
            foreach (Signal sig in sigList)
            {
                wpfSignalList.Add(new WpfSignal(sig));
            }

            return wpfSignalList;
        }

        /// <summary>
        /// Setting the step also sets IsFirst and IsLast; any step other than ParamSetup counts
        /// as the last step.
        /// </summary>
        public StressLoadStep StressLoadStep
        {
            get
            {
                return rigitidyCurvesStep;
            }
            set
            {
                // Assigning the current step again does nothing: no flag changes and no
                // PropertyChanged.
                if (rigitidyCurvesStep != value)
                {
                    rigitidyCurvesStep = value;
                    if (value == StressLoadStep.ParamSetup)
                    {
                        IsFirst = true;
                        IsLast = false;
                    }
                    else
                    {
                        IsLast = true;
                        IsFirst = false;
                    }
                    // Raised after IsFirst and IsLast are updated, each of which notifies only if
                    // its value changed.
                    OnPropertyChanged("StressLoadStep");
                }
            }
        }

        /// <summary>
        /// XmlIgnore makes XmlSerializer skip these four properties; layout persistence here goes
        /// through SaveLayOut and LoadLayOut instead.
        /// </summary>
        [XmlIgnore]
        public bool IsFirst
        {
            get
            {
                return isFirst;
            }
            set
            {
                // Notifies only on an actual change, so IsFirst change events match real
                // transitions.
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
                return isLast;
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
        public ICommand PreviewStepCommand
        {
            get
            {
                return previewStepCmd;
            }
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
            get
            {
                return nextStepCmd;
            }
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
            // Each strain parameter becomes its own WpfStrainParam element, then each load
            // parameter a WpfLoadParam element, in collection order.
            foreach (WpfParam wpfParam in m_WpfStrainParams)
            {
                XmlElement childe = element.OwnerDocument.CreateElement(XML_StrainPARAM);
                wpfParam.SaveLayOut(childe);
                element.AppendChild(childe);
            }

            foreach (WpfParam wpfParam in m_WpfLoadParams)
            {
                XmlElement childe = element.OwnerDocument.CreateElement(XML_LoadPARAM);
                wpfParam.SaveLayOut(childe);
                element.AppendChild(childe);
            }

            //存储参数选择
            {
                // Selections are written as comma-terminated lists: indices 1 and 3 give "1,3,",
                // and an empty list gives an empty element.
                string str = "";
                foreach (int i in m_lstSelLoadParam)
                {
                    str += i + ",";
                }
                ObdeVio.ExtFun.AddChild(element, XML_SelLoadParam, str);

                str = "";
                foreach (int i in m_lstSelStrainParam)
                {
                    str += i + ",";
                }
                ObdeVio.ExtFun.AddChild(element, XML_SelStrainParam, str);
            }
        }

        public void LoadLayOut(XmlNode node)
        {
            // Both collections are cleared even when the node has no matching children, so a
            // layout without parameters empties them.
            m_WpfStrainParams.Clear();
            XmlNodeList xnl = node.SelectNodes(XML_StrainPARAM);
            if (xnl != null)
            {
                for (int i = 0; i < xnl.Count; ++i)
                {
                    WpfParam mWpfParam = new WpfParam();
                    // Each WpfParam resolves its saved signal against m_lstSignal, so InitSignal
                    // must already have filled that list.
                    mWpfParam.LoadLayOut(xnl[i],m_lstSignal);
                    m_WpfStrainParams.Add(mWpfParam);
                }
            }

            m_WpfLoadParams.Clear();
            xnl = node.SelectNodes(XML_LoadPARAM);
            if (xnl != null)
            {
                for (int i = 0; i < xnl.Count; ++i)
                {
                    WpfParam mWpfParam = new WpfParam();
                    mWpfParam.LoadLayOut(xnl[i], m_lstSignal);
                    m_WpfLoadParams.Add(mWpfParam);
                }
            }

            //读取参数选择
            m_lstSelLoadParam.Clear();
            XmlNode subNode = node.SelectSingleNode(XML_SelLoadParam);
            if (subNode != null)
            {
                string str = subNode.InnerText;
                if (!string.IsNullOrEmpty(str))
                {
                    // Splitting "1,3," yields "1", "3" and ""; the empty piece from the trailing
                    // comma is skipped. A non-numeric piece makes int.Parse throw FormatException.
                    string[] strTemp = str.Split(',');
                    for (int i = 0; i < strTemp.Length; ++i)
                    {
                        if (!string.IsNullOrEmpty(strTemp[i]))
                        {
                            m_lstSelLoadParam.Add(int.Parse(strTemp[i]));
                        }
                    }
                }
            }

            // Strain selections are read the same way, after the list is cleared, so a missing
            // element leaves the list empty.
            m_lstSelStrainParam.Clear();
            subNode = node.SelectSingleNode(XML_SelStrainParam);
            if (subNode != null)
            {
                string str = subNode.InnerText;
                if (!string.IsNullOrEmpty(str))
                {
                    string[] strTemp = str.Split(',');
                    for (int i = 0; i < strTemp.Length; ++i)
                    {
                        if (!string.IsNullOrEmpty(strTemp[i]))
                        {
                            m_lstSelStrainParam.Add(int.Parse(strTemp[i]));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Empties all collections, unsubscribes every remaining signal and also clears the step
        /// list, so the step commands must not be used afterwards.
        /// </summary>
        public void Dispose()
        {
            m_WpfStrainParams.Clear();
            m_WpfLoadParams.Clear();

            for (int i = 0; i < m_lstSignal.Count; ++i)
            {
                Signal signal = m_lstSignal[i];
                signal.EventSignalClosed -= new EventHandler<SignalEventArgs>(signal_EventSignalClosed);
                signal.EventStatusChanged -= new EventHandler<SignalEventArgs>(signal_EventStatusChanged);
            }
            m_lstSignal.Clear();

            m_lstSelLoadParam.Clear();
            m_lstSelStrainParam.Clear();

            StressLoadSteps.Clear();
        }
    }
}
