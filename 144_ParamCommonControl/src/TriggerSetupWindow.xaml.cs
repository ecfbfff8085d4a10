using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ParamCommonControl.StartTrig;
using Algorithm;
using Channel;
using System.Windows.Media.Imaging;
using ParamCommonControl;
using ObdeVio;
using FenbeVel;


namespace ParamCommonControl
{
    /// <summary>
    /// 触发方式设置窗体
    /// </summary>
    public partial class TriggerSetupWindow : DHWindow
    {
        const string ALLCHECKBOXGUID = "42ceec3f-277f-4bfd-a111-44c1f0418084";

        private string ALL = ObdeVio.MultiLanguage.GetText(1756);

        Dictionary<string, BitmapImage> dicImages;
        public TriggerSetupWindow()
        {
            dicImages = new Dictionary<string, BitmapImage>();
            // Keys are two-digit codes for the trigger shape: "00" positive, "01" negative, "10"
            // enter range, "11" leave range.
            dicImages.Add("00", FindImage("positive"));
            dicImages.Add("01", FindImage("nagative"));
            dicImages.Add("10", FindImage("enterRange"));
            dicImages.Add("11", FindImage("leaveRange"));

            // The handler is attached before InitializeComponent; it disposes the type selector
            // and saves the mode when the window closes.
            this.Closed += new EventHandler(TriggerSetupWindow_Closed);

            InitializeComponent();
            this.DataContext = this;
            // The label width is set after the controls exist, since it is measured over the
            // window.
            tbSelectMachine.Width = LengthHelper.GetMaxLength(this);
        }

        void TriggerSetupWindow_Closed(object sender, EventArgs e)
        {
            // The mode is saved on close whether the dialog was confirmed or cancelled.
            IsMultiChecked = multiCb.IsChecked.Value;
            this.Dispose();
        }

        GroupChannelManage m_GroupChannelManage;
        AnalysisTime m_analysis;
        SignalTrig m_SignalTrig;

        public void SetSearchInstrument(GroupChannelManage manage, AnalysisTime _analysis, LevelTrigCondition level, SignalTrig _SignalTrig)
        {
            m_analysis = _analysis;
            m_GroupChannelManage = manage;
            m_SignalTrig = _SignalTrig;

            //支持类型
            List<ChannelType> lstType = this.GetSupportChannelType();
            // One entry per supported type, in the same order as lstType; it holds the passed
            // level only for the type that level belongs to, else null.
            List<LevelTrigCondition> currentLevel = new List<LevelTrigCondition>();
            //[channelType][LevelTrigCondition]
            List<List<LevelTrigCondition>> lstChannelType_LevelTrigCondition = new List<List<LevelTrigCondition>>();
            for (int i = 0; i < lstType.Count; i++)
            {
                lstChannelType_LevelTrigCondition.Add(this.GetFeachItems(lstType[i]));
                int type = SignalTrigHelper.GetSignalType(lstType[i]);
                LevelTrigCondition defaultlevel = null;
                if (level.m_SignalType == type)
                {
                    defaultlevel = level;
                }

                currentLevel.Add(defaultlevel);
            }

            m_ChannelTypeSelect.SetParam(manage, _analysis, lstType,
                lstChannelType_LevelTrigCondition, currentLevel);
            m_ChannelTypeSelect.ChannelTypeChanged += new Action(ChannelTypeChanged);
            m_ChannelTypeSelect.GetFirstFeachItem += new Func<ChannelType, LevelTrigCondition>(GetFirstFeachItem);

            //设置该选择应该处于的通道类型
            m_ChannelTypeSelect.InitUI(SignalTrigHelper.GetChannelType(level.m_SignalType));
            // With one channel type or fewer there is nothing to choose, so the type selector is
            // hidden.
            if (lstType.Count <= 1)
            {
                m_ChannelTypeSelect.Visibility = Visibility.Collapsed;
            }

            this.ChangeParam();

            // The mode checkbox state is kept in a static field across dialog instances; the click
            // handler is called directly to rebuild the selection for that mode.
            this.multiCb.IsChecked = IsMultiChecked;
            this.multiCb_Click(null, null);
        }

        /// <summary>
        /// Static, so the last mode chosen is reused the next time the dialog opens.
        /// </summary>
        private static bool IsMultiChecked = false;

