/*
 * Hosts one or two chart controls inside Windows Forms hosts in a WPF grid and drives them
 * according to the current experiment type. ResetParam picks the chart kinds for the type.
 * ResetCharts rebuilds the grid and wires each chart's callbacks back into this panel, and
 * SetChatDisplayParam then pushes per-type display settings. The private ChangeParam(Action)
 * helper passes each outside request (selection, time area, anchor, style, refresh) to every
 * hosted chart. Values handed back through CalResult are formatted and laid out as label/value
 * rows by CombinShowContent and ResetViews, while SignalInfoList and RunSerialNumber carry the
 * selection across chart rebuilds.
 */
using Algorithm;
using Display;
using ObdeVio;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms.Integration;
using System.Windows.Media;

namespace ViewControl
{
	/// <summary>
	/// MainPanel.xaml 的交互逻辑
	/// </summary>
	public partial class MainPanel : UserControl
	{
        public IProject Project { get; set; }
        /// <summary>
        /// Current experiment settings; its Type decides which charts ResetParam builds, which
        /// display settings SetChatDisplayParam applies and which result rows CombinShowContent
        /// shows.
        /// </summary>
        private ExpermentParam          experParam = new ExpermentParam();
        /// <summary>
        /// Last values handed over through CalResult; GetCalResult turns them into strings, and a
        /// null here makes it return null.
        /// </summary>
        private List<float>             result = new List<float>();
        /// <summary>
        /// Selection taken from the old charts before a rebuild, or set from outside once IsLoad is
        /// true; ResetCharts replays it on new charts whose kind matches the first entry's
        /// SignalType.
        /// </summary>
        private List<SignalInfo>        SignalInfoList;
        /// <summary>
        /// Run serial number of the last replayed or clicked selection; ChangeParam(ExpermentParam)
        /// uses it to reload lines into charts that are still uninitialised.
        /// </summary>
        private string                  RunSerialNumber;
        /// <summary>
        /// Assigned by the owner; receives key-up events forwarded from any hosted chart through
        /// DelKeyUpAction.
        /// </summary>
        internal KeyUpHandler           DelKeyUp;
        /// <summary>
        /// Assigned by the owner; invoked when a chart calls back through RefreshMainTree and when
        /// ResetCharts has no matching selection to replay on a new chart.
        /// </summary>
        internal RefreshTreeHandler     RefreshTree;
        /// <summary>
        /// Hosts and charts created by ResetCharts, kept so DisposeChartControl can detach and
        /// release every one of them.
        /// </summary>
        private List<WindowsFormsHost>  m_lstHost = new List<WindowsFormsHost>();
        private List<ChatControl>       m_lstChatControl = new List<ChatControl>();
        /// <summary>
        /// When false, ResetCharts pulls SignalInfoList from the old charts; when true, the
        /// SelectSignalInfo setter accepts a value and that value is kept across rebuilds.
        /// </summary>
        internal bool IsLoad { get; set; }

        /// <summary>
        /// Signatures for the callbacks the owner assigns to DelKeyUp and RefreshTree.
        /// </summary>
        internal delegate void KeyUpHandler(System.Windows.Forms.KeyEventArgs e);
        internal delegate void RefreshTreeHandler();

