/*
 * Implements the I3DView members of the XYZView control: it switches the scene between 3D and flat
 * display, keeps observation-point labels inside the parent grid, and exposes settings and events
 * to callers. Most properties only read and write private fields of the partial class, often
 * fields with different names, so a value set here matters only where other members read that
 * field. The custom events keep their handler lists in private delegate fields, which are updated
 * with compare-and-swap loops. OnAllowMaxCountChanged invokes one of those fields. XAxisType is
 * the one setter with side effects, because a change rescales MinY and MaxY by a factor of 60.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Display;
using ThreeDGraph;
using System.Windows.Forms;
using System.Linq.Expressions;
using System.Windows.Documents;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using UserControl = System.Windows.Controls.UserControl;

namespace BRARENIA
{
    public partial class XYZView : UserControl, I3DView, IComponentConnector, IStyleConnector
    {
        /// <summary>
        /// Applies one display mode to the scene. With is3D true, the model is drawn solid, the
        /// trackball may rotate, all three Z grid line sets are shown, and the bdRef and canvsRef
        /// layers are fully opaque. With false, each of these is turned off.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetViewType(bool is3D)
        {
            modelData.IsSolid = is3D;
            trackball.CanRotate = is3D;
            wZLines.IsVisible = is3D;
            leftZLines.IsVisible = is3D;
            upZLines.IsVisible = is3D;
            if (is3D)
            {
                bdRef.Opacity = canvsRef.Opacity = 1;
            }
            else
            {
                // Opacity 0 hides both layers but leaves them in layout, so switching back to 3D
                // does not shift the surrounding elements.
                bdRef.Opacity = canvsRef.Opacity = 0;
                wZLines.IsVisible = false;
                leftZLines.IsVisible = false;
                upZLines.IsVisible = false;
            }
        }

        /// <summary>
        /// Gives each loaded label the same background as ccView3D. Precondition: the sender must
        /// be a TextBlock, because the result of the as cast is used without a null check.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TextBlock_Loaded(object sender, RoutedEventArgs e)
        {
            TextBlock textBlock = sender as TextBlock;
            textBlock.Background = ccView3D.Background;
        }


        /// <summary>
        /// Moves an observation-point label when its IsEnabled changes so that it does not run past
        /// the right edge of gridParent. Nothing happens unless the sender is a visible TextBlock
        /// whose DataContext is an ObservePoint.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TextBlock_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            TextBlock textBlock;
            if ((textBlock = (sender as TextBlock)) != null)
            {
                if (textBlock.IsVisible)
                {
                    ObservePoint observePoint;
                    if ((observePoint = (textBlock.DataContext as ObservePoint)) != null)
                    {
                        // If LeftOffset plus the label's measured width reaches the grid width,
                        // the label is pulled left so it ends 3 units before the edge. Example:
                        // grid 400, label 80, LeftOffset 350 gives 430 >= 400, so LeftCal = 400 -
                        // 80 - 3 = 317. Otherwise LeftCal is set to LeftOffset unchanged.
                        double ActualWidth = textBlock.ActualWidth;
                        if (observePoint.LeftOffset + ActualWidth >= gridParent.RenderSize.Width)
                            observePoint.LeftCal = gridParent.RenderSize.Width - ActualWidth - 3;
                        else
                            observePoint.LeftCal = observePoint.LeftOffset;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the control itself, so a caller that holds only the I3DView interface can place
        /// it in a WPF layout.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserControl GetUserControl()
        {
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }

        /// <summary>
        /// Handlers are kept in allowMaxCountHandler. Add and remove read the current delegate,
        /// build a combined or reduced copy, and publish it with Interlocked.CompareExchange. If
        /// another thread changed the field in the meantime, the exchange returns the newer
        /// delegate and the loop retries from it, so no concurrent subscription is lost. Removing a
        /// handler that was never added leaves the list as it was.
        /// </summary>
        public event RoutedEventHandler AllowMaxCountChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                RoutedEventHandler routedEventHandler = this.allowMaxCountHandler;
                RoutedEventHandler routedEventHandler2;
                do
                {
                    routedEventHandler2 = routedEventHandler;
                    RoutedEventHandler value2 = (RoutedEventHandler)Delegate.Combine(routedEventHandler2, value);
                    routedEventHandler = Interlocked.CompareExchange<RoutedEventHandler>(ref this.allowMaxCountHandler, value2, routedEventHandler2);
                }
                while ((object)routedEventHandler != routedEventHandler2);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                RoutedEventHandler routedEventHandler = this.allowMaxCountHandler;
                RoutedEventHandler routedEventHandler2;
                do
                {
                    routedEventHandler2 = routedEventHandler;
                    RoutedEventHandler value2 = (RoutedEventHandler)Delegate.Remove(routedEventHandler2, value);
                    routedEventHandler = Interlocked.CompareExchange<RoutedEventHandler>(ref this.allowMaxCountHandler, value2, routedEventHandler2);
                }
                while ((object)routedEventHandler != routedEventHandler2);
            }
        }

        /// <summary>
        /// Raises AllowMaxCountChanged with this control as the sender. When there are no
        /// subscribers the field is null and the call does nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnAllowMaxCountChanged(RoutedEventArgs e)
        {
            if (this.allowMaxCountHandler != null)
            {
                this.allowMaxCountHandler(this, e);
            }
        }


        /// <summary>
        /// Uses the same retrying compare-and-swap subscription as AllowMaxCountChanged and stores
        /// handlers in mouseDownHandler.
        /// </summary>
        public event Action<MouseEventArgs> MouseDownEvent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                Action<MouseEventArgs> action = this.mouseDownHandler;
                Action<MouseEventArgs> action2;
                do
                {
                    action2 = action;
                    Action<MouseEventArgs> value2 = (Action<MouseEventArgs>)Delegate.Combine(action2, value);
                    action = Interlocked.CompareExchange<Action<MouseEventArgs>>(ref this.mouseDownHandler, value2, action2);
                }
                while ((object)action != action2);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                Action<MouseEventArgs> action = this.mouseDownHandler;
                Action<MouseEventArgs> action2;
                do
                {
                    action2 = action;
                    Action<MouseEventArgs> value2 = (Action<MouseEventArgs>)Delegate.Remove(action2, value);
                    action = Interlocked.CompareExchange<Action<MouseEventArgs>>(ref this.mouseDownHandler, value2, action2);
                }
                while ((object)action != action2);
            }
        }

        /// <summary>
        /// Subscribers to MouseMoveEvent are stored in the mouseLeaveAction field, so they run
        /// wherever that field is invoked.
        /// </summary>
        public event Action<MouseEventArgs> MouseMoveEvent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                Action<MouseEventArgs> action = this.mouseLeaveAction;
                Action<MouseEventArgs> action2;
                do
                {
                    action2 = action;
                    Action<MouseEventArgs> value2 = (Action<MouseEventArgs>)Delegate.Combine(action2, value);
                    action = Interlocked.CompareExchange<Action<MouseEventArgs>>(ref this.mouseLeaveAction, value2, action2);
                }
                while ((object)action != action2);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                Action<MouseEventArgs> action = this.mouseLeaveAction;
                Action<MouseEventArgs> action2;
                do
                {
                    action2 = action;
                    Action<MouseEventArgs> value2 = (Action<MouseEventArgs>)Delegate.Remove(action2, value);
                    action = Interlocked.CompareExchange<Action<MouseEventArgs>>(ref this.mouseLeaveAction, value2, action2);
                }
                while ((object)action != action2);
            }
        }

        /// <summary>
        /// Subscribers to MouseUpEvent are stored in the mouseMoveAction field, so they are reached
        /// by whatever code invokes that field.
        /// </summary>
        public event Action<MouseEventArgs> MouseUpEvent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                Action<MouseEventArgs> action = this.mouseMoveAction;
                Action<MouseEventArgs> action2;
                do
                {
                    action2 = action;
                    Action<MouseEventArgs> value2 = (Action<MouseEventArgs>)Delegate.Combine(action2, value);
                    action = Interlocked.CompareExchange<Action<MouseEventArgs>>(ref this.mouseMoveAction, value2, action2);
                }
                while ((object)action != action2);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                Action<MouseEventArgs> action = this.mouseMoveAction;
                Action<MouseEventArgs> action2;
                do
                {
                    action2 = action;
                    Action<MouseEventArgs> value2 = (Action<MouseEventArgs>)Delegate.Remove(action2, value);
                    action = Interlocked.CompareExchange<Action<MouseEventArgs>>(ref this.mouseMoveAction, value2, action2);
                }
                while ((object)action != action2);
            }
        }

        /// <summary>
        /// IsHorizonSlice and IsVerticalSlice only read and write isEditMode and isUpdating.
        /// Setting either one triggers no redraw.
        /// </summary>
        public bool IsHorizonSlice
        {
            get { return isEditMode; }
            set { isEditMode = value; }
        }
        public bool IsVerticalSlice
        {
            get { return isUpdating; }
            set { isUpdating = value; }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetData(List<FFTData> datalist)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDesigner(bool bDesign)
        {
        }

        /// <summary>
        /// These pass-through properties store values with no validation or refresh. XYScale goes
        /// to xScaleStep, ZAxisTitle to xAxisTitle and OrderOffset to minYValue. The others use
        /// fields with matching names.
        /// </summary>
        public float XYScale
        {
            get { return xScaleStep; }
            set { xScaleStep = value; }
        }
        public String ZAxisTitle
        {
            get { return xAxisTitle; }
            set { xAxisTitle = value; }
        }
        public bool IsOrderFFTSignal
        {
            get { return isOrderFFTSignal; }
            set { isOrderFFTSignal = value; }
        }
        public float OrderUpLimit
        {
            get { return orderUpLimit; }
            set { orderUpLimit = value; }
        }
        public double OrderOffset
        {
            get { return minYValue; }
            set { minYValue = value; }
        }
        public double DefaultZMax
        {
            get { return defaultZMax; }
            set { defaultZMax = value; }
        }
        public double DefaultZMin
        {
            get { return defaultZMin; }
            set { defaultZMin = value; }
        }

        /// <summary>
        /// Key handlers go into keyDownAction through the same retrying compare-and-swap add and
        /// remove.
        /// </summary>
        public event Action<KeyEventArgs> KeyDownEvent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                Action<KeyEventArgs> action = this.keyDownAction;
                Action<KeyEventArgs> action2;
                do
                {
                    action2 = action;
                    Action<KeyEventArgs> value2 = (Action<KeyEventArgs>)Delegate.Combine(action2, value);
                    action = Interlocked.CompareExchange<Action<KeyEventArgs>>(ref this.keyDownAction, value2, action2);
                }
                while ((object)action != action2);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                Action<KeyEventArgs> action = this.keyDownAction;
                Action<KeyEventArgs> action2;
                do
                {
                    action2 = action;
                    Action<KeyEventArgs> value2 = (Action<KeyEventArgs>)Delegate.Remove(action2, value);
                    action = Interlocked.CompareExchange<Action<KeyEventArgs>>(ref this.keyDownAction, value2, action2);
                }
                while ((object)action != action2);
            }
        }

        /// <summary>
        /// IsdB is backed by isZScaleDirty and dBreference by dBReference. Neither setter
        /// recomputes anything.
        /// </summary>
        public bool IsdB
        {
            get { return isZScaleDirty; }
            set { isZScaleDirty = value; }
        }

        public double dBreference
        {
            get { return dBReference; }
            set { dBReference = value; }
        }
        /// <summary>
        /// This is an explicit interface implementation, so Linear can be reached only through an
        /// I3DView reference and not through an XYZView variable.
        /// </summary>
        Display.AXIS_Y_TYPE I3DView.Linear
        {
            get { return linear; }
            set { linear = value; }
        }
        /// <summary>
        /// Null is accepted and stored as is in selectedIndex.
        /// </summary>
        public Nullable<int> m_SpectrumType
        {
            get { return selectedIndex; }
            set { selectedIndex = value; }
        }
        public bool IsAnalysis
        {
            get { return isAnalysis; }
            set { isAnalysis = value; }
        }
        public bool IsAutoZAxis
        {
            get { return isAutoZAxis; }
            set { isAutoZAxis = value; }
        }
        /// <summary>
        /// IsInputZ stores into isGridVisible, and XSelectIndex and YSelectIndex store into
        /// observeCount and pointCount.
        /// </summary>
        public bool IsInputZ
        {
            get { return isGridVisible; }
            set { isGridVisible = value; }
        }
        public int XSelectIndex
        {
            get { return observeCount; }
            set { observeCount = value; }
        }
        public int YSelectIndex
        {
            get { return pointCount; }
            set { pointCount = value; }
        }
        /// <summary>
        /// ManualMinX is backed by leftMargin and ManualMaxZ by bottomMargin. ManualMaxX and
        /// ManualMinZ use fields with their own names.
        /// </summary>
        public float ManualMinX
        {
            get { return leftMargin; }
            set { leftMargin = value; }
        }
        public float ManualMaxX
        {
            get { return manualMaxX; }
            set { manualMaxX = value; }
        }
        public float ManualMinZ
        {
            get { return manualMinZ; }
            set { manualMinZ = value; }
        }
        public float ManualMaxZ
        {
            get { return bottomMargin; }
            set { bottomMargin = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetHorizonSliceParam(ref double m_HorizonSliceXMin, ref double m_HorizonSliceXMax, ref double m_HorizonSliceYMin, ref double m_HorizonSliceYmax, ref CURSOR m_HorizonSliceCursorPos, ref string m_StatInfo)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetHorizonSliceParam(double m_HorizonSliceXMin, double m_HorizonSliceXMax, double m_HorizonSliceYMin, double m_HorizonSliceYmax, CURSOR m_HorizonSliceCursorPos, string m_StatInfo)
        {
        }

        /// <summary>
        /// Keeps the style parameters in _StyleParamter. Setting them does not restyle the control.
        /// </summary>
        public Display.StyleParamter StyleParam
        {
            get { return _StyleParamter; }
            set { _StyleParamter = value; }
        }

        /// <summary>
        /// SelectSignalType reads and writes lineIndex.
        /// </summary>
        public int SelectSignalType
        {
            get { return lineIndex; }
            set { lineIndex = value; }
        }


        /// <summary>
        /// A change of type rescales the Y range by 60. Any positive new value multiplies MinY and
        /// MaxY, and zero or a negative value divides them. Example: MinY 2 and MaxY 5 become 120
        /// and 300 when the type goes from 0 to 1, and return to 2 and 5 when it is set back to 0.
        /// Assigning the current value again is ignored, so the range is never scaled twice for one
        /// value.
        /// </summary>
        public int XAxisType
        {
            get
            {
                return m_XAxisType;
            }
            set
            {
                if (m_XAxisType != value)
                {
                    m_XAxisType = value;
                    // bIsXTypeChange is true only during the two MinY and MaxY assignments, so any
                    // code that reads it during those assignments sees true. The flag is reset
                    // right after them.
                    bIsXTypeChange = true;
                    if (value > 0)
                    {
                        MinY *= 60;
                        MaxY *= 60;
                    }
                    else
                    {
                        MinY /= 60;
                        MaxY /= 60;
                    }
                    bIsXTypeChange = false;
                }
            }
        }

        /// <summary>
        /// StartCanvs and EndCanvs are private aliases for columnIndex and endCanvas.
        /// </summary>
        private int StartCanvs
        {
            get { return columnIndex; }
            set { columnIndex = value; }
        }
        private int EndCanvs
        {
            get { return endCanvas; }
            set { endCanvas = value; }
        }
    }
}
