/*
 * Holds the state behind the load-deviation screens: the WpfParam collection bound to WPF, the
 * displacement signals available for binding, the selected comparison parameters and the
 * row-height ratio. SetParam stores a signal lookup and collects displacement-type signals,
 * subscribing to their close and status events. A signal that closes or switches off is then
 * unbound from every parameter and dropped. The LoadDeviationStep property switches between
 * parameter setup and result, keeps IsFirst and IsLast in step, and raises the change
 * notifications MainPanel listens to. SaveLayOut and LoadLayOut write the parameters into a chat
 * layout element, and Dispose unhooks every signal event.
 */
using Algorithm;
using Common;
using ObdeVio;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Input;
using FenbeVel;
using System.Collections.ObjectModel;

namespace ViewControl
{
    /// <summary>
    /// 负荷挠度监测模块数据源
    /// </summary>
    public class LoadDeviationModel : NotifyPropertyChanged
    {

        #region 负荷挠度监测保存控件 和 默认XML信息头
        /// <summary>
        /// Element names used inside the chat layout node by SaveLayOut and LoadLayOut.
        /// </summary>
        private const string XML_PARAM = "WpfParam";
        private const string XML_SelParam = "SelParam";
        private const string XML_ShowLineHeight = "ShowLineHeight";
        #endregion


        /// <summary>
        /// Indices of the selected comparison parameters, saved as comma-separated text such as
        /// "0,2,".
        /// </summary>
        public List<int> m_lstSelParam = new List<int>();
        /// <summary>
        /// Backing field for LoadDeviationStep; only that setter writes it, which keeps IsFirst and
        /// IsLast consistent.
        /// </summary>
        private LoadDeviationStep rigitidyCurvesStep;
        private ICommand previewStepCmd;
        private ICommand nextStepCmd;

        /// <summary>
        /// Initial values match the parameter-setup state: first screen, not last.
        /// </summary>
        private bool isFirst = true;
        private bool isLast = false;

        public ObservableCollection<WpfParam> m_WpfParams;
        public List<Signal> m_lstSignal;
        public bool m_IsAnalysis;//是否是打开已经分析的文件
        ILookupSignal m_iLookUpSignal;

        /// <summary>
        /// Ratio of the first grid row to the third. MainPanel writes it when leaving the result
        /// view and uses it as the first row's star weight when showing that view; 1 means equal
        /// rows.
        /// </summary>
        public double m_ShowLineHeight;//中间曲线显示和参数设置的行高

        /// <summary>
        /// Every value of the LoadDeviationStep enum; the two step commands pick entries from this
        /// list by position.
        /// </summary>
        private List<LoadDeviationStep> LoadDeviationSteps = new List<LoadDeviationStep>();

        public LoadDeviationModel()
        {

            // Must run before the step commands can be used, because they index into
            // LoadDeviationSteps.
            InitialLoadingSteps();

            // "Previous" always selects the first step and "next" always the second, whatever the
            // current step is; the computed index does not change the target.
            this.previewStepCmd = new RelayCmd(delegate()
            {
                int index = this.LoadDeviationSteps.IndexOf(this.LoadDeviationStep);
                this.LoadDeviationStep = this.LoadDeviationSteps[0];
            });

            this.nextStepCmd = new RelayCmd(delegate()
            {
                int index = this.LoadDeviationSteps.IndexOf(this.LoadDeviationStep);
                this.LoadDeviationStep = this.LoadDeviationSteps[1];
            });
            m_WpfParams = new ObservableCollection<WpfParam>();
            m_lstSignal = new List<Signal>();
            m_ShowLineHeight = 1;
        }


        private void InitialLoadingSteps()
        {
            // Enum.GetValues returns the values sorted by their numeric value, so index 0 is the
            // lowest-valued step.
            Array array = Enum.GetValues(typeof(LoadDeviationStep));

            foreach (LoadDeviationStep item in array)
            {
                this.LoadDeviationSteps.Add(item);
            }
        }

        public void ResetWpfParam(List<WpfParam> lstParam)
        {
            // Clearing and adding one item at a time goes through the ObservableCollection, so
            // bound views receive a reset and then one add notification per item.
            m_WpfParams.Clear();
            lstParam.ForEach(delegate(WpfParam F)
            {
                m_WpfParams.Add(F);
            });
        }

        /// <summary>
        /// Clears each parameter's per-run values: the maximum goes back to 0, the minimum to
        /// float.MaxValue, and the result text to an empty string.
        /// </summary>
        public void ResetData()
        {
            foreach (WpfParam item in m_WpfParams)
            {
                item.m_MaxData = 0;
                item.m_MinData = float.MaxValue;
                item.Result = "";
            }
        }