		#region 外部操作接口
		public MainPanel()
		{
            // The type is set before the first ResetParam, so the panel starts with a recorder
            // chart above an XY chart and the button bar visible.
            experParam.Type = ExperimentType.BackVoltDrift;
			InitializeComponent();
            this.ResetParam(null);
		}
        /// <summary>
        /// 适应性标定实验变化
        /// </summary>
        /// <param name="param"></param>
        internal void ChangeParam(ExpermentParam param)
        {
            // Only a change of experiment type, or a missing experParam, rebuilds the charts. With
            // the same type, experParam keeps its old instance, and the new param reaches the
            // charts only through the loop below.
            if (experParam == null || experParam.Type != param.Type)
            {
                experParam = param;
                this.ResetParam(null, null);
            }
            // Every chart gets the new parameters. A chart that is still uninitialised is reloaded
            // from the remembered RunSerialNumber, which is skipped while no run has been
            // selected.
            this.ChangeParam(chatControl =>
            {
                if (chatControl != null)
                {
                    chatControl.ChangeParam(param);
                    if (chatControl.IsUnInit && !string.IsNullOrEmpty(RunSerialNumber))
                    {
                        List<SignalInfo> lstSignalInfo = chatControl.GetNeedCurrentInfo(2, RunSerialNumber, null);
                        chatControl.ChangeSelectLine(lstSignalInfo, true);
                    }
                }
            });
            // Display settings are reapplied after the charts change, because some values, such as
            // the end value taken from GetShowDataLength, are read from each chart at the moment
            // of the call.
            SetChatDisplayParam();
            if (param.Type == ExperimentType.Resolution)
            {
                // Resolution shows DeltaI as a percentage of RailValue, guarded against division
                // by zero. For example, DeltaI 0.5 with RailValue 10 gives 5, and a RailValue of 0
                // gives 0.
                double dbDeltaI = (param.RailValue == 0) ? 0 : param.DeltaI / param.RailValue * 100;
                // The percentage is formatted through ExtFun.ToString with the argument 2 and
                // shown as the only result row, with the button bar hidden.
                this.ResetViews(false, new List<string> { string.Format(MultiLanguage.GetText(4605), ObdeVio.ExtFun.ToString(dbDeltaI, 2)) });
            }
        }
        /// <summary>
        /// 数据库数据单击左键（首次除外）  发过来单个SignalInfo
        /// </summary>
        /// <param name="singalInfo"></param>
        internal void ChangeSignal(SignalInfo singalInfo)
        {
            
			// For a chart that is not yet initialised, the clicked signal's run serial number is
			// remembered, and the signals fetched for that run are added as selected lines. An
			// initialised chart just switches its selected line to this signal.
			this.ChangeParam(chatControl =>
			{
				if (chatControl != null)
				{
                    if (chatControl.IsUnInit)
                    {
                        this.RunSerialNumber = singalInfo.RunSerialNumber;
                        List<SignalInfo> lstSignalInfo = chatControl.GetNeedCurrentInfo(2, singalInfo.RunSerialNumber, singalInfo);
                        chatControl.ChangeSelectLine(lstSignalInfo, true);
                    }
                    else
                    {
                        chatControl.ChangeSelectLine(singalInfo);
                    }
				}
			});
            SetChatDisplayParam();
        }
		internal void ChangeStyle(StyleParamter paramter)
        {
			if (paramter != null)
			{
				// Title, cutline border and panel background take their colors from the style; the
				// result text rows are recolored below.
				this.gpCalLine.Background = FenbeVel.ElriTix.GetColorBrush(paramter.ClrInfoTitleBack);
				this.gpCalLine.Foreground = FenbeVel.ElriTix.GetColorBrush(paramter.ClrInfoTitle);
                this.bdCutline.Background = FenbeVel.ElriTix.GetColorBrush(paramter.ClrInfoTitleBack);
                this.Background = FenbeVel.ElriTix.GetColorBrush(paramter.ClrContainerPanel);
                // The result area holds the grid built by ResetViews; each TextBlock in it gets
                // the info color, so rows already on screen follow the new style.
                var firstChild = this.bdCutline.Child;
                if (firstChild is Grid)
                {
                    var firstGrid = firstChild as Grid;
                    if (firstGrid != null && firstGrid.Children.Count > 0)
                    {
                        SolidColorBrush brush = FenbeVel.ElriTix.GetColorBrush(paramter.ClrInfo);
                        foreach (var item in firstGrid.Children)
                        {
                            var tbx = item as TextBlock;
                            if (tbx != null)
                            {
                                tbx.Foreground = brush;
                            }
                        }
                    }
                }
                // Each chart first takes the style and then re-applies it to itself.
                this.ChangeParam(item =>
                {
                    item.GetChat().SetStyleParam(paramter);
                    item.GetChat().ReSetStyleParam();
                });
				
			}
        }
		/// <summary>
		/// Returns the selection of the first chart only, or null when no chart is hosted; a second
		/// chart is not consulted.
		/// </summary>
		internal string[] GetSelectSignal()
		{
			string[] ret = null;
			ChatControl[] chatList = this.GetChatControl();
			if (chatList != null && chatList.Length > 0)
			{
				ret = chatList[0].GetSelectSignal();
			}
			return ret;
		}
        /// <summary>
        /// 应力修调试集，适应性标定做圆线
        /// </summary>
        internal List<SignalInfo> SelectSignalInfo
		{
			// Reads the signal info from every chart in turn, so with two charts the last one
			// wins; with no charts the previously stored list is returned unchanged.
			get
			{
                this.ChangeParam(item =>
                {
                    this.SignalInfoList = item.GetSignalInfo();
                });
                return SignalInfoList;
			}
            // Ignored until IsLoad is true, and a null value never clears the stored list.
            set
            {
                if (this.IsLoad)
                {
                    if (value != null)
                    {
                        SignalInfoList = value;
                    }
                }
            }
        }
		/// <summary>
        /// 数据库数据双击左键
		/// </summary>
		/// <param name="signalInfo"></param>
		/// <param name="bAdd"></param>
        internal void ChangeSignal(List<SignalInfo> signalInfo, bool bAdd)
        {
			// Passes the double-clicked signals and the bAdd flag to every chart's
			// ChangeSelectLine, then reapplies display settings.
			this.ChangeParam(chatControl =>
			{
				if (chatControl != null)
				{
					chatControl.ChangeSelectLine(signalInfo, bAdd);
				}
			});
            SetChatDisplayParam();
        }
        /// <summary>
        /// 根据试验类型确定需要的图表并生成控件
        /// </summary>
        /// <param name="param"></param>
        /// <param name="paramlist"></param>
        public void ResetParam(ExpermentParam param = null, List<string> paramlist = null)
        {
            // A null param keeps the current experParam; this is how the constructor and
            // ChangeParam rebuild for a type that is already stored.
            if (param != null)
            {
                experParam = param;
            }
            this.runTrialName.Text = experParam.ExperTypeName;
            // Button bar and result area start hidden. Only the two volt-drift types show the
            // buttons again through ResetViews(true, null), and the result area stays hidden until
            // a result is shown.
            this.pnlButtons.Visibility = Visibility.Collapsed;
            this.spCutline.Visibility = Visibility.Collapsed;
            // Each type maps to its chart list, top to bottom. A type not listed here leaves the
            // existing charts in place, because ResetCharts is not called.
            switch (experParam.Type)
            {
                case ExperimentType.InternalLeakage:
                    this.ResetCharts(null, new[] { ChatTypeDefine.XYChat });
                    break;
                case ExperimentType.PressureCharacters:
                    this.ResetCharts(null, new[] { ChatTypeDefine.XYChat });
                    break;
                case ExperimentType.NoloadFlow:
                    this.ResetCharts(null, new[] { ChatTypeDefine.XYChat });
                    break;
                case ExperimentType.LoadFlow:
                    this.ResetCharts(null, new[] { ChatTypeDefine.XYChat });
                    break;
                case ExperimentType.ValveDropFlow:
                    this.ResetCharts(null, new[] { ChatTypeDefine.XYChat });
                    break;
                case ExperimentType.SupplyVoltDrift:
                    this.ResetCharts(null, new[] { ChatTypeDefine.RecorderChat, ChatTypeDefine.XYChat });
                    this.ResetViews(true, null);
                    break;
                case ExperimentType.BackVoltDrift:
                    this.ResetCharts(null, new[] { ChatTypeDefine.RecorderChat, ChatTypeDefine.XYChat });
                    this.ResetViews(true, null);
                    break;
                case ExperimentType.Resolution:
                    this.ResetCharts(null, new[] { ChatTypeDefine.XYChat });
                    break;
                case ExperimentType.FlowEffect:
                    this.ResetCharts(null, new[] { ChatTypeDefine.XYChat });
                    break;
                case ExperimentType.DiffPressureCharacters:
                    this.ResetCharts(null, new[] { ChatTypeDefine.XYChat });
                    break;
                case ExperimentType.TemperateDriftCharacter:
                    this.ResetCharts(null, new[] { ChatTypeDefine.XYChat });
                    break;
                case ExperimentType.ControlPressure:
                    this.ResetCharts(null, new[] { ChatTypeDefine.XYChat });
                    break;
                case ExperimentType.PressureTest:
                    this.ResetCharts(null, new[] { ChatTypeDefine.RecorderChat });
                    break;
                case ExperimentType.FrequencyCharacters:
                    // Two separate TwoDChat charts; SetChatDisplayParam sets the first to
                    // magnitude and the second to phase.
                    this.ResetCharts(null, new[] { ChatTypeDefine.TwoDChat, ChatTypeDefine.TwoDChat });
                    break;
                case ExperimentType.StepTest:
                    this.ResetCharts(null, new[] { ChatTypeDefine.RecorderChat });
                    break;
                case ExperimentType.PowerLoadTest:
                    this.ResetCharts(null, new[] { ChatTypeDefine.XYChat });
                    break;
            }
        }
        /// <summary>
        /// Asks every hosted chart to redraw itself.
        /// </summary>
        internal void RefreshChat()
        {
            this.ChangeParam(RefreshChatControl);
        }
        private void RefreshChatControl(ChatControl chatControl)
        {
            if (chatControl != null)
            {
                chatControl.RefreshChat();
            }
        }
        internal void SetTimeArea(int nIntantIndex, double starttime, double EndTime, double dbPos)
        {
            // Each chart receives its own PreviewInfo built from the same window and yellow line
            // position, and display settings are reapplied afterwards.
            this.ChangeParam(chatControl =>
            {
                if (chatControl != null)
                {
                    PreviewInfo previewInfo = new PreviewInfo();
                    previewInfo.InstantIndex = nIntantIndex;
                    previewInfo.StartTime = starttime;
                    previewInfo.EndTime = EndTime;
                    previewInfo.YellowLinePos = dbPos;
                    chatControl.SetTimeArea(previewInfo);
                }
            });
            SetChatDisplayParam();
        }
        /// <summary>
        /// Passes the anchor to every chart; unlike SetTimeArea, it does not reapply display
        /// settings.
        /// </summary>
        internal void SetAnchorPoint(int nIntantIndex, double dbPoint)
        {
            this.ChangeParam(chatControl =>
            {
                if (chatControl != null)
                {
                    chatControl.SetAnchorPoint(nIntantIndex, dbPoint);
                }
            });
        }
        /// <summary>
        /// Formats each stored float through ExtFun.ToString with the argument 2 and keeps the
        /// order in which the values arrived; CombinShowContent relies on that order to place
        /// values in rows.
        /// </summary>
        public List<string> GetCalResult()
        {
            
            if(result != null)
            {
                List<string> lst = result.Select(f => ObdeVio.ExtFun.ToString(f, 2)).ToList();
                return lst;
            }
            return null;
        }
        /// <summary>
        /// 不存数据   只读取
        /// </summary>
        /// <param name="calResult"></param>
        public void CalResult(List<float> calResult)
        {
            // Assigned to each chart's CalSourceEvent in ResetCharts. The list is stored and the
            // result area rebuilt; a null list shows 0 in every row for the types
            // CombinShowContent handles.
            result = calResult;
            CombinShowContent(GetCalResult());
        }
        /// <summary>
        /// 获得数值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void GetValue_Click(object sender, RoutedEventArgs e)
		{
			// Acts only when exactly two charts are hosted, as ResetParam builds for
			// SupplyVoltDrift and BackVoltDrift. The recorder chart's cursor info is handed to the
			// XY chart's CalCurData.
			ChatControl[] chatList = this.GetChatControl();
            if (chatList != null && chatList.Length == 2)
            {
                var recorderChat = chatList.First(F => F.ChatEnum == ChatTypeDefine.RecorderChat);
                var xychat = chatList.First(F => F.ChatEnum == ChatTypeDefine.XYChat);
                if (recorderChat != null && xychat != null)
                {
                    xychat.CalCurData(recorderChat.GetCursorInfo());
                }
            }
		}
        /// <summary>
        /// 重置按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void Reset_Click(object sender, RoutedEventArgs e)
		{
			// Same two-chart condition as GetValue_Click; only the XY chart's data is reset.
			ChatControl[] chatList = this.GetChatControl();
            if (chatList != null && chatList.Length == 2)
            {
                var xychat = chatList.First(F => F.ChatEnum == ChatTypeDefine.XYChat);
                if (xychat != null)
                {
                    xychat.ResetData();
                }
            }
		}
        /// <summary>
        /// 转发图表的按键事件
        /// </summary>
        /// <param name="e"></param>
        private void DelKeyUpAction(System.Windows.Forms.KeyEventArgs e)
        {
            // The owner may not have assigned a handler, so the event is forwarded only when one
            // exists.
            if (this.DelKeyUp != null)
            {
                this.DelKeyUp(e);
            }
        }

