/*
 * Handles the mouse and timer callbacks of the preview control and supplies small static helpers,
 * most of which cast an object argument and make one WinForms, drawing, XML or signal call. A left
 * click on the left panel moves m_SaveDataInfoIndex according to the current navigation type.
 * UpdateState then clamps that index and picks the next type from the number of saved or instant
 * records. A timer tick watches the begin or end time chosen by m_rightmove. Once no move has been
 * recorded for a full interval and the value has changed, the tick raises the section-changed
 * event on a new background thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using Algorithm;
using ViewControl;
using System.Xml;

namespace PreviewControl
{
    public partial class DataPreview : CommonControl, IDataPreview
    {
        /// <summary>
        /// Clamps m_SaveDataInfoIndex into 0..num-1 and sets m_CurType, which the click handler
        /// uses to decide how a click moves the index. Type 0 means no records, 1 means the last
        /// record (a click can only step back), 2 means the first record or a single record (a
        /// click can only step forward), and 3 means a middle record (both directions). For
        /// example, with num = 5, index 7 becomes 4 with type 1, index 2 stays with type 3, and
        /// index -1 becomes 0 with type 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateState()
        {
            int num = m_lstSaveDataInfo.Count;
            // In non-continuous mode the count of instant records replaces the saved-data list
            // count, so the same navigation works over either source.
            if (!m_bIsContinue)
            {
                num = m_nInstantCount;
            }
            if (num == 0)
            {
                m_CurType = 0;
            }
            else if (num == 1)
            {
                // A single record is treated like the first position, so a forward click makes the
                // index 1 and the next UpdateState resets it to 0.
                m_SaveDataInfoIndex = 0;
                m_CurType = 2;
            }
            else if (m_SaveDataInfoIndex >= (num - 1))
            {
                m_SaveDataInfoIndex = num - 1;
                m_CurType = 1;
            }
            else if (m_SaveDataInfoIndex > 0)
            {
                m_CurType = 3;
            }
            else
            {
                m_SaveDataInfoIndex = 0;
                m_CurType = 2;
            }
        }

        #region 回调
        /// <summary>
        /// Moves through the records on a left click, ignoring clicks while m_Backtimer runs or
        /// while the preview is in the Wait state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void leftpanel_MouseClick(object sender, MouseEventArgs e)
        {
            if (m_Backtimer.Enabled)
            {
                return;
            }
            if (m_PreViewState == PreViewState.Wait)
            {
                return;
            }
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            try
            {
                int curType = this.GetCurType();
                // In types 0–2 only a click inside the bounds stored in m_drawbutton for that type
                // counts, as tested by IsInMiddle. In type 3 the panel's left half steps back and
                // its right half steps forward; for example, with Width 200 a click at X 99
                // decrements the index and one at X 100 increments it.
                switch (curType)
                {
                    case 0:
                        if (IsInMiddle(e, m_drawbutton[this.GetCurType()].StartPoint, m_drawbutton[this.GetCurType()].EndPoint))
                        {
                            // With no records the button only resets the index to zero, and
                            // UpdateState then keeps type 0.
                            m_SaveDataInfoIndex = 0;
                        }
                        break;

                    case 1:
                        if (IsInMiddle(e, m_drawbutton[this.GetCurType()].StartPoint, m_drawbutton[this.GetCurType()].EndPoint))
                        {
                            m_SaveDataInfoIndex--;
                        }
                        break;

                    case 2:
                        if (IsInMiddle(e, m_drawbutton[this.GetCurType()].StartPoint, m_drawbutton[this.GetCurType()].EndPoint))
                        {
                            m_SaveDataInfoIndex++;
                        }
                        break;

                    case 3:
                        if (e.X < (leftpanel.Width / 2))
                        {
                            m_SaveDataInfoIndex--;
                        }
                        else
                        {
                            m_SaveDataInfoIndex++;
                        }
                        break;
                }
                // The index may now be one past either end. UpdateState must run before
                // RespondClickTrigIcon so that the index is clamped and the type refreshed before
                // they are used.
                DisposeControlBitmap(this);
                this.UpdateState();
                this.RespondClickTrigIcon();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Passes the instant index and the yellow line position to the _dataPos subscriber, and
        /// does nothing when there is none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FireYellowLinePosChangedEvent()
        {
            if (this._dataPos != null)
            {
                this._dataPos(this.m_nIntantIndex, this.m_userYellowLine);
            }
        }
        /// <summary>
        /// Returns before calling GetTimeArea when nothing is subscribed, so the time area is built
        /// only when a handler will receive it. When started from timer1_Tick, this runs on a
        /// worker thread rather than the UI thread.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FireSectionDataChangedEvent()
        {
            if (this._dataupdate == null)
            {
                return;
            }
            PreviewInfo info = this.GetTimeArea();
            this._dataupdate(info);
        }
        /// <summary>
        /// Raises the section-changed event only after movement has settled. The tick needs a full
        /// interval since m_lastmovedt, a begin or end value different from the last one sent, and
        /// no earlier worker still running. For example, with Interval 100, a move 60 ms ago skips
        /// the tick, while a move 150 ms ago with a new value starts a thread. m_td must already
        /// hold a Thread before the first tick, because IsAlive is read unconditionally.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void timer1_Tick(object sender, EventArgs e)
        {
            double useTime = this.__usebegintime;
            if (this.m_rightmove)
            {
                useTime = this.__useendtime;
            }
            if ((DateTime.Now - this.m_lastmovedt).TotalMilliseconds <= this.m_timer.Interval)
            {
                return;
            }
            // This exact double comparison suppresses repeated events for an unchanged time value.
            if (this.m_lastmessagetime == useTime)
            {
                return;
            }
            if (this.m_td.IsAlive)
            {
                return;
            }
            // The value is recorded before the thread starts, so later ticks see it as sent even
            // while the handler is still running.
            this.m_lastmessagetime = useTime;
            this.m_td = new Thread(new ThreadStart(this.FireSectionDataChangedEvent));
            this.m_td.Start();
        }
        #endregion

        /// <summary>
        /// Casts to IDisposable and disposes, so an object that does not implement it throws
        /// InvalidCastException. The other helpers below likewise throw on an argument of the wrong
        /// type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DisposeObject(object d)
        {
            ((IDisposable)d).Dispose();
        }

        /// <summary>
        /// Has the same body as SuspendControlLayout, and each SuspendLayout call needs a matching
        /// ResumeLayout.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SuspendControl(object d)
        {
            ((Control)d).SuspendLayout();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SuspendControlLayout(object d)
        {
            ((Control)d).SuspendLayout();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTimerInterval(object d, int e)
        {
            ((System.Windows.Forms.Timer)d).Interval = e;
        }

        /// <summary>
        /// Adds rather than replaces, so registering the same handler twice makes it run twice per
        /// tick.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddTimerTickHandler(object d, object e)
        {
            ((System.Windows.Forms.Timer)d).Tick += (EventHandler)e;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetBlackColor()
        {
            return Color.Black;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetBackColor(object d, Color e)
        {
            ((Control)d).BackColor = e;
        }

        /// <summary>
        /// Returns the live child collection, the same object as GetChildControls, so additions
        /// through AddControlToCollection show up on the control at once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetControls(object d)
        {
            return ((Control)d).Controls;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddControlToCollection(object d, object e)
        {
            ((Control.ControlCollection)d).Add((Control)e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDock(object d, DockStyle e)
        {
            ((Control)d).Dock = e;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetLocation(object d, Point e)
        {
            ((Control)d).Location = e;
        }

        /// <summary>
        /// Has the same effect as SetControlIdentifier.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlName(object d, object e)
        {
            ((Control)d).Name = (string)e;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetSize(object d, Size e)
        {
            ((Control)d).Size = e;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTabIndex(object d, int e)
        {
            ((Control)d).TabIndex = e;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetText(object d, object e)
        {
            ((Control)d).Text = (string)e;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddClickHandler(object d, object e)
        {
            ((Control)d).Click += (EventHandler)e;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddPaintHandler(object d, object e)
        {
            ((Control)d).Paint += (PaintEventHandler)e;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddMouseUpHandler(object d, object e)
        {
            ((Control)d).MouseUp += (MouseEventHandler)e;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetAutoScaleDimensions(object d, SizeF e)
        {
            ((ContainerControl)d).AutoScaleDimensions = e;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetAutoScaleMode(object d, AutoScaleMode e)
        {
            ((ContainerControl)d).AutoScaleMode = e;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetWhiteSmokeColor()
        {
            return Color.WhiteSmoke;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetChildControls(object d)
        {
            return ((Control)d).Controls;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetControlSystemColor()
        {
            return SystemColors.Control;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetForeColor(object d, Color e)
        {
            ((Control)d).ForeColor = e;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlIdentifier(object d, object e)
        {
            ((Control)d).Name = (string)e;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlSize(object d, Size e)
        {
            ((Control)d).Size = e;
        }

        /// <summary>
        /// Passing true makes any pending layout run immediately; false only re-enables layout.
        /// ResumeControlLayoutWithFlag has the same body.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ResumeControlLayout(object d, bool e)
        {
            ((Control)d).ResumeLayout(e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ResumeControlLayoutWithFlag(object d, bool e)
        {
            ((Control)d).ResumeLayout(e);
        }

        /// <summary>
        /// Delegate.Combine returns a new delegate and leaves its inputs unchanged, so the caller
        /// must store the result. A null on either side yields the other delegate.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CombineDelegates(object d, object e)
        {
            return Delegate.Combine((Delegate)d, (Delegate)e);
        }

        /// <summary>
        /// The result is null once the last handler is removed, so the stored field may become
        /// null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object RemoveDelegate(object d, object e)
        {
            return Delegate.Remove((Delegate)d, (Delegate)e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetWhiteBrush()
        {
            return Brushes.White;
        }

        /// <summary>
        /// Image.FromFile keeps the file locked until the returned image is disposed, and it throws
        /// when the path is missing or the format is not a supported image.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object LoadImageFromFile(object d)
        {
            return Image.FromFile((string)d);
        }

        /// <summary>
        /// If the second part is an absolute path, Path.Combine returns it and drops the first
        /// part.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CombinePaths(object d, object e)
        {
            return Path.Combine((string)d, (string)e);
        }

        /// <summary>
        /// Keeps the RGB of e and replaces its alpha with d, which must lie within 0..255 or
        /// Color.FromArgb throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color ColorWithAlpha(int d, Color e)
        {
            return Color.FromArgb(d, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetYellowColor()
        {
            return Color.Yellow;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddResizeHandler(object d, object e)
        {
            ((Control)d).Resize += (EventHandler)e;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvalidateControl(object d)
        {
            ((Control)d).Invalidate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetLeft(object d, int e)
        {
            ((Control)d).Left = e;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetHeight(object d)
        {
            return ((Control)d).Height;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void StopTimer(object d)
        {
            ((System.Windows.Forms.Timer)d).Stop();
        }

        /// <summary>
        /// Invokes synchronously on the caller's thread; a null handler throws rather than being
        /// skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeEventHandler(object d, object e, object o)
        {
            ((EventHandler)d).Invoke(e, (EventArgs)o);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void StartTimer(object d)
        {
            ((System.Windows.Forms.Timer)d).Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsTimerEnabled(object d)
        {
            return ((System.Windows.Forms.Timer)d).Enabled;
        }

        /// <summary>
        /// This and the following setters fill a PreviewInfo field by field, and the Read helpers
        /// further down read them back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetInstantIndex(object d, int e)
        {
            ((PreviewInfo)d).InstantIndex = e;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetStartTime(object d, double e)
        {
            ((PreviewInfo)d).StartTime = e;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetEndTime(object d, double e)
        {
            ((PreviewInfo)d).EndTime = e;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetSampleFreq(object d, float e)
        {
            ((PreviewInfo)d).SampleFreq = e;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetIsUseTrigPoint(object d, bool e)
        {
            ((PreviewInfo)d).IsUseTrigPoint = e;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDelayCount(object d, int e)
        {
            ((PreviewInfo)d).DelayCount = e;
        }

        /// <summary>
        /// Reports the Signal's own IsPostiveDelay result, spelled as the Signal type declares it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CheckPositiveDelay(object d)
        {
            return ((Signal)d).IsPostiveDelay();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CheckContinueSampleMode(object d)
        {
            return ((Signal)d).IsContinueSampleMode();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ReadTrigDelayCount(object d)
        {
            return ((Signal)d).GetTrigDelayCount();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ReadInstantIndex(object d)
        {
            return ((PreviewInfo)d).InstantIndex;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double ReadStartTime(object d)
        {
            return ((PreviewInfo)d).StartTime;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double ReadEndTime(object d)
        {
            return ((PreviewInfo)d).EndTime;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double ReadYellowLinePos(object d)
        {
            return ((PreviewInfo)d).YellowLinePos;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static float ReadSampleFreq(object d)
        {
            return ((Signal)d).GetSampleFreq();
        }

        /// <summary>
        /// OwnerDocument is null when the node is itself an XmlDocument, so CreateXmlElement would
        /// then need the document passed directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetOwnerDocument(object d)
        {
            return ((XmlNode)d).OwnerDocument;
        }

        /// <summary>
        /// The child must belong to the same document, which is why elements are created from the
        /// node's OwnerDocument first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AppendXmlChild(object d, object e)
        {
            return ((XmlNode)d).AppendChild((XmlNode)e);
        }

        /// <summary>
        /// The created element is not attached until it is passed to AppendXmlChild.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CreateXmlElement(object d, object e)
        {
            return ((XmlDocument)d).CreateElement((string)e);
        }

        /// <summary>
        /// Setting InnerText replaces all existing children of the node with a single text node.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetInnerText(object d, object e)
        {
            ((XmlNode)d).InnerText = (string)e;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReadSerialNumber(object d)
        {
            return ((Signal)d).GetSerialNumber();
        }

        /// <summary>
        /// SelectSingleNode evaluates an XPath expression and returns null when nothing matches, so
        /// the result of GetInnerText on it needs a null check.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SelectXmlNode(object d, object e)
        {
            return ((XmlNode)d).SelectSingleNode((string)e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetInnerText(object d)
        {
            return ((XmlNode)d).InnerText;
        }

        /// <summary>
        /// Delegates to the IFindSignal implementation with a name, an integer and a second string,
        /// returning its SignalInfo.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FindSignalInfo(object d, object e, int o, object s)
        {
            return ((IFindSignal)d).FindSignal((string)e, o, (string)s);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ReadSignalType(object d)
        {
            return ((SignalInfo)d).SignalType;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReadSignalSerialNumber(object d)
        {
            return ((SignalInfo)d).SerialNumber;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReadRunSerialNumber(object d)
        {
            return ((SignalInfo)d).RunSerialNumber;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ReadSignalColor(object d)
        {
            return ((Signal)d).GetColor();
        }

        /// <summary>
        /// Takes a packed ARGB value with alpha in the top byte. For example, 0xFFFF0000 is opaque
        /// red, while a value whose top byte is zero yields a fully transparent colour.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color ColorFromArgb(int d)
        {
            return Color.FromArgb(d);
        }

        /// <summary>
        /// Reads the Signal's instant count, the kind of value that m_nInstantCount holds when
        /// UpdateState runs in non-continuous mode.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ReadInstantCount(object d)
        {
            return ((Signal)d).GetInstantCount();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ReadSampleBlockSize(object d)
        {
            return ((Signal)d).GetSampleBlockSize();
        }

        /// <summary>
        /// Returns the Signal's own time-serial flag unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CheckTimeSerial(object d)
        {
            return ((Signal)d).IsTimeSerial();
        }
    }
}
