/*
 * Serves as the abstract base for a drawable chart that subclasses complete with drawing, XML
 * layout save/load, command handling and mouse/keyboard input. While process updates are switched
 * off, DelayDealCmd queues command ids in m_ProcessID without duplicates. ProcessUpdateChange
 * later collapses that queue into one command for ReceiveOperateID. A ManualResetEvent lets
 * WaitChatRefresh block briefly until EndSample or CloseChat signals it. The Fire methods raise
 * the public events and delegates to whatever subscribers are attached.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
namespace Display
{
    public abstract class Chat : Algorithm.IChat
    {
        /// <summary>
        /// 保存图表到project时使用的xml节点
        /// </summary>
        public const string XMLCHAT      = "Chat";
        public const string XML_CHAT     = "ChatManage";
        public const string JALNETEC       = "JalneTec";
        /// <summary>
        /// 标题的高度
        /// </summary>
        public const int TitleHeight = 25;

        /// <summary>
        /// Created signaled in the constructor, so WaitChatRefresh returns at once until a subclass
        /// resets it; EndSample and CloseChat set it again.
        /// </summary>
        protected System.Threading.ManualResetEvent m_RefreshEvent;

        public bool m_IsDrawTitle;

        /// <summary>保存图谱到project时如果改值为false则不需要保存，主要用于GPS的图</summary>
        public bool m_bDelete;

        /// <summary>标识数据是否要被导出</summary>
        public bool m_bExport;

        public Control m_Parent;
        /// <summary>标识是否属于Preview的Chat</summary>
        public bool m_bProjectChat;

        public bool m_isAnalysisChat;
        public bool m_bReCalc;
        /// <summary>进行采样前的数据处理</summary>
        public bool m_bProcessSampleData;
        public string m_strTitle;

        /// <summary>
        /// Static, so one value is shared by every Chat instance rather than held per chart.
        /// </summary>
        public static bool g_VA_STOP_START_Sample;

        public event EventHandler<Algorithm.SignalEventArgs> EventAddOutSignal;
        public event EventHandler<Algorithm.SignalEventArgs> EventDelOutSignal;
        /// <summary>
        /// A public delegate field rather than an event, so outside code can invoke it or replace
        /// all handlers by assignment; EventSendSyncViewOperate and ChatMaxMinChanged work the same
        /// way.
        /// </summary>
        public EventHandler<AnchorPointEventArgs> AnchorPointChanged;
        public Func<object, ChatMaxMinEventArgs, bool> ChatMaxMinChanged;
        public event EventHandler<System.EventArgs> ChangeParamOnActiveLineChange;
        public event Action<StyleParamter> EventSetProjectInfoWindowStyle;
        public Action<Command, Chat> EventSendSyncViewOperate;
        public event Action<bool> EventShowMode;
        public event EventHandler<CursorPosChangedArgs> EventCursorPosChanged;
        public bool m_bFreeze;      //进行数据更新时，在AddData方法执行的时候进行判断，已经通道停止时不更新显示
        public bool m_bRefresChat;  //目前主要针对FFT之类的长时间统计才能得出结果的需要统计刷新显示的控件
        public bool m_bSampling;    //标示采样是否正在进行
        public bool m_bProcessUpdate;
        public bool m_bException;
        /// <summary>
        /// Defaults to 16 in the constructor; the base class never reads it.
        /// </summary>
        public int m_nMaxLineCount;
        StyleParamter            m_StyleParam;
        public bool  m_bSendSyncView;
        /// <summary>
        /// Working copy cloned from m_StyleParam, so edits to it can be discarded by
        /// ReSetStyleParam without touching the stored original.
        /// </summary>
        protected StyleParamter  m_CurrentStyle;

        /// <summary>
        /// Defaults: analysis chart, process updates enabled so commands dispatch immediately,
        /// sync-view sending on, and an empty pending-command list.
        /// </summary>
        protected Chat()
        {
            m_isAnalysisChat = true;
            m_bProcessUpdate = true;
            m_nMaxLineCount = 16;
            m_bSendSyncView = true;
            m_CurrentStyle = new StyleParamter();
            m_ProcessID = new List<Int32>();
            m_RefreshEvent = new System.Threading.ManualResetEvent(true);
        }

        /// <summary>
        /// With updates enabled, the command is dispatched at once and any queued ids are
        /// discarded. Otherwise the id is appended only if not already queued, so repeated ids
        /// collapse to one entry.
        /// </summary>
        public  void   DelayDealCmd(int id)
        {
            if (m_bProcessUpdate)
            {
                Command cmd = new Command(id);
                ReceiveOperateID(cmd);
                m_ProcessID.Clear();
                return;
            }

            bool bcmd = false;
            for (int i = 0; i < m_ProcessID.Count; i++)
            {
                if (m_ProcessID[i] == id)
                {
                    bcmd = true;
                    break;
                }
            }

            if (bcmd)
            {
                return;
            }
            m_ProcessID.Add(id);

        }
        /// <summary>
        /// Pending command ids gathered while m_bProcessUpdate is false; created in the
        /// constructor, so it is never null.
        /// </summary>
        protected List<Int32> m_ProcessID;

        /// <summary>
        /// Turning updates off only clears the flag. Turning them on replays at most one queued
        /// command, chosen by priority start, then stop, then update. For example, a queue of
        /// [UPDATE, STOP, START] sends only PROCESS_START. Ids of any other kind are dropped unsent
        /// when the queue is cleared.
        /// </summary>
        public void ProcessUpdateChange(bool bProcess)
        {
            m_bProcessUpdate = bProcess;
            if (!bProcess)
            {
                return;
            }
            bool bStart = false;
            bool bStop = false;
            bool bhasnew = false;
            if (m_ProcessID.Count == 0)
            {
                return;
            }
            for (int i = 0; i < m_ProcessID.Count; i++)
            {
                if (m_ProcessID[i] == (int)Command.ID.PROCESS_START)
                {
                    bStart = true;
                }
                else if (m_ProcessID[i] == (int)Command.ID.PROCESS_STOP)
                {
                    bStop = true;
                }
                else if (m_ProcessID[i] == (int)Command.ID.PROCESS_UPDATE)
                {
                    bhasnew = true;
                }
            }

            Command cmd = null;
            if (bStart)
            {
                cmd = new Command((int)Command.ID.PROCESS_START);
                this.ReceiveOperateID(cmd);
            }
            else if (bStop)
            {
                cmd = new Command((int)Command.ID.PROCESS_STOP);
                this.ReceiveOperateID(cmd);
            }
            else if (bhasnew)
            {
                cmd = new Command((int)Command.ID.PROCESS_UPDATE);
                this.ReceiveOperateID(cmd);
            }
            m_ProcessID.Clear();
        }

  
        /// <summary>设置从StyleParamater那里继承的Param</summary>
        virtual public void SetStyleParam(StyleParamter param)
        {
            // Must be called before ReSetStyleParam, which clones m_StyleParam and would throw on
            // null.
            m_StyleParam = param;
            m_CurrentStyle = m_StyleParam.Clone();
        }

        /// <summary>
        /// The base implementation ignores the coefficient; subclasses override it to apply
        /// scaling.
        /// </summary>
        virtual public void SetAutoScaleCoief(double dbCoief)
        {
        }

        public StyleParamter GetSytleParam()
        {
            return m_StyleParam;
        }
        /// <summary>
        /// Returns whether a handler was attached, not whether it did anything; the args always
        /// carry false as their third value.
        /// </summary>
        public bool FireAnchorPointChanged(int nIntantIndex, double pos)
        {
            if (AnchorPointChanged != null)
            {
                AnchorPointChanged(this, new AnchorPointEventArgs(nIntantIndex, pos, false));
                return true;
            }
            else
            {
                return false;
            }
        }
        public bool FireMaxMinChanged(Algorithm.PreviewInfo info)
        {
            if (ChatMaxMinChanged != null)
            {
                // With several handlers attached, a multicast Func yields only the last handler's
                // result.
                if (ChatMaxMinChanged(this, new ChatMaxMinEventArgs(info)) == true)
                    return true;
                else
                    return false;
            }
            else
                return false;
        }
        public void FireActiveLineChanage()
        {
            if (ChangeParamOnActiveLineChange != null)
            {
                ChangeParamOnActiveLineChange(this, new System.EventArgs());
            }
        }
        /// <summary>
        /// Like the other Fire methods, the true result only means subscribers existed when the
        /// signal was raised.
        /// </summary>
        public bool FireAddOutSignal(Algorithm.Signal signal)
        {
            if (EventAddOutSignal != null)
            {
                EventAddOutSignal(this, new Algorithm.SignalEventArgs(signal));
                return true;
            }
            else
            {
                return false;
            }
        }
        public bool FireDelOutSignal(Algorithm.Signal signal)
        {
            if (EventDelOutSignal != null)
            {
                EventDelOutSignal(this, new Algorithm.SignalEventArgs(signal));
                return true;
            }
            else
            {
                return false;
            }
        }
        public void FireCursorPosChange()
        {
            if (EventCursorPosChanged != null)
            {
                EventCursorPosChanged(this, new CursorPosChangedArgs(this));
            }
        }
        public void FireProjectWindowChangeStyle(StyleParamter param)
        {
            if (EventSetProjectInfoWindowStyle != null)
            {
                EventSetProjectInfoWindowStyle(param);
            }
        }
        public void FireModeChange(bool param)
        {
            if (EventShowMode != null)
            {
                EventShowMode(param);
            }
        }

     
        /// <summary>画图函数</summary>
        abstract public void DrawAllLine(Graphics graph);

        /// <summary>
        /// 保存Chat的Layout到XMLElement节点下，保存数据上线保留时间等
        /// </summary>
        abstract public void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false);

        abstract public void LoadLayOut(XmlNode node, Algorithm.IFindSignal findsignal = null, Algorithm.ISignalInfoQuery query = null);

        /// <summary>  User Word </summary>
        abstract public bool SaveWordData(String strPath);
        abstract public bool LoadWordData(String strPath);



        /// <summary>
        /// 响应其他线程/全局的Call请求
        /// </summary>
        abstract public bool ReceiveOperateID(Command cmd);
        abstract public void SyncReceiveOperateID(Command cmd);

        abstract public bool Query(QueryCommand querycmd);

        /// <summary>
        /// Setting before disposing releases any thread blocked in WaitChatRefresh. Nulling the
        /// field makes later EndSample and WaitChatRefresh calls skip the handle, and makes a
        /// repeated CloseChat harmless.
        /// </summary>
        public virtual void CloseChat()
        {
            if (m_RefreshEvent != null)
            {
                m_RefreshEvent.Set();
                m_RefreshEvent.Dispose();
                m_RefreshEvent = null;
            }
        }

        public virtual void ReSetStyleParam()
        {
            m_CurrentStyle = m_StyleParam.Clone();
        }

        /// <summary>
        /// Moves the top down by TitleHeight while keeping the height, so the bottom edge also
        /// moves down. For example, (0,0,100,200) becomes (0,25,100,200) when a title is drawn.
        /// </summary>
        public Rectangle GetRect(Rectangle rect)
        {
            if (m_IsDrawTitle)
            {
                return new Rectangle(rect.X, rect.Y + TitleHeight, rect.Width, rect.Height);
            }
            else
            {
                return rect;
            }

        }
        /// <summary>
        /// Float overload with the same offset rule as the integer version.
        /// </summary>
        public RectangleF GetRect(RectangleF rect)
        {
            if (m_IsDrawTitle)
            {
                return new RectangleF(rect.X, rect.Y + TitleHeight, rect.Width, rect.Height);
            }
            else
            {
                return rect;
            }
        }

        public virtual void RefreshChat() { }

        /// <summary>
        /// The default accepts any sample setup; subclasses override it to reject one by returning
        /// false.
        /// </summary>
        public virtual bool PrepareSample(Algorithm.Sample_Info sampleinfo) { return true; }
        /// <summary>
        /// Signals waiters before clearing m_bSampling; the base always reports success.
        /// </summary>
        public virtual bool EndSample()
        {
            if (m_RefreshEvent != null)
            {
                m_RefreshEvent.Set();
            }
            m_bSampling = false;
            return true;
        }

        /// <summary>
        /// Waits at most one second and ignores whether the event was signaled, so a caller cannot
        /// tell a completed refresh from a timeout.
        /// </summary>
        public void WaitChatRefresh()
        {
            if (m_RefreshEvent != null)
            {
                m_RefreshEvent.WaitOne(1000);
            }
        }

        //reanalysis
        public virtual void StartReCal(System.Collections.Generic.List<string> ListRunNumber)
        {
            m_bReCalc = true;
        }

        public abstract bool LButtonDown(Point point, IntPtr pWnd);
        public abstract bool RButtonDown(Point point, IntPtr pWnd);
        public abstract bool RButtonUp(Point point, IntPtr pWnd);
        public abstract bool LButtonDblClk(Point point, IntPtr pWnd);

        public abstract bool MouseMove(Point point, IntPtr pWnd);
        public abstract bool MouseWheel(Int64 detal, IntPtr pWnd);
        public abstract bool LButtonUp(Point point, IntPtr pWnd);
        public abstract bool KeyDown(Keys key, IntPtr pWnd);
        public abstract bool KeyUp(Keys key, IntPtr pWnd);

        public virtual void EndReCal(System.Collections.Generic.List<string> ListRunNumber)
        {
            m_bReCalc = false;
        }

        public void GetMinContinueDataCount(ref Int32 nBlockSize)
        {
        }
    }
}