          #region 信号处理

        private List<Signal> GetAllSignal()
        {
            List<int> lstMsgType = new List<int>() { 1 };//左侧数据通道根据MsgType=1好找

            List<Signal> listSignal = new List<Signal>();

            // Fills listSignal through the lookup. m_iLookUpSignal is null until SetParam has run,
            // so calling this earlier throws.
            m_iLookUpSignal.FindSignal(lstMsgType, ref listSignal, true, false);

            return listSignal;
        }

        public void SetParam(ILookupSignal iLookUpSignal)
        {
            m_iLookUpSignal = iLookUpSignal;
            // The signal list is rebuilt straight away with the new lookup.
            InitSignal();
        }

        public void InitSignal()
        {
            //先把原来注册的事件移除
            RemoveSignal();

            // RemoveSignal has already unhooked and cleared the old list, so calling InitSignal
            // repeatedly, as MainPanel.EndSample does, neither double-subscribes nor duplicates
            // entries.
            List<Signal> listSignal = GetAllSignal();

            listSignal.ForEach(delegate(Signal F)
            {
                // Only displacement-type signals are watched and kept; every other signal the
                // lookup returns is ignored.
                if (F.GetMeterageType() == (int)Channel.MEASURE_METERAGE.MEASURE_METERAGE_DISPLACEMENT)
                {
                    F.EventSignalClosed += new EventHandler<SignalEventArgs>(signal_EventSignalClosed);
                    F.EventStatusChanged += new EventHandler<SignalEventArgs>(signal_EventStatusChanged);
                    m_lstSignal.Add(F);
                }
            });
        }

        private void signal_EventStatusChanged(object sender, SignalEventArgs e)
        {
            // Only a switch to off counts; a signal coming back on changes no bindings.
            if (e.datachangesignal.IsSignalStatusON() == false)
            {
                RemoveInvalidSignal(e.datachangesignal);
            }
        }

        private void signal_EventSignalClosed(object sender, SignalEventArgs e)
        {
            // A closed signal is always unbound, whatever its status.
            RemoveInvalidSignal(e.datachangesignal);
        }

        public void RemoveSignal()
        {
            foreach (var signal in m_lstSignal)
            {
                signal.EventSignalClosed -= signal_EventSignalClosed;
                signal.EventStatusChanged -= signal_EventStatusChanged;
            }

            m_lstSignal.Clear();
        }

        private void RemoveInvalidSignal(Signal signal)
        {
            //只要有一个关闭或出现异常，所有寄存的普通通道数据将被抹去
            foreach (WpfParam wpfparam in m_WpfParams)
            {
                // Assumes each parameter's LoadSignal is non-null. A matching binding is replaced
                // by an empty WpfSignal rather than null, so later LoadSignal.Signal reads still
                // work.
                if (wpfparam.LoadSignal.Signal == signal)
                {
                    wpfparam.LoadSignal = new WpfSignal(null);
                }
            }

            for (int i = 0; i < m_lstSignal.Count; i++)
            {
                if (m_lstSignal[i] == signal)
                {
                    // Both handlers are removed before the signal leaves the list, so it no longer
                    // calls back into this model.
                    signal.EventSignalClosed -= signal_EventSignalClosed;
                    signal.EventStatusChanged -= signal_EventStatusChanged;
                    this.m_lstSignal.Remove(signal);
                }
            }

        }

        /// <summary>
        /// Returns wrappers for the displacement signals not yet bound to any parameter. With
        /// signals A, B and C and only A bound, the result wraps B and C.
        /// </summary>
        public List<WpfSignal> GetAllLeftSignal()
        {
            int mt = (int)Channel.MEASURE_METERAGE.MEASURE_METERAGE_DISPLACEMENT;
            // FindAll returns a new list, so removing bound signals below leaves m_lstSignal
            // unchanged.
            List<Signal> remianSignal = m_lstSignal.FindAll(F => F.GetMeterageType() == mt);//所有信号

            //赋值条件排除已经赋值信号
            for (int i = 0; i < m_WpfParams.Count; i++)
            {
                // Parameters with a null LoadSignal are skipped, so only actually bound signals
                // are excluded.
                if (m_WpfParams[i].LoadSignal != null && remianSignal.Contains(m_WpfParams[i].LoadSignal.Signal) == true)
                {
                    remianSignal.Remove(m_WpfParams[i].LoadSignal.Signal);//新建的Model没有绑定信号
                }
            }

            List<WpfSignal> lstWpfSignal = new List<WpfSignal>();
            foreach (var signal in remianSignal)
            {
                lstWpfSignal.Add(new WpfSignal(signal));
            }

            return lstWpfSignal;
        }

