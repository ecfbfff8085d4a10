/*
 * Edits the IO input trigger conditions for either starting or stopping storage, with IsStart
 * choosing which list is used. The conditions are stored in m_InstrumentManage.m_SoftSampleParam,
 * and the panel shows one DHIOInputTrigger item for each. Refresh rebuilds the items from the
 * chosen list. Add and Remove change the panel and the list together, raise RefreshUIEvent and
 * then move the selection. Candidate signals come from GetAllIOInputSignal. A condition matches a
 * signal when the channel key passes IsSame and the data index is equal. Because list entries and
 * panel items are kept in step, edits should go through Add and Remove rather than through the
 * list directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Algorithm;
using Channel;
using ObdeVio;
using FenbeVel;

namespace ParamCommonControl.IOTrig
{
    /// <summary>
    /// IOInputTrig.xaml 的交互逻辑
    /// </summary>
    public partial class IOInputTrig:IParamView,IAddRmoveButton,IRefreshStoreRule
    {
        /// <summary>
        /// When true, the start-storage list m_StartStoreParam.m_IOInputSignalTrig is used; when
        /// false, the stop-storage list m_StopStoreParam.m_InputTrigSignal is used. It is also
        /// copied onto every item this control creates, so it must be set before Refresh, Add or
        /// Remove.
        /// </summary>
        public bool IsStart
        {
            get;
            set;
        }

        /// <summary>
        /// 是否从删除数据项后刷新
        /// </summary>
        private int m_RemoveIndex = 0;

        public IOInputTrig()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilds the items in list order without changing the list. Each recovered item is
        /// numbered and checked as it is added, so the last condition ends up selected.
        /// </summary>
        public override void Refresh()
        {
            m_Panel.Children.Clear();
            //是启动存储
            if (IsStart)
            {
                List<IOInputTrigCondition> ioTrigs=m_InstrumentManage.m_SoftSampleParam.m_StartStoreParam.m_IOInputSignalTrig;

                foreach (IOInputTrigCondition ioTrig in ioTrigs)
                {
                    RecoverIOInputTrigger(ioTrig);
                }
            }
            else
            {
                List<IOInputTrigCondition> ioTrigs = m_InstrumentManage.m_SoftSampleParam.m_StopStoreParam.m_InputTrigSignal;

                foreach (IOInputTrigCondition ioTrig in ioTrigs)
                {
                    RecoverIOInputTrigger(ioTrig);
                }
            }
        }

        /// <summary>
        /// Only the view items are dropped; the stored conditions stay in the parameter lists.
        /// </summary>
        public override void Dispose()
        {
            m_Panel.Children.Clear();
        }

        /// <summary>
        /// Visible only when the start store type is 3 or, for the stop side, when the stop store
        /// type is 5.
        /// </summary>
        public override bool GetVisibility()
        {
            if(IsStart)
            {
                if (m_InstrumentManage.GetStoreType() == 3)
                {
                    return true;
                }
                return false;
            }
            else
            {
                if(m_InstrumentManage.GetStopStoreType()==5)
                return true;
                return false;
            }
        }

        /// <summary>
        /// The element argument is not used. A condition for the first unused input signal is
        /// appended, listeners are told to refresh, and then the newest item is selected.
        /// </summary>
        public void Add(FrameworkElement element)
        {
            AddIOInputTrigger(null);
            OnRefresh();
            SetLastTriggerChecked();
        }

        /// <summary>
        /// The element argument is not used. Passing null removes the currently checked item.
        /// RemoveTrigger records m_RemoveIndex, and SetRemoveTriggerChecked reads it afterwards, so
        /// this order must be kept.
        /// </summary>
        public void Remove(FrameworkElement element)
        {
            RemoveTrigger(null);
            OnRefresh();
            SetRemoveTriggerChecked();
        }

        /// <summary>
        /// Only counts are compared: the button stays enabled while there are more input signals
        /// than conditions.
        /// </summary>
        public bool IsAddEnable()
        {
            return IsHaveIOCanUse();
        }

        public bool IsRemoveEnable()
        {
            return m_Panel.Children.Count>0;
        }

        /// <summary>
        /// 设置删除触发条件后的选中触发条件
        /// </summary>
        public void SetRemoveTriggerChecked()
        {
            // A value of -1 means the panel is now empty, so nothing is selected.
            int count = m_Panel.Children.Count - 1;
            if (count!=-1)
            {
                // This overrides the selection RemoveTrigger made. After removing index 2 from
                // [A,B,C,D], B (index 1) is selected. After removing index 0, the new first item
                // is selected.
                if (m_RemoveIndex != 0)
                {
                    DHIOInputTrigger dhTrigger = m_Panel.Children[m_RemoveIndex - 1] as DHIOInputTrigger;
                    SetDHIOInputTriggerChecked(dhTrigger);
                }
                else
                {
                    //触发条件的选中设置为删除触发条件的第一个
                    DHIOInputTrigger dhTrigger = m_Panel.Children[m_RemoveIndex] as DHIOInputTrigger;
                    SetDHIOInputTriggerChecked(dhTrigger);
                }
            }
        }

        /// <summary>
        /// 设置最后一个触发条件为选中状态
        /// </summary>
        public void SetLastTriggerChecked()
        {
            int count = m_Panel.Children.Count;
            if(count>0)
            {
                DHIOInputTrigger dhTrigger = m_Panel.Children[count-1] as DHIOInputTrigger;
                SetDHIOInputTriggerChecked(dhTrigger);
            }
        }

        /// <summary>
        /// 判断是否还有IO开关量信号可以设置为触发条件
        /// </summary>
        /// <returns></returns>
        private bool IsHaveIOCanUse()
        {
            // Returns false if either list is null. For example, 4 input signals and 3 conditions
            // gives true, while 4 and 4 gives false.
            bool isHaveIOCanGet=false;

            List<IOInputTrigCondition> ioInputSignal= new List<IOInputTrigCondition>();
            if (IsStart)
            {
                ioInputSignal = m_InstrumentManage.m_SoftSampleParam.m_StartStoreParam.m_IOInputSignalTrig;
            }
            else
            {
                ioInputSignal = m_InstrumentManage.m_SoftSampleParam.m_StopStoreParam.m_InputTrigSignal;
            }
            List<IOBaseSignal> allioSignals = GetAllIOInputSignal();

            if (ioInputSignal != null && allioSignals != null)
            {
                if (allioSignals.Count > ioInputSignal.Count)
                    isHaveIOCanGet = true;
            }

            return isHaveIOCanGet;
        }
        /// <summary>
        /// 创建DHIOInputTrigger
        /// </summary>
        /// <param name="level"></param>
        /// <param name="signal"></param>
        /// <returns></returns>
        private DHIOInputTrigger CreateIOTrigger(IOInputTrigCondition level, Signal signal)
        {
            // The item keeps a back reference to this control and shares the condition object
            // itself, so later edits in the item reach the stored list. The label is text 622
            // followed by the signal name, or followed by text 31202 when no signal matches. The
            // condition must not be null because its m_TrigType is read in both branches.
            DHIOInputTrigger trigger = new DHIOInputTrigger();
            trigger.SetDisplay();

            trigger.m_IOInputTrig = this;
            trigger.ioInputTrigCondition = level;
            trigger.IsStart = IsStart;
            if (signal != null)
            {
                trigger.tbName.Text = ObdeVio.MultiLanguage.GetText(622) + "  " +
                                      signal.GetName();
                trigger.TrigType = level.m_TrigType;
            }
            else
            {
                trigger.tbName.Text = ObdeVio.MultiLanguage.GetText(622) + "  " +
                                      ObdeVio.MultiLanguage.GetText(31202);
                trigger.TrigType = level.m_TrigType;
            }
            trigger.SetSearchInstrument(m_InstrumentManage, m_AnalysisTime);
            
            return trigger;
        }
        /// <summary>
        /// 获取硬件通道的IO开关信号
        /// </summary>
        /// <returns></returns>
        public List<IOBaseSignal> GetAllIOInputSignal()
        {
            // Goes through each IO hardware channel, asks m_AnalysisTime for the signals on it,
            // and keeps those that are not output signals. The result is in channel order and then
            // signal order, and this order decides which free signal Add picks first.
            List<IOBaseSignal> InputSignal = new List<IOBaseSignal>();
            //所有的硬件通道
            List<HardChannel> hardChannels = m_InstrumentManage.GetIOChannel();

            for (int i = 0; i < hardChannels.Count;i++)
            {
                HardChannel hardChannel = hardChannels[i];

                var analysisChannels = m_AnalysisTime.GetSignalsBaseHardChannel(hardChannel);
                
                for (int j = 0; j < analysisChannels.Count; j++)
                {
                    IOBaseSignal sign = analysisChannels[j] as IOBaseSignal;
                    if(!sign.IsOutSignal())
                        InputSignal.Add(sign);
                }
            }

            return InputSignal;
        }
        
        /// <summary>
        /// 为触发条件查找默认的开关量信号
        /// </summary>
        /// <param name="ioInputTrigCondition"></param>
        /// <returns></returns>
        public Signal GetDefaultIOInputSignal(IOInputTrigCondition ioInputTrigCondition)
        {
            // Returns the first input signal with the same channel key and data index as the
            // condition. It returns null when none matches, and CreateIOTrigger then shows the
            // fallback label.
            List<IOBaseSignal> inputSignal = GetAllIOInputSignal();

            for(int i=0;i<inputSignal.Count;i++)
            {
                IOBaseSignal signal = inputSignal[i];
                IOChnAttri ioSignal = signal.GetIOAttri();
                if(ioInputTrigCondition.m_IOChn.IsSame(ioSignal.GetChannelKey()) && ioInputTrigCondition.m_IOIndex==signal.GetDataIndex())
                {
                    return inputSignal[i];
                }
            }

            return null;
        }

        /// <summary>
        /// 恢复关键量ITEM控件
        /// </summary>
        /// <param name="level"></param>
        private void RecoverIOInputTrigger(IOInputTrigCondition level)
        {
            // The number is taken before the item is added, so recovered items are numbered 1 to n
            // in list order.
            int _index = GetDHIOInputTriggerIndex();
            DHIOInputTrigger _trigger = CreateIOTrigger(level, GetDefaultIOInputSignal(level));
            _trigger.Index = _index;

            m_Panel.Children.Add(_trigger);

            SetDHIOInputTriggerChecked(_trigger);
        }
        /// <summary>
        /// 增加触发条件
        /// </summary>
        private void AddIOInputTrigger(IOInputTrigCondition ioInputTrigCondition)
        {
            // The item created here is replaced by CreateIOTrigger in both branches below.
            Signal signal = null;
            DHIOInputTrigger trigger = new DHIOInputTrigger();
            //启动存储
            if (IsStart)
            {
                // A null condition means the call came from the Add button, so a condition is
                // built for the first signal not yet used on the start-storage side (argument 1).
                if (ioInputTrigCondition == null)
                {
                    //获得可用的通道物理地址和通道物理值
                    GetCanUseSignalAndIOInputTrigCondition(1,out signal,out ioInputTrigCondition);
                }
                //通过IO信号的物理值来寻找IO相应的信号是否存在，如果存在则返回相应的信号
                trigger = CreateIOTrigger(ioInputTrigCondition, GetDefaultIOInputSignal(ioInputTrigCondition));

                trigger.ioInputTrigCondition = ioInputTrigCondition;
                trigger.IsStart = true;
                //增加一个触发条件
                m_InstrumentManage.m_SoftSampleParam.m_StartStoreParam.m_IOInputSignalTrig.Add(trigger.ioInputTrigCondition);
            }
            else
            {
                // Same as the start branch, but it searches the stop-storage list (argument 0).
                if(ioInputTrigCondition==null)
                {
                    //获得可用的通道物理地址和通道物理值
                    GetCanUseSignalAndIOInputTrigCondition(0, out signal, out ioInputTrigCondition);
                }
                //通过IO信号的物理值来寻找IO相应的信号是否存在，如果存在则返回相应的信号
                trigger = CreateIOTrigger(ioInputTrigCondition, GetDefaultIOInputSignal(ioInputTrigCondition));;
                
                trigger.ioInputTrigCondition = ioInputTrigCondition;
                trigger.IsStart = false;
                //增加一个触发条件
                m_InstrumentManage.m_SoftSampleParam.m_StopStoreParam.m_InputTrigSignal.Add(trigger.ioInputTrigCondition);
            }
            trigger.SetSearchInstrument(m_InstrumentManage, m_AnalysisTime);
            // The condition was already appended to the list above, so the new item and the new
            // list entry both sit at the end.
            m_Panel.Children.Add(trigger);
            //刷新CHECKED
            SetDHIOInputTriggerChecked(trigger);
            //重新设置每个触发条件的下表
            for (int i = 0; i < m_Panel.Children.Count; i++)
            {
                // Numbers are 1-based panel positions, so the third item gets Index 3.
                DHIOInputTrigger DHTrigger = m_Panel.Children[i] as DHIOInputTrigger;
                DHTrigger.Index = i + 1;
            }
        }
        /// <summary>
        /// 获得可用的通道物理地址和通道物理值
        /// </summary>
        /// <param name="isStart"></param>
        /// <returns></returns>
        private bool GetCanUseSignalAndIOInputTrigCondition(int isStart,out Signal signal,out IOInputTrigCondition ioInputTrigCondition)
        {
            // A value of 1 selects the start list; any other value selects the stop list. The out
            // condition is always a new object. When a free signal is found, it gets that signal's
            // data index and channel key and m_TrigType 1, and true is returned. Otherwise signal
            // stays null and false is returned.
            bool isGet = false;
            signal = null;
            ioInputTrigCondition = new IOInputTrigCondition();
            List<IOInputTrigCondition> ioInputSignal = new List<IOInputTrigCondition>();
            if (isStart == 1)
            {
                ioInputSignal = m_InstrumentManage.m_SoftSampleParam.m_StartStoreParam.m_IOInputSignalTrig;
            }
            else
            {
                ioInputSignal = m_InstrumentManage.m_SoftSampleParam.m_StopStoreParam.m_InputTrigSignal;
            }
            List<IOBaseSignal> allioSignals = GetAllIOInputSignal();
            foreach(IOBaseSignal ioSignal in allioSignals)
            {
                IOChnAttri attri = ioSignal.GetIOAttri();
                // Counts the conditions already bound to this signal. With signals (chA,0) and
                // (chA,1) and one condition on (chA,0), the first count is 1 and the second is 0,
                // so (chA,1) is chosen.
                var count = ioInputSignal.Where(
                    s => s.m_IOIndex == ioSignal.GetDataIndex() &&
                         s.m_IOChn.IsSame(ioSignal.GetChannelKey())).Count();
                if (count == 0)
                {
                    isGet = true;
                    signal = ioSignal;
                    ioInputTrigCondition.m_IOIndex = ioSignal.GetDataIndex();
                    ioInputTrigCondition.m_IOChn = ioSignal.GetChannelKey();
                    ioInputTrigCondition.m_TrigType = 1;
                    break;
                }
            }

            return isGet;
        }
        /// <summary>
        /// 删除触发条件
        /// 如果删除的是选中的触发条件，那么要选中上一个触发条件
        /// </summary>
        private void RemoveTrigger(IOInputTrigCondition trigCondition)
        {
            // Count is taken before the removal. It is used below to tell whether the removed item
            // was the last one.
            int count = m_Panel.Children.Count;
            bool isChange = false;
            DHIOInputTrigger dhTrigger = null;
            // With null, the target is the item whose radio button is checked. Otherwise it is the
            // item whose condition has the same data index and channel key.
            if (trigCondition == null)
            {
                for (int i = 0; i < count; i++)
                {
                    DHIOInputTrigger trigger = m_Panel.Children[i] as DHIOInputTrigger;
                    if (trigger.rbImageRadio.IsChecked.Value)
                    {
                        dhTrigger = trigger;
                        break;
                    }
                }
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    DHIOInputTrigger trigger = m_Panel.Children[i] as DHIOInputTrigger;
                    IOInputTrigCondition _trigCondition = trigger.ioInputTrigCondition;
                    if (_trigCondition.m_IOIndex == trigCondition.m_IOIndex && _trigCondition.m_IOChn.IsSame(trigCondition.m_IOChn))
                    {
                        dhTrigger = trigger;
                        break;
                    }
                }
            }
            if (dhTrigger!=null)
            {
                //记录选中的DHtrigger的数组下表
                int index=m_Panel.Children.IndexOf(dhTrigger);
                m_RemoveIndex = index;
                m_Panel.Children.Remove(dhTrigger);
                if(IsStart)
                {
                    List<IOInputTrigCondition> IOInputSignalTrig = m_InstrumentManage.m_SoftSampleParam.m_StartStoreParam.m_IOInputSignalTrig;
                    //查找数组的下表
                    int _removeIndex = 0;
                    if (IOInputSignalTrig != null && IOInputSignalTrig.Count > 0)
                    {
                        // IndexOf compares by reference, and this works because each item holds
                        // the same condition object that sits in the list.
                        _removeIndex = IOInputSignalTrig.IndexOf(dhTrigger.ioInputTrigCondition);
                    }
                    if (_removeIndex != -1)
                    {
                        isChange = true;
                        m_InstrumentManage.m_SoftSampleParam.m_StartStoreParam.m_IOInputSignalTrig.RemoveAt(_removeIndex);
                    }
                }
                else
                {
                    List<IOInputTrigCondition> IOInputSignalTrig = m_InstrumentManage.m_SoftSampleParam.m_StopStoreParam.m_InputTrigSignal;
                    //查找数组的下表
                    int _removeIndex = 0;
                    if (IOInputSignalTrig != null && IOInputSignalTrig.Count > 0)
                    {
                        _removeIndex = IOInputSignalTrig.IndexOf(dhTrigger.ioInputTrigCondition);
                    }
                    if (_removeIndex != -1)
                    {
                        isChange = true;
                        m_InstrumentManage.m_SoftSampleParam.m_StopStoreParam.m_InputTrigSignal.RemoveAt(_removeIndex);
                    }
                }
                //多于一个触发条件的情况
                if (index == (count -1))
                {
                    //index不等于0表示有上一个触发
                    if(index!=0)
                    {
                        DHIOInputTrigger prevdhTrigger = m_Panel.Children[index - 1] as DHIOInputTrigger;
                        SetDHIOInputTriggerChecked(prevdhTrigger);
                    }
                }
                else
                {
                    DHIOInputTrigger nextdhTrigger = m_Panel.Children[index] as DHIOInputTrigger;
                    SetDHIOInputTriggerChecked(nextdhTrigger);
                }
            }
            //重新设置每个触发条件的下表
            for (int i = 0; i < m_Panel.Children.Count; i++)
            {
                DHIOInputTrigger DHTrigger = m_Panel.Children[i] as DHIOInputTrigger;
                DHTrigger.Index = i + 1;
            }
            //删除信号触发是否修改启动存储状态

            if(isChange)
            {
                // This runs only when an entry was actually taken out of a condition list, so a
                // removal that only touched the view does not call ChangeStartStopRule.
                m_HardWareCtrl.ChangeStartStopRule(0);
            }
        }
        /// <summary>
        /// 设置视图为选中状态
        /// </summary>
        /// <param name="dhTrigger"></param>
        private void SetDHIOInputTriggerChecked(DHIOInputTrigger dhTrigger)
        {
            // Keeps a single selection: every item is cleared first, then only the given one is
            // checked. A null argument leaves the selection unchanged.
            if (dhTrigger == null)
                return;
            foreach (DHIOInputTrigger trig in m_Panel.Children)
            {
                trig.IsChecked = false;
            }
            dhTrigger.IsChecked = true;
        }

        /// <summary>
        /// 得到新增加abi_ioinputsignaltrig的信号触发条件
        /// </summary>
        /// <returns></returns>
        private int GetDHIOInputTriggerIndex()
        {
            // The next 1-based number, which equals the current item count plus one.
            return m_Panel.Children.Count + 1;
        }
        /// <summary>
        /// 获取DHIOInputTriggers
        /// </summary>
        /// <returns></returns>
        private List<DHIOInputTrigger> GetDHIOInputTriggers()
        {
            List<DHIOInputTrigger> trigList=new List<DHIOInputTrigger>();
            if(m_Panel.Children!=null && m_Panel.Children.Count>0)
            {
                // The foreach casts each child to DHIOInputTrigger, so the panel is expected to
                // hold nothing else.
                foreach(DHIOInputTrigger trig in m_Panel.Children)
                {
                    trigList.Add(trig);
                }
            }

            return trigList;
        }
        /// <summary>
        /// 设置IO状态为ON
        /// </summary>
        public void SetIOInputTriggerInfo(bool IsStart)
        {
            // Calls SetIOText on every item currently shown.
            List<DHIOInputTrigger> trig = GetDHIOInputTriggers();
            if(trig==null || trig.Count==0)
            {
                return;
            }
            foreach (DHIOInputTrigger trigger in trig)
            {
                if (trigger != null)
                {
                    trigger.SetIOText();
                }
            }
        }

        /// <summary>
        /// 设置IOInputTrigger的ON状态
        /// </summary>
        /// <param name="isStart"></param>
        public void SetIOInputTrigger(bool isStart)
        {
            // 图表显示控制器停止采集
            m_MainController.StopSample(false);

            // 设置ON状态
            List<IOInputTrigCondition> ioTriggers = new List<IOInputTrigCondition>();
            // The list is chosen by the isStart argument, not by the IsStart property.
            if (isStart)
            {
                ioTriggers = m_InstrumentManage.m_SoftSampleParam.m_StartStoreParam.m_IOInputSignalTrig;
            }
            else
            {
                ioTriggers = m_InstrumentManage.m_SoftSampleParam.m_StopStoreParam.m_InputTrigSignal;
            }
            List<IOBaseSignal> ioSignals = GetAllIOInputSignal();

            // For each input signal, finds the first condition with the same channel key and data
            // index and reads its trigger type. This all happens between StopSample and
            // ScopSample.
            for (int i = 0; i < ioSignals.Count; i++)
            {
                for (int j = 0; j < ioTriggers.Count; j++)
                {
                    //该IO信号是ioSignals[i]
                    if (ioTriggers[j].m_IOChn.IsSame(ioSignals[i].GetChannelKey())
                        && ioTriggers[j].m_IOIndex == ioSignals[i].GetDataIndex())
                    {
                        int _triggerType = ioTriggers[j].m_TrigType;
                        break;
                    }
                }
            }
            // 图表显示控制器开始采集
            m_MainController.ScopSample();
        }

        /// <summary>
        /// Raised by OnRefresh after every Add and Remove.
        /// </summary>
        public event Action RefreshUIEvent;

        /// <summary>
        /// 常见更新界面消息
        /// </summary>
        public void OnRefresh()
        {
            // The null check means nothing happens when no listener is attached.
            if (RefreshUIEvent != null)
                RefreshUIEvent();
        }
    }
}
