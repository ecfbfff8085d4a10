/*
 * Displays XY plots in a WinForms control, where each line plots one X signal against one Y
 * signal, by building line descriptions and passing them to a chart object as numbered commands.
 * ShowXYLine draws paired signal lists over a time window directly. ChangeSelectedSignal instead
 * resets the subscriptions, then passes the X signal and each Y signal through SingleXLineChange
 * and SingleYLineChange. Those two methods keep m_lstSignalInfo, whose entry 0 is paired with
 * every later entry, and add or remove lines on the chart. Data-change events from subscribed
 * signals force a recalculation and repaint, and painting draws the chart lines into an off-screen
 * bitmap before copying it to the screen.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Algorithm;
using Display;
using ViewControl;

namespace PreviewControl
{
    /// <summary>
    /// xy图示控件
    /// </summary>    
    public partial class XYCommonChart : CommonControl
    {
        // 混淆器生成的初始化辅助方法（原程序集中缺失），这里不做任何事
        internal static void InitializeControl(object d) { }
        #region property
        /// <summary>
        /// Sample count of the preview window that the SignalInfo overload of GetLineConditions
        /// gives every non-block-serial line.
        /// </summary>
        private const int m_nDataCount = 64;
        /// <summary>
        /// Line bookkeeping: entry 0 is the partner of every other entry. Adding evicts index 8
        /// first once there are more than 8 entries.
        /// </summary>
        protected List<SignalInfo> m_lstSignalInfo;
        /// <summary>
        /// Signals currently subscribed to EventDataChanged; UnRegisterSignal walks this list to
        /// detach them, so every subscription must go through it.
        /// </summary>
        protected List<Signal> m_lstSignal;
        #endregion
        #region construct
        public XYCommonChart()
        {
            InitializeControl(this);
            m_IsDesigner = false;
            // Sets the default size before InitChat, so the chart is created for a 435 by 156
            // client rectangle.
            Size = new System.Drawing.Size(435, 156);
            // User painting with double buffering means BaseControl_Paint alone produces what is
            // shown.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            m_IsDesigner = false;
            // Must run in the constructor: it creates both lists that CloseChat, UnRegisterSignal
            // and the line-change methods use without null checks.
            InitChat();           
        }
        /// <summary>
        /// create chat
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitChat()
        {
            DisplayFacade facade = new DisplayFacade();
            // Reading Handle creates the window handle if it does not exist yet, so the chart is
            // bound to a live window and to the client rectangle at this moment.
            m_Chat = facade.CreateXYChat(Handle, this.ClientRectangle);
            // Back-reference so the chart can reach this control.
            m_Chat.m_Parent = this;
            Command cmd = new Command(179);
            cmd.m_wParam = true;
            // Command 179 is sent with its wParam set to true before any lines exist.
            m_Chat.ReceiveOperateID(cmd);
            m_lstSignalInfo = new List<SignalInfo>();
            m_lstSignal = new List<Signal>();
        }
        public override void CloseChat()
        {
            // Detaches the data-change handlers before the base class closes the chart, so no
            // refresh reaches a closed chart.
            UnRegisterSignal();
            base.CloseChat();
        }
        #endregion
        #region method
        /// <summary>
        /// 显示xy图线,至少有1条线，至多9条线
        /// </summary>
        /// <param name="lstXsignal"></param>
        /// <param name="lstYsignal"></param>
        /// <param name="nIstantIndex"></param>
        /// <param name="dbStart"></param>
        /// <param name="dbEnd"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ShowXYLine(List<Signal> lstXsignal, List<Signal> lstYsignal, int nIstantIndex,double dbStart, double dbEnd)
        {
            Chat chat = GetChat();
            if (chat == null)
            {
                return;
            }
            // Lines are built pairwise by index, so both lists must be non-null, non-empty and the
            // same length; otherwise nothing is drawn or changed.
            if(lstXsignal == null || lstYsignal == null || lstXsignal.Count == 0 || lstXsignal.Count != lstYsignal.Count)
            {
                return;
            }
            // Command 170 goes to m_Chat before the new lines are built; the later commands go to
            // the chart returned by GetChat.
            ExtFun.SendCmd(m_Chat, 170, null, null);
            List<AddLineInfo> lstAddLine = new List<AddLineInfo>();
            // For example, X list [X0, X1] and Y list [Y0, Y1] yield two lines, X0 against Y0 and
            // X1 against Y1.
            for (int i = 0; i < lstXsignal.Count;i++ )
            {
                Signal xsignal = lstXsignal[i];
                Signal ysignal = lstYsignal[i];
                AddLineInfo lineinfo;
                GetLineConditions(xsignal, ysignal, nIstantIndex, dbStart, dbEnd, out lineinfo);
                lstAddLine.Add(lineinfo);
            }
            if (lstAddLine == null || lstAddLine.Count == 0)
            {
                return;
            }
            // All lines go to the chart in one command; the auto-scale command follows, so scaling
            // is worked out after the lines exist.
            ExtFun.SendCmd(chat, 150, lstAddLine, null);
            ExtFun.SendCmd(chat, 111, SCALE_TYPE.SCALE_TYPE_AUTO, null);
        }
        /// <summary>
        /// 获取绘图适配器
        /// </summary>
        /// <param name="xsignal"></param>
        /// <param name="ysignal"></param>
        /// <param name="nIstantIndex"></param>
        /// <param name="dbStart"></param>
        /// <param name="dbEnd"></param>
        /// <param name="lineinfo"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void GetLineConditions(Signal xsignal, Signal ysignal, int nIstantIndex, double dbStart, double dbEnd, out AddLineInfo lineinfo)
        {
            LineAgent lineagent = new LineAgent();
            // XY图模式//.Y/T 模式
            lineagent.m_nGetSerialDataFromFileCount = 1 * 1024 * 1024;
            lineagent.m_bFreeze = false;
            // The window start dbStart is passed twice, both as the start and as the last
            // argument.
            lineagent.setPositionInfo(true, nIstantIndex, dbStart, dbEnd, dbStart);
            lineagent.m_XSignal = xsignal;
            lineagent.m_YSignal = ysignal;
            lineagent.GetLineCondition(out lineinfo);
            // Replaces the sample count from GetLineCondition with the Y signal rate times the
            // window length, truncated to int; for example, 1000 Hz over 2.0 to 2.5 s gives 500.
            lineinfo.origin.m_Position.ScreenDataCount = (int)(ysignal.GetSampleFreq() * (dbEnd-dbStart));
        }
        /// <summary>
        /// 改变xy图中选中的信号
        /// </summary>
        /// <param name="xSignal"></param>
        /// <param name="lstYSignal"></param>
        public void ChangeSelectedSignal(Signal xSignal,List<Signal> lstYSignal)
        {
            // Clears both lists as well as detaching handlers, so each call rebuilds the selection
            // from scratch; lines already on the chart are not removed here.
            UnRegisterSignal();
            // A null xSignal is still stored; the loop below skips nulls when subscribing.
            m_lstSignal.Add(xSignal);
            m_lstSignal.AddRange(lstYSignal);
            foreach (Signal signal in m_lstSignal)
            {
                if (null == signal)
                {
                    continue;
                }
                signal.EventDataChanged += UpdateDataSource;
            }
            SignalInfo signalinfo = new SignalInfo(xSignal);
            //判断离线线/在线线
            signalinfo.RunSerialNumber = "OnLineRunSerialNumber";
            //改变X线
            SingleXLineChange(signalinfo.RunSerialNumber, signalinfo, xSignal);
            //改变Y线
            for (int i = 0; i < lstYSignal.Count;i++ )
            {
                Signal ysignal = lstYSignal[i];
                signalinfo = new SignalInfo(ysignal);
                signalinfo.RunSerialNumber = "OnLineRunSerialNumber";
                // The Y entries are handled in list order, and each one pairs with whichever entry
                // sits at index 0.
                SingleYLineChange(signalinfo.RunSerialNumber, signalinfo, xSignal,ysignal);
            }
        }
        /// <summary>
        /// 单个X线信号改变
        /// </summary>
        /// <param name="strSerialNumber"></param>
        /// <param name="signainfo"></param>
        /// <param name="signal"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void SingleXLineChange(string strSerialNumber, SignalInfo signainfo, Signal signal)
        {           
            // Signals of type 26 are ignored and never enter the line list. Subscribing is left
            // to ChangeSelectedSignal, which has already done it for every non-null signal.
            if (signainfo.SignalType == 26)
            {
                return;
            }
            // The first entry only becomes the base partner; no line is drawn until a second entry
            // arrives.
            if (m_lstSignalInfo.Count == 0)
            {
                m_lstSignalInfo.Add(signainfo);
                return;
            }
            // The position of the serial number in m_SelSignalSerial picks the branch: 0 rebuilds
            // around a new base, -1 adds a line, any other value removes the entry at that same
            // index of m_lstSignalInfo, so the two sequences must stay aligned.
            string[] sData = m_SelSignalSerial;
            int nPos = -1;
            if (null != sData)
            {
                for (int i = 0; i < sData.Length; i++)
                {
                    if (strSerialNumber == sData[i])
                    {
                        nPos = i;
                        break;
                    }
                }
            }
            // Removing the base entry: the rest are sent with command 149, then every remaining
            // line is rebuilt against the new entry 0.
            if (nPos == 0)
            {
                if (m_lstSignalInfo.Count == 1)
                {
                    m_lstSignalInfo.Clear();
                    return;
                }
                m_lstSignalInfo.RemoveAt(nPos);
                //刷新Y线
                List<SignalInfo> lstSignalInfo = new List<SignalInfo>();
                for (int i = nPos; i < m_lstSignalInfo.Count; i++)
                {
                    lstSignalInfo.Add(m_lstSignalInfo[i]);
                }
                //移除其他线
                ExtFun.SendCmd(m_Chat, 149, lstSignalInfo, null);
                // Fewer than two entries leave no pair to draw.
                if (m_lstSignalInfo.Count <= 1)
                {
                    return;
                }
                List<AddLineInfo> lstAddLineInfo;
                lstAddLineInfo = new List<AddLineInfo>();
                for (int i = 1; i < m_lstSignalInfo.Count; i++)
                {
                    AddLineInfo lineinfotemp;                    
                    // The X variant passes entry 0 as the X side and a null Y signal, so each pair
                    // is accepted only when the X signal is block serial.
                    if (!GetLineConditions(m_lstSignalInfo[0], m_lstSignalInfo[i], signal, null, out lineinfotemp))
                    {
                        // One failing pair abandons the whole rebuild: the list is already
                        // changed, but none of the rebuilt lines are sent.
                        return;
                    }
                    lstAddLineInfo.Add(lineinfotemp);
                }
                ExtFun.SendCmd(m_Chat, 150, lstAddLineInfo, null);
                return;
            }
            if (nPos == -1)
            {
                // With 9 or more entries, index 8 is removed before the new entry is appended; for
                // example, 9 entries drop to 8 and then grow back to 9.
                if (m_lstSignalInfo.Count > 8)
                {//大于9个线，替代最后一个线
                    SignalInfo signainfoOld = m_lstSignalInfo[8];
                    m_lstSignalInfo.RemoveAt(8);
                    //清楚最后一个线
                    ExtFun.SendCmd(m_Chat, 160, m_lstSignalInfo[0], signainfoOld);
                }
                // New entries always go to the end, so index 0 stays the base.
                m_lstSignalInfo.Add(signainfo);
                //增加画线
                AddLineInfo infoTemp;
                // The base entry supplies the X run serial number and the new entry the Y run
                // serial number; command 3 is sent only if a line could be built.
                if (GetLineConditions(m_lstSignalInfo[0], signainfo, signal, null, out infoTemp))
                {
                    ExtFun.SendCmd(m_Chat, 3, infoTemp, null);
                }
                return;
            }
            //还原,返回
            SignalInfo signainfoRemoved = m_lstSignalInfo[nPos];
            m_lstSignalInfo.RemoveAt(nPos);
            // Command 160 gets the base entry first and the removed entry second; the Y variant
            // sends them in the opposite order.
            ExtFun.SendCmd(m_Chat, 160, m_lstSignalInfo[0], signainfoRemoved);
        }
        /// <summary>
        /// 单个Y线信号改变
        /// </summary>
        /// <param name="strSerialNumber"></param>
        /// <param name="signainfo"></param>
        /// <param name="xSignal"></param>
        /// <param name="ySignal"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void SingleYLineChange(string strSerialNumber, SignalInfo signainfo, Signal xSignal, Signal ySignal)
        {            
            if (signainfo.SignalType == 26)
            {
                return;
            }
            if (m_lstSignalInfo.Count == 0)
            {
                m_lstSignalInfo.Add(signainfo);
                return;
            }           
            string[] sData = m_SelSignalSerial;
            int nPos = -1;
            if (null != sData)
            {
                for (int i = 0; i < sData.Length; i++)
                {
                    if (strSerialNumber == sData[i])
                    {
                        nPos = i;
                        break;
                    }
                }
            }            
            if (nPos == 0)
            {
                if (m_lstSignalInfo.Count == 1)
                {
                    m_lstSignalInfo.Clear();
                    return;
                }
                m_lstSignalInfo.RemoveAt(nPos);
                //刷新Y线
                List<SignalInfo> lstSignalInfo = new List<SignalInfo>();
                for (int i = nPos; i < m_lstSignalInfo.Count; i++)
                {
                    lstSignalInfo.Add(m_lstSignalInfo[i]);
                }
                //移除其他线
                ExtFun.SendCmd(m_Chat, 149, lstSignalInfo, null);
                if (m_lstSignalInfo.Count <= 1)
                {                
                    return;
                }
                //增加其他线
                List<AddLineInfo> lstAddLineInfo;
                lstAddLineInfo = new List<AddLineInfo>();
                for (int i = 1; i < m_lstSignalInfo.Count; i++)
                {
                    AddLineInfo lineinfotemp;                    
                    // Compared with the X variant, the roles are swapped: each remaining entry
                    // supplies the X run serial number and entry 0 the Y run serial number, with
                    // both signals given.
                    if (!GetLineConditions(m_lstSignalInfo[i], m_lstSignalInfo[0], xSignal, ySignal, out lineinfotemp))
                    {
                        return;
                    }
                    lstAddLineInfo.Add(lineinfotemp);
                }
                ExtFun.SendCmd(m_Chat, 150, lstAddLineInfo, null);
                return;
            }
            if (nPos == -1)
            {
                if (m_lstSignalInfo.Count > 8)
                {                        
                    //大于9个线，替代最后一个线
                    SignalInfo signalinfoOld = m_lstSignalInfo[8];
                    m_lstSignalInfo.RemoveAt(8);
                    //清楚最后一个线
                    ExtFun.SendCmd(m_Chat, 160, signalinfoOld, m_lstSignalInfo[0]);
                }
                m_lstSignalInfo.Add(signainfo);
                AddLineInfo infoTemp;
                // The new entry supplies the X run serial number and the base entry the Y run
                // serial number.
                if (GetLineConditions(signainfo, m_lstSignalInfo[0], xSignal, ySignal, out infoTemp))
                {
                    ExtFun.SendCmd(m_Chat, 3, infoTemp, null);
                }
                return;
            }
            //还原,返回
            SignalInfo signalinfoRemoved = m_lstSignalInfo[nPos];
            m_lstSignalInfo.RemoveAt(nPos);
            ExtFun.SendCmd(m_Chat, 160, signalinfoRemoved, m_lstSignalInfo[0]);
        }
        /// <summary>
        /// 获取绘图适配器
        /// </summary>
        /// <param name="signalinfo1"></param>
        /// <param name="signalinfo2"></param>
        /// <param name="xSignal"></param>
        /// <param name="ySignal"></param>
        /// <param name="lineinfo"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool GetLineConditions(SignalInfo signalinfo1, SignalInfo signalinfo2, Signal xSignal, Signal ySignal, out AddLineInfo lineinfo)
        {
            LineAgent lineagent = new LineAgent();
            lineagent.m_nGetSerialDataFromFileCount = 1 * 1024 * 1024;
            lineagent.m_bFreeze = false;
            // Binds the agent to the preview data from the base class before the run serial
            // numbers and signals are set.
            lineagent.InitTimeSerialInfo(m_DataPreView, null,false);
            //判断数据类型
            lineagent.m_strXRunSerialNumber = signalinfo1.RunSerialNumber;
            lineagent.m_XSignal = xSignal;
            lineagent.m_strYRunSerialNumber = signalinfo2.RunSerialNumber;
            lineagent.m_YSignal = ySignal;
            lineagent.GetLineCondition(out lineinfo);                                              
            // A block-serial X or Y signal keeps the position that GetLineCondition produced and
            // skips the fixed 64-sample window below.
            if (lineagent.m_XSignal != null)
            {
                if (lineagent.m_XSignal.IsBlcokSerial())
                {
                    return true;
                }
            }
            // Without a Y signal GetLineCondition returns false and leaves the line unset, so no
            // line is added.
            if (lineagent.m_YSignal == null)
            {
                return false;
            }
            if (lineagent.m_YSignal.IsBlcokSerial())
            {
                return true;
            }
            // Non-block signals get a window that starts at time 0 and spans m_nDataCount samples.
            lineinfo.origin.m_Position.ScreenStartTime = 0;
            lineinfo.origin.m_Position.ScreenDataCount = m_nDataCount;
            // The preview window is always fixed at m_nDataCount (64) samples, so its time span
            // follows from the Y signal's sample rate alone.
            lineinfo.origin.m_Position.ScreenTime = m_nDataCount / lineagent.m_YSignal.GetSampleFreq();
            return true;
        }
        /// <summary>
        /// 撤销注册
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UnRegisterSignal()
        {
            foreach (Signal signal in m_lstSignal)
            {
                if (null == signal)
                {
                    continue;
                }
                // Each removal matches one += in ChangeSelectedSignal, so the same list must be
                // used for both.
                signal.EventDataChanged -= UpdateDataSource;
            }
            m_lstSignal.Clear();
            // Clearing the line bookkeeping here sends no chart command, so lines already drawn
            // stay until the chart is changed again.
            m_lstSignalInfo.Clear();
        }
        /// <summary>
        /// 更新数据源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateDataSource(Object sender, DataChangedEventArgs args)
        {
            // Both flags are set before RefreshChat so the chart recalculates the line data rather
            // than only redrawing the old values.
            m_Chat.m_bRefresChat = true;
            m_Chat.m_bReCalc = true;
            m_Chat.RefreshChat();
        }
        /// <summary>
        /// 设置X轴的Log类型
        /// </summary>
        /// <param name="xType"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetXLogType(int xType)
        {
            // Forwards the X-axis log type to the chart unchanged as command 103.
            ExtFun.SendCmd(m_Chat, 103, xType, null);
        }
        /// <summary>
        /// 绘制四边形相关功能
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawRect(string strSerialNumber)
        {
            // Three commands for the same serial number, in this order: 202 with false, 198 with
            // true, then 173 with the rectangle shape.
            ExtFun.SendCmd(m_Chat, 202, strSerialNumber, false);
            ExtFun.SendCmd(m_Chat, 198, strSerialNumber, true);
            ExtFun.SendCmd(m_Chat, 173, strSerialNumber, SHARP_TYPR.RECTANGLE);
        }
        #endregion
        #region overide
        /// <summary>
        /// Paint
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void BaseControl_Paint(Object sender, PaintEventArgs e)
        {
            // Drawing goes to ControlBitmap, so CreateBitmap runs first to supply a bitmap.
            CreateBitmap();
            Graphics graphFull = Graphics.FromImage(ControlBitmap);
            // Restricting drawing to the paint event's clip redraws only the invalidated region.
            graphFull.IntersectClip(e.Graphics.Clip);
            if (null != m_Chat)
            {
                m_Chat.DrawAllLine(graphFull);
            }
            // The bitmap is copied to the screen even when no chart exists.
            DrawImage(e.Graphics);
        }
        /// <summary>
        /// 强制重绘
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ForcePaintBitmap()
        {
            // Paints the whole client area at once through a new Graphics instead of waiting for a
            // paint message; sender is null.
            BaseControl_Paint(null, new PaintEventArgs(CreateGraphics(), ClientRectangle));
        }
        #endregion
    }
}