        #endregion

        public LoadDeviationStep LoadDeviationStep
        {
            get { return this.rigitidyCurvesStep; }
            set
            {
                if (this.rigitidyCurvesStep != value)
                {
                    this.rigitidyCurvesStep = value;
                    // ParamSetup marks the first screen; any other step value marks the last one.
                    if (value == LoadDeviationStep.ParamSetup)
                    {
                        IsFirst = true;
                        IsLast = false;
                    }
                    else
                    {
                        IsLast = true;
                        IsFirst = false;
                    }
                    // MainPanel swaps its displayed view when it sees this exact property name, so
                    // the string must match the property.
                    this.OnPropertyChanged("LoadDeviationStep");
                }
            }
        }

        /// <summary>
        /// This and the following [XmlIgnore] properties are left out when the model is serialised
        /// with XmlSerializer.
        /// </summary>
        [XmlIgnore]
        public bool IsFirst
        {
            get { return isFirst; }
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
                    this.OnPropertyChanged("PreviewStepCommand");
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
                    this.OnPropertyChanged("NextStepCommand");
                }
            }

        }

        /// <summary>
        /// Writes one WpfParam element per parameter, then SelParam and ShowLineHeight. Selected
        /// indices 0 and 2 produce the text "0,2,".
        /// </summary>
        public void SaveLayOut(XmlElement element)
        {
            XmlElement xeParam;
            foreach (WpfParam param in m_WpfParams)
            {
                xeParam = element.OwnerDocument.CreateElement(XML_PARAM);
                param.SaveLayOut(xeParam);
                element.AppendChild(xeParam);
            }

            //保存默认打开参数选中的比较参数
            {
                string param = "";
                foreach (int i in m_lstSelParam)
                {
                    param += i + ",";
                }
                element.AddChild(XML_SelParam, param);
                element.AddChild(XML_ShowLineHeight, m_ShowLineHeight);
            }
        }

        /// <summary>
        /// Clears and rebuilds the parameters. Each parameter rebinds itself against m_lstSignal,
        /// so signals should be initialised before this is called.
        /// </summary>
        public void LoadLayOut(XmlNode node)
        {
            m_WpfParams.Clear();
            XmlNodeList lstParam = node.SelectNodes(XML_PARAM);
            if (lstParam != null)
            {
                for (int i = 0; i < lstParam.Count; i++)
                {
                    WpfParam param = new WpfParam();
                    param.LoadLayOut(lstParam[i], m_lstSignal);
                    m_WpfParams.Add(param);
                }
            }

            m_lstSelParam.Clear();
            XmlNode xmlParam = node.SelectSingleNode(XML_SelParam);
            if (xmlParam != null)
            {
                string param = xmlParam.InnerText;
                if (string.IsNullOrEmpty(param) == false)
                {
                    // The trailing comma yields an empty last piece, which is skipped: "0,2,"
                    // splits into "0", "2" and "" and adds 0 and 2. A non-numeric piece makes
                    // int.Parse throw.
                    string[] p = param.Split(',');
                    for (int i = 0; i < p.Length; i++)
                    {
                        if (string.IsNullOrEmpty(p[i]) == false)
                        {
                            m_lstSelParam.Add(int.Parse(p[i]));
                        }
                    }
                }
            }


            XmlNode xmlDiv = node.SelectSingleNode(XML_ShowLineHeight);
            // If the element is missing, the current row-height ratio is kept.
            if (xmlDiv != null)
            {
                m_ShowLineHeight = xmlDiv.InnerText.ToDouble();
            }
        }

        public void Dispose()
        {
            m_WpfParams.Clear();
            // Walking backwards means removing the current item does not shift the ones still to
            // visit. Because the steps list is also cleared below, the step commands cannot be
            // used after Dispose.
            for (int i = m_lstSignal.Count - 1; i >= 0; i--)//卸载信号门
            {
                Signal signal = m_lstSignal[i];
                signal.EventSignalClosed -= signal_EventSignalClosed;
                signal.EventStatusChanged -= signal_EventStatusChanged;
                m_lstSignal.Remove(signal);
            }

            m_lstSignal.Clear();
            this.LoadDeviationSteps.Clear();
            m_lstSelParam.Clear();
        }
    }
  
}
