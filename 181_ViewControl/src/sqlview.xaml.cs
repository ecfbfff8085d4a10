/*
 * Provides a WPF parameter panel where the user picks signal channels stored in a database, a data
 * kind (alarm, frequency or statistics with four statistic boxes), an optional trend dependency
 * and a time range, and turns these choices into SignalConvert line objects for an SQLControl.
 * Checkbox, radio, combo box and date picker events all lead into add and remove helpers that keep
 * m_SelectSignals and the SQLControl's line list in step. Dependent trend lines are derived from
 * base lines through GetTrendConvert. The handlers in AddEvents are only attached once SetChat has
 * supplied a chat and control, because ReloadParam does nothing until then. The channel list is
 * read through SQLManager after a connection check on a background task, and saved channel ids in
 * m_SelectSignalsString decide which entries start checked.
 */
namespace ViewControl
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using Algorithm;
    using CheckBox = System.Windows.Controls.CheckBox;
    using UserControl = System.Windows.Controls.UserControl;
    using Chat = Display.Chat;

    using ObdeVio;
    using FenbeVel;
    
    /// <summary>
    /// sqlview.xaml 的交互逻辑
    /// </summary>
    [ComVisible(false)]
    public partial class SQLView : UserControl, IParamControl
    {
        #region 成员变量
        /// <summary>
        /// Acts as the "configured" guard: ReloadParam and btDbSet_Click return early while it is
        /// null, and DisposeControl clears it again.
        /// </summary>
        private Chat m_Chat;
        /// <summary>
        /// Receives every batch of added or removed lines; the add and remove helpers use it
        /// without a null check, so they depend on SetChat having run first.
        /// </summary>
        private SQLControl m_SQLControl;
        private ParamControlUtil m_PcUtil;
        /// <summary>
        /// Bound to the channel list box. When any signals load, index 0 holds a placeholder
        /// WpfSignal with no m_SignalInfo, which is why most queries filter on m_SignalInfo !=
        /// null.
        /// </summary>
        private ObservableCollection<WpfSignal> m_SignalList = new ObservableCollection<WpfSignal>();
        /// <summary>
        /// Every line currently handed to the SQLControl, base lines and derived trend lines alike,
        /// in the order they were added; CheckLines reads its first and last entries.
        /// </summary>
        private List<SignalConvert> m_SelectSignals = new List<SignalConvert>();
        /// <summary>
        /// Pipe-delimited channel ids such as "|3|7|", matched against each loaded signal so those
        /// channels come back checked.
        /// </summary>
        private string m_SelectSignalsString = "";
        #endregion

        #region 初始化函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public SQLView()
        {
            InitializeComponent();
            m_SelectSignalsString = "";
            m_SelectSignals.Clear();
            // Bound before CheckConnection so that the later background load fills the collection
            // the list box already shows.
            listSignalChannels.ItemsSource = m_SignalList;
            combTrendType.ItemsSource = GetTrendTypeList();
            combDirect.ItemsSource = GetDirectList();
            combOrder.ItemsSource = GetOrderList();
            
            // Starts an asynchronous check, so the signal list is still empty when the constructor
            // returns and is filled later on the dispatcher.
            CheckConnection();
            commonSetup.ckbox_Sync.Visibility = Visibility.Collapsed;  //隐藏同步
            commonSetup.HideCtrl(CommonSetup.CtrlType.CT_DISPLAY_INFO); //隐藏显示实时
            commonSetup.HideCtrl(CommonSetup.CtrlType.CT_FX_INFO);  //隐藏绘图锚点

            // Default range runs from today's midnight to the next midnight at hour 0;
            // GetEndDateTime extends the end hour, so the range actually ends at 00:59:59.999 of
            // the next day.
            SetStartDateTime(DateTime.Now.Date);
            SetEndDateTime(DateTime.Now.AddDays(1).Date);
        }

        //增加事件
        private void AddEvents()
        {
            // Must mirror DeleteEvents handler for handler; ReloadParam removes everything and
            // then calls this, so repeated reloads do not stack duplicate handlers.
            commonSetup.AddEvents();

            btDbSet.Click += btDbSet_Click;
            btAlarmData.Checked += btDataType_Checked;
            btFrequencyData.Checked += btDataType_Checked;
            btStatData.Checked += btDataType_Checked;
            btAverage.Click += btStat_Click;
            btVirtual.Click += btStat_Click;
            btMax.Click += btStat_Click;
            btMin.Click += btStat_Click;

            combTrendType.SelectionChanged += combTrendType_SelectionChanged;
            // Order and direction share one handler because either change rebuilds the single
            // spectrum line from both values.
            combOrder.SelectionChanged += combFreque_SelectionChanged;
            combDirect.SelectionChanged += combFreque_SelectionChanged;

            btAllData.Checked += btSelectTimeData_Checked;
            btSelectTimeData.Checked += btSelectTimeData_Checked;
            startDatePick.SelectedDateChanged += dateChanged;
            startDatePickHour.ValueChanged += dateChanged;
            endDatePick.SelectedDateChanged += dateChanged;
            endDatePickHour.ValueChanged += dateChanged;
        }

        //频谱更改事件
        private void combFreque_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Drops every line and creates one spectrum line from the current direction and order.
            RemoveAll();
            AddFrequeSignal();
        }

        //依赖类型变更事件
        private void combTrendType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selected key is parsed from its string form; 0 means no dependency, 1 and 2 are
            // the two trend types.
            int iTrendType = int.Parse(combTrendType.SelectedValue.ToString());
            if (iTrendType == 0)
            {
                //不依赖
                //移除所有依赖信号
                RemoveSignalsByTrendType(0);
            }
            else
            {
                //依赖
                int iRemoveTrendType = (iTrendType == 1 ? 2 : 1);
                RemoveSignalsByTrendType(iRemoveTrendType);
                AddSignalsByTrendType();
            }
        }

        //删除事件
        private void DeleteEvents()
        {
            // Detaches exactly the handlers AddEvents attached, so the two stay paired across
            // ReloadParam and DisposeControl.
            commonSetup.DeleteEvents();

            btDbSet.Click -= btDbSet_Click;
            btAlarmData.Checked -= btDataType_Checked;
            btStatData.Checked -= btDataType_Checked;
            btFrequencyData.Checked -= btDataType_Checked;
            btAverage.Click -= btStat_Click;
            btVirtual.Click -= btStat_Click;
            btMax.Click -= btStat_Click;
            btMin.Click -= btStat_Click;

            combTrendType.SelectionChanged -= combTrendType_SelectionChanged;
            combOrder.SelectionChanged -= combFreque_SelectionChanged;
            combDirect.SelectionChanged -= combFreque_SelectionChanged;

            btAllData.Checked -= btSelectTimeData_Checked;
            btSelectTimeData.Checked -= btSelectTimeData_Checked;
            startDatePick.SelectedDateChanged -= dateChanged;
            startDatePickHour.ValueChanged -= dateChanged;
            endDatePick.SelectedDateChanged -= dateChanged;
            endDatePickHour.ValueChanged -= dateChanged;
        }
        #endregion

        #region 消息响应
        /// <summary>
        /// 统计量改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btStat_Click(object sender, RoutedEventArgs e)
        {
            // The sender must be a CheckBox whose Tag holds the statistic code 1 to 4 used by
            // GetDataType; checking adds lines of that code for every checked channel, and
            // unchecking removes every recorded line of that code.
            var btn = sender as CheckBox;
            if (btn.IsChecked.Value)
            {
                AddSignalsByDataType(int.Parse(btn.Tag.ToString()));
            }
            else
            {
                RemoveSignalsByDataType(int.Parse(btn.Tag.ToString()));
            }
        }

        /// <summary>
        /// 数据类型改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btDataType_Checked(object sender, RoutedEventArgs e)
        {
            // The checked channels are captured first; after the panels are switched, all lines
            // are dropped and rebuilt for these channels under the new data kind.
            List<WpfSignal> checkedWpfSignals = m_SignalList.Where(t => t.m_SignalInfo != null && t.IsChecked).ToList();
            
            if (btStatData.IsChecked.HasValue && btStatData.IsChecked.Value)
            {
                panelStat.Visibility = Visibility.Visible;
                expFreque.Visibility = Visibility.Collapsed;
                listSignalChannels.Visibility = Visibility.Visible;
            }
            else if (btAlarmData.IsChecked.HasValue && btAlarmData.IsChecked.Value)
            {
                panelStat.Visibility = Visibility.Collapsed;
                expFreque.Visibility = Visibility.Collapsed;
                listSignalChannels.Visibility = Visibility.Visible;
            }
            else if (btFrequencyData.IsChecked.HasValue && btFrequencyData.IsChecked.Value)
            {
                panelStat.Visibility = Visibility.Collapsed;
                expFreque.Visibility = Visibility.Visible;
                listSignalChannels.Visibility = Visibility.Collapsed;
            }
            // In frequency mode AddSignalsByWpfSignal ignores the captured channels and adds one
            // spectrum line instead.
            RemoveAll();
            AddSignalsByWpfSignal(checkedWpfSignals);
        }
        #endregion

        /// <summary>
        /// 获取依赖类型列表
        /// </summary>
        /// <returns></returns>
        private List<KeyValuePair<int, string>> GetTrendTypeList()
        {
            // Keys 0, 1 and 2 are the trend codes compared throughout this class, with 0 meaning
            // no dependency.
            return new List<KeyValuePair<int, string>>()
            {
                new KeyValuePair<int, string>(0, MultiLanguage.GetText(30414)),
                new KeyValuePair<int, string>(1, MultiLanguage.GetText(30415)),
                new KeyValuePair<int, string>(2, MultiLanguage.GetText(30416))
            };
        }

        /// <summary>
        /// Keys 0 to 2, shown as X, Y and Z, are passed as the direction argument of
        /// CreateFrequeSignal.
        /// </summary>
        private List<KeyValuePair<int, string>> GetDirectList()
        {
            return new List<KeyValuePair<int, string>>()
            {
                new KeyValuePair<int, string>(0, "X"),
                new KeyValuePair<int, string>(1, "Y"),
                new KeyValuePair<int, string>(2, "Z")
            };
        }

        /// <summary>
        /// Keys are zero-based and the display values one-based: a count of 3 gives (0,1), (1,2),
        /// (2,3). A count of zero or less gives an empty list.
        /// </summary>
        private List<KeyValuePair<int, int>> GetOrderList()
        {
            List<KeyValuePair<int, int>> pList = new List<KeyValuePair<int, int>>();
            int iCount = SQLManager.GetOrderCount();
            for (int i = 0; i < iCount; ++i)
            {
                pList.Add(new KeyValuePair<int, int>(i, i + 1));
            }
            return pList;
        }

        //数据依赖选择检查：iCheckType=0表示表示选择信号检测，1表示统计检测，2表示依赖检测
        private void CheckLines(int iCheckType)
        {
            // With a dependency active, only one base channel may stay checked. Type 1 returns at
            // once; type 0 unchecks the channel of the last recorded line so that the newly
            // checked one replaces it; type 2 unchecks every checked channel except that last one.
            if (GetTrendType() != 0)
            {
                //依赖情况下
                if (iCheckType == 1)
                {
                    //统计情况
                    return;
                }
                //将已选择的最后一个删除，并将新选择的信号变为true
                SignalConvert lastSelSig = m_SelectSignals.LastOrDefault();
                if (lastSelSig != null)
                {
                    m_SignalList.Where(t => t.IsChecked && t.m_SignalInfo != null).
                        Where(t => iCheckType != 0 && (t.m_SignalInfo.ChnId != lastSelSig.m_Signal.GetMacChnID() || lastSelSig.m_Signal.GetMachineID() != t.m_SignalInfo.MacId) ||
                        iCheckType == 0 && (t.m_SignalInfo.ChnId == lastSelSig.m_Signal.GetMacChnID() && lastSelSig.m_Signal.GetMachineID() == t.m_SignalInfo.MacId)).
                        ToList().ForEach(t => t.IsChecked = false);
                }
            }
            else
            {
                // Without a dependency, the selection check (type 0) is skipped; the other types
                // enforce a cap of 16 lines split across the chosen data types.
                if (iCheckType == 0)
                {
                    //选择信号检测
                    return;
                }
                //统计情况
                var checkSignals = m_SignalList.Where(t=> t.IsChecked && t.m_SignalInfo != null).ToList();
                int iSignalCount = checkSignals.Count;
                int iDataTypeCount = GetDataTypeCount();
                //16路统计最大值
                int iMaxVolume = 16 / iDataTypeCount;

                // Runs checked count minus cap times: 3 statistics give a cap of 16 / 3 = 5, so 7
                // checked channels give 2 passes, and each pass unchecks the channel of the oldest
                // entry in m_SelectSignals.
                for (int i = 0; i < iSignalCount - iMaxVolume; ++i)
                {
                    SignalConvert first = m_SelectSignals.First<SignalConvert>();
                    WpfSignal firstChecked = m_SignalList.FirstOrDefault(t => t.m_SignalInfo != null && t.m_SignalInfo.ChnId == first.m_Signal.GetMacChnID() &&
                        t.m_SignalInfo.MacId == first.m_Signal.GetMachineID());
                    if (firstChecked != null)
                    {
                        firstChecked.IsChecked = false;
                    }
                }
            }
        }

        /// <summary>
        /// In statistics mode this counts the checked statistic boxes (0 to 4); any other mode
        /// counts as 1. The result is the divisor of the 16-line cap.
        /// </summary>
        private int GetDataTypeCount()
        {
            int iDataType = 0;
            if (btStatData.IsChecked.HasValue && btStatData.IsChecked.Value)
            {
                if (btAverage.IsChecked.HasValue && btAverage.IsChecked.Value)
                    iDataType += 1;
                if (btVirtual.IsChecked.HasValue && btVirtual.IsChecked.Value)
                    iDataType += 1;
                if (btMax.IsChecked.HasValue && btMax.IsChecked.Value)
                    iDataType += 1;
                if (btMin.IsChecked.HasValue && btMin.IsChecked.Value)
                    iDataType += 1;
            }
            else
            {
                iDataType = 1;
            }

            return iDataType;
        }

        /// <summary>
        /// 获取数据类型
        /// </summary>
        /// <returns></returns>
        public List<int> GetDataType()
        {
            // Codes are 1 to 4 for the statistic boxes, 0 for alarm and -1 for frequency; the list
            // is empty when no data kind button is checked. A -1 sends AddSignalsByWpfSignal down
            // the spectrum path.
            List<int> retList = new List<int>();
            if (btStatData.IsChecked.HasValue && btStatData.IsChecked.Value)
            {
                if (btAverage.IsChecked.HasValue && btAverage.IsChecked.Value)
                    retList.Add(1);
                if (btVirtual.IsChecked.HasValue && btVirtual.IsChecked.Value)
                    retList.Add(2);
                if (btMax.IsChecked.HasValue && btMax.IsChecked.Value)
                    retList.Add(3);
                if (btMin.IsChecked.HasValue && btMin.IsChecked.Value)
                    retList.Add(4);
            }
            else if (btAlarmData.IsChecked.HasValue && btAlarmData.IsChecked.Value)
            {
                retList.Add(0);
            }
            else if(btFrequencyData.IsChecked.HasValue && btFrequencyData.IsChecked.Value)
            {
                retList.Add(-1);
            }
            return retList;
        }

        public void SetDataType(string value)
        {
            // Codes are matched with commas on both sides, so the value needs leading and trailing
            // commas: ",1,3," checks the statistics button plus average and max. Alarm wins over
            // frequency, which wins over statistics, and no box is ever unchecked here.
            if (value.Contains(",0,"))
            {
                btAlarmData.IsChecked = true;
            }
            else if (value.Contains(",-1,"))
            {
                btFrequencyData.IsChecked = true;
            }
            else
            {
                btStatData.IsChecked = true;
                if (value.Contains(",1,"))
                {
                    btAverage.IsChecked = true;
                }
                if (value.Contains(",2,"))
                {
                    btVirtual.IsChecked = true;
                }
                if (value.Contains(",3,"))
                {
                    btMax.IsChecked = true;
                }
                if (value.Contains(",4,"))
                {
                    btMin.IsChecked = true;
                }
            }
        }

        public void SetSelectSignalsString(string value)
        {
            // Only read by LoadSignalList, so it affects which channels are checked on the next
            // load, not the current list.
            m_SelectSignalsString = value;
        }

        /// <summary>
        /// 获取所选信号列表
        /// </summary>
        /// <returns></returns>
        public string GetSelectedSignalList()
        {
            // Builds "|id|id|" from the checked channels, for example "|3|7|", or just "|" when
            // none are checked. Only ChnId is written, so on reload every signal with that ChnId
            // is checked whatever its machine.
            string retVal = "";
            var checks = m_SignalList.Where(t => t.IsChecked && t.m_SignalInfo != null);
            foreach (var c in checks)
            {
                retVal += "|" + c.m_SignalInfo.ChnId;
            }
            retVal += "|";
            return retVal;
        }

        /// <summary>
        /// 点击数据库设置后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btDbSet_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing until SetChat has supplied a chat.
            if (m_Chat == null)
            {
                return;
            }

            DbSet dbWin = new DbSet();
            dbWin.Owner = Application.Current.MainWindow;
            dbWin.ShowDialog();
            // Only an OK result saves the settings and rechecks the connection, which reloads the
            // signal list.
            if (dbWin.DialogResult.GetValueOrDefault(false))
            {
                dbWin.SaveParam();
                CheckConnection();
            }

            // Reached on both outcomes, so the dialog is disposed whether or not it was confirmed.
            dbWin.Dispose();
        }

        private void CheckConnection()
        {
            // The progress window is shown on the UI thread and closed from the dispatcher
            // callback once the task has a result.
            var prowindow = new ProcessBarWindow();
            prowindow.Show();

            Task ta = new Task(() =>
            {
                // The connection check runs on a task, and each outcome is marshalled back with
                // Dispatcher.Invoke because m_SignalList is bound to the UI and the window has to
                // be closed on its own thread.
                if (SQLManager.Current.CheckConnection())
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            prowindow.Close();
                            LoadSignalList();
                        }));
                }
                else
                {
                    // On failure the error box comes before the progress window closes, and only
                    // the channel list is cleared; recorded lines stay as they were.
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() => 
                        {
                            WpfUtil.WinMsgBox(30417, DHMsgBoxIcon.Error);
                            prowindow.Close();
                            m_SignalList.Clear();
                        }));
                }
            });
            ta.Start();
        }

        /// <summary>
        /// 获取ParamControl
        /// </summary>
        /// <returns></returns>
        public UserControl GetParamControl()
        {
            // Returns itself as the panel to host.
            return this;
        }
        
        /// <summary>
        /// 设置显示窗口
        /// </summary>
        /// <param name="chat"></param>
        public void SetChat(Chat chat, CommonControl control)
        {
            m_Chat = chat;
            // The cast throws if the control is not an SQLControl; the back reference set next
            // lets the SQLControl reach this view.
            m_SQLControl = (SQLControl)control;
            m_SQLControl.SetSqlView(this);

            // Created once and reused, so later SetChat calls only rebind it to the new chat.
            if (m_PcUtil == null)
            {
                m_PcUtil = new ParamControlUtil();
            }
            
            m_PcUtil.SetChat(chat);
            commonSetup.ParamCtrlUtil = m_PcUtil;
            
            // Now that m_Chat is set, ReloadParam reloads the common setup and attaches the
            // handlers.
            ReloadParam();
        }

        private void LoadSignalList()
        {
            // Runs on the UI thread through the dispatcher. Both the list and all lines are
            // cleared before the count check, so an empty result leaves no entries and no lines.
            List<TalveDor.SignalInfo> pList = SQLManager.Current.ReadSignalList();
            m_SignalList.Clear();
            RemoveAll();
            if (pList.Count == 0)
                return;

            // The placeholder with no SignalInfo is added only when at least one signal exists.
            WpfSignal all = new WpfSignal();
            m_SignalList.Add(all);
            List<WpfSignal> reChecks = new List<WpfSignal>();
            foreach (var signal in pList)
            {
                var pSignal = new WpfSignal();
                pSignal.m_SignalInfo = signal;
                // Wrapping the id in pipes avoids partial hits: with "|17|", ChnId 1 does not
                // match but ChnId 17 does.
                if (m_SelectSignalsString.Contains("|" + signal.ChnId + "|"))
                {
                    pSignal.IsChecked = true;
                    reChecks.Add(pSignal);
                }
                m_SignalList.Add(pSignal);
            }
            // Lines for all restored channels are created in one batch after the list is filled.
            AddSignalsByWpfSignal(reChecks);
        }

        //选择或去选择全部信号：bFlag = true表示选择
        private List<WpfSignal> SelectAll(bool bFlag)
        {
            // Deselecting returns only the entries it actually unchecked, so the caller removes
            // lines just for those.
            if (!bFlag)
            {
                //全不选情况
                var checkedList = m_SignalList.Where(t => t.IsChecked && t.m_SignalInfo != null).ToList();
                checkedList.ForEach(t => t.IsChecked = false);
                return checkedList;
            }
            
            var retList = new List<WpfSignal>();
            // Without a dependency the last entries up to the cap are checked: 20 entries with 2
            // statistics give a cap of 8 and a start of 12, checking entries 12 to 19. A negative
            // start falls back to 1, skipping the placeholder.
            if (GetTrendType() == 0)
            {
                //16路统计最大值
                int iMaxVolume = 16 / Math.Max(1, GetDataTypeCount());

                int iStartIndex = m_SignalList.Count - iMaxVolume;
                if (iStartIndex < 0)
                {
                    iStartIndex = 1;
                }
                for (int i = iStartIndex; i < m_SignalList.Count; i++)
                {
                    if (!m_SignalList[i].IsChecked)
                    {
                        m_SignalList[i].IsChecked = true;
                        retList.Add(m_SignalList[i]);
                    }
                }
            }
            else
            {
                // With a dependency only the final entry is checked, matching the one-channel rule
                // in CheckLines; it is returned only if it was not already checked.
                int iSignalCount = m_SignalList.Count;
                if (!m_SignalList[iSignalCount - 1].IsChecked)
                {
                    m_SignalList[iSignalCount - 1].IsChecked = true;
                    retList.Add(m_SignalList[iSignalCount - 1]);
                }
            }
            
            return retList;
        }

        /// <summary>
        /// 获取时域依赖类型
        /// </summary>
        /// <returns></returns>
        public int GetTrendType()
        {
            // Unboxes the selected key directly; 0 means no dependency.
            return (int)combTrendType.SelectedValue;
        }

        public void SetTrendType(string value)
        {
            // Unparsable text gives 0. The value is used as an index, which matches the key
            // because list index i holds key i; with handlers attached, the change raises
            // SelectionChanged.
            int iVal = 0;
            int.TryParse(value, out iVal);
            combTrendType.SelectedIndex = iVal;
        }

        public void SetDirect(string value)
        {
            // Same index-equals-key rule as SetTrendType: 0, 1 and 2 select X, Y and Z.
            int iVal = 0;
            int.TryParse(value, out iVal);
            combDirect.SelectedIndex = iVal;
        }

        public int GetDirect()
        {
            return (int)combDirect.SelectedValue;
        }

        public void SetOrder(string value)
        {
            // The stored value is the zero-based key, not the displayed order number.
            int iVal = 0;
            int.TryParse(value, out iVal);
            combOrder.SelectedIndex = iVal;
        }

        public int GetOrder()
        {
            return (int)combOrder.SelectedValue;
        }

        /// <summary>
        /// 获取时间选择起止时间
        /// </summary>
        /// <returns></returns>
        public DateTime? GetStartDateTime()
        {
            // No date means no lower bound. Otherwise the selected date at midnight plus the whole
            // hours from the hour control, so hour 8 gives 08:00:00 that day.
            if (startDatePick.SelectedDate == null)
            {
                return null;
            }
            
            int value = (int)startDatePickHour.Value;
            return startDatePick.SelectedDate.Value.AddHours(value);
        }

        public void SetStartDateTime(DateTime time)
        {
            // Minutes and seconds are dropped; only the date and the hour are kept.
            startDatePick.SelectedDate = time.Date;
            startDatePickHour.Value = time.Hour;
        }

        public DateTime? GetEndDateTime()
        {
            // No date means no upper bound. Otherwise the end covers the whole chosen hour: hour
            // 17 gives 17:59:59.999.
            if (endDatePick.SelectedDate == null)
            {
                return null;
            }

            int value = (int)endDatePickHour.Value;
            return endDatePick.SelectedDate.Value.AddHours(value).AddMinutes(59).AddSeconds(59).AddMilliseconds(999);
        }

        public void SetEndDateTime(DateTime time)
        {
            endDatePick.SelectedDate = time.Date;
            endDatePickHour.Value = time.Hour;
        }

        public int GetIsSelectAll()
        {
            // CreateSignal receives GetIsSelectAll() == 0, so the selected-time mode sets that
            // flag on every new line.
            if (btAllData.IsChecked.HasValue && btAllData.IsChecked.Value)
            {
                return 1;
            }
            return 0;
        }

        public void SetIsSelectAll(int isSelectAll)
        {
            // Any value other than 1 selects the time range mode.
            if (isSelectAll == 1)
            {
                btAllData.IsChecked = true;
            }
            else
            {
                btSelectTimeData.IsChecked = true;
            }
        }

        /// <summary>
        /// 重新加载参数
        /// </summary>
        private void ReloadParam()
        {
            if (m_Chat == null)
            {
                return;
            }

            // Removing before adding keeps exactly one subscription per handler however often this
            // runs.
            this.DeleteEvents();
            commonSetup.ReloadParam();
            this.AddEvents();
        }

        /// <summary>
        /// 重设参数
        /// </summary>
        public void ResetParam()
        {
            // Same as ReloadParam, including its early return while no chat is set.
            ReloadParam();
        }

        /// <summary>
        /// 设置同步
        /// </summary>
        public void SetViewSync(bool bSync)
        {
        }

        /// <summary>
        /// 增加图像ACTIVEX CONTROL
        /// </summary>
        /// <param name="control"></param>
        public void AddChildControl(UserControl control)
        {

        }

        /// <summary>
        /// 获取同步CHECK BOX
        /// </summary>
        /// <returns></returns>
        public CheckBox GetViewSyncCheckBox()
        {
            // The sync checkbox is collapsed in the constructor, so none is exposed.
            return null;
        }

        /// <summary>
        /// 自行释放空间
        /// </summary>
        public void DisposeControl()
        {
            // With m_Chat cleared, later reloads and database setup clicks do nothing. Lines
            // already given to the SQLControl are not removed here.
            m_Chat = null;
            DeleteEvents();
        }

        //CheckBox 选中
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // The Tag holds a signal name, and every entry with that name gets lines; a tag equal
            // to the localized text with id 30418 takes the SelectAll path instead.
            CheckBox ck = sender as CheckBox;
            List<WpfSignal> checks;
            if (ck.Tag.ToString() != MultiLanguage.GetText(30418))
            {
                // Matching is by SignalName, so entries sharing a name all get lines.
                checks = m_SignalList.Where(t => t.SignalName == ck.Tag.ToString()).ToList();
                AddSignalsByWpfSignal(checks);
            }
            else
            {
                // SelectAll returns only entries it newly checked, so channels already checked do
                // not get duplicate lines.
                checks = SelectAll(true);
                AddSignalsByWpfSignal(checks);
            }
        }
        
        //根据信号列表选择，添加信号
        private void AddSignalsByWpfSignal(List<WpfSignal> signals)
        {
            // Frequency mode ignores the given channels and adds the single spectrum line.
            List<int> iDataType = GetDataType();
            if (iDataType.Contains(-1))
            {
                AddFrequeSignal();
                return;
            }
            
            // Under a dependency this unchecks the previously selected channel before lines for
            // the new one are created.
            CheckLines(0);
            List<SignalConvert> sList = new List<SignalConvert>();
            // Data types form the outer loop, so N channels times M types give N×M lines: 2
            // channels with average and max give 4.
            foreach (var type in iDataType)
            {
                foreach (var signal in signals)
                {
                    SignalConvert conv = new SignalConvert();
                    Algorithm.Signal one = null;
                    // A failure shows the error and skips only that line; the loops go on with the
                    // remaining channels and types.
                    try
                    {
                        one = conv.CreateSignal(signal.m_SignalInfo.Id, signal.m_SignalInfo.MacId,
                            signal.m_SignalInfo.ChnId, signal.m_SignalInfo.CellId, type, null,
                            GetIsSelectAll() == 0,//历史信号在实时更新时不会自动增加点 
                            GetStartDateTime(), GetEndDateTime());
                    }
                    catch (Exception)
                    {
                        WpfUtil.WinMsgBox(30419, DHMsgBoxIcon.Error);
                    }
                    
                    if (one != null)
                    {
                        m_SelectSignals.Add(conv);
                        sList.Add(conv);
                    }
                }
            }
            {
                // Trend lines are derived only from the lines just created and appended after
                // them, so the SQLControl receives base and trend lines in one call.
                var niheSignals = GetNiheSignals(sList);
                sList.AddRange(niheSignals);
                m_SelectSignals.AddRange(niheSignals);
                m_SQLControl.AddSelectLineList(sList);
            }
        }

        /// <summary>
        /// Builds one spectrum line from the direction and order keys plus, when a dependency is
        /// active, its trend line; a failed creation still sends the (possibly empty) batch.
        /// </summary>
        private void AddFrequeSignal()
        {
            List<SignalConvert> sList = new List<SignalConvert>();
            SignalConvert conv = new SignalConvert();
            Algorithm.Signal one = null;
            try
            {
                one = conv.CreateFrequeSignal(Convert.ToInt32(combDirect.SelectedValue), Convert.ToInt32(combOrder.SelectedValue),
                    GetIsSelectAll() == 0, GetStartDateTime(), GetEndDateTime());
            }
            catch (Exception)
            {
                WpfUtil.WinMsgBox(30419, DHMsgBoxIcon.Error);
            }
            if (one != null)
            {
                m_SelectSignals.Add(conv);
                sList.Add(conv);
            }

            var niheSignals = GetNiheSignals(sList);
            sList.AddRange(niheSignals);
            m_SelectSignals.AddRange(niheSignals);
            m_SQLControl.AddSelectLineList(sList);
        }

        //根据信号列表选择，移除信号
        private void RemoveSignalsByWpfSignal(List<WpfSignal> signals)
        {
            List<SignalConvert> removeList = new List<SignalConvert>();
            foreach (var signal in signals)
            {
                // Matches by both channel and machine id, so every recorded line of that channel
                // is removed, whatever its data type.
                var iListValue = m_SelectSignals.Where(t => t.m_Signal.GetMacChnID() == signal.m_SignalInfo.ChnId && t.m_Signal.GetMachineID() == signal.m_SignalInfo.MacId).ToList();
                removeList.AddRange(iListValue);
                m_SelectSignals.RemoveAll(t => t.m_Signal.GetMacChnID() == signal.m_SignalInfo.ChnId && t.m_Signal.GetMachineID() == signal.m_SignalInfo.MacId);
            }

            // The removed lines are sent in one batch after the recorded list has been updated.
            m_SQLControl.RemoveSelectLineList(removeList);
        }

        //根据数据类型，添加信号
        private void AddSignalsByDataType(int dataType)
        {
            // Enforces the 16-line cap first, then creates lines of the new type for every channel
            // that is still checked.
            CheckLines(1);
            List<SignalConvert> sList = new List<SignalConvert>();

            var checkSignals = m_SignalList.Where(t => t.IsChecked && t.m_SignalInfo != null);
            foreach (var signal in checkSignals)
            {
                SignalConvert conv = new SignalConvert();
                Algorithm.Signal one = null;
                try
                {
                    one = conv.CreateSignal(signal.m_SignalInfo.Id, signal.m_SignalInfo.MacId,
                        signal.m_SignalInfo.ChnId,
                        signal.m_SignalInfo.CellId, dataType, null,
                        GetIsSelectAll() == 0,//历史信号在实时更新时不会自动增加点 
                        GetStartDateTime(), GetEndDateTime());
                }
                catch
                {
                    // The catch takes every exception, shows the error and skips that channel.
                    WpfUtil.WinMsgBox(30419, DHMsgBoxIcon.Error);
                }
                
                if (one != null)
                {
                    m_SelectSignals.Add(conv);
                    sList.Add(conv);
                }
            }
            {
                var niheSignals = GetNiheSignals(sList);
                sList.AddRange(niheSignals);
                m_SelectSignals.AddRange(niheSignals);
                m_SQLControl.AddSelectLineList(sList);
            }
        }

        //根据数据类型，移除信号
        private void RemoveSignalsByDataType(int dataType)
        {
            // The list is taken before RemoveAll so the SQLControl receives the same objects that
            // leave m_SelectSignals.
            List<SignalConvert> removeList = m_SelectSignals.Where(t=>t.GetDataType() == dataType).ToList();
            m_SQLControl.RemoveSelectLineList(removeList);
            m_SelectSignals.RemoveAll(t => t.GetDataType() == dataType);
        }

        //根据依赖类型添加信号
        private void AddSignalsByTrendType()
        {
            // Narrows the checked channels to the last selected one, then derives a trend line
            // from every recorded line.
            CheckLines(2);
            List<SignalConvert> sList = new List<SignalConvert>();
            sList.AddRange(GetNiheSignals());
            m_SelectSignals.AddRange(sList);
            m_SQLControl.AddSelectLineList(sList);
        }

        //根据依赖类型移除信号
        private void RemoveSignalsByTrendType(int trendType)
        {
            // Trend 0 removes every line whose TrendType is nonzero; 1 or 2 removes only lines of
            // that type.
            List<SignalConvert> removeList = m_SelectSignals.Where(t => (trendType != 0 && t.TrendType == trendType) || (trendType == 0 && t.TrendType != 0)).ToList();
            m_SQLControl.RemoveSelectLineList(removeList);
            m_SelectSignals.RemoveAll(t => (trendType != 0 && t.TrendType == trendType) || (trendType == 0 && t.TrendType != 0));
        }

        //移除所有信号
        private void RemoveAll()
        {
            // Clears both the recorded lines and the SQLControl; the checked state in m_SignalList
            // stays, so callers can rebuild from it.
            m_SelectSignals.Clear();
            m_SQLControl.RemoveAll();
        }

        //得出依赖信号的数组
        private List<SignalConvert> GetNiheSignals()
        {
            List<SignalConvert> sList = new List<SignalConvert>();
            int trendType = GetTrendType();
            if (trendType != 0)
            {
                // Works on a copy with the count fixed at the start; the result is empty when no
                // dependency is selected, and the second argument tells GetTrendConvert whether
                // frequency mode is on.
                List<SignalConvert> cList = m_SelectSignals.ToList();
                for (int i = 0, num = m_SelectSignals.Count; i < num; ++i)
                {
                    SignalConvert conv = cList[i].GetTrendConvert(trendType,
                        btFrequencyData.IsChecked.HasValue && btFrequencyData.IsChecked.Value);
                    sList.Add(conv);
                }
            }
            return sList;
        }

        private List<SignalConvert> GetNiheSignals(List<SignalConvert> list)
        {
            // Same derivation as the parameterless overload, limited to the given lines so
            // existing trend lines are not duplicated.
            List<SignalConvert> sList = new List<SignalConvert>();
            int trendType = GetTrendType();
            if (trendType != 0)
            {
                for (int i = 0; i < list.Count; ++i)
                {
                    SignalConvert conv = list[i].GetTrendConvert(trendType,
                        btFrequencyData.IsChecked.HasValue && btFrequencyData.IsChecked.Value);
                    sList.Add(conv);
                }
            }
            return sList;
        }

        //CheckBox 未选中
        private void CheckBox_UnChecked(object sender, RoutedEventArgs e)
        {
            // Mirrors CheckBox_Checked for removal; only the single-channel branch marks the event
            // handled.
            CheckBox ck = sender as CheckBox;
            List<WpfSignal> checks;
            if (ck.Tag.ToString() != MultiLanguage.GetText(30418))
            {
                checks = m_SignalList.Where(t => t.SignalName == ck.Tag.ToString()).ToList();
                RemoveSignalsByWpfSignal(checks);
                e.Handled = true;
            }
            else
            {
                checks = SelectAll(false);
                RemoveSignalsByWpfSignal(checks);
            }
            
        }

        //CheckBox 点击
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox ck = sender as CheckBox;
            List<WpfSignal> checks;
            // On a check, if no lines exist yet, other checked channels are unchecked first so
            // only the clicked name remains checked.
            if (ck.IsChecked.HasValue && ck.IsChecked.Value)
            {
                if (ck.Tag.ToString() != MultiLanguage.GetText(30418))
                {
                    if (m_SelectSignals.Count == 0)
                    {
                        m_SignalList.Where(t => t.IsChecked && t.m_SignalInfo != null && t.SignalName != ck.Tag.ToString()).
                            ToList().ForEach(t => t.IsChecked = false);
                    }
                    checks = m_SignalList.Where(t => t.SignalName == ck.Tag.ToString()).ToList();
                    AddSignalsByWpfSignal(checks);
                }
                else
                {
                    checks = SelectAll(true);
                    AddSignalsByWpfSignal(checks);
                }
                // Returning here keeps the uncheck path below from running for the same click.
                return;
            }

            if (ck.Tag.ToString() != MultiLanguage.GetText(30418))
            {
                checks = m_SignalList.Where(t => t.SignalName == ck.Tag.ToString()).ToList();
                RemoveSignalsByWpfSignal(checks);
            }
            else
            {
                checks = SelectAll(false);
                RemoveSignalsByWpfSignal(checks);
            }
        }
        
        //时间类型改变
        private void btSelectTimeData_Checked(object sender, RoutedEventArgs e)
        {
            // Both radio buttons share this handler; after the time panel is shown or hidden, the
            // null call rebuilds every line so the new mode and range apply.
            if (btAllData.IsChecked.HasValue && btAllData.IsChecked.Value)
            {
                panelSelectTime.Visibility = Visibility.Collapsed;
            }
            else if (btSelectTimeData.IsChecked.HasValue && btSelectTimeData.IsChecked.Value)
            {
                panelSelectTime.Visibility = Visibility.Visible;
            }
            dateChanged(null, null);
        }

        private void dateChanged(object sender, RoutedEventArgs e)
        {
            // The range is adjusted only when a date picker raises the event; the hour controls
            // and the null call skip straight to the rebuild.
            if (sender != null && sender is DatePicker)
            {
                var dp = sender as DatePicker;
                if (dp.Name == "startDatePick")
                {
                    //当开始时间大于结束时间时
                    if (dp.SelectedDate.HasValue && endDatePick.SelectedDate.HasValue && dp.SelectedDate.Value > endDatePick.SelectedDate.Value)
                    {
                        var value = dp.SelectedDate.Value;
                        // The handler is detached while the other picker is set so that change
                        // does not re-enter and rebuild the lines a second time.
                        endDatePick.SelectedDateChanged -= dateChanged;
                        endDatePick.SelectedDate = value.AddDays(1);
                        endDatePick.SelectedDateChanged += dateChanged;
                    }
                }
                else
                {
                    //当开始时间大于结束时间时
                    if (dp.SelectedDate.HasValue && startDatePick.SelectedDate.HasValue && dp.SelectedDate.Value < startDatePick.SelectedDate.Value)
                    {
                        var value = dp.SelectedDate.Value;
                        startDatePick.SelectedDateChanged -= dateChanged;
                        startDatePick.SelectedDate = value.AddDays(-1);
                        startDatePick.SelectedDateChanged += dateChanged;
                    }
                }
            }


            // Every date or hour change rebuilds all lines for the checked channels so they carry
            // the new range.
            RemoveAll();
            AddSignalsByWpfSignal(m_SignalList.Where(t=> t.m_SignalInfo != null && t.IsChecked).ToList());
        }
    }
}