        /// <summary>
        /// 获取某个通道类型的第一个特征
        /// </summary>
        /// <param name="channelType"></param>
        /// <returns></returns>
        LevelTrigCondition GetFirstFeachItem(ChannelType channelType)
        {
            List<LevelTrigCondition> features = this.GetFeachItems(channelType);
            LevelTrigCondition item = null;
            if (features.Count > 0)
            {
                item = features[0];
            }

            return item;
        }

        void ChannelTypeChanged()
        {
            this.ChangeParam();
        }

        /// <summary>
        /// 设置模版上显示的数据
        /// </summary>
        BaseTrigSetup m_TrigSetup;

        protected virtual List<ChannelType> GetSupportChannelType()
        {
            return new List<ChannelType>() { ChannelType.AnalogChannel };
        }
        /// <summary>
        /// 获取当前通道类型下的储存特征
        /// </summary>
        /// <returns></returns>
        List<LevelTrigCondition> GetFeachItems(ChannelType channelType)
        {
            List<LevelTrigCondition> lst = new List<LevelTrigCondition>();

            // Filters all stored levels down to those whose signal type maps to the given channel
            // type; the result is empty if none match.
            List<LevelTrigCondition> tmp = m_SignalTrig.GetStoreLevel();
            ChannelType tmpChanleType;
            foreach (LevelTrigCondition item in tmp)
            {
                tmpChanleType = SignalTrigHelper.GetChannelType(item.m_SignalType);
                if (tmpChanleType == channelType)
                {
                    lst.Add(item);
                }
            }
            return lst;
        }
        protected virtual void ChangeParam()
        {
            this.CreateTrigSetupView();
            this.RefreshUI();
        }

