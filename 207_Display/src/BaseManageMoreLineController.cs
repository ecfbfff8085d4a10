/*
 * Manages a set of chart line controllers that share one waveform area. It routes style commands
 * to the lines whose X or Y signal has a given serial number, and it keeps each line in step with
 * its source signals by subscribing to their events. RegisterSignal and UnRegisterSignal attach
 * and detach one fixed set of handlers on a line's X, first Y and second Y signals. The handlers
 * refresh axis data, delete lines whose signal is closed, removed or switched off, and pass a
 * command ID to m_Chat. The line list, m_MiddleData and m_Chat must be set before any command or
 * event arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Algorithm;

namespace Display
{
    /// <summary>
    /// Every command and event handler dereferences m_lstSingleLineController and m_Chat without a
    /// null check, so SetAllLineController must be called and m_Chat assigned before the first
    /// DealOperate call or RegisterSignal. Derived classes extend the command set by overriding
    /// DealOperate, and they can change how a line is refreshed by overriding UpdateParam,
    /// UpdatePosition and InitLine.
    /// </summary>
    public class BaseManageMoreLineController
    {
        /// <summary>
        /// Shared with the rest of the display. DelLine writes m_nTotalLine after each removal and
        /// InitLine writes m_bHaveZoomInOutBtn, so SetMiddleData must run before either of them.
        /// </summary>
        protected MiddleData m_MiddleData;

        /// <summary>
        /// 保存所有单个线路的控制类实例
        /// </summary>
        protected List<BaseLineController> m_lstSingleLineController;

        /// <summary>
        /// 波形区的实例
        /// </summary>
        public Chat m_Chat;

        /// <summary>
        /// 保存所有样式参数
        /// </summary>
        protected StyleParamter m_StyleParam;

        /// <summary>
        /// Maps a string key to a list of NoteMark entries. The constructor creates it empty, so
        /// code that reads it never sees null.
        /// </summary>
        protected Dictionary<string, List<NoteMark>> m_DicNoteJoinLine;

        /// <summary>
        /// 波形客户区大小
        /// </summary>
        public Rectangle m_ClientRect;

        /// <summary>
        /// 上一次删除线路的条件
        /// </summary>
        protected Condition m_LastDelCondition;

        public BaseManageMoreLineController()
        {
            m_DicNoteJoinLine = new Dictionary<string, List<NoteMark>>();
        }

        #region Public 函数
        #region 初始化函数
        /// <summary>
        /// Stores the reference that DelLine and InitLine later write into. No copy is made, so
        /// other holders of the same object see those writes.
        /// </summary>
        public void SetMiddleData(MiddleData middledata)
        {
            this.m_MiddleData = middledata;
        }

        /// <summary>
        /// Keeps the caller's list object itself, not a copy. DelLine removes entries from this
        /// same object, so any other code that holds the list sees the removals and the renumbered
        /// indices at once.
        /// </summary>
        public void SetAllLineController(List<BaseLineController> listLineController)
        {
            this.m_lstSingleLineController = listLineController;
        }

        #endregion 初始化函数

        #region 命令函数

        /// <summary>
        /// Handles the six style command IDs listed in the switch and returns true only for them.
        /// Any other ID returns false, which lets an override try its own IDs after calling this
        /// base. For each handled ID, m_wParam carries the serial number and m_lParam carries the
        /// new value. The unboxing casts throw InvalidCastException if m_lParam holds a different
        /// type, and "as string" yields null for a non-string m_wParam, so a null serial would
        /// match only signals whose serial is also null.
        /// </summary>
        public virtual bool DealOperate(Command cmd)
        {
            bool bRet = false;
            switch (cmd.m_OperateID)
            {
                case 173:
                    {
                        ChangeSharpType(cmd.m_wParam as string,
                            (SHARP_TYPR)cmd.m_lParam);
                        bRet = true;
                        break;
                    }
                case 201:
                    {
                        ChangeSharpColor(cmd.m_wParam as string,
                            (System.Drawing.Color)cmd.m_lParam);
                        bRet = true;
                        break;
                    }
                case 199:
                    {
                        ChangeSharpRenderType(cmd.m_wParam as string,
                            (SHARP_RENDERTYPE)cmd.m_lParam);
                        bRet = true;
                        break;
                    }
                case 200:
                    {
                        ChangeSharpSize(cmd.m_wParam as string,
                            (float)cmd.m_lParam);
                        bRet = true;
                        break;
                    }
                case 198:
                    {
                        ChangeIsDrawSharp(cmd.m_wParam as string,
                            (bool)cmd.m_lParam);
                        bRet = true;
                        break;
                    }
                case 202:
                    {
                        ChangeIsDrawLine(cmd.m_wParam as string,
                            (bool)cmd.m_lParam);
                        bRet = true;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            return bRet;
        }

        /// <summary>
        /// Sets the marker type on every line whose X-axis ChatSignal or Y-axis ChatSignal has the
        /// given serial number. The X signal is tested first, and continue skips the Y test once X
        /// matches, so a line is written once even when both axes match. Second Y signals
        /// (ChatSecondSignal) are not checked. For example, with lines A(X=S1,Y=S2) and
        /// B(X=S3,Y=S1), serial S1 updates both A and B.
        /// </summary>
        private void ChangeSharpType(string serialNumber, SHARP_TYPR sharpType)
        {
            for (int i = 0; i < m_lstSingleLineController.Count; i++)
            {
                Signal signal1 =
                    m_lstSingleLineController[i].GetOriginDataCondition().
                    m_XAxisDataCondition.ChatSignal;

                Signal signalSecond = m_lstSingleLineController[i].
                    GetOriginDataCondition().m_YAxisDataCondition.ChatSignal;

                if (signal1 != null)
                {
                    if (signal1.GetSerialNumber() == serialNumber)
                    {
                        m_lstSingleLineController[i].GetLineArea().
                            m_SharpType = sharpType;
                        continue;
                    }
                }

                if (signalSecond != null)
                {
                    if (signalSecond.GetSerialNumber() == serialNumber)
                    {
                        m_lstSingleLineController[i].GetLineArea().
                            m_SharpType = sharpType;
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same X-then-Y matching as ChangeSharpType, but writes the render type into each
        /// matching line's area.
        /// </summary>
        private void ChangeSharpRenderType(string serialNumber,
            SHARP_RENDERTYPE sharpRenderType)
        {
            for (int i = 0; i < m_lstSingleLineController.Count; i++)
            {
                Signal signalFirst =
                    m_lstSingleLineController[i].GetOriginDataCondition().
                    m_XAxisDataCondition.ChatSignal;

                Signal signalSecond =
                    m_lstSingleLineController[i].GetOriginDataCondition().
                    m_YAxisDataCondition.ChatSignal;

                if (signalFirst != null)
                {
                    if (signalFirst.GetSerialNumber() == serialNumber)
                    {
                        m_lstSingleLineController[i].
                            GetLineArea().m_SharpRenderType =
                            sharpRenderType;
                        continue;
                    }
                }

                if (signalSecond != null)
                {
                    if (signalSecond.GetSerialNumber() == serialNumber)
                    {
                        m_lstSingleLineController[i].
                            GetLineArea().m_SharpRenderType =
                            sharpRenderType;
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same X-then-Y matching as ChangeSharpType, but writes the marker size. The
        /// float value is stored as given, with no range check.
        /// </summary>
        private void ChangeSharpSize(string serialNumber, float sharpSize)
        {
            for (int i = 0; i < m_lstSingleLineController.Count; i++)
            {
                Signal signal1 =
                    m_lstSingleLineController[i].GetOriginDataCondition().
                    m_XAxisDataCondition.ChatSignal;

                Signal signalSecond = m_lstSingleLineController[i].
                    GetOriginDataCondition().m_YAxisDataCondition.ChatSignal;

                if (signal1 != null)
                {
                    if (signal1.GetSerialNumber() == serialNumber)
                    {
                        m_lstSingleLineController[i].
                            GetLineArea().m_SharpSize = sharpSize;
                        continue;
                    }
                }

                if (signalSecond != null)
                {
                    if (signalSecond.GetSerialNumber() == serialNumber)
                    {
                        m_lstSingleLineController[i].
                            GetLineArea().m_SharpSize = sharpSize;
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same X-then-Y matching as ChangeSharpType, but writes the marker colour into
        /// each matching line's area.
        /// </summary>
        private void ChangeSharpColor(string serialNumber, 
            System.Drawing.Color sharpColor)
        {
            for (int i = 0; i < m_lstSingleLineController.Count; i++)
            {
                Signal signalFirst = m_lstSingleLineController[i].
                    GetOriginDataCondition().m_XAxisDataCondition.ChatSignal;

                Signal signalSecond = m_lstSingleLineController[i].
                    GetOriginDataCondition().m_YAxisDataCondition.ChatSignal;

                if (signalFirst != null)
                {
                    if (signalFirst.GetSerialNumber() == serialNumber)
                    {
                        m_lstSingleLineController[i].
                            GetLineArea().m_SharpColor = sharpColor;
                        continue;
                    }              
                }

                if (signalSecond != null)
                {
                    if (signalSecond.GetSerialNumber() == serialNumber)
                    {
                        m_lstSingleLineController[i].
                            GetLineArea().m_SharpColor = sharpColor;
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Turns marker drawing on or off for each line that uses the serial number on its X or
        /// first Y signal.
        /// </summary>
        private void ChangeIsDrawSharp(string serialNumber,
            bool isDrawSharp)
        {
            for (int i = 0; i < m_lstSingleLineController.Count; i++)
            {
                Signal signalFirst = m_lstSingleLineController[i].
                    GetOriginDataCondition().m_XAxisDataCondition.ChatSignal;

                Signal signalSecond = m_lstSingleLineController[i].
                    GetOriginDataCondition().m_YAxisDataCondition.ChatSignal;

                if (signalFirst != null)
                {
                    if (signalFirst.GetSerialNumber() == serialNumber)
                    {
                        m_lstSingleLineController[i].
                            GetLineArea().m_IsDrawSharp = isDrawSharp;
                        continue;
                    }
                }

                if (signalSecond != null)
                {
                    if (signalSecond.GetSerialNumber() == serialNumber)
                    {
                        m_lstSingleLineController[i].
                            GetLineArea().m_IsDrawSharp = isDrawSharp;
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Turns the connecting line on or off for matching lines, with the same matching rules as
        /// the other style setters.
        /// </summary>
        private void ChangeIsDrawLine(string serialNumber,
            bool isDrawLine)
        {
            for (int i = 0; i < m_lstSingleLineController.Count; i++)
            {
                Signal signalX =
                    m_lstSingleLineController[i].GetOriginDataCondition().
                    m_XAxisDataCondition.ChatSignal;

                Signal signalY =
                    m_lstSingleLineController[i].GetOriginDataCondition().
                    m_YAxisDataCondition.ChatSignal;

                if (signalX != null)
                {
                    if (signalX.GetSerialNumber() == serialNumber)
                    {
                        m_lstSingleLineController[i].
                            GetLineArea().m_IsDrawLine = isDrawLine;
                        continue;
                    }
                }

                if (signalY != null)
                {
                    if (signalY.GetSerialNumber() == serialNumber)
                    {
                        m_lstSingleLineController[i].
                            GetLineArea().m_IsDrawLine = isDrawLine;
                        continue;
                    }
                }
            }
        }
        #endregion 命令函数

        /// <summary>
        /// Virtual so that derived managers can spread the style parameters to their lines. This
        /// base version only keeps the reference.
        /// </summary>
        public virtual void SetStyleParam(StyleParamter param)
        {
            this.m_StyleParam = param;
        }
        #region 信号处理函数
        /// <summary>
        /// Calls UnRegisterSignal first. Subtracting a delegate with the same target and method
        /// removes one earlier subscription, so a later RegisterSignal for the same origin leaves
        /// each handler attached once instead of twice. When two lines share a signal, registering
        /// the second line first detaches the handlers that the first line attached and then
        /// attaches them again. The net effect is one subscription per handler per signal, not one
        /// per line.
        /// </summary>
        public void RegisterSignal(OriginDataCondition origin)
        {
            UnRegisterSignal(origin);

            Signal x = origin.m_XAxisDataCondition.ChatSignal;
            Signal y = origin.m_YAxisDataCondition.ChatSignal;
            Signal y_sec = origin.m_YAxisDataCondition.ChatSecondSignal;

            // The X signal gets every handler, including the select-area handler. Its
            // serial-change event goes to _x_EventSignalSerialChanged, which rewrites X-axis
            // serials.
            if (x != null)
            {
                #region For X

                x.CoordinateChanged += new EventHandler<SignalEventArgs>
                    (BaseParamChanged);
                x.EventSampleFreqChanged += new EventHandler<SignalEventArgs>
                    (BaseParamChanged);
                x.EventDataTypeChanged += new EventHandler<SignalEventArgs>
                    (_x_EventDataTypeChanged); 
               
                x.EventSignalNameChanged += new EventHandler<SignalInfoChangeEventArgs>
                    (EventSignalNameChanged);

                x.EventUnitChanged += new EventHandler<SignalInfoChangeEventArgs>
                    (this.BaseParamChanged);

                x.EventBaseChanged += new EventHandler<SignalEventArgs>
                    (this.BaseParamChanged);

                x.
                    EventAnalysisBlockSizeChanged += new EventHandler<SignalEventArgs>
                    (ModuleChanged);

                x.EventSampleParamChanged += new EventHandler<SignalEventArgs>
                    (ModuleChanged);

                x.EventDataChanged += new EventHandler<DataChangedEventArgs>
                 (UpdateDataDataChanged);

                x.EventStatusChanged += new EventHandler<SignalEventArgs>
                 (_x_EventValidSignal);

                x.EventSignalSerialChanged += new EventHandler<SignalInfoChangeEventArgs>
                    (_x_EventSignalSerialChanged);

                x.EventSignalClosed += new EventHandler<SignalEventArgs>
                    (_x_EventDelSignal);

                x.EventDelSignal += new EventHandler<SignalEventArgs>
                 (_x_EventDelSignal);

                x.EventDataSelectAreaPointChanged += new EventHandler
                    <SignalEventArgs>
                 (x_Or_y_EventDataSelectAreaPointChanged);

                #endregion For X
            } 
            
            // The first Y signal gets the same handlers as X. Its serial changes go to
            // _y_EventSignalSerialChanged, which rewrites Y-axis serial numbers.
            if (y != null)
            {
                #region For Y first

                y.CoordinateChanged += new EventHandler<SignalEventArgs>
                    (BaseParamChanged);
                y.EventSampleFreqChanged += new EventHandler<SignalEventArgs>
                    (BaseParamChanged);

                y.EventDataTypeChanged += new EventHandler<SignalEventArgs>
                    (_x_EventDataTypeChanged);
                y.EventDataSelectAreaPointChanged += new EventHandler<SignalEventArgs>
                    (x_Or_y_EventDataSelectAreaPointChanged);

                y.EventSignalNameChanged += new EventHandler<SignalInfoChangeEventArgs>
                   (EventSignalNameChanged);

                y.EventUnitChanged += new EventHandler<SignalInfoChangeEventArgs>
                    (this.BaseParamChanged);

                y.EventBaseChanged += new EventHandler<SignalEventArgs>
                    (this.BaseParamChanged);

                y.
                    EventAnalysisBlockSizeChanged += new EventHandler<SignalEventArgs>
                   (ModuleChanged);

                y.EventSampleParamChanged += new EventHandler<SignalEventArgs>
                   (ModuleChanged);

                y.EventDataChanged += new EventHandler<DataChangedEventArgs>
                 (UpdateDataDataChanged);

                y.EventStatusChanged += new EventHandler<SignalEventArgs>
                 (_x_EventValidSignal);
               
                y.EventSignalSerialChanged += new EventHandler<SignalInfoChangeEventArgs>
                    (_y_EventSignalSerialChanged);

                y.EventSignalClosed += new EventHandler<SignalEventArgs>
                    (_x_EventDelSignal);

                y.EventDelSignal += new EventHandler<SignalEventArgs>
                 (_x_EventDelSignal);

                #endregion For Y first
            } 
            
            // The second Y signal gets no select-area handler. Its serial changes go to the Y-axis
            // rewrite as well.
            if (y_sec != null)
            {
                #region For Y second

                y_sec.CoordinateChanged += new EventHandler<SignalEventArgs>
                    (BaseParamChanged);
                y_sec.EventSampleFreqChanged += new EventHandler<SignalEventArgs>
                    (BaseParamChanged);

                y_sec.EventSignalNameChanged += new EventHandler<SignalInfoChangeEventArgs>
                   (EventSignalNameChanged);

                y_sec.EventUnitChanged += new EventHandler<SignalInfoChangeEventArgs>
                    (this.BaseParamChanged);

                y_sec.EventBaseChanged += new EventHandler<SignalEventArgs>
                    (this.BaseParamChanged);

                y_sec.
                    EventAnalysisBlockSizeChanged += new EventHandler<SignalEventArgs>
                   (ModuleChanged);

                y_sec.EventSampleParamChanged += new EventHandler<SignalEventArgs>
                   (ModuleChanged);

                y_sec.EventDataChanged += new EventHandler<DataChangedEventArgs>
                 (UpdateDataDataChanged);

                y_sec.EventStatusChanged += new EventHandler<SignalEventArgs>
                 (_x_EventValidSignal);

                y_sec.EventSignalClosed += new EventHandler<SignalEventArgs>
                    (_x_EventDelSignal);

                y_sec.EventDelSignal += new EventHandler<SignalEventArgs>
                 (_x_EventDelSignal);

                y_sec.EventSignalSerialChanged += new EventHandler<SignalInfoChangeEventArgs>
                    (_y_EventSignalSerialChanged);

                y_sec.EventDataTypeChanged += new EventHandler<SignalEventArgs>
                    (_x_EventDataTypeChanged);

                #endregion For Y second
            }
        }

        /// <summary>
        /// Mirrors RegisterSignal handler by handler. Any handler added there has to be removed
        /// here too, or it stays attached after DelLine and keeps firing for a line that is already
        /// gone. Removing a handler that was never attached does nothing, so this is safe to call
        /// before the first registration.
        /// </summary>
        public void UnRegisterSignal(OriginDataCondition origin)
        {
            Signal x = origin.m_XAxisDataCondition.ChatSignal;
            Signal y = origin.m_YAxisDataCondition.ChatSignal;
            Signal y_sec = origin.m_YAxisDataCondition.ChatSecondSignal;

            if (x != null)
            {
                x.CoordinateChanged -= new EventHandler<SignalEventArgs>
                    (BaseParamChanged);
                x.EventSampleFreqChanged -= new EventHandler<SignalEventArgs>
                    (BaseParamChanged);
                x.EventDataTypeChanged -= new EventHandler<SignalEventArgs>
                    (_x_EventDataTypeChanged);             
                x.EventSignalNameChanged -= new EventHandler<SignalInfoChangeEventArgs>
                    (this.EventSignalNameChanged);
                x.EventUnitChanged -= new EventHandler<SignalInfoChangeEventArgs>
                    (this.BaseParamChanged);
                x.EventBaseChanged -= new EventHandler<SignalEventArgs>
                    (this.BaseParamChanged);
                x.EventAnalysisBlockSizeChanged -= new EventHandler<SignalEventArgs>
                    (ModuleChanged);
                x.EventSampleParamChanged -= new EventHandler<SignalEventArgs>
                    (ModuleChanged);
                x.EventDataChanged -= new EventHandler<DataChangedEventArgs>
                    (UpdateDataDataChanged);
                x.EventStatusChanged -= new EventHandler<SignalEventArgs>
                    (_x_EventValidSignal);
                x.EventSignalSerialChanged -= new EventHandler<SignalInfoChangeEventArgs>
                    (_x_EventSignalSerialChanged);
                x.EventSignalClosed -= new EventHandler<SignalEventArgs>
                    (_x_EventDelSignal);
                x.EventDelSignal -= new EventHandler<SignalEventArgs>
                        (_x_EventDelSignal);
                x.EventDataSelectAreaPointChanged -= new EventHandler
                    <SignalEventArgs>(x_Or_y_EventDataSelectAreaPointChanged);
            }

            if (y != null)
            {
                y.CoordinateChanged -= new EventHandler<SignalEventArgs>
                    (BaseParamChanged);
                y.EventSampleFreqChanged -= new EventHandler<SignalEventArgs>
                    (BaseParamChanged);
                y.EventDataTypeChanged -= new EventHandler<SignalEventArgs>
                    (_x_EventDataTypeChanged);
                y.EventDataSelectAreaPointChanged -= new EventHandler<SignalEventArgs>
                    (x_Or_y_EventDataSelectAreaPointChanged);
                y.EventSignalNameChanged -= new EventHandler<SignalInfoChangeEventArgs>
                    (this.EventSignalNameChanged);
                y.EventUnitChanged -= new EventHandler<SignalInfoChangeEventArgs>
                    (this.BaseParamChanged);
                y.EventBaseChanged -= new EventHandler<SignalEventArgs>
                    (this.BaseParamChanged);
                y.EventAnalysisBlockSizeChanged -= new EventHandler<SignalEventArgs>
                    (ModuleChanged);
                y.EventSampleParamChanged -= new EventHandler<SignalEventArgs>
                    (ModuleChanged);
                y.EventDataChanged -= new EventHandler<DataChangedEventArgs>
                    (UpdateDataDataChanged);
                y.EventStatusChanged -= new EventHandler<SignalEventArgs>
                    (_x_EventValidSignal);
                y.EventSignalSerialChanged -= new EventHandler<SignalInfoChangeEventArgs>
                    (_y_EventSignalSerialChanged);
                y.EventSignalClosed -= new EventHandler<SignalEventArgs>
                    (_x_EventDelSignal);
                y.EventDelSignal -= new EventHandler<SignalEventArgs>
                        (_x_EventDelSignal);
            }

            if (y_sec != null)
            {
                y_sec.CoordinateChanged -= new EventHandler<SignalEventArgs>
                    (BaseParamChanged);
                y_sec.EventSampleFreqChanged -= new EventHandler<SignalEventArgs>
                    (BaseParamChanged);
                y_sec.EventDataTypeChanged -= new EventHandler<SignalEventArgs>
                    (_x_EventDataTypeChanged);
                y_sec.EventSignalNameChanged -= new EventHandler<SignalInfoChangeEventArgs>
                    (this.EventSignalNameChanged);
                y_sec.EventUnitChanged -= new EventHandler<SignalInfoChangeEventArgs>
                    (this.BaseParamChanged);
                y_sec.EventBaseChanged -= new EventHandler<SignalEventArgs>
                    (this.BaseParamChanged);
                y_sec.EventAnalysisBlockSizeChanged -= new EventHandler<SignalEventArgs>
                    (ModuleChanged);
                y_sec.EventSampleParamChanged -= new EventHandler<SignalEventArgs>
                    (ModuleChanged);
                y_sec.EventDataChanged -= new EventHandler<DataChangedEventArgs>
                    (UpdateDataDataChanged);
                y_sec.EventStatusChanged -= new EventHandler<SignalEventArgs>
                    (_x_EventValidSignal);
                y_sec.EventSignalSerialChanged -= new EventHandler<SignalInfoChangeEventArgs>
                    (_y_EventSignalSerialChanged);
                y_sec.EventSignalClosed -= new EventHandler<SignalEventArgs>
                    (_x_EventDelSignal);
                y_sec.EventDelSignal -= new EventHandler<SignalEventArgs>
                        (_x_EventDelSignal);
            }
        }

        /// <summary>
        /// First refreshes the positions of lines that use the signal, then sends command 139
        /// straight to the chart through ReceiveOperateID. ModuleChanged, by contrast, passes 139
        /// to DelayDealCmd.
        /// </summary>
        private void _x_EventDataTypeChanged(object sender, SignalEventArgs e)
        {
            ChangeLineInfo(e.datachangesignal);
            m_Chat.ReceiveOperateID(new Command(139));
        }

        /// <summary>
        /// Reacts to any change of the select-area point on an X or first Y signal by sending
        /// command 139 to the chart. The event data is not read.
        /// </summary>
        private void x_Or_y_EventDataSelectAreaPointChanged(object sender,
            SignalEventArgs e)
        {
            Command cmd = new Command(138);
            m_Chat.ReceiveOperateID(cmd);
        }

        /// <summary>
        /// Despite the local's name, it walks the Y-axis conditions. Each line whose Y-axis
        /// m_strSerialNumber equals e.strData takes the serial number now reported by
        /// e.datachangesignal. For example, if e.strData is "A" and the signal now reports "B",
        /// every Y axis that stored "A" becomes "B".
        /// </summary>
        private void _y_EventSignalSerialChanged(object sender, SignalInfoChangeEventArgs e)
        {
            AxisDataCondition XAxisChangedAfter = null;;
            for (int i = 0; i < m_lstSingleLineController.Count; i++)
            {
                XAxisChangedAfter = m_lstSingleLineController[i].
                    GetOriginDataCondition().m_YAxisDataCondition;
                
                if (e.strData == XAxisChangedAfter.m_strSerialNumber)
                {
                    XAxisChangedAfter.m_strSerialNumber = e.datachangesignal.GetSerialNumber();
                }
            }
        }

        /// <summary>
        /// The mirror of the Y version: it rewrites the X-axis m_strSerialNumber of every line
        /// whose stored serial equals e.strData.
        /// </summary>
        private void _x_EventSignalSerialChanged(object sender, SignalInfoChangeEventArgs e)
        {
            AxisDataCondition YAxisChangedAfter = null;;
            for (int i = 0; i < m_lstSingleLineController.Count; i++)
            {
                YAxisChangedAfter = m_lstSingleLineController[i].
                    GetOriginDataCondition().m_XAxisDataCondition;

                if (e.strData == YAxisChangedAfter.m_strSerialNumber)
                {
                    YAxisChangedAfter.m_strSerialNumber = 
                        e.datachangesignal.GetSerialNumber();
                }
            }
        }

        #region 给原始图用

        /// <summary>
        /// 输出图信号发生改变执行的回调函数
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="datachangesignal">发生改变的信号</param>
        protected void UpdateDataDataChanged(object sender, DataChangedEventArgs e)
        {
            // Data changes only mark the chart for refresh while m_bProcessUpdate is set.
            // PrepareSample sets it, so events that arrive before PrepareSample are ignored. This
            // class only sets the flag and never clears it.
            if (this.m_Chat.m_bProcessUpdate)
            {
                m_Chat.m_bRefresChat = true;
            }
        }

        /// <summary>
        /// Must run before sampling starts so that UpdateDataDataChanged begins setting
        /// m_bRefresChat.
        /// </summary>
        public void PrepareSample()//开始采样
        {
            this.m_Chat.m_bProcessUpdate = true;
        }

        public void ProcessUpdate()//正在采样
        {
        }
        #endregion

        #region 用于汇波坐标消息处理
        /// <summary>
        /// 处理输出图信号发生失效的信号
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="datachangesignal">失效的信号</param>
        protected void _x_EventValidSignal(object sender, SignalEventArgs e)
        {
            // Lines are collected first and deleted afterwards, because DelLine removes them from
            // m_lstSingleLineController. Deleting inside the index loop would shift the later
            // entries down and skip one.
            List<BaseLineController> lstDelBase = new List<BaseLineController>();

            //删除与失效的信号相关的线路
            for (int i = 0; i < m_lstSingleLineController.Count; i++)
            {
                // A line is dropped only when it uses the signal and the signal's status is not
                // on. A status change to on deletes nothing, but command 139 below is still
                // issued.
                if (m_lstSingleLineController[i].GetOriginDataCondition().
                    IsExistSignal(e.datachangesignal) &&
                    !e.datachangesignal.IsSignalStatusON())
                {
                    lstDelBase.Add(m_lstSingleLineController[i]);
                }
            }
            for (int k = 0; k < lstDelBase.Count; k++)
            {
                DelLine(lstDelBase[k]);
            }

            // Passed to DelayDealCmd whether or not any line was deleted.
            m_Chat.DelayDealCmd(139);
        }

        /// <summary>
        /// 原始图信号失效之后，删除用户的相关线条
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">不包含数据的事件参数</param>
        protected void _x_EventDelSignal(object sender, SignalEventArgs e)//删除线条
        {
            BaseLineController baseLineController;
            List<BaseLineController> lstDelBase;

            // The outer loop only finds whether any line uses the closed or deleted signal. The
            // inner loop then collects every such line, they are deleted outside the iteration,
            // and break ends the outer loop, because the list has changed and every match is
            // already handled. If no line uses the signal, nothing is deleted and only command 139
            // is issued.
            for (int i = 0; i < m_lstSingleLineController.Count; i++)
            {
                baseLineController = m_lstSingleLineController[i];
                if (baseLineController.GetOriginDataCondition().
                    IsExistSignal(e.datachangesignal))
                {
                    lstDelBase = new List<BaseLineController>();

                    int j = 0;
                    for (; j < m_lstSingleLineController.Count; j++)
                    {
                        if (m_lstSingleLineController[j].GetOriginDataCondition().
                            IsExistSignal(e.datachangesignal))
                        {
                            lstDelBase.Add(m_lstSingleLineController[j]);
                        }
                    }

                    for (int k = 0; k < lstDelBase.Count; k++)
                    {
                        DelLine(lstDelBase[k]);
                    }

                    break;
                }
            }

            m_Chat.DelayDealCmd(139);
        }

        #region 处理参数变化
        /// <summary>
        /// 处理信号模块大小、采样频率、不完整的信号内容、数据解析模块的采样参数发送变化
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="datachangesignal">其采样参数产生变化的信号</param>
        protected void ModuleChanged(object sender, SignalEventArgs e)
        {
            // Asks the chart to process command 139 only when ChangeLineInfo reports that at least
            // one line used the signal.
            if (ChangeLineInfo(e.datachangesignal))
            {
                m_Chat.DelayDealCmd(139);
            }
        }

        /// <summary>
        /// 设置了其缩放系数的信号的名称发生变化的回调函数
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="datachangesignal">设置了缩放系数的，名称改变的信号</param>
        private void EventSignalNameChanged(object sender, SignalInfoChangeEventArgs e)
        {
            // Routes name changes into the same path as the other base parameter changes.
            ParamChanged(e.datachangesignal);
        }

        #region 其它参数变化
        /// <summary>
        /// 信号基本参数变化
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="datachangesignal">已进行改变的信号</param>
        protected void BaseParamChanged(object sender, SignalEventArgs e)
        {
            // Shared by the coordinate, sample frequency, unit and base events. The sender is
            // ignored and only the signal carried by the event is used.
            ParamChanged(e.datachangesignal);
        }

        /// <summary>
        /// For each line, the Y axis is tested before the X axis, and continue keeps a line that
        /// uses the signal on both axes from being refreshed twice. Command 140 is sent once after
        /// the loop, not once per line. For example, with three lines where two use signal S on Y,
        /// UpdateParam and OutSignalBaseParamChanged each run twice and DelayDealCmd(140) runs
        /// once.
        /// </summary>
        protected void ParamChanged(Signal datachangesignal)
        {
            bool bRet = false;
            OriginDataCondition origin;
            AxisDataCondition x = null;
            AxisDataCondition y = null;

            for (int i = 0; i < m_lstSingleLineController.Count; i++)
            {
                origin = m_lstSingleLineController[i].GetOriginDataCondition();

                y = origin.m_YAxisDataCondition;
                if (y.IsSameSignal(datachangesignal))
                {
                    bRet = true;
                    UpdateParam(m_lstSingleLineController[i]);
                    OutSignalBaseParamChanged(datachangesignal);
                    continue;
                }

                x = origin.m_XAxisDataCondition;
                if (x.IsSameSignal(datachangesignal))
                {
                    bRet = true;
                    UpdateParam(m_lstSingleLineController[i]);
                    OutSignalBaseParamChanged(datachangesignal);
                    continue;
                }
            }

            if (bRet)
            {
                m_Chat.DelayDealCmd(140);
            }
        }

        /// <summary>
        /// Copies the colour and unit of the changed signal onto every output signal, in every
        /// line, that has the same serial number. A null signal returns at once.
        /// </summary>
        private void OutSignalBaseParamChanged(Signal datachangesignal)
        {
            if (datachangesignal == null)
            {
                return;
            }
            foreach (BaseLineController line in
                m_lstSingleLineController)
            {
                // FindAll gives an empty list when nothing matches, so a line without matching
                // output signals is left untouched.
                List<Signal> lstSignal =
                        line.m_lstOutSignal.FindAll(outSignal =>
                        outSignal.GetSerialNumber() ==
                        datachangesignal.GetSerialNumber());
                if (lstSignal != null)
                {
                    if (lstSignal.Count > 0)
                    {
                        for (int i = 0; i < lstSignal.Count; i++)
                        {
                            lstSignal[i].SetColor(
                                datachangesignal.GetColor());
                            lstSignal[i].SetUnit(
                                datachangesignal.GetUnit());
                        }
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// 信号的某些必要信息发生变化的函数，该函数用于修改相应的使用该信号数据的线路的一些
        /// 必要信息
        /// </summary>
        /// <param name="datachangesignal"></param>
        protected bool ChangeLineInfo(Signal changesignal)
        {
            // Returns true if at least one line's X or Y axis uses the signal. Each such line gets
            // UpdatePosition once, with X tested first, so a line that matches on both axes is not
            // refreshed twice.
            bool bRet = false;

            //改变线路其它信息
            AxisDataCondition x;
            AxisDataCondition y;
            OriginDataCondition origin;

            for (int i = 0; i < m_lstSingleLineController.Count; i++)
            {
                origin = m_lstSingleLineController[i].GetOriginDataCondition();
                // 修改与其相关的线路坐标(x坐标信号分析）
                x = origin.m_XAxisDataCondition;
                if (x.IsSameSignal(changesignal))
                {
                    bRet = true;
                    UpdatePosition(m_lstSingleLineController[i]);
                    continue;
                }

                // 修改与其相关的线路坐标(y坐标信号分析）
                y = origin.m_YAxisDataCondition;
                if (y.IsSameSignal(changesignal))
                {
                    bRet = true;
                    UpdatePosition(m_lstSingleLineController[i]);
                    continue;
                }
            }

            return bRet;
        }
        #endregion 其它参数变化

        /// <summary>
        /// 更新线路条件
        /// </summary>
        /// <returns>返回假</returns>
        public virtual bool UpdateParam(BaseLineController singleline)
        {
            OriginDataCondition origin;
            bool bret = false;
            AxisDataCondition x;
            AxisDataCondition y;

            // The axis conditions are refreshed Y first, so the line colour below is taken from
            // the Y axis after InitParam or InitQueryParam has run.
            singleline.GetGraphAttribute();
            origin = singleline.GetOriginDataCondition();
            y = origin.m_YAxisDataCondition;

            //给Y轴赋值
            if (y.ChatSignal != null)
            {
                y.InitParam(y.ChatSignal, y.ChatSecondSignal);
            }
            else
            {
                if (y.SignalQuery == null)
                {
                    y.SetDataBuffer(new DataBuffer(0));
                }
                else
                {
                    y.InitQueryParam(y.SignalQuery, y.m_nSourceSignalType,
                        y.m_strSourceSignalSerialNumber);
                }
            }

            // FromArgb(int) reads the Y axis colour as a packed 32-bit ARGB value.
            singleline.SetLineColor(System.Drawing.Color.FromArgb(y.GetColor()));

            x = origin.m_XAxisDataCondition; 

            //给X轴赋值
            if (x.ChatSignal != null)
            {
                x.InitParam(x.ChatSignal, x.ChatSecondSignal);
            }
            else
            {
                if (x.SignalQuery == null)
                {
                    x.SetDataBuffer(new DataBuffer(0));
                }
                else
                {
                    x.InitQueryParam(x.SignalQuery, x.m_nSourceSignalType,
                        x.m_strSourceSignalSerialNumber);
                }
            }

            // bret is never set, so this base version always returns false. Callers that need a
            // result use UpdatePosition.
            return bret;
        }

        /// <summary>
        /// 修改线路的坐标
        /// </summary>
        /// <returns>线路坐标改变返回真，否则返回假</returns>
        public virtual bool UpdatePosition(BaseLineController singleline)
        {
            OriginDataCondition origin;
            bool bret = false;
            AxisDataCondition x;
            AxisDataCondition y;

            singleline.GetGraphAttribute();
            origin = singleline.GetOriginDataCondition();
            y = origin.m_YAxisDataCondition;

            //给Y轴赋值
            if (y.ChatSignal != null)
            {
                y.InitParam(y.ChatSignal, y.ChatSecondSignal);
                // The Y data type is copied into the line condition before InitOriginCondition
                // runs, so that the call sees the signal's current type.
                singleline.GetCondition().m_YDataType = y.ChatSignal.GetDataType();
                bret = CommonDefine.InitOriginCondition(origin,
                    singleline.GetCondition(), y.ChatSignal,
                    singleline.GetCondition().m_YSignalType,
                    y.ChatSignal.GetSignalType(), y.ChatSignal.GetSerialNumber(), true);
            }
            else
            {
                if (y.SignalQuery == null)
                {
                    y.SetDataBuffer(new DataBuffer(0));
                }
                else
                {
                    y.InitQueryParam(y.SignalQuery, y.m_nSourceSignalType,
                        y.m_strSourceSignalSerialNumber);
                    bret = CommonDefine.InitOriginCondition(origin,
                        singleline.GetCondition(), y.SignalQuery, 
                        singleline.GetCondition().m_YSignalType,
                        y.m_nSourceSignalType, y.m_strSourceSignalSerialNumber, true);
                }
            }

            singleline.SetLineColor(System.Drawing.Color.FromArgb(y.GetColor()));

            x = origin.m_XAxisDataCondition; 

            //给X轴赋值
            if (x.ChatSignal != null)
            {
                x.InitParam(x.ChatSignal, x.ChatSecondSignal);
            }
            else
            {
                if (x.SignalQuery == null)
                {
                    x.SetDataBuffer(new DataBuffer(0));
                }
                else
                {
                    x.InitQueryParam(x.SignalQuery, x.m_nSourceSignalType,
                        x.m_strSourceSignalSerialNumber);
                }
            }

            return bret;
        }
        #endregion 处理参数变化

        #region 删除线line
        /// <summary>
        /// 删除一条线
        /// </summary>
        /// <param name="singleline">要删除的线路</param>
        /// <returns>删除完成返回true</returns>
        protected bool DelLine(BaseLineController singleline)
        {
            // The order matters here. The line's handlers are detached before it leaves the list,
            // output signals are removed, the remaining lines are renumbered 0..n-1 and register
            // again, an active line is ensured, and the line's condition is saved. For example,
            // deleting the active line at index 1 of three lines leaves indices 0 and 1, and index
            // 0 becomes active. This always returns true.
            int i = 0;
            int totalNum;
            bool bret = false;

            UnRegisterSignal(singleline.GetOriginDataCondition());
            m_lstSingleLineController.Remove(singleline);
            DelOutSignal(singleline);

            totalNum = m_lstSingleLineController.Count;
            // Kept equal to the list count so that the shared data matches the renumbered lines.
            m_MiddleData.m_nTotalLine = totalNum;
            for (i = 0; i < totalNum; i++)
            {
                m_lstSingleLineController[i].SetLineIndex(i);
                // Handlers are shared per signal, so the remaining lines attach them again.
                RegisterSignal(m_lstSingleLineController[i].GetOriginDataCondition());
            }

            //是否还有激活的线
            bret = false;
            // Checks whether any remaining line is still marked active. If none is, the first
            // remaining line is made active, so the active line never silently disappears while
            // lines are left. An empty list is left with no active line.
            for (i = 0; i < totalNum; i++)
            {
                if (m_lstSingleLineController[i].GetCondition().m_bActiveLine == true)
                {
                    bret = true;
                    break;
                }
            }
            //将激活的线为null的那一条线用第一条线代替
            if (bret == false && m_lstSingleLineController.Count != 0)//激活的区域为null，线还有
            {
                m_lstSingleLineController[0].GetCondition().m_bActiveLine = true;
            }

            // The clone is kept so that InitLine can hand it to UseLastCondition when a new line
            // is added with no active line to copy from. The field is null until DelLine has run
            // at least once.
            m_LastDelCondition =
                singleline.GetCondition().Clone();

            // Disposed last, after the condition has been cloned, because the clone still reads
            // from the line being removed.
            singleline.m_OperateRespond.Dispose();

            return true;
        }

        /// <summary>
        /// 根据用户界面的删除按钮，所选中的线条的位置进行删除对应的线条
        /// </summary>
        /// <returns> 线条成功被删除返回true；否则返回false</returns>
        protected bool DelLine(int nLineIndex)
        {
            BaseLineController singleline;
            int number;

            // Any index outside 0..Count-1 returns false without changing anything.
            if (nLineIndex < 0)
            {
                return false;
            }

            number = m_lstSingleLineController.Count;
            if (nLineIndex >= number)
            {
                return false;
            }

            singleline = m_lstSingleLineController[nLineIndex];

            this.DelLine(singleline);
            DelOutSignal(singleline);

            return true;
        }

        protected void DelOutSignal(BaseLineController line)
        {
            AxisDataCondition condition;
            string serialnumber;

            // The serial to remove is taken from the Y axis: its signal's serial if a signal
            // exists, otherwise its algorithm source serial if an algorithm chart exists.
            condition = line.GetOriginDataCondition().
                m_YAxisDataCondition;

            if (condition.IsSignalExist() == true)
            {
                serialnumber = condition.m_strSerialNumber;
            }
            else if (condition.IsAlgChatExist() == true)
            {
                serialnumber = condition.m_strSourceSignalSerialNumber;
            }
            else
            {
                serialnumber = string.Empty;
            }

            // Only the first output signal with the matching serial is removed, and the chart is
            // told through FireDelOutSignal. The break right after Remove is required: advancing
            // this enumerator after the list has changed would throw InvalidOperationException.
            List<Signal>.Enumerator IE = line.m_lstOutSignal.GetEnumerator();
            while (IE.MoveNext())
            {
                Signal signal = IE.Current;
                if (signal.GetSerialNumber() != serialnumber)
                {
                    continue;
                }

                line.m_lstOutSignal.Remove(signal);
                m_Chat.FireDelOutSignal(signal);
                break;
            }
        }
        #endregion 删除线line

        #endregion 用于汇波坐标消息处理

        #endregion 信号处理函数

        /// <summary>
        /// Attaches the signal handlers for a line's origin condition. Since RegisterSignal
        /// detaches first, calling this more than once for the same line does not stack handlers.
        /// </summary>
        public void InitSingleLineController(BaseLineController singleline)
        {
            this.RegisterSignal(singleline.GetOriginDataCondition());
        }

        protected virtual bool InitLine(BaseLineController singleline,
           OriginDataCondition origin, Condition condition,
           UseLineCustom custom, BaseLineController activeline)
        {
            // Builds a new line from the given origin and condition. The signal types, scale types
            // and colour come from the inputs, and both conditions are copied into the line.
            singleline.GetCondition().m_Scale.CopyNeedInfo(
              condition.m_Scale);
            singleline.GetCondition().m_YSignalType = origin.m_YAxisDataCondition.m_nSignalType;
            singleline.GetCondition().m_XSignalType = origin.m_XAxisDataCondition.m_nSignalType;
            singleline.GetCondition().m_Scale.m_nYScaleType = condition.m_Scale.m_nYScaleType;
            singleline.GetCondition().m_Scale.m_nXScaleType = condition.m_Scale.m_nXScaleType;
            singleline.SetLineColor(System.Drawing.Color.FromArgb(origin.m_YAxisDataCondition.m_nColor));
            OriginDataCondition o = singleline.GetOriginDataCondition();
            o.CopyData(origin);
            singleline.GetCondition().CopyData(condition);
            singleline.GetCondition().m_Cursor.UseCursorPos(condition.m_Cursor);

            // If there is an active line, the new line adopts its scale and is made to match its
            // condition. Otherwise it takes over the condition of the most recently deleted line.
            if (activeline != null)
            {
                singleline.GetCondition().m_Scale.CopyNeedInfo(
                    activeline.GetCondition().m_Scale);
                singleline.GetCondition().MakeConditionSame(activeline.GetCondition(), true);
            }
            else
            {
                singleline.GetCondition().UseLastCondition(m_LastDelCondition, custom);
            }

            singleline.GetCondition().m_Cursor.UseSelectPos(condition.m_Cursor);
            // The line is given the shared client rectangle, so every line draws in the same area.
            singleline.GetLineArea().m_rtClientRect = m_ClientRect;
            // The zoom setting is written into three places, the shared data, the line condition
            // and the pixel position, and these are kept in step.
            m_MiddleData.m_bHaveZoomInOutBtn = condition.m_bShowXZoomEdit;
            singleline.GetCondition().m_bShowXZoomEdit = condition.m_bShowXZoomEdit;
            singleline.GetPelsPosition().m_bShowZoomX = condition.m_bShowXZoomEdit;
            // Registration is the last step, so signal events can only reach this line after its
            // conditions and area are fully set. The method always returns true.
            InitSingleLineController(singleline);
            return true;
        }

        /// <summary>
        /// 得到激活的线路类
        /// </summary>
        /// <returns> 得到激活的线路类实例</returns>
        protected BaseLineController GetActiveLineController()
        {
            int i;

            // Returns the first line marked active. If none is marked, it falls back to the first
            // line, and with an empty list it returns null. For example, with three lines where
            // only index 2 is active, index 2 is returned; if none were active, index 0 would be
            // returned.
            for (i = 0; i < m_lstSingleLineController.Count; i++)
            {
                if (m_lstSingleLineController[i].GetCondition().
                    m_bActiveLine == true)
                {
                    return m_lstSingleLineController[i];
                }
            }

            i = 0;

            if (m_lstSingleLineController.Count <= i)
            {
                return null;
            }
            return m_lstSingleLineController[i];

        }
        #endregion Public 函数

    }
}
