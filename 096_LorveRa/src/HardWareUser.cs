/*
 * Part of the HardWareUser class, which wraps one DHHard instance and its AxRenbeTo ActiveX
 * control. It declares the integer notification codes, the public events and the state that the
 * class uses for sampling, reback, trigger handling and data output. The constructor creates the
 * control and passes that same control reference to the Valrolor output, the real-time output and
 * the sample-status checker. It then subscribes to the control's sample, status and reback
 * callbacks and prepares the queues and the two manual-reset events. Status changes found by the
 * checker are passed on through this class's own SampleStatusChanged event, and GetCSControlType
 * reports the acquisition control mode.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using AxDHHardWareLib;
using Common;
using Channel;
using System.Windows.Forms;
using Algorithm;

namespace LorveRa
{
	public partial class HardWareUser : IHardWareCtrl,IMTS,IWriteIO
	{
		#region 通知类型
		/// <summary>
		/// The private notification codes run from 0 to 54 with no declaration for 17's predecessor
		/// 16, so the set has a gap and callers cannot assume every value in the range is a known
		/// code.
		/// </summary>
		private const int SHOW_TEXT_TYPE = 0;
		private const int INSTANT_END_TEXT_TYPE = 1;
		private const int SHOW_MESSAGE_TYPE = 2;

		private const int TEXT_TYPE_REBACK_ONEMAC_END = 3;
		private const int TEXT_TYPE_REBACK_END = 4;
		private const int TEXT_TYPE_MAC_LINKCUT = 5;
		private const int TEXT_TYPE_MAC_NEWLINK = 6;
		private const int TEXT_TYPE_MAC_EXCEPTION = 7;

		private const int SHOW_SAVE_EVENT = 8;
		private const int INSTANT_TEXT_TYPE = 9;
		private const int TEXT_TYPE_CANNOT_STOP_SAMPLE = 10;
		private const int TEXT_TYPE_INSTANT_CAN_SAMPLESTOP = 11;

		private const int TEXT_TYPE_MAC_SAMPLING = 12;

		private const int TEXT_TYPE_OUTDATA_LINKCUT = 13;
		private const int TEXT_TYPE_EXIST_LOSTDATA = 14;
		private const int TEXT_TYPE_REBACKLOST_END = 15;

		private const int TEXT_TYPE_VALROLOR_TRIGINFO = 17;

		private const int TEXT_TYPE_STARTSAMPLE = 18;
		private const int TEXT_TYPE_ENDSAMPLE = 19;

		private const int TEXT_TYPE_BALANCE_ALLCHN = 20;

		private const int TEXT_TYPE_SINGLEBALANCE = 21;

		private const int TEXT_TYPE_CLEAR_ZERO = 22;

		private const int TEXT_TYPE_OUTSIGNAL = 23;

		private const int TEXT_TYPE_SELSIGNAL = 24;

        private const int TEXT_TYPE_CLEARSEL = 25;

        private const int TEXT_TYPE_SAVE_EVENT = 26;

        private const int TEXT_TYPE_CHANGESAMPLEFREQ = 27;

        private const int TEXT_TYPE_RUN_ID = 28;

        private const int TEXT_TYPE_COMMON_CHN = 29;

        private const int TEXT_TYPE_SAMPLEFREQ_LIST = 30;

        private const int TEXT_TYPE_UPDATE_GROUPCHANNEL = 31;

        private const int TEXT_TYPE_UPDATE_CHANNEL = 32;

        private const int TEXT_TYPE_SERVER_LINKCUT = 33;

        private const int TEXT_TYPE_SERVER_SAMPLESTATUS_CHANGE = 34;

        private const int TEXT_TYPE_SERVER_SOFTPARAM_CHANGE = 35;

        private const int TEXT_TYPE_REBACKLOST_MOST_END = 36;

        private const int TEXT_TYPE_REFRESH_GPS_SYNC_STATUS = 37;

        private const int TEXT_TYPE_REBACKRUN_SAMPLETIME = 38;

        private const int TEXT_TYPE_UPDATE_OUTCHN = 39;

        private const int TEXT_TYPE_UPDATEMOOGSTATUS = 40;

        private const int TEXT_TYPE_MOOGEVENT = 41;
        
        private const int TEXT_TYPE_CALLBACK_STATUS = 42;

        private const int TEXT_TYPE_SELECT_OUTSIGNAL = 43;

        private const int TEXT_TYPE_MODIFY_LOCALIP = 44;

        private const int TEXT_TYPE_GET_EFFECTIVE_LOCALIP = 45;

        private const int TEXT_TYPE_KEEPTIME = 46;

        private const int TEXT_TYPE_MTS_STATUS = 47;

        private const int TEXT_TYPE_UPDATE_MTSPARAM = 48;

        private const int TEXT_TYPE_REBACK_ONECHN_END = 49;

        private const int TEXT_TYPE_TRIG_STORE = 50;

        private const int TEXT_TYPE_TRIG_ENDSTORE = 51;

        private const int TEXT_TYPE_SHUTDOWN_SYSTEM = 52;

        private const int TEXT_TYPE_PFI_CUT = 53;

        private const int TEXT_TYPE_OUTDATA_HEADINFO = 54;

		/// <summary>
		/// Declared as a public long starting at zero, so other classes can read and write it
		/// directly; nothing in this file changes it.
		/// </summary>
		public long m_NeedStopSample = 0;

        /// <summary>
        /// WEB上位机请求开始采集;
        /// </summary>
        public const int TEXT_TYPE_CLIENT_REQ_STARTSAMPLE = 100;

        /// <summary>
        /// WEB上位机请求停止采集
        /// </summary>
        public const int TEXT_TYPE_CLIENT_REQ_STOPSAMPLE = 101;

        /// <summary>
        /// WEB上位机连接成功;
        /// </summary>
        public const int TEXT_TYPE_CLIENT_CONNECT = 102;

        /// <summary>
        /// 更改测线;
        /// </summary>
        public const int TEXT_TYPE_CHANGE_GROUPCHANNEL = 103;

        /// <summary>
        /// 更改测点;
        /// </summary>
        public const int TEXT_TYPE_CHANGE_CHANNEL = 104;

        /// <summary>
        /// The public codes from 100 to 116 do not overlap the private range 0 to 54, so a single
        /// int can tell a client request apart from an internal notification.
        /// </summary>
        public const int TEXT_TYPE_CHECK_FREESPACE = 105;

        public const int TEXT_TYPE_CHECK_SAMENAME = 106;

        public const int TEXT_TYPE_REBACKDATA = 107;

        public const int TEXT_TYPE_SENDDATA_END = 108;

        public const int TEXT_TYPE_JUFU_CONTROL_STATUS_INFO = 109;

        public const int TEXT_TYPE_TEMP_JUFU_CONTROL_STATUS_INFO = 110;

        public const int TEXT_TYPE_SALT_FOG_STATUS_INFO = 111;

        public const int TEXT_TYPE_TEMP_SANMU_STATUS_INFO = 112;

        public const int TEXT_TYPE_SENDREBACKNAME = 113;

        public const int TEXT_TYPE_RS485_AUTO_CONTRL_REPLY = 114;

        public const int TEXT_TYPE_PBZ40_STATUS_INFO = 115;

        public const int TEXT_TYPE_CLIENT_REQ_AUTOSTARTSAMPLE = 116;

		#endregion
		/// <summary>
		/// Of these public events, only SampleStatusChanged is raised in this file, through
		/// m_CheckSampleStatus_SampleStatusChanged; each raise has to check for null, because an
		/// event with no subscribers is null.
		/// </summary>
		public event EventHandler<EventArgs> ChangeSampleParam;
		public event EventHandler<HardWareMessageArgs> ToolTipChange;
		public event EventHandler<EventArgs> MacLinkChanged;
		public event EventHandler<EventArgs> SampleStatusChanged;
		public event EventHandler<EventArgs> NeedStopSample;
		public event EventHandler<EventArgs> ClientConnected;

		/// <summary>
		/// 零漂类型变更
		/// </summary>
		public event EventHandler<EventArgs> ZeroValueChange;
		public event EventHandler<EventArgs> EventParamChange;
		public event EventHandler<EventArgs> EventParamChanged;

        /// <summary>
        /// Public and null until a caller assigns it, so any code reading the system parameters has
        /// to run after that assignment.
        /// </summary>
        public DHSystemParam m_GlobalOption = null;

        private CheckSampleStatus m_CheckSampleStatus = null;

        private GroupChannelManage m_OnlineGroupChannelManage;

        private AnalysisTime m_OnLineAnalysisTime;

        private AnalysisMTS m_AnalysisMTS = null;

        private IAnalysisManage m_OnlineAnalysisManage;

        private Sensor m_OnlineSensor = new Sensor();

        private NICore m_NICore;

        private PFICore m_PFICore;

        /// <summary>
        /// Set in the constructor to Hard.axRenbeTo1, so this field and Hard refer to one control;
        /// replacing either field on its own would split event handling from the control that the
        /// helpers use.
        /// </summary>
        private AxRenbeTo m_HardWareControl;
		private DHHard Hard;
		public bool m_bInit =false;

		/// <summary>
		/// Created and initialised in the constructor, before any hardware callback is hooked up.
		/// </summary>
		private WaitWindowThread m_TipWindow;

		private object m_lock = new object();

		public bool m_bUseBinary = false;

		private IntPtr m_BinaryPoint;

		public bool m_bSignalTrigUseInstant = false;

        public bool m_bSupportMultiClient;

        #region CS采集控制方式
        /// <summary>
        /// 0--旧服务器端时间控制模式
        /// 1--旧客户端时间控制模式
        /// 2--1000型客户端控制模式
        /// </summary>
        public int m_CSControlType = 0;
        #endregion
        /// <summary>
        /// Public flag that starts false; nothing in this file reads it.
        /// </summary>
        public bool m_bOrder= false;

        public RealTimeToValrolor m_DataOutToValrolor = new RealTimeToValrolor();

        public RealTimeDataOutput m_RealTimeOut = new RealTimeDataOutput();

		/// <summary>
		/// Both events are created unsignalled and then Set straight away in the constructor, so a
		/// thread that waits on them passes through until some code calls Reset.
		/// </summary>
		private ManualResetEvent m_TrigEvent;
		private ManualResetEvent m_SaveSourceDataEvent;
		private START_SAMPLE_PARAM m_StartSampleParam;
		/// <summary>
		/// Two separate queues, one for trigger processing and one for saving, so data waiting to
		/// be saved does not share a queue with data waiting for trigger evaluation.
		/// </summary>
		private SourceDataQueue m_ProcessTrigQueue;
		private SourceDataQueue m_SaveDataQueue;
		private AnalysisTime m_RebackAnalysisTime;
		private GroupChannelManage m_RebackGroupChannelmanage;
		private IRun m_RebackRun;
		public EventCollect m_RebackEventCollect;
		private bool m_bOnlineRebackData;
		private bool m_bJudgeTrig;
		private bool m_bFirstDealValrolorStatus;
		private bool m_bCurrentValrolorSaveStatus;
		private bool m_bWriteEvent;
		private bool m_bRebackDataStatus;
		private bool m_bRebackLostDataStatus;
		private int m_nInstantIndex;
		private int m_nContinueInstantIndex;
		private long m_nLastDataCount;

		public bool m_b5953FAnd8303 = false;

		/// <summary>
		/// 仅输出数据(由采集命令控制)
		/// </summary>
		protected bool m_bOnlyOutData = false;

		protected bool m_bSetSampleTime = false;

		protected bool m_bContinueSample = true;

		private int m_ParamCounter;

		public bool m_bPrePareSample;

        private int m_PrePareSampleCounter;

        /// <summary>
        /// Keyed by int and holding a DateTime for each key; it starts empty and has no entries
        /// added here.
        /// </summary>
        private Dictionary<int, DateTime> m_DicNoDataInfo = new Dictionary<int, DateTime>();

		public IMainController m_MainController;

        /// <summary>
        /// 上次接收数据的时刻
        /// </summary>
        private DateTime m_LastReceiveDateTime = DateTime.Now;

		//两个版本对应的设备类型
		public List<int> m_DefInstrumentType = new List<int>();

		//两个版本对应的卡类型
		public List<int> m_DefInterfaceType = new List<int>();

		//多用户版本
		public bool m_IsMultiHardWareManage;

		protected bool m_bQuit = false;

        private string m_ADG_1000_51_CONTROL = "";

        private string m_TEMP_JUFU = "";

        private string m_SALT_FOG = "";

        private string m_TEMP_SANMU = "";

        private string m_PBZ40_CONTROL = "";

        private string m_STR_TE1012HeadInfo = "";

		/// <summary>
		/// 通知触发已经结束，准备开始存储数据(065,066事件点需要)
		/// </summary>
		private EventHandler<EventArgs> TrigEndNotifyEvent;

        /// <summary>
        /// 10485760 equals 10 × 1024 × 1024; the field is public, so callers can change this limit
        /// after construction.
        /// </summary>
        public int m_nMaxInstantSize = 10485760;

		//事件关联,线程安全
		private List<MapTeam> m_lstTeamInfo;

		private bool m_bGetTeamInfo;

		private List<SHOW_PARAM_BUFFER> m_lstShowParamBuffer;

		//参数加载进去的状态
		private List<PARAM_SHOW_STATUS> m_lstParamShowStatus;

		/// <summary>
		/// These are private delegate fields rather than events, so only code inside the
		/// HardWareUser class can subscribe to them or invoke them, and each one stays null until
		/// it is assigned.
		/// </summary>
		private EventHandler<ReconnectEventArgs> ContinueSampleChange;
		private EventHandler<StopSampleEventArgs> StoreSampleChange;

		private EventHandler<ReconnectEventArgs> ReconnectSampleChange;
		private EventHandler<EventArgs> PrepareSampleChange;
		/// <summary>
		/// 快采模式通知已准备开始(120多通道模块使用)
		/// </summary>
		private EventHandler<EventArgs> PrepareOKEventForFoucus;
		private EventHandler<TrigSampleEndEventArgs> TrigSampleEndEventHandler;
		private EventHandler<EventArgs> GPSSyncChangeEventHandler;
		private EventHandler<BalanceEventArgs> BalanceEventHandler;
		private EventHandler<EventArgs> GPSSyncRebuildEventHandler;
		private EventHandler<SampleFreqEventArgs> SampleFreqChangeHandler;
		private EventHandler<EventArgs> SetTimeStatusEvent;
		private EventHandler<SetIPEventArgs> SetIPEvent;

		//数据回放进度（针对大数据的情况下）
		DateTime m_LastRebackAudioTime;

		public const string VIDEO_ID = "E9279C3D-6BA5-4268-ABDD-17B59A15A9A4";

		/// <summary>
		/// Builds the hardware wrapper and shares its single ActiveX control with the output, Valrolor
		/// and status helpers. The event handlers are hooked up here, before any initialisation, so
		/// no sample, reback or status callback raised by the control is missed.
		/// </summary>
		public HardWareUser()
		{
			// The control is taken from DHHard rather than created directly, so DHHard has to
			// exist before m_HardWareControl can be read.
			Hard = new DHHard();
			m_TipWindow = new WaitWindowThread();
			// Init runs right after the tip window is created, so the window is ready before any
			// callback that could show a tip.
			m_TipWindow.Init();
			m_HardWareControl = Hard.axRenbeTo1;
			// The Valrolor output and real-time output objects keep their own reference to the
			// control; they use the same instance as this class, so a second control is never
			// created.
			m_DataOutToValrolor.m_HardWareControl = m_HardWareControl;
			m_RealTimeOut.m_HardWareControl = m_HardWareControl;
			// SampleDataChange64 and RebackDataChange64 are the 64-bit callback variants; sample,
			// status and reback callbacks each get their own handler.
			m_HardWareControl.SampleDataChange64 += new _IRenbeToEvents_SampleDataChange64EventHandler(m_HardWareControl_SampleDataChange);
			m_HardWareControl.StatusChange += new _IRenbeToEvents_StatusChangeEventHandler(m_HardWareControl_StatusChange);
			m_HardWareControl.RebackDataChange64 += new _IRenbeToEvents_RebackDataChange64EventHandler(m_HardWareControl_RebackDataChange);
			m_CheckSampleStatus = new CheckSampleStatus();
			// The checker gets the same control before its event is hooked, so the status it
			// reports comes from the control this class uses.
			m_CheckSampleStatus.m_HardWareControl = m_HardWareControl;
			m_CheckSampleStatus.SampleStatusChanged += new EventHandler<EventArgs>(m_CheckSampleStatus_SampleStatusChanged);
			// Creating the events with false and then calling Set is the same as creating them
			// with true; the order has to stay create, then Set, before any code waits on them.
			m_TrigEvent = new ManualResetEvent(false);
			m_SaveSourceDataEvent = new ManualResetEvent(false);
			m_TrigEvent.Set();
			m_SaveSourceDataEvent.Set();
			// The queues and parameter lists are created in the constructor, so they are never
			// null once construction finishes, even before any sampling starts.
			m_ProcessTrigQueue = new SourceDataQueue();
			m_SaveDataQueue = new SourceDataQueue();
			m_lstShowParamBuffer = new List<SHOW_PARAM_BUFFER>();
			m_lstParamShowStatus = new List<PARAM_SHOW_STATUS>();
			// The preparing-sample state starts out true; it is the only flag that the constructor
			// changes from its field default.
			m_bPrePareSample = true;
		}

		/// <summary>
		/// Passes the checker's original sender and arguments on unchanged, so subscribers see the
		/// checker as the sender rather than this class; when nobody has subscribed, the null check
		/// makes the call do nothing.
		/// </summary>
		private void m_CheckSampleStatus_SampleStatusChanged(object sender, EventArgs e)
		{
			if (SampleStatusChanged != null)
			{
				SampleStatusChanged(sender, e);
			}
		}

		#region IHardWareCtrl 成员

		/// <summary>
		/// Returns the public field as it stands, without checking it against the documented modes
		/// 0 to 2, so any value a caller wrote into m_CSControlType is passed back unchanged.
		/// </summary>
		public int GetCSControlType()
		{
			return m_CSControlType;
		}
		#endregion
	}
}