        void CreateTrigSetupView()
        {
            if (m_TrigSetup != null)
            {
                // The old editor is removed and disposed before a new one is made, so only one
                // editor is ever in the panel.
                this.m_Panel.Children.Remove(m_TrigSetup);
                m_TrigSetup.Dispose();
                m_TrigSetup = null;
            }
            m_TrigSetup = this.CreateBaseTrigSetup();
            this.m_Panel.Children.Add(m_TrigSetup);
            // The editor is given the entry level and the condition list of the channel type now
            // selected.
            m_TrigSetup.Init(m_ChannelTypeSelect.GetCurrentOriginLevel(), m_ChannelTypeSelect.GetCurrentChannelTypeTriggerCondition());
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        #region 资源
        public System.Windows.Media.Imaging.BitmapImage FindImage(string key)
        {
            return (System.Windows.Media.Imaging.BitmapImage)FindResource(key); 
        }

        /// <summary>
        /// Strips trailing zeros after a decimal point, and the point if nothing follows: "1.500"
        /// gives "1.5", "2.000" gives "2". Strings without a point are returned as they are.
        /// </summary>
        string removeTailZero(string sValue)
        {
            if (sValue.Contains("."))
            {
                int i;
                for (i = 0; i < sValue.Length; i++)
                {
                    if (sValue[sValue.Length - 1 - i] != '0')
                    {
                        break;
                    }
                }
                if (sValue[sValue.Length - 1 - i] == '.')
                {
                    return sValue.Substring(0, sValue.Length - i - 1);
                }
                else
                {
                    return sValue.Substring(0, sValue.Length - i);
                }
            }
            return sValue;
        }
        #endregion

        private void RefreshUI()
        {
            //初始化机箱
            this.InitListSignalByHardChannel(this.m_ChannelTypeSelect.GetCurrentChannelTypeHardChannel(),
                this.m_ChannelTypeSelect.GetCurrentChannelTypeTriggerCondition(), this.GetCurrentTypeStoreLevel());
            this.InitMachineComboBox();
        }
        void InitMachineComboBox()
        {
            // The handler is detached first so that swapping ItemsSource and setting SelectedIndex
            // below does not fire it; it is reattached only after the list is filled, so an empty
            // or null channel list leaves it detached.
            cmbMac.SelectionChanged -= new SelectionChangedEventHandler(cmbMac_SelectionChanged);

            this.macSp.Visibility = Visibility.Collapsed;
            List<Channel.HardChannel> hardChannels = m_ChannelTypeSelect.GetCurrentChannelTypeHardChannel();

            cmbMac.ItemsSource = new List<MacInfo>();
            if (hardChannels == null || hardChannels.Count == 0)
            {
                return;
            } 
            //将其按照机箱分类
            Dictionary<string, List<Channel.HardChannel>> machineChannel = new Dictionary<string, List<Channel.HardChannel>>();

            string sName;
            int type, id;
            int groupId = 0, channelId = 0;
            string sIP;
            foreach (var item in hardChannels)
            {
                type = item.m_nInstrumentType;
                id = item.m_nMachineID;

                
                if (Channel.IniCfgQuery.IsExistControl(type))
                {
                    HardChannel.GetCollectInfo(type,id, ref groupId, ref channelId);

                    // Machines with a control unit are named by group and channel; the numbers are
                    // shown one-based, so groupId 0 and channelId 2 display as 1 and 3.
                    sName = string.Format(ObdeVio.MultiLanguage.GetText(38838),(groupId+1),(channelId+1));
                }
                else
                {
                    // Other machines are named by machine ID, shown one-based, so ID 0 displays as
                    // 1.
                    sName =string.Format(  ObdeVio.MultiLanguage.GetText(1109), (id + 1));
                }

                sIP = item.m_strMachineIP;
                if (!string.IsNullOrEmpty(sIP))
                {
                    sName += "(" + sIP + ")";
                }

                // Channels are grouped by display name, so two machines that format to the same
                // name and IP share one combo entry.
                if (machineChannel.ContainsKey(sName))
                {
                    machineChannel[sName].Add(item);
                }
                else
                {
                    machineChannel.Add(sName, new List<HardChannel>() { item });
                }
            }


            List<MacInfo> lst = new List<MacInfo>();
            foreach (var item in machineChannel.Keys)
            {
                lst.Add(new MacInfo() { m_MacName = item, Channels = machineChannel[item] });
            }

            if (lst == null || lst.Count == 0)
            {
                return;
            }
            // The "all" entry is always first and holds every channel of the current type, so
            // index 0 means no machine filter.
            lst.Insert(0, new MacInfo() { m_MacName = ALL, Channels = hardChannels });

            this.macSp.Visibility = Visibility.Visible;
            cmbMac.ItemsSource = lst;
            cmbMac.SelectedIndex = 0;
            // The first fill of the channel list happens here by a direct call, before the handler
            // is reattached.
            cmbMac_SelectionChanged(null, null);
            cmbMac.SelectionChanged += new SelectionChangedEventHandler(cmbMac_SelectionChanged);
        }

        /**
         * 根据通道类型获取他的所有通道
         * 目前是一类只有一个特征
         */
        void InitListSignalByHardChannel(List<HardChannel> hardChannels,
            List<TriggerCondition> lstTriggerCondition, List<LevelTrigCondition> lstCurrentHardWareSetTrigLevel)
        {
            listItem.Items.Clear();

            if (hardChannels == null || hardChannels.Count == 0 ||
                lstTriggerCondition == null || lstTriggerCondition.Count == 0)
                return;


            this.m_ChannelTypeSelect.SetStatus(false,false);

            //过滤不存在的数据?
            List<TriggerCondition> lstSourceDataWithMachine = lstTriggerCondition.Join(hardChannels,
                s => s.m_HardChannel, t => t, (s, t) => s).ToList();
            if (lstSourceDataWithMachine == null || lstSourceDataWithMachine.Count == 0)
                return;

            if (this.multiCb.IsChecked.Value)
            {
                // The "all" box is told apart from channel boxes only by this GUID string in its
                // DataContext; GetAllCheckBox relies on it.
                CheckBox ckAll = new CheckBox()
                {
                    Content = this.ALL,
                    FocusVisualStyle = null,
                    DataContext = ALLCHECKBOXGUID,
                };
                ckAll.Click += new RoutedEventHandler(ckAll_Click);
                this.listItem.Items.Add(ckAll);

                lstTriggerCondition.ForEach(F => F.IsConsiderWhenSetValue = true);
            }
            else//
            {
                //当前选择的通道三级联动信息
                LevelTrigCondition currentRukou = this.m_ChannelTypeSelect.GetRuKouItem();


                //必须利用此处判定哪些应该不被考虑，因为在换设备后，是不知道如何获取原本通道的
                List<TriggerCondition> lstCanUse = new List<TriggerCondition>();
                List<LevelTrigCondition> lstCanNotUse = new List<LevelTrigCondition>();
                foreach (var item in lstCurrentHardWareSetTrigLevel)
                {
                    // With no entry item every stored level counts as in use.
                    if (currentRukou == null || !SignalTrigHelper.IsSame(item, currentRukou))
                    {
                        lstCanNotUse.Add(item);
                    }
                }

                foreach (var item in lstSourceDataWithMachine)
                {
                    // Items with no signal are dropped here, but in multiple mode they reach the
                    // loop below unfiltered.
                    if (item != null && item.m_Signal != null)
                    {
                        HardWareSignal temp = item.m_Signal;
                        bool isExist = lstCanNotUse.Where(s =>
                        {
                            return SignalTrigHelper.IsSame(s, temp);
                        }).Count() > 0;
                        if (!isExist)
                        {
                            lstCanUse.Add(item);
                        }
                    }
                }

                lstSourceDataWithMachine = lstCanUse;
                lstSourceDataWithMachine.ForEach(F => F.IsConsiderWhenSetValue = true);
            }

            CheckBox ck;
            foreach (var item in lstSourceDataWithMachine)
            {
                // IsVisible marks which items the "all" box acts on; it is set here and never
                // cleared in this class.
                item.IsVisible = true;

                ck = new CheckBox()
                {
                    Content = item.m_Signal.ToString(),
                    FocusVisualStyle = null,
                    DataContext = item
                };

                // Two-way binding with PropertyChanged keeps IsCheck in step with the box at once,
                // so the click handlers read the new state.
                Binding bd = new Binding("IsCheck");
                bd.Mode = BindingMode.TwoWay;
                bd.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                ck.SetBinding(CheckBox.IsCheckedProperty, bd);
                ck.Click += new RoutedEventHandler(ckitem_Click);
                this.listItem.Items.Add(ck);
            }

            // Called again after the loop so the "all" box matches the items just added.
            SetCkAllStatus();
        }

        void ckAll_Click(object sender, RoutedEventArgs e)
        {
            CheckBox ck = sender as CheckBox;
            if (ck == null)
            {
                return;
            }

            List<TriggerCondition> targetTriggerItem = m_ChannelTypeSelect.GetCurrentChannelTypeTriggerCondition();
            bool isChecked = ck.IsChecked.Value;
            if (isChecked)
            {
                foreach (TriggerCondition item in targetTriggerItem)
                {
                    // Only items listed under the current machine filter are changed; hidden ones
                    // keep their state.
                    if (item.IsVisible)
                    {
                        item.IsCheck = true;
                        if (item.m_HardChannel != null)
                        {
                            HardChannel hardChannel = item.m_HardChannel;

                            // A new condition is built from the channel and signal each time, so
                            // any level edited earlier for that item is replaced.
                            LevelTrigCondition temp = new LevelTrigCondition();
                            SignalTrigHelper.CopyData(hardChannel, item.m_Signal, ref temp);

                            item.m_LevelTrigCondition = temp;
                        }
                    }
                }

            }
            else
            {
                foreach (TriggerCondition item in targetTriggerItem)
                {
                    if (item.IsVisible)
                    {
                        item.IsCheck = false;
                        // Clearing the condition together with IsCheck keeps SetChannelTrigger
                        // from saving an unchecked item, since it needs both.
                        item.m_LevelTrigCondition = null;
                    }
                }
            }

            ResetValueWhenSelectChannelChanged();
        }

        void ckitem_Click(object sender, RoutedEventArgs e)
        {
            CheckBox ck = sender as CheckBox;
            TriggerCondition data = ck.DataContext as TriggerCondition;//直接修改值
            if (data == null)
            {
                return;
            }

            HardChannel hardChannel = data.m_HardChannel;

            if (hardChannel == null)
            {
                return;
            }

            // In single mode every other item of every channel type is cleared first, so at most
            // one condition stays set.
            if (!multiCb.IsChecked.Value)
            {
                //清空其他选项的选择
                List<List<TriggerCondition>> allItem = m_ChannelTypeSelect.GetAllTrigCondition();

                foreach (List<TriggerCondition> allList in allItem)
                {

                    foreach (TriggerCondition item in allList)
                    {
                        if (item != data)
                        {
                            item.IsCheck = false;
                            item.m_LevelTrigCondition = null;
                        }
                    }
                }
                //处理该选项
                if (ck.IsChecked.Value)
                {
                    LevelTrigCondition temp = new LevelTrigCondition();
                    SignalTrigHelper.CopyData(hardChannel, data.m_Signal, ref temp);
                    data.m_LevelTrigCondition = temp;
                }
                else
                {
                    data.m_LevelTrigCondition = null;
                }
            }
            else
            {
                if (ck.IsChecked.Value)
                {
                    LevelTrigCondition temp = new LevelTrigCondition();
                    SignalTrigHelper.CopyData(hardChannel, data.m_Signal, ref temp);
                    data.m_LevelTrigCondition = temp;
                }
                else
                {
                    data.m_LevelTrigCondition = null;
                }
            }

            // The level editor is reset before the "all" box is updated so it reflects the new
            // selection.
            ResetValueWhenSelectChannelChanged();
            SetCkAllStatus();
        }
        protected virtual void ResetValueWhenSelectChannelChanged()
        {
            this.m_TrigSetup.ResetValueWhenSelectChannelChanged();
        }

        void multiCb_Click(object sender, RoutedEventArgs e)
        {
            //清除原本的选择
            List<List<TriggerCondition>> allItem = m_ChannelTypeSelect.GetAllTrigCondition();
            foreach (List<TriggerCondition> allList in allItem)
            {
                foreach (TriggerCondition item in allList)
                {
                    if (item != null)
                    {
                        item.m_LevelTrigCondition = null;
                        item.IsCheck = false;
                    }
                }
            }
            if (this.multiCb.IsChecked.Value)
            {
                // In multiple mode every item whose signal is already stored starts checked with a
                // fresh condition copied from its channel.
                List<LevelTrigCondition> lstData = GetAllStoreLevel();
                foreach (List<TriggerCondition> trigItem in allItem)
                {
                    foreach (TriggerCondition item in trigItem)
                    {
                        if (item!=null)
                        {
                            bool isExist =SignalTrigHelper.IsExist(lstData, item.m_Signal);
                            if (isExist)
                            {
                                item.IsCheck = true;
                                LevelTrigCondition temp = new LevelTrigCondition();
                                SignalTrigHelper.CopyData(item.m_HardChannel, item.m_Signal, ref temp);
                                item.m_LevelTrigCondition = temp;
                            }
                        }
                    }
                }
            }
            else
            {
                // In single mode only the backed-up entry item is restored; a copy is used so
                // edits in the dialog do not change the backup.
                LevelTrigCondition RuKouBackUpItem = this.m_ChannelTypeSelect.GetRuKouBackUpItem();

                LevelTrigCondition defaultTarget = null;
                if (RuKouBackUpItem != null)
                {
                    defaultTarget = new LevelTrigCondition();
                    SignalTrigHelper.CopyData(RuKouBackUpItem, ref defaultTarget);
                }
                //Specific target 
                foreach (List<TriggerCondition> trigItem in allItem)
                {
                    foreach (TriggerCondition item in trigItem)
                    {
                        if ((item != null)&&(item.m_HardChannel!=null))
                        {
                            bool isSame =SignalTrigHelper.IsSame(defaultTarget, item.m_Signal);
                             
                            if (isSame)
                            {
                                item.IsCheck = true;
                                item.m_LevelTrigCondition = defaultTarget;
                                // The break only leaves the inner list, so a match in each channel
                                // type can still be checked.
                                break;//因为是单选，所以此处需要添加break
                            }
                        }
                    }
                }
            }

            // The machine filter goes back to "all" so the rebuilt selection is fully visible.
            this.AllMachine();
        }
        //选择所有机箱
        void AllMachine()
        {
            // Detaching around the index change stops the handler from running twice, once from
            // the event and once from the direct call below.
            cmbMac.SelectionChanged -= new SelectionChangedEventHandler(cmbMac_SelectionChanged);
            cmbMac.SelectedIndex = 0;
            // The list is rebuilt by a direct call because the event does not fire when the index
            // was already 0.
            cmbMac_SelectionChanged(null, null);
            cmbMac.SelectionChanged += new SelectionChangedEventHandler(cmbMac_SelectionChanged);
        }

        void SetCkAllStatus()
        { 
            CheckBox ckall = this.GetAllCheckBox();
            if (ckall != null)
            {
                ckall.IsChecked = this.IsAllCheckBoxChecked();
            }
        }
        /// <summary>
        /// 当前是否全选
        /// </summary>
        /// <returns></returns>
        bool IsAllCheckBoxChecked()
        {
            bool isChecked = true;
            CheckBox ckall = this.GetAllCheckBox();
            // Every list item is a CheckBox; the cast would throw otherwise. With only the "all"
            // box present the result is true.
            foreach (CheckBox itemck in this.listItem.Items)
            {
                if (itemck != ckall)
                {
                    if (itemck.IsChecked.Value != true)
                    {
                        isChecked = false;
                        break;
                    }
                }
            }
            return isChecked;
        }

        CheckBox GetAllCheckBox()
        {
            CheckBox ckAll = null;
            foreach (CheckBox item in this.listItem.Items)
            {
                // DataContext is a GUID string for the "all" box and a TriggerCondition for the
                // rest; ToString on the latter is compared against the GUID.
                if (item.DataContext.ToString() == ALLCHECKBOXGUID)
                {
                    ckAll = item;
                    break;
                }
            }
            return ckAll;
        }

        void cmbMac_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            listItem.Items.Clear();

            object macInfoVal = this.cmbMac.SelectedItem;
            if (!(macInfoVal is MacInfo))
            {
                return;
            }
            MacInfo macInfo = (MacInfo)macInfoVal;

            InitListSignalByHardChannel(macInfo.Channels, this.m_ChannelTypeSelect.GetCurrentChannelTypeTriggerCondition(), GetCurrentTypeStoreLevel());
            this.ResetValueWhenSelectChannelChanged();

            SetCkAllStatus();
        }

