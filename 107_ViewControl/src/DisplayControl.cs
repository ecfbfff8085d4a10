/*
 * Wraps one signal's on-screen widget and forwards geometry, style, selection and new values to a
 * drawing object (bar, digital or meter) chosen from the display type, so callers never branch on
 * the type themselves. AreaInfo holds the widget's rectangle and rebuilds it on every coordinate
 * change; DisplayControl pushes that rectangle to the drawing object after each move or resize. A
 * red marker, joined to the widget by a line, either sits at a default spot below the widget or
 * stays where the user dragged it, and the drag flag decides whether moves reset it. Layouts are
 * written as child XML elements and read back by LoadLayOut, which finds the signal and rebuilds
 * the control through the factory. Alarms go out through AddAlarmItemEvent only in live
 * monitoring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using ObdeVio;
using System.Xml;
using Algorithm;


namespace ViewControl
{
    /// <summary>
    /// 旨在为了一个控件控制barch,digital,meter控件，省去判断处理，降低耦合性
    /// </summary>
    public class DisplayControl
    {
        private const int RedPointDefaultRightPixel = 0;
        /// <summary>
        /// The default red point sits this many pixels below the widget's bottom edge.
        /// </summary>
        private const int RedPointDefaultTopPixel = 30;
        /// <summary>
        /// Radius of the painted red dot, so the dot is an 8 by 8 square's ellipse.
        /// </summary>
        private const int RedPointRadiux = 4;
        /// <summary>
        /// Extra margin around the dot for hit testing, giving a 14 by 14 grab area (radius 4 + 3).
        /// </summary>
        private const int DragRedPointInterval = 3;
        public const string XML_BARCONTROLS = "BarControls";
        public const string XML_BARCONTROL = "BarControl";
        private const string XML_RUNSRIAL = "RunSerial";
        private const string XML_SIGNALSERIAL = "SignalSerial";
        private const string Xml_SINGALTYPE = "SignalType";

        private const string XML_REDPOINT = "RedPoint";
        private const string XML_ISDRAGREDPOINT = "IsDragRedPoint";

        private const string Xml_ControlType = "ControlType";


        private Point m_RedPoint= new Point(0, 0);// 红色点
        private Rectangle m_RedPointRect;
        private Rectangle m_DragRedPointRect;
        private bool m_IsDragRedPoint;
        private bool m_IsMouseDownOnRedPoint;
        private bool m_IsMouseDown;
        private Point m_MouePoint = new Point(0, 0);

        protected Signal m_Signal;
        protected string m_RunSeiral;

        private BaseDraw m_BaseDraw;
        public DisplayParam m_DisplayParam;
        private DisplayData m_DisplayData;
        /// <summary>
        /// Stores the marker and derives both squares centred on it; for example (100,50) gives a
        /// painted rect (96,46,8,8) and a grab rect (93,43,14,14).
        /// </summary>
        public void SetRedPoint(Point point)
        {
            m_RedPoint = point;
            m_RedPointRect = GetRect(point, RedPointRadiux);
            m_DragRedPointRect = GetRect(point, RedPointRadiux + DragRedPointInterval);
        }
        /// <summary>
        /// 重置红点
        /// </summary>
        public void RestRedPoint()
        {
            // Clears the dragged flag, so the next move or resize keeps re-placing the marker
            // until the user drags it again.
            m_IsDragRedPoint = false;
            Rectangle rect = m_AreaInfo.Rect;
            int barposx = rect.Width;
            int barposy = rect.Height;
            // Places the marker at the widget's right edge, 30 pixels below its bottom; an area of
            // (10,10,150,60) gives (160,100).
            SetRedPoint(new Point((rect.X + barposx), (rect.Y + barposy + RedPointDefaultTopPixel)));
        }
        private Rectangle GetRect(Point point, int radiux)
        {
            // Square of side 2 × radius centred on the point.
            return new Rectangle(point.X - radiux,
                                   point.Y - radiux,
                                   radiux * 2,
                                   radiux * 2);
        }
        /// <summary>
        /// The line colour comes from the caller's pen; the dot is always filled red using the
        /// rectangle cached by SetRedPoint.
        /// </summary>
        public void DrawBlueLines(Graphics graph, Pen linePen)
        {
            Point startpoint = GetLineStartPoint();
            graph.DrawLine(linePen, startpoint, m_RedPoint);
            graph.FillEllipse(Brushes.Red, m_RedPointRect);
        }
        private Point GetLineStartPoint()
        {
            Rectangle rect = m_AreaInfo.Rect;
            int rectx = rect.X;
            int recty = rect.Y;
            int rectwidth = rect.Width;
            int rectheight = rect.Height;
            Point startpoint;
            // If the marker is at or below the bottom edge, the line leaves from the bottom
            // centre; otherwise from the top centre. With area (10,10,150,60) a marker at y 100
            // starts the line at (85,70), and one at y 40 starts it at (85,10).
            if ((recty + rectheight) <= m_RedPoint.Y)
            {
                startpoint = new Point(rectx + rectwidth / 2, recty + rectheight);
            }
            else
            {
                startpoint = new Point(rectx + rectwidth / 2, recty);
            }
            return startpoint;
        }
        public Rectangle GetDragRedPointRectangle()
        {
            return m_DragRedPointRect;
        }
        public bool GetIsDragRedPoint()
        {
            return m_IsDragRedPoint;
        }
        public void SetIsDragRedPoint(bool isDrag)
        {
            m_IsDragRedPoint = isDrag;
        }
        public bool GetIsMouseDownOnRedPoint()
        {
            return m_IsMouseDownOnRedPoint;
        }
        public void SetIsMouseDownOnRedPoint(bool isMouseDown)
        {
            m_IsMouseDownOnRedPoint = isMouseDown;
        }
        /// <summary>
        /// Mouse-down state kept for the caller's event handling; the control itself does not read
        /// it.
        /// </summary>
        public bool IsMouseDown
        {
            get { return m_IsMouseDown; }
            set { m_IsMouseDown = value; }
        }
        /// <summary>
        /// Last mouse position; DealMouseMove measures each step from it, so the caller must set it
        /// on mouse down before the first move.
        /// </summary>
        public Point MouePoint
        {
            get { return m_MouePoint; }
            set { m_MouePoint = value; }
        }
        public Boolean IsContainThePoint(Point point)
        {
            // Delegates to Rectangle.Contains, which excludes the right and bottom edges.
            return m_AreaInfo.IsContainThePoint(point);
        }
        /// <summary>
        /// 改变控件位置
        /// </summary>
        /// <param name="point"></param>
        /// <param name="isReset"></param>
        public void ChangeLocation(Point point, Boolean isReset)
        {
            // Each coordinate setter rebuilds the rectangle, and the draw object receives a copy
            // because Rectangle is a struct, so ChangeRect must follow any change.
            m_AreaInfo.X = point.X;
            m_AreaInfo.Y = point.Y;
            m_BaseDraw.ChangeRect(m_AreaInfo.Rect);
            // When true, the marker returns to its default spot and the dragged flag is cleared.
            if (isReset)
            {
                RestRedPoint();
            } 
        }
        /// <summary>
        ///  改变控件大小
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="isReset"></param>
        public void ChangeSize(int width, int height, Boolean isReset)
        {
            // Same order as ChangeLocation: update the area, then hand the new rectangle to the
            // draw object.
            m_AreaInfo.Width = width;
            m_AreaInfo.Height = height;
            m_BaseDraw.ChangeRect(m_AreaInfo.Rect);

            if (isReset)
            {
                RestRedPoint();
            }
        }
        public void SetSelected(Boolean isSelect)
        {
            m_BaseDraw.SetSelected(isSelect);
        }
        public Boolean IsSelected
        {
            get
            {
                return m_BaseDraw.IsSelected;
            }
        }
        public void DealMouseMove(Point mousePoint, int parentWidth, int parentHeight)
        {


            // The offset is relative to the previous mouse position, not to the press point,
            // because m_MouePoint is advanced at the end of each call.
            int moveX = mousePoint.X - m_MouePoint.X;
            int moveY = mousePoint.Y - m_MouePoint.Y;
            #region 处理边界

            Rectangle thisRect = m_AreaInfo.Rect;
            int thisX = thisRect.X;
            int thisY = thisRect.Y;
            int thisWidth = thisRect.Width;
            int thisHeight = thisRect.Height;

            // Clamps the new left edge into the parent; with parent width 400, width 150, x 240
            // and a step of 30, 270 + 150 exceeds 400, so x becomes 250. A widget wider than its
            // parent is pinned at 0.
            int moveTotaX = thisX + moveX;
            if (moveTotaX < 0)
            {
                moveTotaX = 0;
            }
            else if ((moveTotaX + thisWidth) > parentWidth)
            {
                moveTotaX = parentWidth - thisWidth;
                if (moveTotaX < 0)
                {
                    moveTotaX = 0;
                }
            }
            // Same clamping on the vertical axis against the parent height.
            int moveTotalY = thisY + moveY;
            if (moveTotalY < 0)
            {
                moveTotalY = 0;
            }
            else if ((moveTotalY + thisHeight) > parentHeight)
            {
                moveTotalY = parentHeight - thisHeight;
                if (moveTotalY < 0)
                {
                    moveTotalY = 0;
                }
            }
            #endregion
            // The marker follows the widget to its default spot unless the user has dragged it, in
            // which case it stays put.
            ChangeLocation(new Point() { X = moveTotaX, Y = moveTotalY }, !GetIsDragRedPoint());
            m_MouePoint = mousePoint;


        }
        public DisplayControl(Display.StyleParamter styleParameter, System.Drawing.Brush boderBrush, Signal signal, string runSeial,
            DisplayParam displayParam, DisplayData displayData, Point location, int width, int height, Boolean isAnalysis)
        {
            // The area must exist first because ChangeDisplayType reads its rectangle, and the
            // style and signal fields must be set before the draw object is built from them.
            m_AreaInfo = new AreaInfo();
            m_IsAnalysis = isAnalysis;
            m_DisplayParam = displayParam;
            ChangeDisplayControlStyleParam(styleParameter, boderBrush);
            m_Signal = signal;
            m_RunSeiral = runSeial;
            m_DisplayData = displayData;
            // The draw object is first built on the default 10 by 10 area; ChangeSize and
            // ChangeLocation then give it the real rectangle and place the marker from the final
            // size and position.
            ChangeDisplayType(displayParam.m_DispalyType, false);
            ChangeSize(width, height, true);
            ChangeLocation(location, true);
            // Subscribes to signal changes; Dispose removes the same handlers.
            AddEvent();
        }
        /// <summary>
        /// 刷新运行序列，从xml加载后
        /// </summary>
        /// <param name="runserial"></param>
        public void ResetRunSerialNum(string runserial)
        {
            m_RunSeiral = runserial;
        }
        /// <summary>
        /// Saved as an int in the layout and read back to pick the subclass in LoadLayOut; the base
        /// class reports Common.
        /// </summary>
        protected virtual ContorlType ContorlType
        {
            get
            {
                return ViewControl.ContorlType.Common;
            }
        }
        /// <summary>
        /// 是否支持显示波形
        /// </summary>
        public virtual Boolean IsSupportWaveShow
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// 如果支持，找到显示相随参数
        /// </summary>
        /// <param name="lstLineType"></param>
        /// <returns></returns>
        public virtual List<Signal> GetShowSignals(List<LineType> lstLineType)
        {
            // The base control shows no waveform signals, so it returns an empty list.
            return new List<Signal>();
        }
        /// <summary>
        /// 告警默认值设置
        /// </summary>
        /// <param name="items"></param>
        public virtual void SetLevelItems(LevelItem[] items)
        {
        }
        public virtual void InitDefaultAlarmParam()
        {
        }
        public void ChangeDisplayType(DisplayType displayType, bool isStartNewBitmap)
        {
            // Releases the old draw object before building the new one, so only one drawing object
            // is live per control.
            if (m_BaseDraw != null)
            {
                m_BaseDraw.Dispose();
                m_BaseDraw = null;
            }

            Rectangle rect = m_AreaInfo.Rect;

            // Each drawing class receives the current style, border brush, signal, display
            // parameters and area rectangle.
            switch (displayType)
            {
                case DisplayType.Bar:
                    {
                        m_BaseDraw = new DrawBar(
                            m_StyleParamter, m_BoderBursh,
                            m_Signal,
                            m_DisplayParam,
                            rect);
                        break;
                    }
                case DisplayType.Digital:
                    {
                        m_BaseDraw = new DrawDigital(
                           m_StyleParamter, m_BoderBursh, m_Signal, m_DisplayParam, rect);

                        break;
                    }
                case DisplayType.Meter:
                    {
                        m_BaseDraw = new DrawMeter(m_StyleParamter, 360,
                            m_BoderBursh, m_Signal, m_DisplayParam, rect);
                        break;
                    }
            }  
        }
        public static Point GetDefaultLocation()
        {
            return new Point(10, 10);
        }
        private void RemoveEvent()
        {
            // Delegates compare by target and method, so a new delegate over the same handler
            // removes the earlier subscription.
            m_Signal.EventSignalNameChanged -= new EventHandler<SignalInfoChangeEventArgs>(m_Signal_EventSignalNameChanged);
            m_Signal.EventBaseChanged -= new EventHandler<SignalEventArgs>(m_Signal_EventBaseChanged);
        }

        private void AddEvent()
        {
            m_Signal.EventSignalNameChanged += new EventHandler<SignalInfoChangeEventArgs>(m_Signal_EventSignalNameChanged);
            m_Signal.EventBaseChanged += new EventHandler<SignalEventArgs>(m_Signal_EventBaseChanged);
        }
        public Signal GetSignal()
        {
            return m_Signal;
        }

        public void CheckNewData()
        {
            m_DisplayData.CheckNewData();
        }
        /// <summary>
        /// Turns the latest value into display text, passes it to the draw object, and may raise an
        /// alarm.
        /// </summary>
        public void RefreshData()
        {
            float dValue1 = m_DisplayData.NewData;
            string displayValue;
            // For this signal type the value is shown as one of two localised texts: 0 maps to
            // ZhengDirection, and any other value maps to NiDirection.
            if (m_Signal.GetSignalType() == 52)
            {
                displayValue = (dValue1 == 0f) ? ZhengDirection : NiDirection;
            }
            else
            {
                // Other types show the float's default ToString text.
                displayValue = dValue1.ToString();
            }
            // SetValue reports whether the value should be alarm-checked; the draw objects
            // return true only when the new text differs from the previous one, so an
            // unchanged reading does not raise the alarm again.
            Boolean isCalcRectAlarm = m_BaseDraw.SetValue(displayValue);

            // Alarms are raised only in live monitoring, only when SetValue returns true, and only
            // if a handler is attached; the handler gets the signal name, the raw float and the
            // current local time as text.
            if (!m_IsAnalysis)  //实时监控
            {
                if (isCalcRectAlarm)     //告警
                {
                    if (AddAlarmItemEvent != null)
                    {
                        string signalName = m_Signal.GetName();
                        String curSelTime = System.DateTime.Now.ToString();
                        AddAlarmItemEvent(signalName, dValue1, curSelTime);
                    }
                }
            }
        }

        /// <summary>
        /// Field initialisers run before the constructor body, so both texts are fetched once per
        /// instance and stay fixed after that.
        /// </summary>
        string ZhengDirection = ObdeVio.MultiLanguage.GetText(275);
        string NiDirection = ObdeVio.MultiLanguage.GetText(276);
        public void ChangeStyleParam(Display.StyleParamter styleParameter, Brush boderBrush)
        {
            // Updates this control's brushes first, then the draw object's, using the border brush
            // just stored.
            ChangeDisplayControlStyleParam(styleParameter, boderBrush);
            m_BaseDraw.SetStyle(styleParameter, m_BoderBursh);
        }

        /// <summary>
        /// Alpha used for the background fill, about 12% opaque on a 0–255 scale.
        /// </summary>
        int Opacity = 30;
        private void ChangeDisplayControlStyleParam(Display.StyleParamter styleParameter, Brush boderBrush)
        {
            m_StyleParamter = styleParameter;
            m_BoderBursh = boderBrush;
            // A new translucent brush is built from the panel colour each time the style changes.
            m_BackBrush = new SolidBrush(Color.FromArgb(Opacity, styleParameter.ClrChartPanel));
        }
        public void ChangeDisplayParam()
        {
            // Pushes the public m_DisplayParam, which callers may have edited in place, to the
            // draw object.
            m_BaseDraw.ChangeDisplayParam(m_DisplayParam);
        }

        #region 事件处理
        /// <summary>
        /// Both a base change and a name change rebuild the draw object's header from the signal.
        /// </summary>
        private void m_Signal_EventBaseChanged(object sender, SignalEventArgs e)
        {
            m_BaseDraw.SetDisplayHeader(m_Signal);
        }

        private void m_Signal_EventSignalNameChanged(object sender, SignalInfoChangeEventArgs e)
        {
            m_BaseDraw.SetDisplayHeader(m_Signal);
        }
        #endregion
        public virtual void Dispose()
        {
            // Unsubscribes from the signal so it no longer calls back into this control.
            RemoveEvent();
        }
        #region 绘图
        public void DrawBarControl(Graphics g)
        {
            // The translucent background is painted first so the draw object appears on top of it.
            g.FillRectangle(m_BackBrush, m_AreaInfo.Rect);
            m_BaseDraw.Draw(g);
        }
        #endregion
        #region 布局
        /// <summary>
        /// Each child name written here is read back by LoadLayOut, so the two must change
        /// together.
        /// </summary>
        public virtual void SaveLayOut(XmlElement element)
        {
            element.AddChild(Xml_ControlType, (int)ContorlType);
            element.AddChild(XML_RUNSRIAL, m_RunSeiral);

            string assocateSerial = "";
            // Saves the associated signal's serial when there is one, otherwise the signal's own
            // serial; LoadLayOut passes this value to FindSignal.
            if (m_Signal.AssicateSignal != null)
            {
                assocateSerial = m_Signal.AssicateSignal.GetSerialNumber();
            }
            else
            {
                assocateSerial = m_Signal.GetSerialNumber();
            }

            element.AddChild(XML_SIGNALSERIAL, assocateSerial);
            element.AddChild(Xml_SINGALTYPE, m_Signal.GetSignalType());

            XmlElement childElment = element.OwnerDocument.CreateElement(AreaInfo.Xml_AreaInfo);
            m_AreaInfo.SaveLayOut(childElment);
            element.AppendChild(childElment);
            // The marker is written as "x,y", the same format AreaInfo uses for its location.
            element.AddChild(XML_REDPOINT, m_RedPoint.X.ToString() + "," + m_RedPoint.Y.ToString());
            element.AddChild(XML_ISDRAGREDPOINT, m_IsDragRedPoint);

            XmlElement paramElemnet = element.OwnerDocument.CreateElement("DisplayParam");
            m_DisplayParam.SaveParam(paramElemnet);
            element.AppendChild(paramElemnet);
        }
        public static DisplayControl LoadLayOut(XmlNode node, SignalDataMgr dataMgr,
            ThresholdFile thresholdFile, IFindSignal iFindSignal, Display.StyleParamter styleParameter, System.Drawing.Brush boderBrush, Boolean isAnalysis)
        {

            // Rebuilds one control from a node written by SaveLayOut, with the caller supplying
            // data sources, thresholds, signal lookup and style.
            string runserial = "";
            string assocateSerial = "";
            node.GetValue(XML_RUNSRIAL, ref runserial);
            node.GetValue(XML_SIGNALSERIAL, ref assocateSerial);
            int signalType = 0;
            node.GetValue(Xml_SINGALTYPE, ref signalType);
            Signal signal = iFindSignal.FindSignal(runserial, signalType, assocateSerial);
            // Returns null when the saved signal can no longer be found, so callers must skip that
            // entry.
            if (signal == null)
            {
                return null;
            }
            int value = 0;
            node.GetValue(Xml_ControlType, ref value); //第一次升级，默认为Common
            DisplayParam param = new DisplayParam();
            XmlNode nodeParam = node.SelectSingleNode("DisplayParam");
            if (nodeParam != null)
            {
                param.LoadParam(nodeParam);
            }


            // Width and height start at the type's defaults and are replaced by saved AreaInfo
            // values when that node exists; location starts at (0,0).
            int width = GetDefaultWidth(param.m_DispalyType);
            int height = GetDefaultHeight(param.m_DispalyType);
            Point location = new Point();
            XmlNode nodeAreaInfo = node.SelectSingleNode("AreaInfo");
            if (nodeAreaInfo != null)
            {
                AreaInfo.LoadLayOut(nodeAreaInfo, ref width, ref height, ref location);
            }


            bool isDragRedPoint = false;
            node.GetValue(XML_ISDRAGREDPOINT, ref isDragRedPoint);
            string redPointStr = "";
            node.GetValue(XML_REDPOINT, ref redPointStr);
            Point redPoint = new Point();
            // Splits "x,y"; when nothing was saved the marker stays at (0,0).
            if (!string.IsNullOrEmpty(redPointStr))
            {
                string[] strs = redPointStr.Split(',');
                redPoint.X = strs[0].ToInt();
                redPoint.Y = strs[1].ToInt();
            }



            ThresholdItem thresholdItem;
            thresholdFile.FindThresholdItem(signal.GetName(), out thresholdItem);

            // The factory picks the subclass from the saved control type; its constructor already
            // places the marker at the default spot.
            DisplayControl displayControl = DisplayControlFactory.CreateDisplayControl(
                (ContorlType)value,
                styleParameter, boderBrush,
                signal, runserial,  param, 
                dataMgr.FindDispalyData(signal),
                location, width, height, isAnalysis,
                dataMgr.GetSiganlValue(signal));
            // Passes the threshold item's levels to the virtual SetLevelItems, which does nothing
            // in the base class.
            displayControl.SetLevelItems(thresholdItem.LevelItems);


            // Applied after construction, so the saved flag and marker override the default
            // position the constructor computed, whether or not the marker had been dragged.
            displayControl.SetIsDragRedPoint(isDragRedPoint);
            displayControl.SetRedPoint(redPoint);

            return displayControl;

        }
        /// <summary>
        /// 初次添加展示控件到，工具面板需要大小，有个默认宽高
        /// </summary>
        /// <param name="displayType"></param>
        /// <returns></returns>
        public static int GetDefaultHeight(DisplayType displayType)
        {
            // Every type gets 60 pixels except Meter, which gets 150.
            int height = 60;
            switch (displayType)
            {
                case DisplayType.Bar:
                    {
                        break;
                    }
                case DisplayType.Digital:
                    {
                        break;
                    }
                case DisplayType.Meter:
                    {
                        height = 150;
                        break;
                    }
            }
            return height;
        }
        public static int GetDefaultWidth(DisplayType displayType)
        {
            // Every display type currently starts 150 pixels wide.
            int width = 150;
            switch (displayType)
            {
                case DisplayType.Bar:
                    {
                        break;
                    }
                case DisplayType.Digital:
                    {
                        break;
                    }
                case DisplayType.Meter:
                    {
                        break;
                    }

            }
            return width;
        }
        #endregion
        AreaInfo m_AreaInfo;
        /// <summary>
        /// Raised by RefreshData with signal name, value and local timestamp text.
        /// </summary>
        public event Action<string, float, string> AddAlarmItemEvent;

        private Boolean m_IsAnalysis;
        private Display.StyleParamter m_StyleParamter;
        private System.Drawing.Brush m_BoderBursh;
        private System.Drawing.Brush m_BackBrush;
    }

    /// <summary>
    /// 控件描述放在这个类，并且将读写xml放到这个类中
    /// </summary>
    public class AreaInfo
    {
        public const string Xml_AreaInfo = "AreaInfo";

        private const string XML_BARWIDTH = "Width";
        private const string XML_BARHEIGHT = "Height";
        private const string XML_LOCATION = "Location";
 
        /// <summary>
        /// 显示区域信息
        /// </summary>
        private Rectangle m_Rect;
        /// <summary>
        /// 显示区域容器
        /// </summary>
        public Rectangle Rect
        {
            get { return m_Rect; }
        }
         #region 显示区域

        private int _X;
        /// <summary>
        /// X位置大小
        /// </summary>
        public int X
        {
            get { return _X; }
            set
            {
                // Setting X and then Y leaves a brief mixed rectangle in between, which callers do
                // not read.
                _X = value;
                ResetRect();
            }
        }
        private int _Y;
        /// <summary>
        /// Y位置大小
        /// </summary>
        public int Y
        {
            get { return _Y; }
            set
            {
                _Y = value;
                ResetRect();
            }
        }

        private int _Width;
        /// <summary>
        /// 控件宽度
        /// </summary>
        public int Width
        {
            get { return _Width; }
            set
            {
                _Width = value;
                ResetRect();
            }
        }

        private int _Height;
        /// <summary>
        /// 控件高度
        /// </summary>
        public int Height
        {
            get { return _Height; }
            set
            {
                _Height = value;
                ResetRect();
            }
        }
        /// <summary>
        /// XY,width,height变化后重新设置控件容器边界
        /// </summary>
        private void ResetRect()
        {
            m_Rect = new Rectangle(_X, _Y, _Width, _Height);
        } 

        #endregion
        public AreaInfo()
        {
            // Starts as a 10 by 10 square at the origin until the owner sets the real values.
            _X = 0;
            _Y = 0;
            _Width = 10;
            _Height = 10;
            ResetRect();
        }
        /// <summary>
        /// 是否包含传入的点
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public Boolean IsContainThePoint(Point point)
        {
            return Rect.Contains(point);
        }
        #region 布局
        public void SaveLayOut(XmlElement element)
        {
            element.AddChild(XML_BARWIDTH, Width);
            element.AddChild(XML_BARHEIGHT, Height);
            // Location is stored as "x,y" and parsed back by LoadLayOut.
            element.AddChild(XML_LOCATION, X.ToString() + "," + Y.ToString());
        }

        /// <summary>
        /// Writes only into the caller's variables; the location is parsed only when the saved text
        /// is not empty, so otherwise the caller's default remains.
        /// </summary>
        public static void LoadLayOut(XmlNode node, ref int width, ref int height, ref Point localtion)
        {
            node.GetValue(XML_BARWIDTH, ref width);
            node.GetValue(XML_BARHEIGHT, ref height);
            string temp = "";
            node.GetValue(XML_LOCATION, ref temp);
            if (!string.IsNullOrEmpty(temp))
            {
                string[] strs = temp.Split(',');
                localtion.X = strs[0].ToInt();
                localtion.Y = strs[1].ToInt();
            }
        } 
        #endregion
    }

    /// <summary>
    /// Common base for the bar, digital and meter drawers: it keeps the area rectangle, border
    /// brush and selection state, and draws the selection frame.
    /// </summary>
    abstract class BaseDraw
    {
        /// <summary>
        /// 报警使用，报警值变化后，只有真正与原来值不一样，才报警，不然报警就ShiBai
        /// </summary>
        protected string m_BackUpValue;
        protected Rectangle m_Rect;

        protected AlarmModel AlarmModel = new AlarmModel();

        protected Brush m_BoderBursh;
        protected Boolean m_IsSelected;
        public BaseDraw()
        {
            m_IsSelected = false;
        }
        public abstract  void ChangeDisplayParam(DisplayParam barParam);
        public virtual void Draw(Graphics graph)
        {
            // The base drawing adds only a selection frame; the widget itself is drawn by
            // subclasses.
            if (m_IsSelected)
            {
                DrawRect(graph);//当选定时，画出边框
            }
        }
        protected void DrawRect(Graphics g)
        {
            float width = m_Rect.Width;
            float height = m_Rect.Height;

            Brush boderBrush = m_BoderBursh;
            // A 2-pixel pen built from the current border brush and disposed right after drawing.
            Pen boderPen = new Pen(boderBrush, 2f);
            g.DrawRectangle(boderPen, m_Rect.X, m_Rect.Y, width, height);
            boderPen.Dispose();
        }
        public virtual void SetStyle(Display.StyleParamter styleParam,Brush boderBrush)
        {
            // The base keeps only the border brush; subclasses may use the rest of the style.
            m_BoderBursh = boderBrush;
        }
        public void ChangeRect(Rectangle rect)
        {
            m_Rect = rect;
        }
        public void SetSelected(Boolean isSelect)
        {
            m_IsSelected = isSelect;
        }
        public Boolean IsSelected
        {
            get
            {
                return m_IsSelected;
            }
        }

        public abstract void SetDisplayHeader(Signal signal);
        protected static string GetDisplayHeader(Signal signal)
        {
            // Joins name and detail with two spaces when the detail is not empty, so "Speed" and
            // "km/h" give "Speed  km/h"; otherwise the name alone is used.
            string signalName = signal.GetName();
            string signalDetail = signal.GetSignalDetail();
            string displayHeader = signalName;
            if (!string.IsNullOrEmpty(signalDetail))
            {
                displayHeader = displayHeader + "  " + signalDetail;
            }
            return displayHeader;
        }
        /// <summary>
        /// 是否计算告警,当不相同时，才计算告警；
        /// </summary>
        /// <param name="dValue"></param>
        /// <returns></returns>
        public abstract Boolean SetValue(string dValue);
        public abstract void Dispose();
    } 
}
