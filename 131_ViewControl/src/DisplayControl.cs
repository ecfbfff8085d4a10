/*
 * Represents one indicator on the board, pairing a drawer chosen by display type with a data
 * source for its signal. The constructor builds the drawer, applies the style, creates the data
 * source from the signal and time area, and subscribes to the signal's coordinate changes. On each
 * update GetNewData takes the newest sample and passes it to SetBarValue. There the drawer returns
 * the alarm state, which is cached for GetLastAlarmStatus. Coordinate changes copy the signal's
 * range into the drawer and raise Refresh so the owner redraws; Dispose must be called to drop
 * that subscription, or the signal keeps this object reachable.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Algorithm;
using ObdeVio;

namespace ViewControl
{
    class DisplayControl
    {
        /// <summary>
        /// Raised after the drawer's range or label changes; it carries no arguments, so handlers
        /// redraw without knowing what changed.
        /// </summary>
        public event Action Refresh;
        /// <summary>
        /// Page and slot positions are only stored here; the owner sets and reads them to place the
        /// item.
        /// </summary>
        private int m_PageIndex;
        private int m_IndexInThePage;

        private Signal m_Signal;
        private string m_RunSerial;
        private BaseDraw m_BaseDraw;
        private LineData m_LineData;
        /// <summary>
        /// Value reused when there is no data source, so GetNewData then re-applies the last value
        /// that was set.
        /// </summary>
        private float m_LastValue;
        private bool m_LastAlarmStatus;

        private bool m_IsVisible;
        private DisplayDataType m_DisplayDataType;
        private DisplayType m_DisplayType;
        public DisplayControl(DisplayType displayType, DisplayDataType displayDataType, Signal signal, string displayString, string runSerial, 
            Display.StyleParamter styleParamter, Brush borderBrush, float upValue1,float upValue2,  int instantIndex,
            double yellowLineTime, bool isVisible, SolidBrush forceBrush,bool isRotateSignal)
        {
            m_DisplayType = displayType;
            m_DisplayDataType = displayDataType;
            m_LastValue = 0;
            m_Signal = signal;
            m_RunSerial = runSerial;
            m_BaseDraw = CrateBaseDraw(displayType, signal, displayString, upValue1, upValue2, forceBrush, isRotateSignal);
            m_BaseDraw.ChangeStyle(styleParamter, borderBrush);

            m_LineData = CreateLineDataFactory.CreateLineData(signal, instantIndex, yellowLineTime);
            m_IsVisible = isVisible;
            m_LastAlarmStatus = false;
            AddEvent(signal);
        }
        /// <summary>
        /// Only Digital and Bar create a drawer; any other display type yields null.
        /// </summary>
        private BaseDraw CrateBaseDraw(DisplayType displayType, Signal signal,string displayString,
            float upValue1, float upValue2, SolidBrush forceBrush,bool isRotateSignal)
        {
            BaseDraw baseDraw = null;
            switch (displayType)
            {
                case DisplayType.Digital:
                    baseDraw = new DrawDigital(forceBrush, displayString, isRotateSignal);
                    break;
                case DisplayType.Bar:
                    baseDraw = new DrawBar(forceBrush, signal, displayString, upValue1, upValue2);
                    break;
            }
            return baseDraw;
        }

        /// <summary>
        /// Only analysis sources keep a time area, so real-time sources ignore this call.
        /// </summary>
        public void SetTimeArea(int instantIndex, double yellowLinePos)
        {
            if (null == m_LineData)
                return;
            if (m_LineData is AnalysisData)
                (m_LineData as AnalysisData).SetTimeArea(instantIndex, yellowLinePos);
        }

        /// <summary>
        /// Alarm levels apply to bar drawers only; digital displays ignore them.
        /// </summary>
        public void SetAlarmLevel(float alarm1,float alarm2)
        {
            if (null == m_BaseDraw || !(m_BaseDraw is DrawBar))
                return;
            DrawBar drawBar = m_BaseDraw as DrawBar;
            drawBar.SetAlarmLevel(alarm1, alarm2);
        }

        public int GetPageIndex()
        {
            return m_PageIndex;
        }
        public void SetPageIndex(int pageIndex)
        {
            m_PageIndex = pageIndex;
        }
        public int GetIndexInThePage()
        {
            return m_IndexInThePage;
        }
        public void SetIndexInThePage(int index)
        {
            m_IndexInThePage = index;
        }

        public void SetSelected(bool isSelect)
        {
            m_BaseDraw.SetSelected(isSelect);
        }

        public void Draw(Graphics g)
        {
            if (!m_IsVisible)
                return;
            m_BaseDraw.Draw(g);
        }
        public void ChangeStyle(Display.StyleParamter styleParam, Brush borderBrush)
        {
            m_BaseDraw.ChangeStyle(styleParam,borderBrush);
        }
        public bool IsContainThePoint(Point point)
        {
            return m_BaseDraw.IsContainThePoint(point);
        }
        /// <summary>
        /// 实时修改定点的的参数
        /// </summary>
        /// <param name="rect"></param>
        public void ChangeLocaltionAndSize(Rectangle rect)
        {
            m_BaseDraw.ChangeLocaltionAndSize(rect);
        }
        public Signal GetSignal()
        {
            return m_Signal;
        }
        /// <summary>
        /// Asks the source for one point and uses the last y value. If the source returns no data,
        /// the value falls back to 0 rather than to the last value; only a missing source reuses
        /// m_LastValue.
        /// </summary>
        public void GetNewData()
        {
            float barValue = 0;
            if (null != m_LineData)
            {
                    float[] yData = null;
                    float[] xData = null;
                    m_LineData.GetData(1, out yData, out xData);
                    if (null != yData && yData.Length>0)
                        barValue = yData[yData.Length - 1];
            }
            else
            {
                barValue = m_LastValue;
            }
            SetBarValue(barValue);
        }
        /// <summary>
        /// The drawer's return value is stored as the alarm status, so the status always matches
        /// the last value set.
        /// </summary>
        public bool SetBarValue(float val)
        {
            m_LastValue = val;
            m_LastAlarmStatus = m_BaseDraw.SetValue(val);
            return m_LastAlarmStatus;
        }

        public bool GetLastAlarmStatus()
        {
            return m_LastAlarmStatus;
        }
        public void SetIsForceUseBrush(bool isForce)
        {
            m_BaseDraw.SetIsForceUseBrush(isForce);
        }
        public void SetForceBrush(SolidBrush solidBrush)
        {
            m_BaseDraw.SetForceBrush(solidBrush);
        }
        public DisplayDataType GetDisplayDataType()
        {
            return m_DisplayDataType;
        }
        public DisplayType GetDisplayType()
        {
            return m_DisplayType;
        }
        #region 信号 变化事件
        private void AddEvent(Signal signal)
        {
            if (null != signal)
            {
                // The subscription keeps this object reachable from the signal until Dispose
                // removes it.
                signal.CoordinateChanged += new EventHandler<SignalEventArgs>(CoordinateChangedEvent);
            }
        }
        private void RemoveEvent(Signal signal)
        {
            if (null != signal)
            {
                // A new delegate with the same target and method compares equal to the earlier
                // one, so this removes the handler added in AddEvent.
                signal.CoordinateChanged -= new EventHandler<SignalEventArgs>(CoordinateChangedEvent);
            }
        }

        /// <summary>
        /// Reads both bounds again from the signal instead of from the event arguments, then asks
        /// the owner to redraw.
        /// </summary>
        private void CoordinateChangedEvent(object sender, SignalEventArgs e)
        {
            m_BaseDraw.SetSignalMaxCoordValue(m_Signal.GetMaxCoordValue());
            m_BaseDraw.SetSignalMinCoordValue(m_Signal.GetMinCoordValue());
            RefreshBarControl();
        }

        /// <summary>
        /// Pushes the signal's current name into the drawer as its label and asks the owner to
        /// redraw.
        /// </summary>
        private void SignalNameChangedEvent(object sender, SignalInfoChangeEventArgs e)
        {
            m_BaseDraw.SetDisplayString(m_Signal.GetName());
            RefreshBarControl();
        }

        private void RefreshBarControl()
        {
            // Checks for subscribers because invoking an event with no handlers would throw
            // NullReferenceException.
            if (null != Refresh)
            {
                Refresh();
            }
        }
        public void Dispose()
        {
            RemoveEvent(m_Signal);
        }
        #endregion
    }

}