        /// <summary>
        /// Writes the dialog's choices back to m_SignalTrig and then applies them; only call this
        /// after the dialog has been set up.
        /// </summary>
        public void SetChannelTrigger()
        {
            //首先用于保存内容 目前没办法保存跨通道类型的数据
            List<List<TriggerCondition>> allItem =m_ChannelTypeSelect.GetAllTrigCondition();

            // Multiple mode works out a difference: stored levels not chosen are removed, chosen
            // ones not stored are added, and ones in both are updated in place.
            if (this.multiCb.IsChecked.Value)
            {
                //之前存储的参数
                List<LevelTrigCondition> lstStoreAll =this.GetAllStoreLevel();

                List<TriggerCondition> lstSelectAll = new List<TriggerCondition>();
                //检查是否已经被选择的，还应该会考虑多通道类型（暂时无此功能）
                foreach (List<TriggerCondition> trigItem in allItem)
                {
                    foreach (TriggerCondition item in trigItem)
                    {
                        if (item.m_LevelTrigCondition != null && item.IsCheck)
                        {
                            lstSelectAll.Add(item);
                        }
                    }
                } 

                List<LevelTrigCondition> lstNeedRemove = new List<LevelTrigCondition>();
                List<LevelTrigCondition> lstAdd=lstSelectAll.Select(s=>s.m_LevelTrigCondition).ToList();

                foreach (var item in lstStoreAll)
                {
                    LevelTrigCondition temp = null;
                    //不存在的应该被移除
                    bool isNotExist = !SignalTrigHelper.IsExist(lstAdd, item,out temp);

                    if (isNotExist)
                    {
                        lstNeedRemove.Add(item);
                    }
                }

                //找出新的特征经行添加
                List<LevelTrigCondition> lstAddSignal = new List<LevelTrigCondition>();
                LevelTrigCondition temp1 = null;
                foreach (var item in lstSelectAll)
                {
                    //不存在是增加
                    bool isNotExist = !SignalTrigHelper.IsExist(lstStoreAll, item.m_LevelTrigCondition,out temp1);

                    if (isNotExist)
                    {
                        lstAddSignal.Add(item.m_LevelTrigCondition);
                    }
                    else
                    {
                        // A level already stored is overwritten with the edited values instead of
                        // being removed and added again.
                        SignalTrigHelper.CopyData(item.m_LevelTrigCondition, ref temp1);
                    }
                }

                // Removal runs before adding so a level that moved does not exist twice.
                m_SignalTrig.RemoveListTrigger(lstNeedRemove);
                m_SignalTrig.AddListTrigger(lstAddSignal);
            }
            else
            {
                List<LevelTrigCondition> lstSelectAll = new List<LevelTrigCondition>();
                //检查是否已经被选择的，还应该会考虑多通道类型（暂时无此功能）
                foreach (List<TriggerCondition> trigItem in allItem)
                {
                    foreach (TriggerCondition item in trigItem)
                    {
                        // The break takes only the first checked item of each channel type; only
                        // the first of those is then saved.
                        if (item.m_LevelTrigCondition!=null&&item.IsCheck)
                        {
                            lstSelectAll.Add(item.m_LevelTrigCondition);
                            break;
                        }
                    }
                } 

                //找出新的特征
                LevelTrigCondition targetM_LevelTrigCondition = this.m_ChannelTypeSelect.GetRuKouItem();

                if (lstSelectAll.Count >0 )
                {
                    // With no entry item a new stored level is added; otherwise the entry item is
                    // overwritten in place.
                    if (targetM_LevelTrigCondition == null)
                    { 
                        LevelTrigCondition temp = new LevelTrigCondition();
                        SignalTrigHelper.CopyData(lstSelectAll[0], ref temp);
                        m_SignalTrig.AddTrigger(temp); 
                    }
                    else
                    {
                        SignalTrigHelper.CopyData(lstSelectAll[0], ref targetM_LevelTrigCondition);
                    } 
                }
                else
                {
                    // With nothing chosen in single mode the entry item is removed, which may be
                    // null.
                    m_SignalTrig.RemoveTrigger(targetM_LevelTrigCondition);
                } 
            }
             
            // Applies the stored levels once all changes are made.
            m_SignalTrig.SetChannelTrigger();
        }