        private void RefreshMainTree()
        {
            if (this.RefreshTree != null)
            {
                this.RefreshTree();
            }
        }

        /// <summary>
        /// Handlers are detached before CloseChat, so the closing chart's callbacks no longer reach
        /// this panel. Each host's Child is cleared before the host is disposed. Both lists are
        /// emptied, so a second call does nothing.
        /// </summary>
        private void DisposeChartControl()
        {
            foreach (var item in m_lstChatControl)
            {
                item.CalSourceEvent -= CalResult;
                item.DelKeyUp -= DelKeyUpAction;
                item.RefreshTree -= RefreshMainTree;
                item.CloseChat();
            }
            m_lstChatControl.Clear();
            foreach (var item in m_lstHost)
            {
                item.Child = null;
                item.Dispose();
            }
            m_lstHost.Clear();
        }
        /// <summary>
        /// Releases every chart and host; a later ResetCharts builds new ones.
        /// </summary>
        public void Dispose()
        {
			this.DisposeChartControl();
		}
        #endregion

        #region 内部逻辑
        #region 生成内容
        /// <summary>
        /// Rebuilds the chart grid with one row per entry in chatTypes, in the given order, and
        /// returns the new charts. A null chatTypes returns null and leaves the current charts
        /// untouched.
        /// </summary>
        private List<ChatControl> ResetCharts(IEnumerable<IFindSignal> signals, IEnumerable<ChatTypeDefine> chatTypes)
        {
            if (chatTypes == null)
            {
                return null;
            }
            List<ChatControl> lstChatControl = new List<ChatControl>();
            List<ChatTypeDefine> chats = new List<ChatTypeDefine>(chatTypes);
            // Before the old charts are disposed, their signal info is saved into SignalInfoList
            // so the selection can be replayed on the new charts. When IsLoad is true, the value
            // set through SelectSignalInfo is kept instead.
            if (!this.IsLoad)
            {
                
                this.ChangeParam (item =>
                {
                    this.SignalInfoList = item.GetSignalInfo();
                });
            }
            

            // Grid rows, columns and children are cleared before the old charts are disposed, so
            // ChangeParam and GetChatControl never reach a disposed chart.
            this.gdChats.RowDefinitions.Clear();
            this.gdChats.ColumnDefinitions.Clear();
            this.gdChats.Children.Clear();
            this.DisposeChartControl();
            // An empty chatTypes leaves the grid empty and skips the display settings.
            if (chats.Count > 0)
            {
                for (int i = 0; i < chats.Count; i++)
                {
                    this.gdChats.RowDefinitions.Add(new RowDefinition());
                    WindowsFormsHost host = new WindowsFormsHost();
                    host.SetValue(MarginProperty, new Thickness(10, 3, 10, 3));
                    host.SetValue(Grid.RowProperty, i);
                    m_lstHost.Add(host);
                    // Each chart gets the experiment parameters before InitBaseControl sets its
                    // kind. Its callbacks are then wired to this panel before it is placed in its
                    // host and in the grid.
                    ChatControl chat = new ChatControl(HydrovalveDefine.FindSignal);
                    chat.ChangeParam(this.experParam);
                    chat.InitBaseControl(chats[i]);
                    chat.CalSourceEvent = CalResult;
                    chat.DelKeyUp = DelKeyUpAction;
                    chat.RefreshTree = RefreshMainTree;
                    m_lstChatControl.Add(chat);
                    host.Child = chat;
                    lstChatControl.Add(chat);
                    this.gdChats.Children.Add(host);
                    // The saved selection is replayed only on a chart whose kind matches the first
                    // entry's SignalType: 26 for a TwoDChat and 1 for any other kind. Otherwise
                    // the owner's tree is asked to refresh.
                    if (SignalInfoList != null && SignalInfoList.Count>0 && ((chat.ChatEnum==ChatTypeDefine.TwoDChat &&SignalInfoList[0].SignalType==26)||
                        (chat.ChatEnum!=ChatTypeDefine.TwoDChat &&SignalInfoList[0].SignalType==1)))
                    {
                        RunSerialNumber = SignalInfoList[0].RunSerialNumber;
                        chat.ChangeSelectLine(SignalInfoList, true);
                    }
                    else
                    {
                        if (this.RefreshTree != null)
                        {
                            this.RefreshTree();
                        }
                    }
                }
                // Display settings are applied once, after every chart of the new layout exists,
                // because two-chart types also set values on chatList[1].
                SetChatDisplayParam();
            }
            return lstChatControl;
        }
        #endregion
        private void SetChatDisplayParam()
        {
            // Settings are chosen by experiment type and applied by index, so chatList[1] is
            // touched only for the types ResetParam builds with two charts. With no charts,
            // nothing happens.
            ChatControl[] chatList = GetChatControl();
            if (chatList == null || chatList.Length == 0)
            {
                return;
            }
            switch (this.experParam.Type)
            {
                case ExperimentType.InternalLeakage:
                    chatList[0].SetDisplayParam<bool>(100, false);
                    chatList[0].SetDisplayParam<XY_DRAWTYPE>(153, XY_DRAWTYPE.GENERAL);//曲线坐标
                    chatList[0].SetDisplayParam<int>(157, -1);//曲线范围
                    chatList[0].SetDisplayParam<int>(161, 2048);//结束值
                    break;
                case ExperimentType.PressureCharacters:
                    chatList[0].SetDisplayParam<bool>(100, false);
                    chatList[0].SetDisplayParam<XY_DRAWTYPE>(153, XY_DRAWTYPE.GENERAL);//曲线坐标
                    chatList[0].SetDisplayParam<int>(157, -1);//曲线范围
                    chatList[0].SetDisplayParam<int>(161, 2048);//结束值
                    break;
                case ExperimentType.NoloadFlow:
                    chatList[0].SetDisplayParam<bool>(100, false);
                    chatList[0].SetDisplayParam<XY_DRAWTYPE>(153, XY_DRAWTYPE.GENERAL);//曲线坐标
                    chatList[0].SetDisplayParam<int>(157, -1);//曲线初始显示范围
                    // The end value here is read from the chart's current data length, whereas
                    // InternalLeakage and PressureCharacters use a fixed 2048.
                    chatList[0].SetDisplayParam<int>(161, chatList[0].GetShowDataLength());//结束值
                    break;
                case ExperimentType.LoadFlow:
                    chatList[0].SetDisplayParam<bool>(100, false);
                    chatList[0].SetDisplayParam<XY_DRAWTYPE>(153, XY_DRAWTYPE.GENERAL);//曲线坐标
                    chatList[0].SetDisplayParam<int>(157, -1);//曲线初始显示范围
                    chatList[0].SetDisplayParam<int>(161, chatList[0].GetShowDataLength());//结束值
                    break;
                case ExperimentType.ValveDropFlow:
                    chatList[0].SetDisplayParam<bool>(100, false);
                    chatList[0].SetDisplayParam<XY_DRAWTYPE>(153, XY_DRAWTYPE.GENERAL);//曲线坐标
                    chatList[0].SetDisplayParam<int>(157, -1);//曲线初始显示范围
                    chatList[0].SetDisplayParam<int>(161, chatList[0].GetShowDataLength());//结束值
                    break;
                case ExperimentType.SupplyVoltDrift:
                    // Index 0 is the recorder chart and index 1 the XY chart, matching the order
                    // given in ResetParam.
                    chatList[0].SetDisplayParam<bool>(100, false);
                    chatList[0].SetDisplayParam<bool>(144, false);//计算坐标纵坐标是否固定坐标
                    chatList[0].SetDisplayParam<CAL_TYPE_X>(105, CAL_TYPE_X.CAL_TYPE_X_TIME_RELATIVELY);//计算坐标横坐标
                    chatList[0].SetDisplayParam<int>(142, 3);
                    chatList[0].SetDisplayParam<int>(143, 3);//计算坐标纵坐标
                    chatList[0].SetDisplayParam<CURSOR_TYPE>(109, CURSOR_TYPE.CURSOR_TYPE_DOUBLE);

                    chatList[1].SetDisplayParam<bool>(100, false);
                    chatList[1].SetDisplayParam<XY_DRAWTYPE>(153, XY_DRAWTYPE.GENERAL);//曲线坐标
                    chatList[1].SetDisplayParam<int>(157, -1);//曲线初始显示范围
                    chatList[1].SetDisplayParam<int>(161, chatList[1].GetShowDataLength());//结束值
                    break;
                case ExperimentType.BackVoltDrift:
                    chatList[0].SetDisplayParam<bool>(100, false);
                    chatList[0].SetDisplayParam<bool>(144, false);//计算坐标纵坐标是否固定坐标
                    chatList[0].SetDisplayParam<CAL_TYPE_X>(105, CAL_TYPE_X.CAL_TYPE_X_TIME_RELATIVELY);//计算坐标横坐标
                    chatList[0].SetDisplayParam<int>(142, 3);
                    chatList[0].SetDisplayParam<int>(143, 3);//计算坐标纵坐标
                    chatList[0].SetDisplayParam<CURSOR_TYPE>(109, CURSOR_TYPE.CURSOR_TYPE_DOUBLE);
                    chatList[1].SetDisplayParam<bool>(100, false);
                    chatList[1].SetDisplayParam<XY_DRAWTYPE>(153, XY_DRAWTYPE.GENERAL);//曲线坐标
                    chatList[1].SetDisplayParam<int>(157, -1);//曲线初始显示范围
                    chatList[1].SetDisplayParam<int>(161, chatList[1].GetShowDataLength());//结束值
                    break;
                case ExperimentType.Resolution:
                    chatList[0].SetDisplayParam<bool>(100, false);
                    chatList[0].SetDisplayParam<XY_DRAWTYPE>(153, XY_DRAWTYPE.GENERAL);//曲线坐标
                    chatList[0].SetDisplayParam<int>(157, -1);//曲线初始显示范围
                    chatList[0].SetDisplayParam<int>(161, chatList[0].GetShowDataLength());//结束值
                    break;
                case ExperimentType.FlowEffect:
                    chatList[0].SetDisplayParam<bool>(100, false);
                    chatList[0].SetDisplayParam<XY_DRAWTYPE>(153, XY_DRAWTYPE.GENERAL);//曲线坐标
                    chatList[0].SetDisplayParam<int>(157, -1);//曲线初始显示范围
                    chatList[0].SetDisplayParam<int>(161, chatList[0].GetShowDataLength());//结束值
                    break;
                case ExperimentType.DiffPressureCharacters:
                    chatList[0].SetDisplayParam<bool>(100, false);
                    chatList[0].SetDisplayParam<XY_DRAWTYPE>(153, XY_DRAWTYPE.GENERAL);//曲线坐标
                    chatList[0].SetDisplayParam<int>(157, -1);//曲线初始显示范围
                    chatList[0].SetDisplayParam<int>(161, chatList[0].GetShowDataLength());//结束值
                    break;
                case ExperimentType.TemperateDriftCharacter:
                    chatList[0].SetDisplayParam<bool>(100, false);
                    chatList[0].SetDisplayParam<XY_DRAWTYPE>(153, XY_DRAWTYPE.GENERAL);//曲线坐标
                    chatList[0].SetDisplayParam<int>(157, -1);//曲线初始显示范围
                    chatList[0].SetDisplayParam<int>(161, chatList[0].GetShowDataLength());//结束值
                    break;
                case ExperimentType.ControlPressure:
                    chatList[0].SetDisplayParam<bool>(100, false);
                    chatList[0].SetDisplayParam<XY_DRAWTYPE>(153, XY_DRAWTYPE.GENERAL);//曲线坐标
                    chatList[0].SetDisplayParam<int>(157, -1);//曲线初始显示范围
                    chatList[0].SetDisplayParam<int>(161, chatList[0].GetShowDataLength());//结束值
                    break;
                case ExperimentType.PressureTest:
                    chatList[0].SetDisplayParam<bool>(100, false);
                    chatList[0].SetDisplayParam<XY_DRAWTYPE>(153, XY_DRAWTYPE.GENERAL);//曲线坐标
                    chatList[0].SetDisplayParam<int>(157, -1);//曲线初始显示范围
                    break;
                case ExperimentType.FrequencyCharacters:
                    // Both TwoDChat charts share the same settings except the calculation type
                    // (magnitude for the first, phase for the second) and the caption text taken
                    // from MultiLanguage.
                    chatList[0].SetDisplayParam<bool>(100, false);
                    chatList[0].SetDisplayParam<bool>(101, true);
                    chatList[0].SetDisplayParam<SIGNAL_CAL_TYPE>(106, SIGNAL_CAL_TYPE.CAL_TYPE_Y_MAGNITUDE);				//2边缘点幅度 
                    chatList[0].SetDisplayParam<int>(103, 0);
                    chatList[0].SetDisplayParam<int>(104, 0);
                    chatList[0].SetDisplayParam<int>(142, 3);//计算坐标纵坐标
                    chatList[0].SetDisplayParam<int>(143, 3);//计算坐标纵坐标
                    chatList[0].SetDisplayParam<string>(560, MultiLanguage.GetText(4634));

                    chatList[1].SetDisplayParam<bool>(100, false);
                    chatList[1].SetDisplayParam<bool>(101, true);
                    chatList[1].SetDisplayParam<SIGNAL_CAL_TYPE>(106, SIGNAL_CAL_TYPE.CAL_TYPE_Y_PHASE);				//2边缘点相位 
                    chatList[1].SetDisplayParam<int>(103, 0);
                    chatList[1].SetDisplayParam<int>(104, 0);
                    chatList[1].SetDisplayParam<int>(142, 3);//计算坐标纵坐标
                    chatList[1].SetDisplayParam<int>(143, 3);//计算坐标纵坐标
                    chatList[1].SetDisplayParam<string>(560, MultiLanguage.GetText(4635));
                    break;
                case ExperimentType.StepTest:
                    chatList[0].SetDisplayParam<bool>(100, false);
                    chatList[0].SetDisplayParam<bool>(144, false);//计算坐标纵坐标是否固定坐标
                    chatList[0].SetDisplayParam<CAL_TYPE_X>(105, CAL_TYPE_X.CAL_TYPE_X_TIME_RELATIVELY);//计算坐标横坐标
                    chatList[0].SetDisplayParam<int>(142, 3);
                    chatList[0].SetDisplayParam<int>(143, 3);//计算坐标纵坐标
                    chatList[0].SetDisplayParam<CURSOR_TYPE>(109, CURSOR_TYPE.CURSOR_TYPE_DOUBLE);
                    break;
                case ExperimentType.PowerLoadTest:
                    chatList[0].SetDisplayParam<bool>(100, false);
                    chatList[0].SetDisplayParam<XY_DRAWTYPE>(153, XY_DRAWTYPE.GENERAL);//曲线坐标
                    chatList[0].SetDisplayParam<int>(157, -1);//曲线初始显示范围
                    chatList[0].SetDisplayParam<int>(161, chatList[0].GetShowDataLength());//结束值
                    break;
            }
        }
        /// <summary>
        /// 设置按钮区和结果区的显示，并生成结果内容
        /// </summary>
        /// <param name="isButtonShow"></param>
        /// <param name="propertyList"></param>
        private void ResetViews(bool isButtonShow, IEnumerable<string> propertyList)
        {
            // The button bar follows isButtonShow. The result area is visible exactly when a list
            // is given; a null list hides it but keeps the old grid in bdCutline.
            this.pnlButtons.Visibility = isButtonShow ? Visibility.Visible : Visibility.Collapsed;
            this.spCutline.Visibility = propertyList == null ? Visibility.Collapsed : Visibility.Visible;

            if (propertyList != null)
            {
                List<string> lstInfo = new List<string>(propertyList);
                Grid gdInfo = new Grid();
                gdInfo.SetValue(MarginProperty, new Thickness(5));
                gdInfo.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
                gdInfo.ColumnDefinitions.Add(new ColumnDefinition());
                for (int i = 0; i < lstInfo.Count; i++)
                {
                    gdInfo.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(23) });
                    // Each entry is split at the full-width colon. Only an entry with exactly one
                    // such colon yields a right-aligned label in column 0, with the colon put
                    // back, and its value in column 1. For example, 'A：1.5' gives 'A：' and '1.5'.
                    // An entry with no colon or with two leaves its 23-pixel row empty.
                    string[] src = lstInfo[i].Split("：".ToArray());
                    if (src.Length == 2)
                    {
                        TextBlock tbx = new TextBlock();
                        tbx.Text = src[0] + "：";
                        tbx.SetValue(Grid.RowProperty, i);
                        tbx.SetValue(Grid.ColumnProperty, 0);
                        tbx.SetValue(FrameworkElement.HorizontalAlignmentProperty,  HorizontalAlignment.Right);
                        tbx.SetValue(FrameworkElement.VerticalAlignmentProperty,  VerticalAlignment.Center);
                        tbx.Foreground = FenbeVel.ElriTix.GetColorBrush(HydrovalveDefine.StyleParam.ClrInfo);
                        gdInfo.Children.Add(tbx);
                        TextBlock tbxName = new TextBlock();
                        tbxName.Text = src[1];
                        tbxName.SetValue(Grid.RowProperty, i);
                        tbxName.SetValue(Grid.ColumnProperty, 1);
                        tbxName.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
                        tbxName.Foreground = FenbeVel.ElriTix.GetColorBrush(HydrovalveDefine.StyleParam.ClrInfo);
                        gdInfo.Children.Add(tbxName);
                    }
                }
                // The new grid replaces the previous content, and ChangeStyle later recolors these
                // TextBlocks as children of this grid.
                bdCutline.Child = gdInfo;

            }
        }
        /// <summary>
        /// 根据试验类型组合需要显示的计算结果
        /// </summary>
        /// <param name="calResult"></param>
        private void CombinShowContent(List<string> calResult)
        {
            // Only these three types show calculated values; for any other type, the result area
            // is left as it is.
            switch (this.experParam.Type)
            {
                case ExperimentType.InternalLeakage:
                    this.ResetViews(false,new List<string>{ string.Format(MultiLanguage.GetText(4606), calResult==null||calResult.Count() == 0 ? "0" : calResult[0]) });
                    break;
                case ExperimentType.PressureCharacters:
                    // Both rows need at least two values; with fewer, both show 0, even if one
                    // value exists.
                    if (calResult != null && calResult.Count() > 1)
                    {
                        this.ResetViews(false, new List<string> { string.Format(MultiLanguage.GetText(4607), calResult[0]), 
                                                                    string.Format(MultiLanguage.GetText(4608), calResult[1]) });
                    }
                    else
                    {
                        this.ResetViews(false, new List<string> { string.Format(MultiLanguage.GetText(4607), "0"), 
                                                                    string.Format(MultiLanguage.GetText(4608), "0")});
                    }
                    break;
                case ExperimentType.NoloadFlow:
                    // The four rows need at least four values; with three or fewer, every row
                    // shows 0.
                    if (calResult != null && calResult.Count() > 3)
                    {
                        this.ResetViews(false, new List<string> {   string.Format(MultiLanguage.GetText(4609), calResult[0]), 
                                                                    string.Format(MultiLanguage.GetText(4610), calResult[1]), 
                                                                    string.Format(MultiLanguage.GetText(4611), calResult[2]),
                                                                    string.Format(MultiLanguage.GetText(4612), calResult[3]) });
                    }
                    else
                    {
                        this.ResetViews(false, new List<string> {   string.Format(MultiLanguage.GetText(4609), "0"), 
                                                                    string.Format(MultiLanguage.GetText(4610), "0"), 
                                                                    string.Format(MultiLanguage.GetText(4611), "0"),
                                                                    string.Format(MultiLanguage.GetText(4612), "0") });
                    }
                    break;
            }
        }
        #endregion

        #region 内部算法
        /// <summary>
        /// Runs the action once per grid child that is a WindowsFormsHost holding a ChatControl, in
        /// grid order. Other children and empty hosts are skipped, and with no charts the action
        /// never runs.
        /// </summary>
        private void ChangeParam(Action<ChatControl> action)
        {
            var collection = this.gdChats.Children;
            foreach (var item in collection)
            {
                WindowsFormsHost host = item as WindowsFormsHost;
                if (host != null && host.Child != null&&host.Child is ChatControl)
                {
                    action((host.Child as ChatControl));
                }
            }
        }
        /// <summary>
        /// The array has one slot per grid child, so a child that is not a host with a ChatControl
        /// leaves a null slot at its index. Indexes follow the row order set in ResetCharts.
        /// </summary>
        private ChatControl[] GetChatControl()
        {
            ChatControl[] chatControlList = new ChatControl[this.gdChats.Children.Count];
            for (int n = 0; n < this.gdChats.Children.Count; n++)
            {
                var item = this.gdChats.Children[n] as WindowsFormsHost;
                if (item != null && item.Child != null && item.Child is ChatControl)
                {
                    chatControlList[n] = item.Child as ChatControl;
                }
            }
            return chatControlList;
        }
        #endregion
	}
}
