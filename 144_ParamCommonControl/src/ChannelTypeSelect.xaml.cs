/*
 * Offers a combo box of channel types, each wrapped in a WpfChannelType that, when built, gathers
 * the type's hard channels and one TriggerCondition per usable signal from the offline analysis
 * data. SetParam fills the list and InitUI must follow it, because InitUI picks its index from
 * items already present. InitUI also detaches the selection handler so that choice raises nothing.
 * A user selection asks the GetFirstFeachItem handler for a level condition, stores it on the
 * chosen item and raises ChannelTypeChanged. The public getters hand out the selected item's own
 * lists and conditions, or the entry item's, rather than copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using Algorithm;
using Channel;
using ObdeVio;

namespace ParamCommonControl
{
    /// <summary>
    /// 通道类型选择
    /// </summary>
    public partial class ChannelTypeSelect : UserControl
    {
        /// <summary>
        /// 通道类型集合。
        /// </summary>
        ObservableCollection<WpfChannelType> m_lstChannelType;

        /// <summary>
        /// 当通道类型选下后发生状态转变事件
        /// </summary>
        public event Action ChannelTypeChanged;

        /// <summary>
        /// 获得当前触发源的默认触发设置
        /// </summary>
        public event Func<ChannelType, LevelTrigCondition> GetFirstFeachItem;

        /// <summary>
        /// 初始化。
        /// </summary>
        public ChannelTypeSelect()
        {
            InitializeComponent();

            m_lstChannelType = new ObservableCollection<WpfChannelType>();
            // The combo box shows this observable collection directly, so items added later by
            // SetParam appear without resetting ItemsSource.
            m_CmbChannelType.ItemsSource = m_lstChannelType;

            m_tbHeader.Width = LengthHelper.GetMaxLength(this);
        }

        /// <summary>
        /// 设置参数。
        /// </summary>
        /// <param name="chnMgr">模拟量，输出量，MOOGIO。</param>
        /// <param name="_analysis">离线数据源</param>
        /// <param name="lstChannelType">通道类型列表</param>
        /// <param name="lstlst">每种通道类型对应的当前信号源默认触发设置</param>
        /// <param name="lstOriginLevel">每种通道类型对应的入口处的默认触发设置</param>
        public void SetParam(GroupChannelManage chnMgr, AnalysisTime _analysis, List<ChannelType> lstChannelType, List<List<LevelTrigCondition>> lstlst, List<LevelTrigCondition> lstOriginLevel)
        {
            // Nothing is added when the type list is null or empty, or when the three lists differ
            // in length, e.g. three types with two level lists. lstlst and lstOriginLevel are read
            // without null checks, so they must be non-null once lstChannelType has items.
            if (lstChannelType == null || lstChannelType.Count == 0 ||
                lstChannelType.Count != lstlst.Count ||
                lstChannelType.Count != lstOriginLevel.Count)
                return;

            // Items are appended to what is already there, so a second call adds a second set.
            // Index i pairs each type with lstlst[i] as its current levels and lstOriginLevel[i]
            // as its entry condition.
            for (int i = 0; i < lstChannelType.Count; i++)
            {
                m_lstChannelType.Add(new WpfChannelType(lstChannelType[i], chnMgr, _analysis, lstlst[i], lstOriginLevel[i]));
            }
        }

        /// <summary>
        /// 初始化UI。
        /// </summary>
        /// <param name="channelStyle"></param>
        public void InitUI(ChannelType channelStyle)
        {
            // Detaching the handler stops this programmatic selection from calling
            // GetFirstFeachItem, raising ChannelTypeChanged and replacing the item's
            // m_ChangeRuKouItem.
            m_CmbChannelType.SelectionChanged -= m_CmbChannelType_SelectionChanged;
            m_CmbChannelType.SelectedIndex = GetSelectIndex(channelStyle);
            m_CmbChannelType.SelectionChanged += m_CmbChannelType_SelectionChanged;
        }

        /// <summary>
        /// 获取选中的通道。
        /// </summary>
        /// <param name="channelStyle"></param>
        /// <returns></returns>
        private int GetSelectIndex(ChannelType channelStyle)
        {
            // The first match wins, and 0 is the fallback: with [AnalogChannel, OutChannel]
            // loaded, asking for IoChannel selects AnalogChannel.
            int index = 0;
            for (int i = 0; i < m_lstChannelType.Count; i++)
            {
                WpfChannelType temp = m_lstChannelType[i];
                if (temp.ChannelType == channelStyle)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// 选择事件。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_CmbChannelType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_CmbChannelType.SelectedItem == null)
                return;

            // Every item comes from m_lstChannelType through ItemsSource, so this cast yields a
            // WpfChannelType.
            WpfChannelType item = m_CmbChannelType.SelectedItem as WpfChannelType;

            // With no GetFirstFeachItem handler the item gets null, so GetCurrentOriginLevel then
            // returns null for it. With several handlers attached, only the last one's result is
            // used.
            LevelTrigCondition item2 = null;
            if (GetFirstFeachItem != null)
                item2 = GetFirstFeachItem(item.ChannelType);

            // This overwrites the value that the item's constructor seeded from lstOriginLevel[i].
            item.ChangeLevel(item2);

            if (ChannelTypeChanged != null)
                ChannelTypeChanged();
        }

        #region  提供给外部的方法
        /// <summary>
        /// 获得通道类型
        /// </summary>
        /// <returns></returns>
        public ChannelType GetChannelType()
        {
            // Non comes back while nothing is selected, e.g. before InitUI has run.
            ChannelType type = ChannelType.Non;

            if (m_CmbChannelType.SelectedItem != null)
            {
                WpfChannelType item = m_CmbChannelType.SelectedItem as WpfChannelType;
                type = item.ChannelType;
            }
            return type;
        }

        /// <summary>
        /// 获得当前通道类型对应的入口处的默认触发设置
        /// </summary>
        /// <returns></returns>
        public LevelTrigCondition GetCurrentOriginLevel()
        {
            if (m_CmbChannelType.SelectedItem != null)
            {
                WpfChannelType item = m_CmbChannelType.SelectedItem as WpfChannelType;
                // This returns the value last given to ChangeLevel, not m_RuKouItem. It is the
                // origin condition until a user selection, and after that whatever
                // GetFirstFeachItem returned.
                return item.m_ChangeRuKouItem;
            }
            return null;
        }


        /// <summary>
        /// 获得入口条件
        /// </summary>
        /// <returns></returns>
        public LevelTrigCondition GetRuKouItem()
        {
            // All items are checked regardless of selection, and the first one built with a
            // non-null origin condition wins. Its m_RuKouItem is the same object that was passed
            // in to SetParam.
            for (int i = 0; i < m_lstChannelType.Count; i++)
            {
                WpfChannelType item = m_lstChannelType[i];
                if (item.m_IsRuKouItem)
                    return item.m_RuKouItem;
            }
            return null;
        }
        /// <summary>
        /// 获得入口条件备份
        /// </summary>
        /// <returns></returns>
        public LevelTrigCondition GetRuKouBackUpItem()
        {
            for (int i = 0; i < m_lstChannelType.Count; i++)
            {
                WpfChannelType item = m_lstChannelType[i];
                if (item.m_IsRuKouItem)
                    return item.m_RuKouBackUp;
            }
            return null;
        }

        /// <summary>
        /// 获得当前通道类型对应的触发条件
        /// </summary>
        /// <returns></returns>
        public List<TriggerCondition> GetCurrentChannelTypeTriggerCondition()
        {
            if (m_CmbChannelType.SelectedItem != null)
            {
                WpfChannelType item = m_CmbChannelType.SelectedItem as WpfChannelType;
                // The item's own list is returned, so changes a caller makes to it or to its
                // conditions show up in later calls and in SetStatus.
                return item.m_lstTriggerCondition;
            }

            // With nothing selected a fresh empty list comes back, so this method never returns
            // null.
            return new List<TriggerCondition>();
        }

        /// <summary>
        /// 获得当前通道类型对应的硬通道
        /// </summary>
        /// <returns></returns>
        public List<HardChannel> GetCurrentChannelTypeHardChannel()
        {
            if (m_CmbChannelType.SelectedItem != null)
            {
                WpfChannelType item = m_CmbChannelType.SelectedItem as WpfChannelType;
                return item.m_lstHardChannel;
            }

            return new List<HardChannel>();
        }

        /// <summary>
        /// 所有条件
        /// </summary>
        /// <returns></returns>
        public List<List<TriggerCondition>> GetAllTrigCondition()
        {
            List<List<TriggerCondition>> lst = new List<List<TriggerCondition>>();
            // There is one inner list per channel type, in collection order, and each inner list
            // is the item's own list, not a copy.
            foreach (WpfChannelType item in m_lstChannelType)
            {
                lst.Add(item.m_lstTriggerCondition);
            }

            return lst;
        }

        /// <summary>
        /// 获得信号源设置的状态
        /// </summary>
        /// <param name="isVisible"></param>
        /// <param name="isConsider"></param>
        public void SetStatus(bool isVisible, bool isConsider)
        {
            List<List<TriggerCondition>> lst = this.GetAllTrigCondition();
            foreach (List<TriggerCondition> lstItem in lst)
            {
                // This applies to every channel type's conditions, not just the selected one, and
                // overrides the false defaults set in FillListTriggerCondition.
                foreach (TriggerCondition item in lstItem)
                {
                    item.IsVisible = isVisible;
                    item.IsConsiderWhenSetValue = isConsider;
                }
            }
        }

        /// <summary>
        /// 析构
        /// </summary>
        public void Dispose()
        {
        }

        #endregion


    }

    /// <summary>
    /// 界面上的通道信息
    /// </summary>
    class WpfChannelType
    {
        /// <summary>
        /// 获得名称
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// 通道类型。
        /// </summary>
        private ParamCommonControl.ChannelType _ChannelType;

        /// <summary>
        /// 获得通道类型。
        /// </summary>
        public ParamCommonControl.ChannelType ChannelType
        {
            get { return _ChannelType; }
        }

        /// <summary>
        /// 入口条件修改条件
        /// </summary>
        public LevelTrigCondition m_ChangeRuKouItem;
        /// <summary>
        /// 入口条件
        /// </summary>
        public LevelTrigCondition m_RuKouItem;
        /// <summary>
        /// 入口条件备份
        /// </summary>
        public LevelTrigCondition m_RuKouBackUp;
        /// <summary>
        /// 用于存放相同类型的不同硬通道类型
        /// </summary>
        public List<HardChannel> m_lstHardChannel;
        /// <summary>
        /// 用于存放每个硬通道类型的触发条件。
        /// </summary>
        public List<TriggerCondition> m_lstTriggerCondition;
        /// <summary>
        /// 是否入口条件。
        /// </summary>
        public bool m_IsRuKouItem;

        /// <summary>
        /// 初始化。
        /// </summary>
        /// <param name="channelType">通道类型</param>
        /// <param name="chnMgr">模拟量，输出量，MOOGIO。</param>
        /// <param name="analysisTime">离线数据源</param>
        /// <param name="lstCurrentTrigLevel">信号源默认触发值</param>
        /// <param name="rukouItem">入口条件(如果不是这个硬通道对应的入口则为NULL)</param>
        public WpfChannelType(ChannelType channelType, GroupChannelManage chnMgr, AnalysisTime analysisTime,
            List<LevelTrigCondition> lstCurrentTrigLevel, LevelTrigCondition rukouItem)
        {
            Name = GetChannelTypeName(channelType);
            _ChannelType = channelType;
            //填充通道
            m_lstHardChannel = new List<HardChannel>();
            // Hard channels must be filled first, because FillListTriggerCondition walks
            // m_lstHardChannel to build the conditions.
            SignalTrigHelper.FillHardChannels(channelType, chnMgr, ref m_lstHardChannel);

            //填充信号
            m_lstTriggerCondition = new List<TriggerCondition>();
            FillListTriggerCondition(m_lstHardChannel, ref m_lstTriggerCondition, lstCurrentTrigLevel, analysisTime);

            // Only items given a non-null entry condition count as the entry item; GetRuKouItem
            // and GetRuKouBackUpItem pick the first such item.
            if (rukouItem != null)
            {
                m_IsRuKouItem = true;
                m_RuKouItem = rukouItem;
                // This is taken once here; later ChangeLevel calls touch neither m_RuKouItem nor
                // this backup.
                m_RuKouBackUp = rukouItem.Clone();
            }
            else
            {
                m_IsRuKouItem = false;
                m_RuKouItem = null;
                m_RuKouBackUp = null;
            }

            //UI
            ChangeLevel(rukouItem);

        }



        /// <summary>
        /// 修改入口条件
        /// </summary>
        /// <param name="changeItem"></param>
        public void ChangeLevel(LevelTrigCondition changeItem)
        {
            // This only stores the reference; the selection handler calls it with
            // GetFirstFeachItem's result, which may be null.
            m_ChangeRuKouItem = changeItem;
        }

        /// <summary>
        /// 不同类型的通道取得通道名。
        /// </summary>
        /// <param name="channelType"></param>
        /// <returns></returns>
        private static string GetChannelTypeName(ChannelType channelType)
        {
            string name = "";
            // Types outside the four handled cases, such as Non, keep the starting value and get
            // no text.
            switch (channelType)
            {
                case ChannelType.AnalogChannel:
                    name = MultiLanguage.GetText(31225);
                    break;
                case ChannelType.OutChannel:
                    name = MultiLanguage.GetText(31226);
                    break;
                case ChannelType.ValrolorIo:
                    name = MultiLanguage.GetText(31227);
                    break;
                case ChannelType.IoChannel:
                    name = MultiLanguage.GetText(31231);
                    break;
                default:
                    break;
            }
            return name;
        }

        /// <summary>
        /// 确定触发源的信号和触发设置
        /// </summary>
        /// <param name="listHardChannels">触发源下的所有硬通道</param>
        /// <param name="lstTriggerCondition">输出参数：触发源下的所有信号触发设置实例</param>
        /// <param name="lstCurrentTrigLevel">当前用于分析的触发设置</param>
        /// <param name="m_analysis">离线数据源</param>
        private static void FillListTriggerCondition(List<HardChannel> listHardChannels, ref List<TriggerCondition> lstTriggerCondition,
            List<LevelTrigCondition> lstCurrentTrigLevel, AnalysisTime m_analysis)
        {
            // A signal is kept only if its channel is in use, the analysis returns signals for it,
            // it is not internal, and its measure type is not one of the five excluded below. It
            // must also not be a DAOUTENABLE IO signal that reports itself as an output.
            for (int i = 0; i < listHardChannels.Count; i++)
            {
                #region 生成 lstTriggerCondition 集合
                HardChannel channle = listHardChannels[i];

                if (!channle.IsChannelUsed())
                    continue;

                //获得通道信号
                List<Signal> lstSignal = m_analysis.GetSignalsBaseHardChannel(channle);
                // Null and empty signal lists are both skipped, so a channel in use may still add
                // no conditions.
                if (lstSignal == null || lstSignal.Count == 0)
                    continue;

                foreach (Signal item in lstSignal)
                {
                    if (item.IsInside())//不显示内部信号。
                        continue;
                    if (item.GetMeasureType() == EMeasureType.YD)
                        continue;
                    if (item.GetMeasureType() == EMeasureType.JJW)
                        continue;
                    if (item.GetMeasureType() == EMeasureType.JSW)
                        continue;
                    if (item.GetMeasureType() == EMeasureType.KTD)
                        continue;
                    if (item.GetMeasureType() == EMeasureType.FWW)
                        continue;
                    // A DAOUTENABLE signal that is not an IOBaseSignal, or is not an output, is
                    // kept.
                    if (item.GetSignalType() == ESignalType.DAOUTENABLE)
                    {
                        IOBaseSignal signal = item as IOBaseSignal;
                        if (signal != null && signal.IsOutSignal())
                            continue;
                    }

                    //合法的信号。
                    TriggerCondition model = new TriggerCondition();

                    model.m_HardChannel = channle;
                    // m_Signal is null when the signal is not a HardWareSignal, and that null is
                    // then what IsExist and CopyData receive.
                    model.m_Signal = item as HardWareSignal;
                    // New conditions start hidden and ignored; SetStatus on the owning control
                    // changes both flags later.
                    model.IsConsiderWhenSetValue = false;
                    model.IsVisible = false;
                    //是否是当前条件
                    bool isCurCondition = SignalTrigHelper.IsExist(lstCurrentTrigLevel, model.m_Signal);
                    // Only matched conditions get a level condition, built fresh and filled by
                    // CopyData from this channel and signal. Unmatched ones leave
                    // m_LevelTrigCondition unassigned here.
                    if (isCurCondition)
                    {
                        LevelTrigCondition curItem = new LevelTrigCondition();
                        SignalTrigHelper.CopyData(channle, model.m_Signal, ref curItem);
                        model.m_LevelTrigCondition = curItem;
                    }
                    // IsCheck records whether the signal appears among the current trigger levels
                    // passed in as lstlst[i].
                    model.IsCheck = isCurCondition;
                    lstTriggerCondition.Add(model);
                }

                #endregion
            }
        }

    }
}
