/*
 * Lets the user pick a single signal from all runs of the current project, limited to the allowed
 * sample frequencies when the channel being edited has assist hardware channels. SetParam gathers
 * those frequencies and calls Init. Init builds one Expander per run, holding a ListBox bound to
 * that run's SignalParam collection, and puts the Expanders in successive rows of the root grid.
 * The PropertyChanged event of every SignalParam goes to one handler, which unchecks all the other
 * parameters so that one checked signal remains across all runs. SetSelect can preselect a signal,
 * and after closing, GetInfo reports whether OK was pressed along with the checked run and signal.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using ObdeVio;

namespace ParamCommonControl
{
    /// <summary>
    /// 信号选择框.一个试验的多个信号选择
    /// </summary>
    public partial class SignalSelect : FenbeVel.DHWindow,IDisposable
    {
        /// <summary>
        /// 多试验中需要被关联的信号集
        /// </summary>
        List<RunSignals> lstRunSignals = new List<RunSignals>();
        /// <summary>
        /// 工程
        /// </summary>
        Algorithm.IProject m_IProject;
        /// <summary>
        /// 选择信号的DataTemplate
        /// </summary>
        DataTemplate signalParamDataTemplate;

        /// <summary>
        /// This is the channel the signal is being chosen for. GetAssistHardChannelSampleFreq
        /// applies its frequency filter only when all four of its member fields are set.
        /// </summary>
        SignalSourceParam m_SignalSourceParam;
        /// <summary>
        /// 辅助硬件通道的数据输出.硬件通道的采样频率.
        /// </summary>
        List<float> lstAssistSampleFreq;

        /// <summary>
        /// Only the OK and Cancel buttons set this. Being false by default, it reports no
        /// confirmation if the window is closed any other way.
        /// </summary>
        bool IsOK;

        /// <summary>
        /// 信号选择框构造函数
        /// </summary>
        public SignalSelect()
        {
            InitializeComponent();
            // Looked up once here; CreateStackPanel gives it to every ListBox as the item
            // template.
            signalParamDataTemplate = this.FindResource("dataTemplate1") as DataTemplate;
        }

        /// <summary>
        /// 信号数值初始化
        /// </summary>
        /// <param name="_IMainController">数据接口</param>
        /// <param name="signalSourceParam">信号是被哪个通道引用了</param>
        public void SetParam(Common.IMainController _IMainController,SignalSourceParam signalSourceParam)
        {
            this.m_IProject = _IMainController.GetIProject();
            this.m_SignalSourceParam = signalSourceParam;
            // This must run before Init, which filters signals against the list.
            lstAssistSampleFreq = GetAssistHardChannelSampleFreq();
            Init();
        }


        /// <summary>
        /// 设置当前被选中的信号
        /// </summary>
        /// <param name="runSerialNum">试验的序列号(Runinfo.RunSerialNumber)</param>
        /// <param name="signalSerialNum">信号的序列号(Signal.GetSerialNumber())</param>
        public void SetSelect(string runSerialNum, string signalSerialNum)
        {
            // Preselection works only after SetParam has built the lists. Empty serials are
            // rejected, so parameters without a Signal, whose serial is "", can never match.
            if (lstRunSignals == null || lstRunSignals.Count == 0)
            {
                return;
            }
            if (string.IsNullOrEmpty(runSerialNum) || string.IsNullOrEmpty(signalSerialNum))
            {
                return;
            }
            //定位试验
            RunSignals run = lstRunSignals.Where(s => s.GetRunSerialNum() == runSerialNum).FirstOrDefault();
            if (run == null)
            {
                return;
            }
            //定位信号
            SignalParam param = run.GetSignalParams().Where(s => s.GetSignalSerialNum() == signalSerialNum).FirstOrDefault();
            // A run or signal that is not found leaves the current selection as it is. Otherwise,
            // checking the parameter raises PropertyChanged, and param_PropertyChanged unchecks
            // all the other parameters.
            if (param == null)
            {
                return;
            }
            //设置IsChecked
            param.IsChecked = true;
        }

        /// <summary>
        /// 获取信号。
        /// </summary>
        /// <param name="info">指示如果成功获取，那么应该获取的是那个试验的</param>
        /// <param name="signal">指示如果成功获取，那么应该获取的是那个信号</param>
        /// <returns>返回true指示成功获取，false指示未获取</returns>
        public bool GetInfo(out Algorithm.RunInfo info, out Algorithm.Signal signal)
        {
            // Out values default to a new RunInfo and a null signal. The return value depends on
            // IsOK alone, so it can be true while signal is still null if nothing was checked.
            info = new Algorithm.RunInfo();
            signal = null;
            if (IsOK && lstRunSignals!=null&&lstRunSignals.Count>0)
            {
                SignalParam param=null;
                RunSignals run = null;
                // Runs are searched in list order, and the first checked parameter found wins.
                foreach (RunSignals t in lstRunSignals)
                {
                    if(t==null)
                        continue;
                    run = t;
                    param = t.GetSignalParams().Where(s => s.IsChecked).FirstOrDefault();
                    if (param != null && run!=null)
                    {
                        break;
                    }
                }
                if (param != null && run !=null)
                {
                    info = run.m_RunInfo;
                    signal = param.m_Signal;
                }
            }
             return IsOK;
        }

        #region 私有方法

        void Init()
        {
            // Clears the grid and unhooks the handlers of parameters built earlier before building
            // again.
            this.Dispose();
            //遍历每一个试验
            List<Algorithm.RunInfo> lst = m_IProject.GetRunInfo();
            if (lst == null || lst.Count == 0)
            {
                return;
            }
            List<int> lstType = new List<int>(){1};

            List<Expander> lstExpander = new List<Expander>();//目的是用于返回每个试验作为一个头，信号作为内容
            foreach (Algorithm.RunInfo t in lst)
            {
                List<Algorithm.Signal> lstSignal = new List<Algorithm.Signal>();
                //查询每一个试验的信号
                m_IProject.FindRunSignal(t.RunSerialNumber, lstType,ref lstSignal,true,false);
                // A run that returns no signals gets no RunSignals entry and no Expander.
                if (lstSignal == null || lstSignal.Count == 0)
                {
                    continue;
                }
                //创建每一个试验对应的一组容器
               RunSignals _RunSignals= CreateRunSignals(t);
                lstRunSignals.Add(_RunSignals);
                //创建每一个试验的信号实体
                foreach (Algorithm.Signal s in lstSignal)
                {
                    if (s == null)
                    {
                        continue;
                    }
                    //信号频率不满足无法加入
                    float freq = s.GetSampleFreq();
                    // An empty frequency list means no filtering, and frequencies are compared for
                    // exact float equality. For example, with allowed frequencies {1000, 2000}, a
                    // signal at 500 is skipped and one at 2000 is added.
                    if (lstAssistSampleFreq.Count > 0 && !lstAssistSampleFreq.Contains(freq))
                    {
                        continue;
                    }
                    SignalParam _SignalParam=CreateSignalParam(s);
                    if (_SignalParam != null)
                    {
                        _RunSignals.Add(_SignalParam);
                    }
                }
                //创建Expander
                StackPanel sp = CreateStackPanel(_RunSignals.GetSignalParams());
                // A run whose signals were all filtered out still gets an Expander, which then
                // shows the no-signal hint texts.
                Expander expander= CreateExpander(t.Name);
                expander.Content = sp;
                lstExpander.Add(expander);
            }
            //没有数据直接返回
            if (lstExpander == null || lstExpander.Count == 0)
            {
                return;
            }
            // Each Expander gets one Auto-height row, so each run takes up only the height of its
            // content.
            for (int i = 0; i < lstExpander.Count; i++)
            {
                //为每个试验添加一行
                root.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0, GridUnitType.Auto) });
            }
            //创建行列信息，将lstExpander添加进去
            for (int i = 0; i < lstExpander.Count; i++)
            {
                Expander expander = lstExpander[i];
                root.Children.Add(expander);
                //为了避免覆盖，这里应使用不同的行
                expander.SetValue(Grid.RowProperty, i);
            }
        }

        /// <summary>
        /// 创建试验绑定信号结构
        /// </summary>
        private RunSignals CreateRunSignals(Algorithm.RunInfo _RunInfo)
        {
            RunSignals rRunSignals = new RunSignals();
            rRunSignals.m_RunInfo = _RunInfo;
            return rRunSignals;
        }

        /// <summary>
        /// 创建信号绑定属性
        /// </summary>
        /// <param name="signal">绑定的信号</param>
        /// <returns></returns>
        SignalParam CreateSignalParam(Algorithm.Signal signal)
        {
            if (signal == null)
            {
                return null;
            }
            SignalParam param = new SignalParam();
            param.m_Signal = signal;
            param.SignalName = signal.GetName();
            // The handler is registered after SignalName is set, so building the parameter does
            // not trigger the uncheck handler.
            RegisterPropertyChange(param);
            return param;
        }

        /// <summary>
        /// 创建信号绑定模板
        /// </summary>
        /// <param name="_SignalParams">信号属性信合</param>
        /// <returns></returns>
        StackPanel CreateStackPanel(ObservableCollection<SignalParam> _SignalParams)
        {
            //创建StackPanel
            StackPanel sp = new StackPanel();
            //创建listBox
            ListBox listBox = new ListBox();
            listBox.ItemsSource = _SignalParams;
            listBox.ItemTemplate = signalParamDataTemplate;
            sp.Children.Add(listBox);
            //如果没有信号，提示没有信号
            if (_SignalParams == null || _SignalParams.Count == 0)
            {
                // Two localized hint lines appear under the empty list when the run has no usable
                // signals.
                TextBlock noCanUseSignalsTextBlock = new TextBlock() { Text = ObdeVio.MultiLanguage.GetText(7601) };
                sp.Children.Add(noCanUseSignalsTextBlock);
                TextBlock hintTextBlock = new TextBlock() { Text = ObdeVio.MultiLanguage.GetText(7602) };
                sp.Children.Add(hintTextBlock);
            }
            return sp;
        }

        /// <summary>
        /// 创建Expander
        /// </summary>
        /// <param name="headerStr">headerStr</param>
        Expander CreateExpander(string headerStr)
        {
            Expander expander = new Expander() { Header = headerStr };
            return expander;
        }



        /// <summary>
        /// 注册属性改变事件
        /// </summary>
        /// <param name="param"></param>
        void RegisterPropertyChange(SignalParam param)
        {
            if (param != null)
            {
                param.PropertyChanged += param_PropertyChanged;
            }
        }

        /// <summary>
        /// 注销属性改变事件
        /// </summary>
        /// <param name="param"></param>
        void UnRegisterPropertyChange(SignalParam param)
        {
            if (param != null)
            {
                param.PropertyChanged -= param_PropertyChanged;
            }
        }

        /// <summary>
        /// 属性改变事件
        /// </summary>
        void param_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Runs on any property change, not only IsChecked. For example, with A checked,
            // checking B calls this with sender B, and A and every other parameter are set to
            // unchecked. Unchecking B also calls it, but the others are already false and raise
            // nothing.
            SignalParam changedParam = sender as SignalParam;
            if (lstRunSignals == null || lstRunSignals.Count == 0)
            {
                return;
            }
            foreach (RunSignals p in lstRunSignals)
            {
                if (p != null)
                {
                    foreach (SignalParam param in p.GetSignalParams())
                    {
                        // The handler is detached around the assignment so that changing this
                        // parameter does not re-enter param_PropertyChanged from inside the loop.
                        if (param != null && param != changedParam)
                        {
                            //取消注册时间
                            UnRegisterPropertyChange(param);
                            param.IsChecked = false;
                            //注册事件
                            RegisterPropertyChange(param);
                        }
                    }
                }
            }
        }

        List<float> GetAssistHardChannelSampleFreq()
        {
            List<float> sampleFreqList = new List<float>();
            // All four source members must be set. Otherwise the list stays empty and Init applies
            // no frequency filter.
            if (m_SignalSourceParam != null && m_SignalSourceParam.m_ChannelGroup != null && m_SignalSourceParam.m_HardChannel != null && m_SignalSourceParam.m_HardWareUser != null)
            {
                Channel.HardChannel hardChannel = m_SignalSourceParam.m_HardChannel;
                Common.IHardWareCtrl hardWareUser = m_SignalSourceParam.m_HardWareUser;

                List<Channel.HardChannel> assistHardChannelList;
                // The channel count for this channel's instrument type is passed to the channel
                // group's lookup of assist channels.
                int nameCount = m_SignalSourceParam.m_HardWareUser.GetMacCardChnCount(hardChannel.m_nInstrumentType);
                m_SignalSourceParam.m_ChannelGroup.GetMacCardAssChannel(hardChannel, nameCount, out assistHardChannelList);
                if(assistHardChannelList !=null && assistHardChannelList.Count > 0)
                {
                    foreach(Channel.HardChannel t in assistHardChannelList)
                    {
                        if(t==null)
                            continue;
                        //数据类型
                        string dataTypeID = hardWareUser.GetParamValue(t, 53);
                        // A channel missing either the data-type value or the frequency value adds
                        // nothing to the list.
                        if (string.IsNullOrEmpty(dataTypeID))
                        {
                            continue;
                        }
                        //采样频率
                        string frequencySpecify = hardWareUser.GetParamValue(t, 45);
                        if (string.IsNullOrEmpty(frequencySpecify))
                        {
                            continue;
                        }
                        float freq = ObdeVio.ExtFun.ToFloat(frequencySpecify);
                        // Duplicates are collapsed; for example, two assist channels both at 1000
                        // give a single entry of 1000.
                        if (!sampleFreqList.Contains(freq))
                        {
                            sampleFreqList.Add(freq);
                        }
                    }
                }
            }
            return sampleFreqList;
        }

        #endregion

        #region 事件
        void btnSureClick(object sender, RoutedEventArgs e)
        {
            // Both buttons close the window; GetInfo reads this flag afterwards.
            IsOK = true;
            this.Close();
        }

        void btnCancelClick(object sender, RoutedEventArgs e)
        {

            IsOK = false;
            this.Close();
        }
        #endregion


        #region IDisposable 成员
        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Rows are cleared along with the children. Otherwise the next Init would add its rows
            // after the old ones.
            this.root.Children.Clear();
            this.root.RowDefinitions.Clear();
            //注销属性改变事件
            if (lstRunSignals == null || lstRunSignals.Count == 0)
            {
                return;
            }
            // Every parameter is unhooked so it no longer calls this window's handler.
            // lstRunSignals itself is not cleared.
            foreach (RunSignals t in lstRunSignals)
            {
                if(t==null)
                    continue;
                foreach (SignalParam p in t.GetSignalParams())
                {
                    if (p != null)
                    {
                        //取消注册事件
                        UnRegisterPropertyChange(p);
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// 多试验绑定多元信号信合
    /// </summary>
    public class RunSignals
    {
        /// <summary>
        /// 试验
        /// </summary>
        public Algorithm.RunInfo m_RunInfo;
        /// <summary>
        /// 获取多信号的信合
        /// </summary>
        public ObservableCollection<SignalParam> GetSignalParams()
        {
            // Returns the same collection that CreateStackPanel binds to the ListBox and that Add
            // appends to.
            return m_SignalParams;
        }
        /// <summary>
        /// 获取试验序列号
        /// </summary>
        public string GetRunSerialNum()
        {
            return m_RunInfo.RunSerialNumber;
        }

        /// <summary>
        /// 添加信号
        /// </summary>
        public void Add(SignalParam param)
        {
            m_SignalParams.Add(param);
        }

        /// <summary>
        /// 多元信合
        /// </summary>
        public ObservableCollection<SignalParam> m_SignalParams = new ObservableCollection<SignalParam>();
    }

    /// <summary>
    /// 信号自字段信合
    /// </summary>
    public class SignalParam : ObdeVio.NotifyPropertyChanged
    {
        private string _SignalName;
        /// <summary>
        /// 信号名称
        /// </summary>
        public string SignalName
        {
            get { return _SignalName; }
            set
            {
                if (_SignalName == value)
                {
                    return;
                }
                _SignalName = value;
                OnPropertyChanged("SignalName");
            }
        }

        /// <summary>
        /// 信号模型实体
        /// </summary>
        public Algorithm.Signal m_Signal {get;set;}

        /// <summary>
        /// 获取信号序列号
        /// </summary>
        /// <returns></returns>
        public string GetSignalSerialNum()
        {
            if (m_Signal != null)
            {
                return m_Signal.GetSerialNumber();
            }
            // Returns an empty string when no Signal is attached. SetSelect rejects empty serials,
            // so such a parameter is never preselected.
            return "";
        }

        private bool _IsChecked;
        /// <summary>
        /// 是否被选中
        /// </summary>
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                // Assigning an equal value raises no notification. So unchecking parameters that
                // are already false in param_PropertyChanged triggers nothing, and checking an
                // already-checked parameter does not clear the others again.
                if (_IsChecked == value)
                {
                    return;
                }
                _IsChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }
    }
}
