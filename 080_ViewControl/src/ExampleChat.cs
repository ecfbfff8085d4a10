/*
 * Draws signal curves inside a host control and keeps them in step with the host's commands, time
 * window and yellow-line position. Each curve is a LineControl held in m_lstLineControl. AddLine
 * subscribes to the signal's delete and close events and to the line's refresh event, and both
 * removal paths undo those subscriptions and dispose the line. Commands arrive through
 * ReceiveOperateID, and changes are followed by Invalidate, which asks the parent to repaint. The
 * repaint calls DrawAllLine, which scales each line's x/y arrays to the parent's size. Layout is
 * kept as XML; on load, either live signals are looked up again or, in Word mode, stored sample
 * arrays are drawn without a signal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Globalization;
using System.Xml;
using Algorithm;
using Display;
using System.Windows.Forms;

namespace ViewControl
{
    class ExampleChat : Chat
    {
        /// <summary>
        /// Owns the displayed curves. Each entry stays subscribed to its signal until
        /// RemoveAllLines or RemoveLine disposes it and removes the handlers.
        /// </summary>
        private List<LineControl> m_lstLineControl;
        /// <summary>
        /// Chooses the LoadLayOut path. True rebuilds curves from sample arrays saved in the XML;
        /// false looks the signals up again through IFindSignal.
        /// </summary>
        private bool m_IsForWord;
        public ExampleChat( bool isForWord)
        {
            m_lstLineControl = new List<LineControl>();
            m_IsForWord = isForWord;
        }
        /// <summary>
        /// Returns true only for a recognised ID whose parameters have the expected types; unknown
        /// IDs do nothing and return false. Case 3 needs a Signal in m_wParam and its run serial
        /// string in m_lParam, and it replaces every current curve with that one, so afterwards the
        /// chat holds a single signal curve. Cases 3 and 4 request a repaint even when the
        /// parameters don't match.
        /// </summary>
        public override bool ReceiveOperateID(Command cmd)
        {
            var ret = false;
            switch (cmd.m_OperateID)
            {
                // 增加曲线 
                case 3:
                    if (cmd.m_wParam is Signal && cmd.m_lParam is string)
                    {
                        ret = true;
                        RemoveAllLines();
                        AddLine(cmd.m_wParam as Signal, (string)cmd.m_lParam);
                    }
                    Invalidate();
                    break;
                // 删除曲线
                case 4:
                    if (cmd.m_wParam is Signal)
                    {
                        ret = true;
                        RemoveLine(cmd.m_wParam as Signal);
                    }
                    Invalidate();
                    break;
                case 5:
                    ret = true;
                    // Re-reads the yellow-line time from the parent for every curve;
                    // SetAllYellowLinePos requests the repaint itself.
                    SetAllYellowLinePos();
                    break;
                case 0:
                    ret = true;
                    Invalidate();
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Each line is disposed, which drops its data-changed handler and pen, and then the
        /// signal's delete/close handlers and the refresh handler are removed. After that, no event
        /// from a released signal reaches this chat. The list is cleared after the loop rather than
        /// during it, because removing items from a List while enumerating it throws.
        /// </summary>
        private void RemoveAllLines()
        {
            foreach (LineControl current in m_lstLineControl)
            {
                current.Dispose();
                UnRegisterSignalEvent(current.m_Signal);
                current.m_RefreshData -= LineControl_m_RefreshData;
            }
            m_lstLineControl.Clear();
        }
       
        /// <summary>
        /// A null signal adds nothing. The steps run in order: subscribe to delete/close, build the
        /// LineControl (which picks its data class and subscribes to data changes), hook its
        /// refresh event, then load data. SetTimeArea must come before SetYellowLinePos, because
        /// the block index found there uses the instant index that SetTimeArea stores. For
        /// real-time lines both setters return at once, and data arrives only with the next
        /// data-changed event.
        /// </summary>
        private void AddLine(Signal signal, string runSerial)
        {
            if (signal == null)
            {
                return;
            }
            RegisterSignalEvent(signal);
            LineControl lineControl = new LineControl();
            lineControl.InitLine(signal, runSerial);
            lineControl.m_RefreshData += LineControl_m_RefreshData;
            SetTimeArea(lineControl);
            SetYellowLinePos(lineControl);
            m_lstLineControl.Add(lineControl);
        }

        /// <summary>
        /// The signal's delete/close handlers are removed even when no curve matches. Curves are
        /// matched by signal serial number, and only the first match is disposed and removed. No
        /// repaint happens here; the callers invoke Invalidate.
        /// </summary>
        private void RemoveLine(Signal signal)
        {
            if (signal == null)
            {
                return;
            }
            UnRegisterSignalEvent(signal);
            LineControl lineControl = m_lstLineControl.Where(s => s.m_SignalInfo.SerialNumber == signal.GetSerialNumber()).FirstOrDefault();
            if (lineControl != null)
            {
                lineControl.Dispose();
                lineControl.m_RefreshData -= LineControl_m_RefreshData;
                m_lstLineControl.Remove(lineControl);
            }
        }

        private void RegisterSignalEvent(Signal signal)
        {
            if (signal != null)
            {
                signal.EventDelSignal += new System.EventHandler<SignalEventArgs>(SignalDeleted);
                signal.EventSignalClosed += new System.EventHandler<SignalEventArgs>(SignalClosed);
            }
        }
        /// <summary>
        /// Removing freshly created delegates works because delegate equality compares target
        /// object and method, so these match the instances added in RegisterSignalEvent.
        /// </summary>
        private void UnRegisterSignalEvent(Signal signal)
        {
            if (signal != null)
            {
                signal.EventDelSignal -= new System.EventHandler<SignalEventArgs>(SignalDeleted);
                signal.EventSignalClosed -= new System.EventHandler<SignalEventArgs>(SignalClosed);

            }
        }
        /// <summary>
        /// RemoveLine ignores a null signal in the event args, so a close event without one only
        /// triggers a repaint.
        /// </summary>
        private void SignalClosed(object sender, SignalEventArgs e)
        {
            RemoveLine(e.datachangesignal);
            Invalidate();
        }
        /// <summary>
        /// Deletion is handled like closing: the matching curve is dropped and the parent repaints.
        /// </summary>
        private void SignalDeleted(object sender, SignalEventArgs e)
        {
            RemoveLine(e.datachangesignal);
            Invalidate();
        }
        /// <summary>
        /// Raised by a LineControl after it has re-read its data, so new samples appear on the next
        /// paint.
        /// </summary>
        void LineControl_m_RefreshData()
        {
            this.Invalidate();
        }
        /// <summary>
        /// Without a parent there is nothing to repaint, and the call does nothing.
        /// </summary>
        private void Invalidate()
        {
            if (m_Parent != null)
            {
                m_Parent.Invalidate();
            }
        }
        /// <summary>
        /// 设置所有线段的显示窗口
        /// </summary>
        public void SetAllLinesTimeArea()
        {
            // Each analysis curve re-reads its file data for the new window; real-time curves
            // return early inside SetTimeArea.
            foreach (LineControl current in m_lstLineControl)
            {
                SetTimeArea(current);
            }
            this.Invalidate();
        }
        /// <summary>
        /// 设置指定Line的显示窗口
        /// </summary>
        /// <param name="lineControl"></param>
        private void SetTimeArea(LineControl lineControl)
        {
            LineData lineData = lineControl.GetLineData();
            // Only analysis data has a time window; real-time LineData returns here untouched.
            if (!(lineData is AnalysisData))
            {
                return;
            }
            int instantIndex = 0;
            double useBeginTime = 0;
            double userEndTime = 0;
            // When the parent is not an ExampleControl, the window stays at instant index 0, from
            // time 0 to time 0.
            if (m_Parent is ExampleControl)
            {
                ExampleControl control = m_Parent as ExampleControl;
                control.GetTimeArea(out instantIndex, out useBeginTime, out userEndTime);
            }
            AnalysisData ABLineData = lineData as AnalysisData;
            // Times are narrowed from double to float. Example: a window from 1.5 to 3.5 with a
            // sample rate of 1000 makes AnalysisSerial.GetData read 2000 samples starting at
            // sample 1500.
            ABLineData.SetTimeArea(instantIndex, (float)useBeginTime, (float)userEndTime);
            // GetData reloads the arrays right away, so the next paint shows the new window.
            ABLineData.GetData();
        }
        /// <summary>
        /// 设置所有线段的黄线位置
        /// </summary>
        public void SetAllYellowLinePos()
        {
            foreach (LineControl current in m_lstLineControl)
            {
                SetYellowLinePos(current);
            }
            this.Invalidate();
        }
        /// <summary>
        /// 设置指定线段的黄线位置
        /// </summary>
        /// <param name="lineControl"></param>
        private void SetYellowLinePos(LineControl lineControl)
        {
            LineData lineData = lineControl.GetLineData();
            if (!(lineData is AnalysisData))
            {
                return;
            }
            double yellowTime = 0;
            // Without an ExampleControl parent, the yellow line is taken as time 0.
            if (m_Parent is ExampleControl)
            {
                ExampleControl control = m_Parent as ExampleControl;
                yellowTime = control.GetYellowLinePos();
            }
            AnalysisData analysisData = lineData as AnalysisData;
            // The time becomes a block index within the current instant index. Only AnalysisBlock
            // uses that index when GetData reloads.
            analysisData.SetYellowLinePos((float)yellowTime);
            analysisData.GetData();
        }
        
        /// <summary>
        /// 绘图接口，主窗体必须重载
        /// </summary>
        /// <param name="graph">画布句柄</param>
        public override void DrawAllLine(Graphics graph)
        {
            // The background is cleared even when there are no curves, so an empty chat still
            // paints its panel colour.
            if (m_CurrentStyle != null)
            {
                graph.Clear(m_CurrentStyle.ClrContainerPanel);    
            }
            if (m_lstLineControl.Count == 0)
            {
                return;
            }
            foreach (LineControl current in m_lstLineControl)
            {
                float[] yDatas = current.GetLineData().m_YData;
                float[] xDatas = current.GetLineData().m_XData;
                // Curves with fewer than two points or unequal x/y lengths are skipped. DrawLines
                // needs at least two points, and GetPoints pairs the arrays index by index.
                if (yDatas != null && yDatas.Length >= 2 &&
                    xDatas != null && xDatas.Length >= 2
                    && yDatas.Length == xDatas.Length)
                {
                    PointF[] pts = GetPoints(yDatas, xDatas);
                    graph.DrawLines(current.m_Pen, pts);
                }
                
            }
        }


        /// <summary>
        /// Maps data to pixels. x runs linearly from the first x value at pixel 0 to the last at
        /// the parent's width. y maps the maximum to height/4 and the minimum to height/4 +
        /// height/2, so the curve fills the middle half with larger values higher up. Example:
        /// width 500 with x from 2 to 7 gives scale 100, so x=4 lands at 200. Height 400 with y
        /// from 0 to 10 gives scale 20 and offset 100, so y=10 lands at 100 and y=0 at 300.
        /// </summary>
        private PointF[] GetPoints(float[] yDatas, float[] xDatas)
        {
            // With no parent there is no size to scale to, so an empty array is returned.
            if (m_Parent == null)
            {
                return new PointF[0]; ;
            }
            int pointCount = yDatas.Length;
            PointF[] pts = new PointF[pointCount];
            int width = m_Parent.Width;
            int height = m_Parent.Height;
            float leftX = xDatas[0];
            float x1 = width / (xDatas[pointCount - 1] - leftX);
            float max = yDatas.Max();
            float min = yDatas.Min();
            float fY = 0;
            // A flat curve, where max equals min, keeps scale 0 and is drawn as a horizontal line
            // at height/4 instead of dividing by zero.
            if (max != min)
            {
                // height / 2 and height / 4 are integer divisions done before the float math, so
                // an odd height such as 301 gives 150 and 75.
                fY = height / 2 / (max - min);
            }
            float y1 = height / 4;

            for (int i = 0; i < pointCount; i++)
            {
                pts[i].X = x1 * (xDatas[i] - leftX);
                // The distance below the maximum grows downward, matching screen coordinates where
                // y increases toward the bottom.
                pts[i].Y = y1 + Math.Abs(yDatas[i] - max) * fY;
            }
            return pts;
        }
        /// <summary>
        /// 实现同步消息响应
        /// </summary>
        /// <param name="cmd">命令</param>
        public override void SyncReceiveOperateID(Command cmd)
        {
           // nothing
        }
        /// <summary>
        /// 查询人机界面信息，储存到参数Query里
        /// </summary>
        /// <param name="querycmd"></param>
        /// <returns></returns>
        public override bool Query(QueryCommand querycmd)
        {
            var ret = false;
            // ID 0 returns the SignalInfo of every curve, in list order, as a new List. ID 3
            // answers true. Other IDs leave the query untouched and return false.
            switch (querycmd.m_OperateID)
            {
                case 0:
                    ret = true;
                    querycmd.m_wParam = m_lstLineControl.Select(s => s.m_SignalInfo).ToList<SignalInfo>();
                    break;
                case 3:
                    ret = true;
                    querycmd.m_wParam = true;
                    break;
            }
            return ret;
        }
        /// <summary>
        /// 窗口关闭前的处理接口
        /// </summary>
        public override void CloseChat()
        {
            // Releases every curve and its event subscriptions before the window closes.
            RemoveAllLines();
        }

        /// <summary>
        /// 保存界面布局到XML节点
        /// </summary>
        /// <param name="node">XML节点</param>
        /// <param name="replaceInfo">离线文件替换在线文件缓冲区信息</param>
        /// <param name="isSaveData">是否保存数据</param>
        /// <param name="bWordSave">是否窗口刷新前保存</param>
        /// <returns>无</returns>
        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool isSaveData = false, bool bWordSave = false)
        {
            // Each curve writes its own child element, holding pen colour and signal identity, in
            // list order.
            for (int i = 0; i < m_lstLineControl.Count; i++)
            {
                XmlElement childNode = node.OwnerDocument.CreateElement(LineControl.XML_LINECONTROL);
                node.AppendChild(childNode);
                LineControl lineControl = m_lstLineControl[i];
                lineControl.SaveLayOut(childNode);
            }
            // Sample arrays are written only on request and only from the first curve. A Word-mode
            // load gives these same arrays to every saved curve.
            if (isSaveData && m_lstLineControl.Count > 0)
            {
                SaveData(node, "LineSourceDataX", m_lstLineControl[0].GetLineData().m_XData);
                SaveData(node, "LineSourceDataY", m_lstLineControl[0].GetLineData().m_YData);
            }
        }

        /// <summary>
        /// Empty arrays write no element, and a load then treats the missing element as an empty
        /// array. Values use the invariant culture's float format, and ConvertToFloat parses with
        /// that same culture.
        /// </summary>
        private void SaveData(XmlElement node, string nodeName, float[] fltData)
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; fltData != null && i < fltData.Length; i++)
            {
                builder.Append(fltData[i].ToString(CultureInfo.InvariantCulture));
                if (i != fltData.Length - 1)
                {
                    builder.Append(',');
                }
            }
            string strValue = builder.ToString();
            if (!string.IsNullOrEmpty(strValue))
            {
                XmlElement element = node.OwnerDocument.CreateElement(nodeName);
                element.InnerText = strValue;
                node.AppendChild(element);
            }
        }
        /// <summary>
        /// Splits on commas and parses each entry with the invariant culture. An entry that fails
        /// to parse becomes 0, so "1.5,abc,3" yields {1.5, 0, 3}. The result has one element per
        /// comma-separated field.
        /// </summary>
        private float[] ConvertToFloat(string v)
        {
            string[] value = v.Split(',');
            float[] datas = new float[value.Length];
            for (int i = 0; i < value.Length; i++)
            {
                float.TryParse(value[i], NumberStyles.Float, CultureInfo.InvariantCulture, out datas[i]);
            }
            value = null;
            return datas;
        }
        /// <summary>
        /// 从XML节点加载界面布局
        /// <param name="node">XML节点</param>
        /// <param name="findSignal">查找离线信号在线信号匹配指针</param>
        /// <param name="query">查询离线信号相关信息</param>
        public override void LoadLayOut(XmlNode node, IFindSignal findSignal = null, ISignalInfoQuery query = null)
        {
            // Any exception, such as a non-numeric signal type in a saved node, is swallowed.
            // Curves added before it stay, and the final repaint is skipped.
            try
            {
                XmlNodeList xmlNodeList = node.SelectNodes(LineControl.XML_LINECONTROL);
                if (xmlNodeList != null && xmlNodeList.Count > 0)
                {

                    for (int i = 0; i < xmlNodeList.Count; i++)
                    {
                        XmlNode childNode = xmlNodeList[i];
                        // Nodes without a complete signal description return null and are skipped.
                        SignalInfo signalInfo = LineControl.LoadLayOut(childNode);
                        if (signalInfo != null)
                        {
                            // Word mode builds a curve with no signal, only stored arrays and a
                            // pen. Such a curve never reloads, never raises refresh events and has
                            // no subscriptions to undo.
                            if (m_IsForWord)
                            {
                                float[] yDatas = null;
                                float[] xDatas = null;

                                // The data elements are read from the parent node, not from the
                                // child, so every curve in this layout gets the same arrays.
                                XmlNode xDatasNode = node.SelectSingleNode("LineSourceDataX");
                                if (xDatasNode != null)
                                {
                                    string xStrDatas = xDatasNode.InnerText;
                                    if (!string.IsNullOrEmpty(xStrDatas))
                                    {
                                        xDatas = ConvertToFloat(xStrDatas);
                                    }
                                }
                                XmlNode yDatasNode = node.SelectSingleNode("LineSourceDataY");
                                if (yDatasNode != null)
                                {
                                    string yStrDatas = yDatasNode.InnerText;
                                    if (!string.IsNullOrEmpty(yStrDatas))
                                    {
                                        yDatas = ConvertToFloat(yStrDatas);
                                    }
                                }
                                // Missing or empty elements become empty arrays, which DrawAllLine
                                // then skips.
                                if (yDatas == null)
                                {
                                    yDatas = new float[]{};
                                }
                                if (xDatas == null)
                                {
                                    xDatas = new float[]{};
                                }
                                // LoadPen falls back to orange when the colour element is missing.
                                Pen pen = LineControl.LoadPen(childNode);
                                LineControl lineControl = new LineControl();
                                lineControl.SetLineData(new LineData { m_YData = yDatas, m_XData = xDatas });
                                lineControl.SetPen(pen);
                                m_lstLineControl.Add(lineControl);
                            }
                            else
                            {
                                // Live mode finds the signal by run serial, type and serial
                                // number. Signals that are not found are skipped. Found ones go
                                // through AddLine, so they get subscriptions and fresh data.
                                Signal signal = findSignal.FindSignal(signalInfo.RunSerialNumber, signalInfo.SignalType, signalInfo.SerialNumber);
                                if (signal != null)
                                {
                                    AddLine(signal, signalInfo.RunSerialNumber);
                            }}
            }}
            }
            Invalidate();
            }
            catch 
            { 
            }
        }
        /// <summary>
        /// 额外行为：保存
        /// </summary>
        /// <param name="strPath">保存全路径</param>
        /// <returns>是否保存成功</returns>
        public override bool SaveWordData(string strPath)
        {
            // Word data is not handled here; SaveWordData and LoadWordData both report failure.
            return false;
        }
        /// <summary>
        /// 额外行为：加载
        /// </summary>
        /// <param name="strPath">加载全路径</param>
        /// <returns>是否加载成功</returns>
        public override bool LoadWordData(string strPath)
        {
            return false;
        }

        /// <summary>
        /// 鼠标左键按下
        /// </summary>
        /// <param name="point">光标位置坐标</param>
        /// <param name="pWnd">窗口指针</param>
        /// <returns>窗口是否需要刷新</returns>
        public override bool LButtonDown(System.Drawing.Point point, System.IntPtr pWnd)
        {
            // Every input handler in this chat returns false, so no mouse, wheel or key event
            // requests a repaint.
            return false;
        }
        /// <summary>
        /// 鼠标左键弹起
        /// </summary>
        /// <param name="point">光标位置坐标</param>
        /// <param name="pWnd">窗口指针</param>
        /// <returns>窗口是否需要刷新</returns>
        public override bool LButtonUp(System.Drawing.Point point, System.IntPtr pWnd)
        {
            return false;
        }
        /// <summary>
        /// 鼠标右键按下
        /// </summary>
        /// <param name="point">光标位置坐标</param>
        /// <param name="pWnd">窗口指针</param>
        /// <returns>窗口是否需要刷新</returns>
        public override bool RButtonDown(System.Drawing.Point point, System.IntPtr pWnd)
        {
            return false;
        }
        /// <summary>
        /// 鼠标右键弹起
        /// </summary>
        /// <param name="point">光标位置坐标</param>
        /// <param name="pWnd">窗口指针</param>
        /// <returns>窗口是否需要刷新</returns>
        public override bool RButtonUp(System.Drawing.Point point, System.IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// 鼠标左键双击
        /// </summary>
        /// <param name="point">光标位置坐标</param>
        /// <param name="pWnd">窗口指针</param>
        /// <returns>窗口是否需要刷新</returns>
        public override bool LButtonDblClk(System.Drawing.Point point, System.IntPtr pWnd)
        {
            return false;
        }
        /// <summary>
        /// 光标移动
        /// </summary>
        /// <param name="point">光标位置坐标</param>
        /// <param name="pWnd">窗口指针</param>
        /// <returns>窗口是否需要刷新</returns>
        public override bool MouseMove(System.Drawing.Point point, System.IntPtr pWnd)
        {
            return false;
        }
        /// <summary>
        /// 鼠标滚轮按下
        /// </summary>
        /// <param name="detal">120: 向前滚一格. -120: 向后滚一格</param>
        /// <param name="pWnd">窗口指针</param>
        /// <returns>窗口是否需要刷新</returns>
        public override bool MouseWheel(long detal, System.IntPtr pWnd)
        {
            return false;
        }
        /// <summary>
        /// 键盘键按下
        /// </summary>
        /// <param name="key">键信息</param>
        /// <param name="pWnd">窗口指针</param>
        /// <returns>窗口是否需要刷新</returns>
        public override bool KeyDown(Keys key, System.IntPtr pWnd)
        {
            return false;
        }
        /// <summary>
        /// 键盘键弹起
        /// </summary>
        /// <param name="key">键信息</param>
        /// <param name="pWnd">窗口指针</param>
        /// <returns>窗口是否需要刷新</returns>
        public override bool KeyUp(Keys key, System.IntPtr pWnd)
        {
            return false;
        }

    }
}
