/*
 * Keeps a list of ThreeDChat charts, one per signal, and pushes the view's shared settings into
 * each chart when it is created. AddController builds a chart on a WPF dispatcher, applies the
 * settings through ChangeParam, and places the chart's user control in the parent ThreeDControl's
 * grid through ResetRows. DeleteController undoes those steps. The Y-definition flag and the start
 * and end times are stored here, and their setters rebuild chart data through Invalidate. Mouse
 * and key events from every chart are passed on to the parent control, and the XY scale is stepped
 * within a fixed range for all charts at once.
 */
namespace ViewControl
{
    using Algorithm;
    using BRARENIA;
    using ObdeVio;
    using DHMedia;
    using Display;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using System.Windows.Forms;
    using System.Windows.Threading;

    internal partial class ThreeDChatView : Chat
    {
        private Signal speedSignal;
        private AviUtil avi = new AviUtil();
        private AxisStyle axisStyle = AxisStyle.XYZ;
        /// <summary>
        /// Order matters: the first entry decides the starting lineCount, and the IsNonPolarChat
        /// check in AddController runs over the whole list.
        /// </summary>
        private List<ThreeDChat> controls = new List<ThreeDChat>();
        private bool rainbow = true;
        private bool time = true;
        private bool slicing;
        private bool isForWord;
        private bool isAcstMatrix;
        /// <summary>
        /// Default line count of 128. AddController replaces it with the first chart's MaxXCount,
        /// and DeleteController restores 128 and 256 once the list is empty.
        /// </summary>
        private int lineCount = 0x80;
        private int maxLineCount = 0x100;
        private int xDotLen = 2;
        private int yDotLen = 2;
        private int zDotLen = 2;
        private double m_nPosAfter;
        private double m_dBReference = 1.0;
        private AXIS_Y_TYPE m_nZType;
        private int m_dBType = 5;
        private bool m_isAutoZ;
        private bool m_isInputZ;
        private int m_xselectcount;
        private int m_yselectindex;
        private float m_manualMinX;
        private float m_manualMinZ;
        private float m_manualMaxX;
        private float m_manualMaxZ;
        private float m_manualMaxY;
        private float m_manualMinY;
        private double m_HorizonSliceXMin;
        private double m_HorizonSliceXMax = 10000.0;
        private double m_HorizonSliceYMin;
        private double m_HorizonSliceYMax;
        private CURSOR m_HorizonSliceCursorPos = new CURSOR();
        private string m_StatInfo = string.Empty;
        private AXISSHOW_X_TYPE m_xAxisType;
        private DisplayType m_DisplayType = DisplayType.WaterFall;
        /// <summary>
        /// Starts at 75 and is kept between 63 and 90 by AddXYScale and ReduceXYScale.
        /// </summary>
        private float m_XYScale = 75f;
        private bool m_IsHorizonSlice;
        private bool m_IsVerticalSlice;
        private bool m_IsYSelfDefine;
        private float m_StartTime;
        /// <summary>
        /// With m_StartTime this gives a default window of 0 to 1. The setters do not check that
        /// start stays below end.
        /// </summary>
        private float m_EndTime = 1f;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetIsYSelfDefine()
        {
            return this.m_IsYSelfDefine;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetIsYSelfDefine(bool b)
        {
            this.m_IsYSelfDefine = b;
            this.Invalidate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetStartTime()
        {
            return this.m_StartTime;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetStartTime(float startTime)
        {
            this.m_StartTime = startTime;
            this.Invalidate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetEndTime()
        {
            return this.m_EndTime;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetEndTime(float endTime)
        {
            this.m_EndTime = endTime;
            this.Invalidate();
        }

        /// <summary>
        /// Rebuilds data only when at least one chart's signal has an AssicateSignal. Without one,
        /// the call returns early and the parent is not refreshed, so the stored value waits for
        /// the next rebuild.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Invalidate()
        {
            bool hasSpeedSignal = false;
            foreach (ThreeDChat chat in this.controls)
            {
                if (chat.ChatSignal.AssicateSignal != null)
                {
                    hasSpeedSignal = true;
                    break;
                }
            }
            if (!hasSpeedSignal)
            {
                return;
            }
            // Every chart is reset, not only the ones with an associated signal, and the parent
            // refresh comes after all resets so it draws the new data.
            foreach (ThreeDChat chat in this.controls)
            {
                chat.ResetChatData(true);
            }
            if (this.m_Parent != null)
            {
                this.m_Parent.Refresh();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<ThreeDChat> GetThreeDChats()
        {
            return this.controls;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ThreeDChatView(bool isForWord = false)
        {
            this.isForWord = isForWord;
        }

        /// <summary>
        /// The upValue and lowValue arguments are not read here, because ChangeParam takes both
        /// bounds from the signal's coordinate range.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ThreeDChat AddController(string runSerialNumber, int overlap, Signal signal, double upValue, double lowValue)
        {
            Dispatcher dispatcher = null;
            ThreeDChat item;
            // Word output takes the dispatcher from the parent's WPF content instead of the
            // application's; m_Parent must then be a ThreeDControl or the cast yields null.
            if (!this.isForWord)
            {
                dispatcher = System.Windows.Application.Current.Dispatcher;
            }
            else
            {
                dispatcher = (this.m_Parent as ThreeDControl).Content.Dispatcher;
            }
            // Creation order: construct the chart, register the signal, set lineCount, apply
            // settings, store the run serial number, add to the list, then add to the grid.
            item = new ThreeDChat(this.m_DisplayType, signal, dispatcher, this.m_isAnalysisChat);
            if (!this.isForWord)
            {
                this.RegisterSignal(signal);
            }
            // For the first chart only, lineCount and maxLineCount both take the chart's MaxXCount
            // before ChangeParam copies lineCount into the chart. Later charts reuse that value.
            if (this.controls.Count == 0)
            {
                this.lineCount = item.CurrentChart.MaxXCount;
                this.maxLineCount = this.lineCount;
            }
            this.ChangeParam(item);
            item.RunSerialNumber = runSerialNumber;
            this.controls.Add(item);
            this.ResetRows(item, true);
            // Word output stops here, skipping both the signal registration above and the
            // chart-kind check below.
            if (this.isForWord)
            {
                return item;
            }
            // Collects the signals of every chart that passes IsNonPolarChat, the new chart
            // included if it passes.
            List<Signal> signals = this.controls.FindAll(IsNonPolarChat).Select(c => c.ChatSignal).ToList();
            // When every chart passes, the view stays in its normal mode and only the background
            // is reset.
            if (signals.Count == this.controls.Count)
            {
                this.isAcstMatrix = false;
                (this.m_Parent as ThreeDControl).ResetBackground();
                return item;
            }
            // Otherwise at least one chart fails the check, and every passing chart is deleted.
            // Example: with two passing charts, adding a failing one leaves only the new chart in
            // the list.
            this.isAcstMatrix = true;
            signals.ForEach(s => this.DeleteController(s));
            return item;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChangeParam(ThreeDChat chat)
        {
            // Copies the view's current settings onto the chart. Later changes to these fields
            // reach only charts created afterwards, except XYScale, which is pushed to existing
            // charts.
            chat.IsHorizonSlice = this.m_IsHorizonSlice;
            chat.IsVerticalSlice = this.m_IsVerticalSlice;
            chat.Overlap = chat.ChatSignal.GetOverlap();
            chat.LineCount = this.lineCount;
            chat.XDotLen = this.xDotLen;
            chat.YDotLen = this.yDotLen;
            chat.ZDotLen = this.zDotLen;
            chat.ChatAxisType = this.axisStyle;
            chat.Linear = this.m_nZType;
            chat.XAxisType = this.m_xAxisType;
            // Rainbow and Time are stored on the chart as 1 or 0 rather than as bool.
            chat.Rainbow = this.rainbow ? 1 : 0;
            // Order signals always get Time 0, whatever the view's time flag is.
            if (!this.IsOrderSignal(chat.ChatSignal))
            {
                chat.Time = this.time ? 1 : 0;
            }
            else
            {
                chat.Time = 0;
            }
            chat.Slicing = this.slicing;
            chat.IsAutoZAxis = this.m_isAutoZ;
            chat.IsInputZ = this.m_isInputZ;
            chat.XSelectIndex = this.m_xselectcount;
            chat.YSelectIndex = this.m_yselectindex;
            chat.ManualMinX = this.m_manualMinX;
            chat.ManualMinZ = this.m_manualMinZ;
            chat.ManualMaxX = this.m_manualMaxX;
            chat.ManualMaxZ = this.m_manualMaxZ;
            chat.ManualMinY = this.m_manualMinY;
            chat.ManualMaxY = this.m_manualMaxY;
            chat.SetStyle(this.m_CurrentStyle);
            // Each call adds another set of handlers, so the method is called once per chart, from
            // AddController.
            chat.CurrentChart.AllowMaxCountChanged += new RoutedEventHandler(this.XYZ_AllowMaxCountChanged);
            chat.CurrentChart.MouseDownEvent += new Action<MouseEventArgs>(this.CurrentChart_MouseDownEvent);
            chat.CurrentChart.MouseMoveEvent += new Action<MouseEventArgs>(this.CurrentChart_MouseMoveEvent);
            chat.CurrentChart.MouseUpEvent += new Action<MouseEventArgs>(this.CurrentChart_MouseUpEvent);
            chat.CurrentChart.KeyDownEvent += new Action<KeyEventArgs>(this.CurrentChart_KeyDownEvent);
            // The chart's value bounds come from the signal's max and min coordinate values,
            // narrowed to float.
            chat.UpValue = (float) chat.ChatSignal.GetMaxCoordValue();
            chat.LowValue = (float) chat.ChatSignal.GetMinCoordValue();
            chat.SetDesigner((this.m_Parent as ThreeDControl).IsDesign());
            // Runs last, so the chart applies its own update only after every property above is
            // set.
            chat.ChangeParam();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CurrentChart_KeyDownEvent(KeyEventArgs args)
        {
            if (base.m_Parent != null)
            {
                (base.m_Parent as ThreeDControl).FireKeyDownEvent(args);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CurrentChart_MouseUpEvent(MouseEventArgs args)
        {
            if (base.m_Parent != null)
            {
                (base.m_Parent as ThreeDControl).FireMouseUpEvent(args);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CurrentChart_MouseMoveEvent(MouseEventArgs args)
        {
            if (base.m_Parent != null)
            {
                (base.m_Parent as ThreeDControl).FireMouseMoveEvent(args);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CurrentChart_MouseDownEvent(MouseEventArgs args)
        {
            if (base.m_Parent != null)
            {
                (base.m_Parent as ThreeDControl).FireMouseDownEvent(args);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetRows(ThreeDChat chat, bool isAdded)
        {
            // Without a ThreeDControl parent, nothing in the grid changes.
            ThreeDControl parent = this.m_Parent as ThreeDControl;
            if (parent == null)
            {
                return;
            }
            parent.ResetBackground();
            UniformGrid grid = parent.GetCurrentPanel();
            if (isAdded)
            {
                grid.Children.Add(chat.CurrentChart.GetUserControl());
            }
            else
            {
                grid.Children.Remove(chat.CurrentChart.GetUserControl());
            }
            // Up to two charts share one row, and three or more use two rows. Example: three
            // children give Rows 2, which UniformGrid lays out as two columns.
            if (grid.Children.Count <= 2)
            {
                grid.Rows = 1;
            }
            else
            {
                grid.Rows = 2;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteController(Signal signal)
        {
            // Removes the chart from the list before taking its control out of the grid, then
            // unregisters the signal and disposes the chart.
            ThreeDChat item = this.controls.Find(c => c.ChatSignal == signal);
            this.controls.Remove(item);
            this.ResetRows(item, false);
            this.UnRegisterSignal(signal);
            item.Dispose();
            item = null;
            // While charts remain, the shared line counts keep their values.
            if (this.controls.Count != 0)
            {
                return;
            }
            // With the list empty, the mode flag and the line counts return to their defaults (128
            // and 256) so the next first chart can set them again.
            this.isAcstMatrix = false;
            this.lineCount = 0x80;
            this.maxLineCount = 0x100;
            (this.m_Parent as ThreeDControl).RefreshParamPanel();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CloseChat()
        {
            // The base refresh flag is cleared before the charts are disposed. The list itself is
            // not emptied here.
            base.m_bRefresChat = false;
            foreach (ThreeDChat current in this.controls)
            {
                current.Dispose();
                this.UnRegisterSignal(current.ChatSignal);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetXYScale()
        {
            return this.m_XYScale;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddXYScale()
        {
            // Grows by 1 up to 90. From the default 75 that allows fifteen steps, and at 90 the
            // call changes nothing.
            if ((this.m_XYScale + 1f) <= 90f)
            {
                this.m_XYScale += 1f;
                // The new scale is applied to every existing chart, unlike the settings copied in
                // ChangeParam.
                for (int i = 0; i < this.controls.Count; i++)
                {
                    this.controls[i].XYScale = this.m_XYScale;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReduceXYScale()
        {
            // Shrinks by 1 down to 63. From 75 that allows twelve steps, and at 63 the call
            // changes nothing.
            if ((this.m_XYScale - 1f) >= 63f)
            {
                this.m_XYScale -= 1f;
                for (int j = 0; j < this.controls.Count; j++)
                {
                    this.controls[j].XYScale = this.m_XYScale;
                }
            }
        }
    }
}