        #region 数据层面
        void btnCancle_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        List<LevelTrigCondition> GetCurrentTypeStoreLevel()
        {
            //已经存储的级别
            List<LevelTrigCondition> storeLeves = this.GetFeachItems(this.m_ChannelTypeSelect.GetChannelType());
            return storeLeves;
        }

        List<LevelTrigCondition> GetAllStoreLevel()
        {


            return m_SignalTrig.GetStoreLevel();
        }

        protected virtual BaseTrigSetup CreateBaseTrigSetup()
        {
            return new TrigLevelView() { Margin = new Thickness(0, 5, 0, 0) };
        }
        #endregion

        protected virtual void Dispose()
        {
            if (m_ChannelTypeSelect != null)
            {
                m_ChannelTypeSelect.GetFirstFeachItem -= new Func<ChannelType, LevelTrigCondition>(GetFirstFeachItem);
                m_ChannelTypeSelect.ChannelTypeChanged -= new Action(ChannelTypeChanged);

                m_ChannelTypeSelect.Dispose();
            }
        }
    }

    /// <summary>
    /// 专门用于环境示波系统
    /// </summary>
    class HLSampleTriggerSetupWindow : TriggerSetupWindow
    {
        protected override List<ChannelType> GetSupportChannelType()
        {
            return new List<ChannelType>() { ChannelType.AnalogChannel, ChannelType.IoChannel };
        }
        protected override BaseTrigSetup CreateBaseTrigSetup()
        {
            //获取对应的通道类型以便确定其

            ChannelType curr = this.m_ChannelTypeSelect.GetChannelType();
            BaseTrigSetup ret = null;

            CommonIniFile iniFile = new CommonIniFile(ValteRio.HardWareCfgPath);
            // Any nonzero value of IsBetonProject in the hardware config turns on the value editor
            // for analog channels.
            bool isBetonProject = iniFile.ReadInt("SystemParameter", "IsBetonProject", 0) != 0;
            if (ChannelType.AnalogChannel == curr)
            {
                if (isBetonProject)
                {
                    ret = new TrigValueView() { Margin = new Thickness(0, 5, 0, 0) };

                    ((TrigValueView)ret).m_tbUnit.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    ret = new TrigLevelView() { Margin = new Thickness(0, 5, 0, 0) };
                }
                
            }
            else if (ChannelType.IoChannel == curr)
            {
                ret = new HighLowPolarityView() { Margin = new Thickness(0, 5, 0, 0) };
            }

            // For any other channel type this returns null, which CreateTrigSetupView then adds to
            // the panel.
            return ret;
        } 
    }
}
