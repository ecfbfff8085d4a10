/*
 * Hosts the calibration parameter panel: the user picks a calibration item, an optional
 * calibration scope, a measuring device and a set of channels, and the panel passes those choices
 * to the embedded template control. A change of item or scope may stop sampling, rewrite
 * acquisition types on hardware channels and rebind the channel list. The list always starts with
 * an "all" row at index 0, and every selection helper skips that row. The shared DemarcateEnv
 * singleton carries the current item, the current scope and the "parameters downloaded" flag,
 * which edits clear and a finished download sets. Download, calibration, view and resistance-test
 * actions reach outside listeners only through the panel's own events and dialogs.
 */
using Channel;
using DORVAREN.Demarcate.Sensor.Model;
using ObdeVio;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DORVAREN.Demarcate
{
    /// <summary>
    /// DemarcateParameter.xaml 的交互逻辑
    /// </summary>
    public partial class DemarcateParameter : UserControl
    {
        public DemarcateParameter()
        {
            InitializeComponent();
            // Makes XAML bindings on this control resolve against its own properties, such as
            // Precision, rather than an inherited data context.
            DataContext = this;
            // The precision text starts hidden, and each item change hides it again.
            txtPrecision.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Precision is a float dependency property with a default of 0, so it can be bound from
        /// XAML; PrecisionChanged rescales every value written to it.
        /// </summary>
        public static readonly DependencyProperty PrecisionProperty =
            DependencyProperty.Register
            (
                "Precision",
                typeof(float),
                typeof(DemarcateParameter),
                new UIPropertyMetadata(0.0f, new PropertyChangedCallback(PrecisionChanged))
            );

        public float Precision
        {
            get { return (float)GetValue(PrecisionProperty); }
            set { SetValue(PrecisionProperty, value); }
        }

        /// <summary>
        /// Re-entrancy guard for PrecisionChanged: the callback writes Precision itself, which
        /// would otherwise call back into it without end.
        /// </summary>
        private bool m_inPrecisionChanged = false;

        /// <summary>
        /// Stores the entered value times the selected item's coefficient. Example: entering 0.1
        /// with a coefficient of 1000 first writes 0.1 back (the same value, so no new callback),
        /// then writes 100, whose callback returns at once because the guard is set. With no item
        /// selected, the value stays as entered.
        /// </summary>
        private static void PrecisionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) 
        {
            DemarcateParameter dPara = d as DemarcateParameter;
            if (dPara.m_inPrecisionChanged) return;
            dPara.m_inPrecisionChanged = true;
            try
            {
                dPara.Precision = Convert.ToSingle(e.NewValue);
                if (dPara.DemarcateItem != null) 
                {
                    dPara.Precision *= dPara.DemarcateItem.Coefficient;
                }
            }
            finally
            {
                // Clearing the flag in finally makes sure a throwing conversion or coefficient
                // read cannot leave later changes ignored.
                dPara.m_inPrecisionChanged = false;
            }
        }

        /// <summary>
        /// 选中的通道
        /// </summary>
        private List<ChannelCheckedItem> SelectedChannelCheckedItem
        {
            // Starts at index 1 to skip the "all" row that BindChannelListBox puts first; rows
            // that are not ChannelCheckedItem are skipped too.
            get
            {
                List<ChannelCheckedItem> chns = new List<ChannelCheckedItem>();
                for (int i = 1; i < listBoxChannels.Items.Count; i++)
                {
                    ChannelCheckedItem item = listBoxChannels.Items[i] as ChannelCheckedItem;
                    if (item != null && item.IsSelect)
                    {
                        chns.Add(item);
                    }
                }
                return chns;
            }
        }

       
        /// <summary>
        /// Returns the channel keys of the ticked rows in list order, leaving out the "all" row;
        /// callers test Count to see whether anything is ticked.
        /// </summary>
        public List<Channel_Key> SelectedSignal
        {
            get
            {
                List<Channel_Key> chns = new List<Channel_Key>();
                for (int i = 1; i < listBoxChannels.Items.Count; i++)
                {
                    ChannelCheckedItem item = listBoxChannels.Items[i] as ChannelCheckedItem;
                    if (item != null && item.IsSelect)
                    {
                        chns.Add(item.Channel);
                    }
                }
                return chns;
            }
            // The setter only ticks rows whose machine ID and machine channel ID match a given
            // key; it never unticks rows that are already ticked. It then ticks the "all" row only
            // if the number of matches equals the number of channel rows, e.g. 3 matches with 4
            // items (all row plus 3 channels) ticks it.
            set
            {
                int nCount = 0;
                for (int i = 0; i < value.Count; i++)
                {
                    for (int j = 1; j < listBoxChannels.Items.Count; j++)
                    {
                        ChannelCheckedItem item = listBoxChannels.Items[j] as ChannelCheckedItem;
                        if (item != null && item.Channel.m_nMachineID == value[i].m_nMachineID && item.Channel.m_nMacChnID == value[i].m_nMacChnID)
                        {
                            item.IsSelect = true;
                            ++nCount;
                        }
                    }
                }
                

                ChannelCheckedItem item0 = listBoxChannels.Items[0] as ChannelCheckedItem;
                if (item0 != null)
                {
                    item0.IsSelect = nCount == listBoxChannels.Items.Count - 1;
                }
            }
        }

        ///// <summary>
        ///// 传感器通道
        ///// </summary>
        public List<MainSensorParam> SelectedSensor
        {
            // Reads the sensor file again on every get, so each call returns new objects that
            // reflect the file's current contents.
            get
            {
                List<MainSensorParam> sensorParams = GetSensorsFromXml();
                return sensorParams;
            }
        }

        /// <summary>
        /// 从XML中获取传感器参数
        /// </summary>
        /// <returns></returns>
        private List<MainSensorParam> GetSensorsFromXml()
        {
            List<MainSensorParam> sensorParams = new List<MainSensorParam>();
            // Expects a "Sensors" root element whose "Sensor" children each carry a SensorId
            // attribute; each sensor then loads its remaining fields from its own node.
            System.Xml.XmlDocument doc = Utility.NewXmlDoc(DemarcateCfgFile.DemarcateSensor);
            System.Xml.XmlNode xn = doc.SelectSingleNode("Sensors");
            System.Xml.XmlNodeList xnl = xn.SelectNodes("Sensor");
            int i = 1;
            foreach (System.Xml.XmlNode SensorNode in xnl)
            {
                string sensorid = SensorNode.Attributes["SensorId"].Value;
                MainSensorParam mainSensor = new MainSensorParam();
                mainSensor.SensorId = sensorid;
                // Index is a 1-based position in file order: the first Sensor node gets 1, the
                // second 2, and so on.
                mainSensor.Index = i;
                mainSensor.Load(SensorNode);
                ++i;
                sensorParams.Add(mainSensor);
            }
            return sensorParams;
        }
        /// <summary>
        /// Reads and writes straight through the item combo's selection, so it is null when nothing
        /// is selected or the selected entry is not a DemarcateItem.
        /// </summary>
        public DemarcateItem DemarcateItem
        {
            get { return cbDemarcateItems.SelectedItem as DemarcateItem; }
            set { cbDemarcateItems.SelectedItem = value; }
        }
        /// <summary>
        /// 加载
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Without a main controller the environment calls below cannot run, so the panel stays
            // unfilled until RefreshDecmarcateItems is called explicitly.
            if (DemarcateEnv.Instance.SysMainController == null)
            {
                return;
            }

            //参数设置控件
            RefreshDecmarcateItems();
        }

        /// <summary>
        /// 刷新项目类型与通道列表
        /// </summary>
        public void RefreshDecmarcateItems()
        {
            // Only the sample rate is used: it decides which calibration items ReadSupportedItems
            // offers.
            int nSampleRate = 0, nBlockTime = 0;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out nSampleRate, out nBlockTime);
            List<DemarcateItem> lstDemarcateItem = DemarcateItemFactory.ReadSupportedItems(nSampleRate);
            cbDemarcateItems.ItemsSource = lstDemarcateItem;
            if (lstDemarcateItem.Count > 0)
            {
                // Setting the index raises the combo's SelectionChanged, so any handler attached
                // to it runs here, before the machine list below is rebuilt.
                cbDemarcateItems.SelectedIndex = 0;
            }
            // Takes the measure types from the environment's current item; with no current item
            // the list is empty.
            List<MEASURE_TYPE> measureType = new List<MEASURE_TYPE>();
            if (DemarcateEnv.Instance.CurrentDemarcateItem != null)
            {
                measureType = DemarcateEnv.Instance.CurrentDemarcateItem.MeasureType;
            }
            List<ChannelGroup> actChnGroup = DemarcateEnv.Instance.ReadChannelGroups();
            cbMachineList.Items.Clear();
            // Entry 0 is the "all devices" text, and entry k (k ≥ 1) stands for group k-1 in the
            // list stored in Tag, shown as its 1-based group ID plus its IP. For example, group ID
            // 0 shows as "1" followed by the separator text and the IP.
            cbMachineList.Items.Add(MultiLanguage.GetText(35368));
            foreach (ChannelGroup chnGroup in actChnGroup)
            {
                cbMachineList.Items.Add(string.Format("{0}"+MultiLanguage.GetText(35369)+"{1}", chnGroup.GetChannelGroupID()+1, chnGroup.GetMachineIP()));
            }
            // Tag keeps the group list so the selection handlers can map a combo index back to a
            // group by subtracting 1.
            cbMachineList.Tag = actChnGroup;
            cbMachineList.SelectedIndex = 0;
            if (actChnGroup.Count < 1)
            {
                cbMachineList.Visibility = Visibility.Hidden;
            }
            else
            {
                cbMachineList.Visibility = Visibility.Visible;
            }
            // -1 binds the channels of all groups, which matches entry 0 selected above.
            BindChannelListBox(measureType, -1);
            // This final check decides the combo's visibility: it shows only when there is more
            // than one group, so a single group hides it again after the visible state set above.
            // The label text changes with it.
            if (actChnGroup.Count > 1)
            {
                textChannel.Text =MultiLanguage.GetText(35370);
                cbMachineList.Visibility = Visibility.Visible;
            }
            else 
            {
                cbMachineList.Visibility = Visibility.Hidden;
                textChannel.Text = MultiLanguage.GetText(35371);
            }
        }
        public int SelectedChnGroupId
        {
            // Returns 0 when there are no groups, -1 when the "all" entry (index 0) or nothing is
            // selected, and otherwise the group ID of Tag[index-1]. Example: index 2 gives the ID
            // of the second stored group.
            get
            {
                List<ChannelGroup> lstChnGroup = cbMachineList.Tag as List<ChannelGroup>;
                if (lstChnGroup == null || lstChnGroup.Count < 1) return 0;
                int nChnGroupId = cbMachineList.SelectedIndex - 1;
                List<ChannelGroup> lstM = cbMachineList.Tag as List<ChannelGroup>;
                int nM=-1;
                if(nChnGroupId>=0 && lstM!=null && nChnGroupId < lstM.Count)
                {
                    nM=lstM[nChnGroupId].GetChannelGroupID();
                }
                return nM;
            }
        }
        public DemarcateScope DemarcateScope
        {
            get 
            {
                // The scope combo's Tag holds the scope list that matches its entries; with no
                // list this falls back to System.
                List<DemarcateScope> lstScope = cbDecmarcateScope.Tag as List<DemarcateScope>;
                if (lstScope == null || lstScope.Count < 1) 
                {
                    return DemarcateScope.System;
                }
                // A selected index of -1 (nothing selected, e.g. right after Items.Clear) is
                // clamped to 0, so the first scope in Tag is returned.
                int index = cbDecmarcateScope.SelectedIndex <= 0 ? 0 : cbDecmarcateScope.SelectedIndex;
                return lstScope[index];
            }
        }
        /// <summary>
        /// Scope captured by the last BindChannelListBox call; only the scope-aware channel query
        /// reads it.
        /// </summary>
        private DemarcateScope m_prevScope = DemarcateScope.System;
        /// <summary>
        /// Rebuilds the channel list for the given measure types and group (-1 means all groups),
        /// ticks every row, and then pushes the selection into the template control. Every path
        /// that changes item, scope or machine ends here.
        /// </summary>
        private void BindChannelListBox(List<MEASURE_TYPE>  measureType,int chnGroupId)
        {
            m_prevScope = DemarcateScope;
            //可用的采集通道列表
            List<HardChannel> usefulChns = null;
            // Items with Opsonic set filter channels by the current scope as well as by group;
            // other items choose the overload by whether a group was given.
            if (DemarcateItem != null && DemarcateItem.Opsonic)
            {
                usefulChns = DemarcateEnv.Instance.UsefullChannels(measureType, chnGroupId, m_prevScope);
            }
            else
            {
                if (chnGroupId < 0)
                {
                    usefulChns = DemarcateEnv.Instance.UsefullChannels(measureType);
                }
                else
                {
                    usefulChns = DemarcateEnv.Instance.UsefullChannels(measureType, chnGroupId);
                }
            }
            List<ChannelCheckedItem> chnCheckedItems = new List<ChannelCheckedItem>();
            // The "all" row has Id -1, which OnChannelItemClicked uses to recognise it, and it
            // starts ticked because every channel row does.
            ChannelCheckedItem all = new ChannelCheckedItem();
            all.Id = -1;
            all.ChannelName =MultiLanguage.GetText(35372);
            all.IsSelect = true;
            chnCheckedItems.Add(all);
            for (int i = 0; i < usefulChns.Count; i++) 
            {
                //设备id,通道号,通道名称,物理通道
                Algorithm.Signal tSig = DemarcateEnv.Instance.OnlineAnalysisTime.GetSignalBaseHardChannel(usefulChns[i]);
                if (tSig != null)
                {
                    Channel_Key key = new Channel_Key(usefulChns[i]);
                    ChannelCheckedItem chnCheckedItem = new ChannelCheckedItem();
                    chnCheckedItem.Id = i;
                    chnCheckedItem.Channel = key;
                    chnCheckedItem.ChannelName = tSig.GetName();
                    chnCheckedItem.IsSelect = true;
                    chnCheckedItems.Add(chnCheckedItem);
                }
            }
            listBoxChannels.ItemsSource = chnCheckedItems;
            // The template needs the new selection before InitializeTemplate, otherwise it would
            // lay out the previous channels.
            m_templateControl.SelectedChannel = SelectedSignal;
            m_templateControl.InitializeTemplate();
        }

        //通道列表的CheckBox被点击时
        private void OnChannelItemClicked(object sender, RoutedEventArgs e)
        {
            CheckBox chkbox = sender as CheckBox;
            if (chkbox == null) return;
            ChannelCheckedItem chnCheckedItem = chkbox.DataContext as ChannelCheckedItem;
            if (chnCheckedItem == null) return;
            //全选
            if (chnCheckedItem.Id < 0)
            {
                ChannelCheckedItem  item00 = listBoxChannels.Items[0] as ChannelCheckedItem;
                for (int i = 1; i < listBoxChannels.Items.Count; i++)
                {
                    ChannelCheckedItem item = listBoxChannels.Items[i] as ChannelCheckedItem;
                    item.IsSelect = item00.IsSelect;
                }
            }
            else
            {
                // A click on a channel row recounts the ticked channels and ticks the "all" row
                // only when all are ticked. Example: 4 items (all row plus 3 channels) with 3
                // ticked ticks it, and 2 ticked unticks it.
                ChannelCheckedItem item00 = listBoxChannels.Items[0] as ChannelCheckedItem;
                int nCount = 0;
                for (int i = 1; i < listBoxChannels.Items.Count; i++)
                {
                    ChannelCheckedItem item = listBoxChannels.Items[i] as ChannelCheckedItem;
                    if (item.IsSelect) 
                    {
                        nCount++;
                    }
                }
                item00.IsSelect = nCount == listBoxChannels.Items.Count - 1;
            }
            m_templateControl.SelectedChannel = SelectedSignal;
            m_templateControl.InitializeTemplate();
        }

        /// <summary>
        /// 选择项目类型事件
        /// </summary>
        public event EventHandler<SelectedChangedDecmarcateItemChangedEventArgs> SelectedDecmarcatedItemChanged;

        //选中项目类型
        private void OnSelectedDecmarcateItemChanged(object sender, SelectionChangedEventArgs e)
        {
           // Any item change invalidates the downloaded parameters: the flag is cleared and the
           // download button turns red until OnDownloadCompleted turns it black.
           DemarcateEnv.Instance.SysMainController.ShowTip(MultiLanguage.GetText(35373), false);
           DemarcateEnv.Instance.IsParameterDownloaded = false;
            btnDownload.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
            DemarcateItem item = cbDemarcateItems.SelectedItem as DemarcateItem;
            if (item == null) return;

            // The resistance-test button depends on the environment's special-calibration flag,
            // not on the item.
            if (DemarcateEnv.IsSpecial43018Demarcate)
            {
                btnResistanceTest.Visibility = Visibility.Visible;
            }
            else
            {
                btnResistanceTest.Visibility = Visibility.Collapsed;
            }
            btnChnCoffie.Visibility = item.SupportRevise ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            txtPrecision.Visibility = Visibility.Hidden;

            lbDirection.Visibility = cbDirection.Visibility = item.EnableSwitchDirection ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            lbPrecision.Visibility = cbDecmarcateScope.Visibility = item.Opsonic ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

            // The handler is detached while the direction is set from the item, so the direction
            // combo does not write the value straight back into item.IsHorizontalGrid or
            // reinitialise the template. Index 0 means horizontal grid and 1 vertical.
            cbDirection.SelectionChanged -= new SelectionChangedEventHandler(OnSelectedGridDirectionChanged);
            if (item.IsHorizontalGrid)
            {
                cbDirection.SelectedIndex = 0;
            }
            else
            {
                cbDirection.SelectedIndex = 1;
            }
            cbDirection.SelectionChanged += new SelectionChangedEventHandler(OnSelectedGridDirectionChanged);
            // Items with Opsonic set rebuild the scope list. Sampling stops first, because the
            // branches below may change channel acquisition types on the hardware.
            if (item.Opsonic)
            {
                cbDecmarcateScope.Items.Clear();
                // Detached so that filling the combo and selecting index 0 below does not run the
                // scope-change handler.
                cbDecmarcateScope.SelectionChanged -= new SelectionChangedEventHandler(OnSelectedDecmarcateScopeChanged);
                DemarcateEnv.Instance.SysMainController.StopSample(false);
                List<DemarcateScope> lstScope = new List<DemarcateScope>();
                GroupChannelManage chnManage = DemarcateEnv.Instance.SysMainController.GetOnLineGroupChannelManage();
                List<HardChannel> lstChannel = chnManage.GetAllCalibrateAcqChannel();
                List<HardChannel> lstOpsonin1 = chnManage.GetFirstLevelAmpChannel();
                // With first-level amplifier channels present the scopes are FirstOpsonin then
                // ShuCai. Otherwise only ShuCai is offered, after any second-level amplifier
                // channels have been switched to their calibration acquisition type.
                if (lstOpsonin1.Count > 0)
                {
                    lstScope.Add(DemarcateScope.FirstOpsonin);
                    lstScope.Add(DemarcateScope.ShuCai);
                }
                else
                {
                    List<HardChannel> lstOpsonin2 = lstChannel.Where(chn => chn.m_bExistSecondAmp).ToList();
                    if (lstOpsonin2.Count > 0)
                    {
                        // The combo was cleared but its Tag still holds the previous scope list,
                        // so DemarcateScope here reads that list's first entry, or System if there
                        // was none; ShuCai picks template 1 and any other scope picks 2.
                        int nTemplate = DemarcateScope == DemarcateScope.ShuCai ? 1 : 2;

                        List<Channel_Key> lstOpsonin2Chn = new List<Channel_Key>();
                        foreach (HardChannel hardChn in lstOpsonin2)
                        {
                            Channel_Key chnkey = new Channel_Key(hardChn);
                            lstOpsonin2Chn.Add(chnkey);
                        }
                        DemarcateEnv.Instance.HardWare.SelectAutoCheckType(true, nTemplate, lstOpsonin2Chn);
                        DemarcateEnv.Instance.SysMainController.ShowTip(MultiLanguage.GetText(35374), false);

                        List<Channel_Key> lstChnChgType = new List<Channel_Key>();
                        foreach (HardChannel hardChn in lstOpsonin2)
                        {
                            Channel_Key chnkey = new Channel_Key(hardChn);
                            //改变采集类型
                            int nChn2Type = hardChn.GetCalibrateAcqChannelType();
                            // Only channels whose calibration acquisition type differs from their
                            // current type are rewritten and collected, so SetupHardWare is sent
                            // just the changed channels.
                            if (nChn2Type != hardChn.ChannelType)
                            {
                                DemarcateEnv.Instance.HardWare.ModifyParam(chnkey, 101, nChn2Type.ToString(), false, true);
                                DemarcateEnv.Instance.HardWare.GetParamSelectValue(hardChn, 5);
                                lstChnChgType.Add(chnkey);
                            }
                        }
                        DemarcateEnv.Instance.HardWare.SetupHardWare(lstChnChgType);
                        DemarcateEnv.Instance.SysMainController.HideTip();
                    }
                    // ShuCai is added on this path whether or not any second-level channels
                    // existed, so lstScope is never empty and lstScope[0] below is valid.
                    lstScope.Add(DemarcateScope.ShuCai);
                }
                foreach (DemarcateScope sc in lstScope)
                {
                    cbDecmarcateScope.Items.Add(sc.GetDescription());
                }
                // Index 0 is selected before Tag is set and while the handler is detached, so the
                // new first scope becomes current without OnSelectedDecmarcateScopeChanged
                // running.
                cbDecmarcateScope.SelectedIndex = 0;
                cbDecmarcateScope.Tag = lstScope;
                DemarcateEnv.CurrentDemarcateScope = lstScope[0];
                //参数采样
                DemarcateEnv.Instance.SysMainController.ForceScopeSample();
                // lstScope always has at least one entry here, so the handler is always attached
                // again.
                if (lstScope.Count > 0)
                {
                    cbDecmarcateScope.SelectionChanged += new SelectionChangedEventHandler(OnSelectedDecmarcateScopeChanged);
                }
            }
            btnTemplateCfg.Content = item.Configurable ? MultiLanguage.GetText(35375) : MultiLanguage.GetText(35376);
            // Items that show no parameters need no download, so the flag is set at once and the
            // view and resistance checks will not block on it.
            if (item.ShowParameter)
            {
                btnDownload.Visibility = Visibility.Visible;
            }
            else
            {
                btnDownload.Visibility = Visibility.Collapsed;
                DemarcateEnv.Instance.IsParameterDownloaded = true;
            }
            // Set before binding, because OnSelectedMachineChanged and the scope handler read the
            // current item's measure types from the environment.
            DemarcateEnv.Instance.CurrentDemarcateItem = item;

            m_templateControl.SelectedChannel = SelectedSignal;
            m_templateControl.ChangeDemarcateItem(item);
            m_templateControl.InitializeTemplate();
            int nMachineId = cbMachineList.SelectedIndex;
            List<ChannelGroup> chnManges = cbMachineList.Tag as List<ChannelGroup>;
            int nChnGroupId;
            // Machine index 0 ("all") maps to -1. Index k ≥ 1 maps to the ID of Tag[k-1]; with no
            // stored groups, or a negative index, the group ID is 0. Example: index 2 gives the ID
            // of the second stored group.
            if (nMachineId == 0)
            {
                nChnGroupId = -1;
            }
            else
            {
                nChnGroupId = (chnManges == null || chnManges.Count < 1 || nMachineId < 0) ? 0 : chnManges[nMachineId - 1].GetChannelGroupID();
            }
            BindChannelListBox(item.MeasureType, nChnGroupId);
            DemarcateEnv.Instance.SysMainController.HideTip();
           
            // Raised last, so listeners see the new item, the rebuilt scope list and the rebound
            // channels.
            if (SelectedDecmarcatedItemChanged != null)
            {
                SelectedChangedDecmarcateItemChangedEventArgs arg = new SelectedChangedDecmarcateItemChangedEventArgs(item);
                SelectedDecmarcatedItemChanged(this, arg);
            }
        }

        private void OnSelectedGridDirectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Acts only while the direction combo is visible, i.e. only for items with
            // EnableSwitchDirection.
            if (cbDirection.Visibility != Visibility.Visible) return;
            bool ishoz = cbDirection.SelectedIndex == 0;
            DemarcateItem item = cbDemarcateItems.SelectedItem as DemarcateItem;
            if (item == null) return;
            // Writes the choice into the item object itself, so it remains on that item after
            // another item has been picked and this one is picked again.
            item.IsHorizontalGrid = ishoz;
            m_templateControl.ChangeDemarcateItem(item);
            m_templateControl.InitializeTemplate();
        }

        private void OnSelectedDecmarcateScopeChanged(object sender, SelectionChangedEventArgs e)
        {
            // Sampling stops and the machine combo goes back to "all" before the scope is applied;
            // the index change may raise the machine combo's own SelectionChanged.
            DemarcateEnv.Instance.SysMainController.StopSample(false);
            cbMachineList.SelectedIndex = 0;
            ChannelParameterHelper.Restore();
            // For System scope, first-level amplifier channels are switched to their calibration
            // acquisition type. With none present the method returns early, which leaves
            // CurrentDemarcateScope and the channel list as they were.
            if (DemarcateScope == DemarcateScope.System)
            {
                GroupChannelManage chnManage = DemarcateEnv.Instance.SysMainController.GetOnLineGroupChannelManage();
                List<HardChannel> lstOpsonin1 = chnManage.GetFirstLevelAmpChannel();
                if (lstOpsonin1.Count < 1)
                {
                    return;
                }
                DemarcateEnv.Instance.SysMainController.ShowTip(MultiLanguage.GetText(35374), false);

                List<HardChannel> lstOpsonin2 = lstOpsonin1;
                List<Channel_Key> lstChnChgType = new List<Channel_Key>();
                foreach (HardChannel hardChn in lstOpsonin2)
                {
                    Channel_Key chnkey = new Channel_Key(hardChn);
                    //改变采集类型
                    int nType = hardChn.GetCalibrateAcqChannelType();
                    if (nType != hardChn.ChannelType)
                    {
                        DemarcateEnv.Instance.HardWare.ModifyParam(chnkey, 101, nType.ToString(), false, true);
                        lstChnChgType.Add(chnkey);
                    }
                }
                DemarcateEnv.Instance.SysMainController.HideTip();
                //参数采样
                DemarcateEnv.Instance.SysMainController.ForceScopeSample();
            }
            // SelectedChnGroupId now sees index 0: it gives -1 (all groups) when groups exist and
            // 0 when the machine list has none.
            DemarcateEnv.CurrentDemarcateScope = DemarcateScope;
            BindChannelListBox(DemarcateEnv.Instance.CurrentDemarcateItem.MeasureType, SelectedChnGroupId);
        }

        //执行下载
        private void OnDownloadClicked(object sender, RoutedEventArgs e)
        {
            // Download runs synchronously between ShowTip and HideTip, so the tip stays up for the
            // whole download.
            DemarcateEnv.Instance.SysMainController.ShowTip(MultiLanguage.GetText(35377), false);
            m_templateControl.Download();
            DemarcateEnv.Instance.SysMainController.HideTip();
        }
        public void ClearGrid()
        {
            m_templateControl.ClearGrid();
            // Clearing the grid and stopping re-enable template configuration; pausing, continuing
            // and calibrating disable it.
            btnTemplateCfg.IsEnabled = true;
        }
        public void RemoveAllSignal()
        {
            m_templateControl.RemoveAllSignal();
        }
        public void Stop()
        {
            m_templateControl.Stop();
            btnTemplateCfg.IsEnabled = true;
        }

        /// <summary>
        /// 暂停
        /// </summary>
        public void Pause()
        {
            m_templateControl.Pause();
            btnTemplateCfg.IsEnabled = false;
        }
        /// <summary>
        /// 继续
        /// </summary>
        public void Continus()
        {
            m_templateControl.Continus();
            btnTemplateCfg.IsEnabled = false;
        }
        /// <summary>
        /// 执行标定方法
        /// </summary>
        public void DoDemarcate()
        {
            btnTemplateCfg.IsEnabled = false;
            // Passes the stored Precision, which PrecisionChanged has already multiplied by the
            // item's coefficient.
            m_templateControl.Precision = Precision;
            m_templateControl.DoDemarcate();
        }
        /// <summary>
        /// 标定完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDecmarcateCompleted(object sender, EventArgs e)
        {
            try
            {
                // Dispatcher.Invoke moves the button update onto the UI thread, because completion
                // may be reported from another thread. Exceptions from it are swallowed, so the
                // event below is still forwarded.
                Dispatcher.Invoke(new Action(() =>
                {
                    btnTemplateCfg.IsEnabled = true;
                }));
            }
            catch (Exception)
            {

            }
            if (m_Decmarcated != null)
            {
                // Forwarded with this panel as sender, unlike download completion, which passes on
                // the original sender.
                m_Decmarcated(this, e);
            }
        }

        //执行下载完成
        private void OnDownloadCompleted(object sender, EventArgs e)
        {
            try
            {
                // Black marks the parameters as downloaded, undoing the red set by item changes
                // and template edits.
                Dispatcher.Invoke(new Action(() =>
                {
                    btnDownload.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                }));
            }
            catch (Exception)
            {

            }
            if (m_DownloadCompleted != null)
            {
                m_DownloadCompleted(sender, e);
            }
            // The flag is set only after subscribers have run, so a handler that reads
            // IsParameterDownloaded still sees the old value.
            DemarcateEnv.Instance.IsParameterDownloaded = true;
        }

        /// <summary>
        /// 下载完成
        /// </summary>
        private event EventHandler m_DownloadCompleted;
        //下载完成事件
        public event EventHandler DownloadCompleted
        {
            // The public events wrap private events through explicit add and remove, so only this
            // class can raise them.
            add
            {
                this.m_DownloadCompleted += value;
            }
            remove
            {
                this.m_DownloadCompleted -= value;
            }
        }

        //标定完成事件
        private event EventHandler m_Decmarcated;
        public event EventHandler Decmarcated
        {
            add
            {
                this.m_Decmarcated += value;
            }
            remove
            {
                this.m_Decmarcated -= value;
            }
        }
      
        /// <summary>
        /// 标定展示
        /// </summary>
        private event EventHandler m_DecmarcateViewShowing;
        public event EventHandler DecmarcateViewShowing
        {
            add
            {
                this.m_DecmarcateViewShowing += value;
            }
            remove
            {
                this.m_DecmarcateViewShowing -= value;
            }
        }

        //点击模板配置
        private void btnTemplateCfg_Click(object sender, RoutedEventArgs e)
        {
            // Ignores clicks while the button is not visible.
            if (btnTemplateCfg.Visibility != Visibility.Visible) return;
            m_templateControl.ShowConfig();
        }

        //点击信号显示
        private void btnViewMode_Click(object sender, RoutedEventArgs e)
        {
            // The checks run in a fixed order: a signal source must be selectable, at least one
            // channel ticked, the template not empty and the parameters downloaded. The first that
            // fails shows its message and stops.
            bool success = m_templateControl.SelectSignalSource();
            if (!success)
            {
                MessageBox.Show(MultiLanguage.GetText(35378), MultiLanguage.GetText(35348), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            if (SelectedSignal.Count < 1)
            {
                MessageBox.Show(MultiLanguage.GetText(35379), MultiLanguage.GetText(35348), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            if (m_templateControl.IsEmptyTemplate)
            {
                MessageBox.Show(MultiLanguage.GetText(35380), MultiLanguage.GetText(35348), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            if (DemarcateEnv.Instance.IsParameterDownloaded == false)
            {
                MessageBox.Show(MultiLanguage.GetText(35381), MultiLanguage.GetText(35348), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            // Precision and scope are copied into the template before the event is raised, so
            // listeners that open the calibration view find them already set.
            m_templateControl.Precision = Precision;
            m_templateControl.DemarcateScope = DemarcateScope;
            if (m_DecmarcateViewShowing != null)
            {
                m_DecmarcateViewShowing(this, EventArgs.Empty);
            }
        }

        //模板参数改变
        private void m_templateControl_ParameterChanged(object sender, EventArgs e)
        {
            // Any template parameter edit invalidates the last download and turns the download
            // button red again.
            DemarcateEnv.Instance.IsParameterDownloaded = false;
            btnDownload.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
        }

        /// <summary>
        /// 测量设备改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSelectedMachineChanged(object sender, SelectionChangedEventArgs e)
        {
            // Does nothing before an item has been chosen, because the measure types come from the
            // current item.
            if (DemarcateEnv.Instance.CurrentDemarcateItem == null) return;
            // Combo entry 0 is "all devices", so subtracting 1 gives the index in the stored group
            // list. Entry 0 and out-of-range values bind all groups with -1, e.g. entry 1 binds
            // the group ID of the first stored group.
            int nMachineId = cbMachineList.SelectedIndex - 1;
            List<ChannelGroup> chnManges = cbMachineList.Tag as List<ChannelGroup>;
            int nChnGroupId = -1;
            if (nMachineId >= 0 && chnManges != null && nMachineId < chnManges.Count)
            {
                nChnGroupId = chnManges[nMachineId].GetChannelGroupID();
            }
            BindChannelListBox(DemarcateEnv.Instance.CurrentDemarcateItem.MeasureType, nChnGroupId);
            DemarcateEnv.Instance.SysMainController.HideTip();
        }

        private void btnChnCoffie_Click(object sender, RoutedEventArgs e)
        {
            // The coefficient dialog needs ticked channels, a calibration helper and a current
            // item that supports revision; each missing one gets its own message.
            if (SelectedSignal.Count < 1)
            {
                MessageBox.Show(MultiLanguage.GetText(35382), MultiLanguage.GetText(35348), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            if (m_templateControl.DemarcateHelper == null)
            {
                MessageBox.Show(MultiLanguage.GetText(35383), MultiLanguage.GetText(35348), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            if (m_templateControl.DemarcateHelper.CurrentItem == null || !m_templateControl.DemarcateHelper.CurrentItem.SupportRevise)
            {
                MessageBox.Show(MultiLanguage.GetText(35384), MultiLanguage.GetText(35348), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            FrmChnCoffie frmChnCoffie = new FrmChnCoffie();
            frmChnCoffie.DemarcateHelper = m_templateControl.DemarcateHelper;
            // The dialog is a Windows Forms form, so it is centred on its parent window and shown
            // modally.
            frmChnCoffie.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            frmChnCoffie.ShowDialog();
        }

        private void btnMatchChn_Click(object sender, RoutedEventArgs e)
        {
            MatchChnWindow myWindow = new MatchChnWindow();
            myWindow.ShowDialog();
        }

        private void btnResistanceTest_Click(object sender, RoutedEventArgs e)
        {
            // The test runs only with the DH43018 signal source, at least one ticked channel and
            // downloaded parameters; failing any of these shows a message and returns.
            if (SignalSourceHelper.GetSignalSourceType() != SignalSourceType.DH43018)
            {
                MessageBox.Show(MultiLanguage.GetText(35756), MultiLanguage.GetText(35348), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            if (SelectedSignal.Count == 0)
            {
                MessageBox.Show(MultiLanguage.GetText(35757), MultiLanguage.GetText(35348), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            if (DemarcateEnv.Instance.IsParameterDownloaded == false)
            {
                MessageBox.Show(MultiLanguage.GetText(35381), MultiLanguage.GetText(35348), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            List<HardChannel> lstHardChannel = DemarcateEnv.Instance.UsefullChannels();
            if (lstHardChannel.Count < 1)
            {
                return;
            }
            // The bridge type comes from parameter 28 of the first usable channel: it is compared
            // with the full and half bridge values, and any other value, including an unmatched
            // string, becomes a quarter bridge.
            string strBridgeType = DemarcateEnv.Instance.GetParamValue(lstHardChannel[0], 28);
            StrainSourceBridgeType bridgeType;
            if (strBridgeType.Equals(DemarcateEnv.BridgeFull))
            {
                bridgeType = StrainSourceBridgeType.PositiveFull;
            }
            else if (strBridgeType.Equals(DemarcateEnv.BridgeHalf))
            {
                bridgeType = StrainSourceBridgeType.PositiveHalf;
            }
            else
            {
                bridgeType = StrainSourceBridgeType.PositiveQuarter;
            }
            // Sampling stops before the strain source is switched channel by channel.
            DemarcateEnv.Instance.SysMainController.StopSample(false);
            List<ResistanceItem> lstResistance = new List<ResistanceItem>();
            // In match-channel mode, the match tables of devices 0 to 15 are walked. Each entry is
            // paired with the first ticked row whose channel ID equals its ChnID_Demarcate, and
            // the source is switched by the entry's port and device; entries with no ticked row
            // are only logged.
            if (SignalSourceHelper.GetSignalSourceType() == SignalSourceType.DH43018 && DemarcateEnv.Instance.GetIsUseMatchChn())
            {
                DemarcateEnv.Instance.InitMatchChn();
                for (int i = 0; i < 16; i++)
                {
                    Utility.WriteLog("_DH43018MachineID:" + i, Utility.LogLevel.Debug);
                    DemarcateEnv.Instance.SysMainController.ShowTip(string.Format(MultiLanguage.GetText(35758), i + 1), false);
                    List<MatchChn> lstChn = DemarcateEnv.Instance.ReadMatchChn(i);
                    Utility.WriteLog("lstChn" + lstChn.Count, Utility.LogLevel.Debug);
                    if (lstChn.Count > 0)
                    {
                        Utility.WriteLog("lstChn ChnID_Demarcate:" + lstChn[0].ChnID_Demarcate + " lstChn[0].PortID" + lstChn[0].PortID, Utility.LogLevel.Debug);
                    }
                    foreach (MatchChn item in lstChn)
                    {
                        // SelectedChannelCheckedItem builds a new list on every access, so the
                        // ticked rows are rescanned for each match entry.
                        ChannelCheckedItem channelItem = SelectedChannelCheckedItem.Find(F => F.Channel.m_nChannelID == item.ChnID_Demarcate);
                        if (channelItem == null)
                        {
                            Utility.WriteLog("channelItem  null  :item.ChnID_Demarcate" + item.ChnID_Demarcate, Utility.LogLevel.Debug);
                        }
                        else 
                        {
                            Utility.WriteLog("channelItem:" + channelItem.ChannelName, Utility.LogLevel.Debug);
                        }
                        if (channelItem != null)
                        {
                            SignalSourceHelper.ChangeStrainSource(item.PortID, item.MachineID_43018, bridgeType, 0);
                            int nConnAdjErrorNo = 0;
                            float resistance = 0.0f;
                            DemarcateEnv.Instance.HardWare.SingleResistanceTest(channelItem.Channel, out nConnAdjErrorNo, out resistance);
                            string m_strResistance = "";
                            // An error number of 0 shows a fixed localized text; any other value
                            // shows the measured resistance with two decimals, e.g. 350.123 shows
                            // as "350.12".
                            if (nConnAdjErrorNo == 0)
                            {
                                m_strResistance = MultiLanguage.GetText(35759);
                            }
                            else
                            {
                                m_strResistance = resistance.ToString("f2");
                            }
                            lstResistance.Add(new ResistanceItem() { SignalName = channelItem.ChannelName, Result = m_strResistance });
                        }
                    }
                }
            }
            else 
            {
                // Without channel matching, each ticked row is tested in list order, with the
                // source switched by the row's own machine ID and channel ID.
                foreach (ChannelCheckedItem channelItem in SelectedChannelCheckedItem)
                {
                    Channel_Key key = channelItem.Channel;
                    DemarcateEnv.Instance.SysMainController.ShowTip(string.Format(MultiLanguage.GetText(35760),channelItem.ChannelName), false);
                    SignalSourceHelper.ChangeStrainSource(key.m_nMachineID, key.m_nChannelID, bridgeType, 0);
                    int nConnAdjErrorNo = 0;
                    float resistance = 0.0f;
                    DemarcateEnv.Instance.HardWare.SingleResistanceTest(key, out nConnAdjErrorNo, out resistance);
                    string m_strResistance = "";
                    if (nConnAdjErrorNo == 0)
                    {
                        m_strResistance = MultiLanguage.GetText(35759);
                    }
                    else
                    {
                        m_strResistance = resistance.ToString("f2");
                    }
                    lstResistance.Add(new ResistanceItem() { SignalName = channelItem.ChannelName, Result = m_strResistance });
                }
            }
            DemarcateEnv.Instance.SysMainController.HideTip();
            {
                BaseInfoWindow cha = new BaseInfoWindow();
                cha.SetParam(lstResistance, DemarcateEnv.Instance.HardWare, DemarcateEnv.Instance.SysMainController);
                // The result window belongs to the window that hosts this panel and is modal, so
                // the panel waits until it is closed.
                cha.Owner = Window.GetWindow(this);
                cha.ShowDialog();
            }
          
        }
    }
}
