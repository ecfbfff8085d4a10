/*
 * Draws a push button bound to one output IO signal and drives that signal's manual value from
 * left-button presses. Add and delete commands bind or unbind the signal through the SignalItem. A
 * left press starts a 500 ms timer, and only a press that lasts until the tick sets the signal's
 * SetManualIOVAlue parameter to true. Release, rebind or close sets it back to false if it was
 * set. IsManualValue records whether that clearing is owed, and m_IsMouseDown picks between the
 * flat fill and the gradient fill when drawing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml;
using Algorithm;
using Display;
using Common;
using ViewControl;
namespace ViewControl
{
    internal class CtlBtnChat : Display.Chat
    {
        public SignalItem m_SignalItem;

        /// <summary>
        /// Acts as a one-shot. It is started on left press and stopped on release or on its own
        /// tick, so a press shorter than 500 ms never reaches the signal.
        /// </summary>
        private Timer m_AnalysisMouseIsStartTimer = null;

        /// <summary>
        /// True only from a tick that set the manual value until the release, rebind or close that
        /// clears it. It is only ever true while a signal is bound, since the tick sets it only
        /// then and RemoveLine clears it together with the item.
        /// </summary>
        private bool IsManualValue = false;
        public bool IsMouseOn = false;

        private bool m_IsMouseDown = false;
        public CtlBtnChat()
        {
            m_SignalItem = new SignalItem();

            InitMouseAnalysisTimer();

        }
        #region timer
        private void InitMouseAnalysisTimer()
        {
            m_AnalysisMouseIsStartTimer = new Timer();
            m_AnalysisMouseIsStartTimer.Interval = 500;
            m_AnalysisMouseIsStartTimer.Tick += new EventHandler(m_MouseIsStartTimer_Tick);

        }
        private void DisposeMouseTimer()
        {
            m_AnalysisMouseIsStartTimer.Stop();
            m_AnalysisMouseIsStartTimer.Tick -= new EventHandler(m_MouseIsStartTimer_Tick);
            m_AnalysisMouseIsStartTimer.Dispose();

        }
        private void m_MouseIsStartTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer fire once per press. The parameter is written only
            // when a signal is bound.
            m_AnalysisMouseIsStartTimer.Stop();
            if (m_SignalItem.IsExistSignal())
            {
                m_SignalItem.m_Signal.SetParamValue("SetManualIOVAlue", true);
                IsManualValue = true;
            }
        }
        #endregion
        private void AddLine(Signal signal, string runSerial)
        {
            // Clears any manual value still held on the previous signal before the new one
            // replaces it.
            RemoveLine();
            m_SignalItem.Init(signal, runSerial);
        }
        private void RemoveLine()
        {
            // False is written back only if this chat set the value. The flag and the item are
            // reset in every case.
            if (IsManualValue && m_SignalItem.IsExistSignal())
            {
                m_SignalItem.m_Signal.SetParamValue("SetManualIOVAlue", false);
            }
            IsManualValue = false;
            m_SignalItem.Reset();
        }
        //注册ReceiveOperateID命令
        /// <summary>
        /// 接受指令
        /// 3，有添加信号
        /// 4，有删除信号
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public override bool Query(QueryCommand querycmd)
        {
            bool bQuery = false;
            switch (querycmd.m_OperateID)
            {
                // Operate ID 0 reports handled even with no signal bound. In that case m_wParam is
                // left as it was.
                case 0:
                    bQuery = true;
                    if (m_SignalItem.IsExistSignal())
                    {
                        //传回一个信号
                        List<SignalInfo> list = new List<SignalInfo>();
                        list.Add(new SignalInfo(m_SignalItem.m_Signal));
                        querycmd.m_wParam = list;
                    }
                    break;
            }
            return bQuery;
        }

        public override bool ReceiveOperateID(Command cmd)
        {
            bool b = false;
            switch (cmd.m_OperateID)
            {
                case OPERATE_ID.OPERATE_ADD_LINE:
                    if (cmd.m_wParam is Signal && cmd.m_lParam is string)
                    {
                        // The type test is against Signal but the cast is to IOBaseSignal, so a
                        // Signal that is not an IO signal becomes null and is rejected like an
                        // input signal.
                        IOBaseSignal signal = cmd.m_wParam as IOBaseSignal;
                        //只有选中为输出端时，才能真正得选中
                        if (signal != null && signal.IsOutSignal() == true)
                        {
                            b = true;
                            string strRunSerial = cmd.m_lParam as string;
                            AddLine(signal, strRunSerial);
                            RefreshControl();
                        }
                        else
                        {
                            b = false;
                        }

                    }
                        
                    break;
                case OPERATE_ID.OPERATE_DELETE_LINE:
                    // Any Signal payload unbinds the current signal. The payload is not compared
                    // with the bound one.
                    if (cmd.m_wParam is Signal)
                    {
                        b = true;
                        RemoveLine();
                        RefreshControl();
                    }
                    break;
            }
            return b;
        }

        private void RefreshControl()
        {
            if (m_Parent != null)
            {
                m_Parent.Invalidate();
            }
        }



        public override void RefreshChat()
        {
            if (m_Parent != null)
            {
                // Invoke runs the invalidate on the parent control's thread and blocks until it
                // finishes, which lets the parameter panel call this after a rename.
                m_Parent.Invoke(new Action(() =>
                                        { 
                                            RefreshControl(); 
                                        }));
            }
        }

        private LinearGradientBrush GetLinearGradientBrush(Color topBottomColor, Color middleColor)
        {
            // Stops at 0, 0.5 and 1 put the outer colour at top and bottom and the darker shade in
            // the middle band.
            ColorBlend clrBlend = new ColorBlend(3);
               clrBlend.Colors = new Color[]{topBottomColor,middleColor,topBottomColor};
              clrBlend. Positions = new float[] { 0.0f, 0.5f, 1.0f };
              CommonControl comParent = m_Parent as CommonControl;
              // The brush spans the same chart rectangle that DrawAllLine fills, so the gradient
              // lines up with the button face.
              LinearGradientBrush linearGradientBrush = new LinearGradientBrush(comParent.GetChartRect(), middleColor, topBottomColor, LinearGradientMode.Vertical);
              linearGradientBrush.InterpolationColors = clrBlend;
        
            return linearGradientBrush;
        }

        //绘制函数
        public override void DrawAllLine(Graphics graph)
        {
     
            // With no signal bound, the area is cleared to the panel colour and no label is drawn.
            if (m_SignalItem.IsExistSignal() == false)
            {
                graph.Clear(m_CurrentStyle.ClrChartPanel);
                return;
            }


            Brush brush = null;


            if (m_IsMouseDown == true)
            {
                Color clr = m_SignalItem.m_Color;
                // The pressed shade divides each channel by five and keeps alpha. For example,
                // Aqua (0,255,255) gives (0,51,51).
                Color clrShadow = Color.FromArgb(clr.A, clr.R/5, clr.G/5, clr.B/5);
                brush = GetLinearGradientBrush(clr,clrShadow);

            }
            else
            {
                brush = new SolidBrush(m_SignalItem.m_Color);
            }
            

            CommonControl comParent = m_Parent as CommonControl;
            Rectangle rectChat = comParent.GetChartRect();

            graph.FillRectangle(brush, rectChat);
           

            SizeF sf = graph.MeasureString(m_SignalItem.m_Name, m_CurrentStyle.FontInfoTitle);
            double yd = rectChat.Height;
            double xd = rectChat.Width;
            int x = 0;
            int y = 0;

            // Centres the name. For a 100x50 rectangle and text measuring 60.4x20, 100-60.4=39.6
            // truncates to 39, so x=19, and y=(50-20)/2=15.
            x = (int)((int)xd - sf.Width) / 2;
            y = (int)((int)yd - sf.Height) / 2;


            graph.DrawString(m_SignalItem.m_Name, m_CurrentStyle.FontInfoTitle, System.Drawing.Brushes.Black, x, y);
        }

        public override void CloseChat()
        {
            base.CloseChat();

            // The timer is disposed before RemoveLine, so no tick can set the manual value again
            // after it has been cleared.
            DisposeMouseTimer();


            RemoveLine();
        }

        public override void SyncReceiveOperateID(Command cmd)
        {
        }




        //保存，装载图幅
        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
        }

        /// <summary>
        /// Both layout overrides are empty, so the bound signal, name and colour are not saved or
        /// restored through them.
        /// </summary>
        public override void LoadLayOut(XmlNode node, IFindSignal findsignal = null, ISignalInfoQuery query = null)
        {
        }

        //保存触发条件
        public override bool SaveWordData(string strPath)
        {
            return false;
        }

        public override bool LoadWordData(string strPath)
        {
            return false;
        }

        //鼠标消息
        public override bool LButtonDown(Point point, IntPtr pWnd)
        {
            // The pressed look appears at once. The manual value waits for the timer tick.
            m_IsMouseDown = true;

            m_AnalysisMouseIsStartTimer.Start();

            RefreshControl();

            return true;
        }

        public override bool RButtonDown(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool RButtonUp(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonDblClk(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool MouseMove(Point point, IntPtr pWnd)
        {
            // Every move sets the hover flag and the hand cursor. CtlBtnControl clears the flag
            // when the mouse leaves.
            IsMouseOn = true;
            m_Parent.Cursor = Cursors.Hand;
            RefreshControl();

            return false;

        }

        public override bool MouseWheel(Int64 detal, IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonUp(Point point, IntPtr pWnd)
        {
            m_IsMouseDown = false;

            m_AnalysisMouseIsStartTimer.Stop();

            // No bound-signal check is needed here, because IsManualValue is true only while a
            // signal is bound.
            if (IsManualValue)
            {
                m_SignalItem.m_Signal.SetParamValue("SetManualIOVAlue", false);
                IsManualValue = false;
            }

            RefreshControl();
            return true;
        }

        public override bool KeyDown(Keys key, IntPtr pWnd)
        {
            return false;
        }

        public override bool KeyUp(Keys key, IntPtr pWnd)
        {
            return false;
        }



    }


}
