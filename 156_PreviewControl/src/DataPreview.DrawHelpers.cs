/*
 * Thin static wrappers that each take loosely typed arguments, cast them to a concrete WinForms,
 * GDI+, threading or Algorithm type, and forward exactly one call or property access. The rest of
 * DataPreview passes its controls, Graphics objects, signals, timers, threads and delegates
 * through them, so an argument of the wrong type fails with InvalidCastException at the cast, and
 * a null one fails with NullReferenceException when the member is used. The wrappers keep no state
 * of their own. The file also declares a self-painting double-buffered user control, a
 * bitmap-plus-two-points record, and the two delegate types the preview uses for update and
 * position notifications.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;
using System.Drawing.Drawing2D;
using System.Drawing;
namespace PreviewControl
{
    public partial class DataPreview : ViewControl.CommonControl, Algorithm.IDataPreview
    {
        // 混淆器生成的初始化辅助方法（原程序集中缺失），这里不做任何事
        internal static void InitializeControl(object d) { }
        private partial class DHUserControl : UserControl
        {
            /// <summary>
            /// Sets the style flags once at construction, before the control is first painted.
            /// </summary>
            public DHUserControl()
            {
                InitializeControl(this);
                // The three flags work as a set: UserPaint makes the control draw itself,
                // AllPaintingInWmPaint skips the separate background-erase step, and DoubleBuffer
                // renders into an off-screen buffer first, so repeated redraws do not flicker.
                SetControlStyle(this, ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            }
            /// <summary>
            /// SetStyle is protected, and this static method inside DHUserControl is what lets the
            /// constructor reach it through a plain object reference; any argument that is not a
            /// DHUserControl throws at the cast.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetControlStyle(object d, ControlStyles e, bool o)
            {
                ((DHUserControl)d).SetStyle(e, o);
            }
        }

        /// <summary>
        /// Holds an image with a start and an end point; the fields are public and mutable, and no
        /// drawing or hit-testing logic lives here.
        /// </summary>
        protected class DrawButton
        {
            public Bitmap m_bitmap;
            public Point StartPoint;
            public Point EndPoint;
        }
        /// <summary>
        /// Signature for handlers that receive a PreviewInfo from the Algorithm layer.
        /// </summary>
        public delegate void DataUpdate(Algorithm.PreviewInfo info);
        /// <summary>
        /// Signature for handlers told of a position change: an instant index plus a double
        /// position value.
        /// </summary>
        public delegate void DataPosChange(int nInstantIndex, double _pos);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static bool IsSignalStatSerial(object d) {
// Returns whatever the signal reports; the result comes straight from Algorithm.Signal.
return ((Algorithm.Signal)d).IsStatSerial();
}

/// <summary>
/// With e true, child controls are invalidated as well; the repaint itself happens later, when the
/// message loop delivers the paint.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static void InvalidateControl(object d,bool e) {
((Control)d).Invalidate(e);
}

/// <summary>
/// Removal only detaches a handler equal to the one passed, meaning the same method on the same
/// target; removing one that was never attached does nothing.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static void UnsubscribeTimerTick(object d,object e) {
((System.Windows.Forms.Timer)d).Tick-=(EventHandler)e;
}

/// <summary>
/// After Dispose the component must not be used again, so callers should drop their reference.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static void DisposeComponent(object d) {
((Component)d).Dispose();
}

/// <summary>
/// As with the timer helper, e must be the same EventHandler instance or an equal one that was
/// added, otherwise the subscription stays.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static void UnsubscribeResize(object d,object e) {
((Control)d).Resize-=(EventHandler)e;
}

/// <summary>
/// e must be a MouseEventHandler; a plain EventHandler would fail the cast.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static void UnsubscribeMouseUp(object d,object e) {
((Control)d).MouseUp-=(MouseEventHandler)e;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static void UnsubscribeMouseLeave(object d,object e) {
((Control)d).MouseLeave-=(EventHandler)e;
}

/// <summary>
/// MouseClick uses MouseEventHandler, unlike MouseLeave above, so the two helpers are not
/// interchangeable.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static void UnsubscribeMouseClick(object d,object e) {
((Control)d).MouseClick-=(MouseEventHandler)e;
}

/// <summary>
/// Detaching Paint stops the handler from receiving further PaintEventArgs, including those from
/// the Invalidate helpers in this file.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static void UnsubscribePaint(object d,object e) {
((Control)d).Paint-=(PaintEventHandler)e;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static void InvokeCloseChat(object d) {
((ViewControl.CommonControl)d).CloseChat();
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static void DisposeControlBitmap(object d) {
((ViewControl.CommonControl)d).DisposeBitmap();
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static long GetSignalStartSampleTime(object d,int e) {
// e selects which start time the signal returns; the long result is passed on unchanged.
return ((Algorithm.Signal)d).GetStartSampleTime(e);
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static DateTime DateFromBinary(long d) {
// FromBinary expects a 64-bit value in the DateTime.ToBinary layout, where the top bits carry the
// Kind, and throws ArgumentException when the value is out of range.
return DateTime.FromBinary(d);
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static double GetSignalMaxCoordValue(object d) {
return ((Algorithm.Signal)d).GetMaxCoordValue();
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static bool IsSignalRealTime(object d) {
return ((Algorithm.Signal)d).IsRealTime();
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static double AbsDouble(double d) {
// NaN in gives NaN out, and negative zero gives positive zero.
return Math.Abs(d);
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static int GetSignalTypeOf(object d) {
// Returns the signal's type code as an int; this file does not interpret the code.
return ((Algorithm.Signal)d).GetSignalType();
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static Rectangle GetControlClientRectangle(object d) {
// ClientRectangle is in client coordinates, so its location is always (0, 0) and only its size
// varies with borders and scrollbars.
return ((Control)d).ClientRectangle;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static bool IsFloatNaN(float d) {
// A NaN check is needed because NaN compares unequal even to itself, so a test like value ==
// float.NaN is always false.
return float.IsNaN(d);
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static void ClearRectangleList(object d) {
((List<Rectangle>)d).Clear();
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static int GetDataPosCount(object d) {
// d must be the List of DATAPOS itself; an array or another collection type fails the cast.
return ((List<Algorithm.DATAPOS>)d).Count;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static int GetControlWidth(object d) {
return ((Control)d).Width;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static long GetSignalTotalDataCount(object d) {
return ((Algorithm.Signal)d).GetTotalDataCount();
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static long GetSignalSerialBufferCount(object d) {
return ((Algorithm.Signal)d).GetSerialBufferCount();
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static double GetSignalMinCoordValue(object d) {
return ((Algorithm.Signal)d).GetMinCoordValue();
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static bool ControlContainsFocus(object d) {
return ((Control)d).ContainsFocus;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static bool ProcessControlDialogKey(object d,Keys e) {
// ProcessDialogKey is protected, so this wrapper has to sit inside DataPreview to reach it; true
// means the key was handled.
return ((DataPreview)d).ProcessDialogKey(e);
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static int GetMouseEventX(object d) {
return ((MouseEventArgs)d).X;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static void RaiseMouseDown(object d,object e) {
((DataPreview)d).OnMouseDown((MouseEventArgs)e);
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static void RedrawControl(object d,bool e) {
((Control)d).Invalidate(e);
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static DateTime GetCurrentTime() {
// Returns local time, so across a daylight-saving change the difference between two readings can
// jump by an hour.
return DateTime.Now;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static object GetDefaultCursor() {
// Cursors are handed back as object; SetControlCursor casts them back to Cursor, so the helpers
// compose only in that order.
return Cursors.Default;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static int AbsInt(int d) {
// Math.Abs on int.MinValue throws OverflowException, because +2147483648 does not fit in an int.
return Math.Abs(d);
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static object GetSizeWECursor() {
// SizeWE is the horizontal two-way arrow cursor.
return Cursors.SizeWE;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static void SetControlCursor(object d,object e) {
((Control)d).Cursor=(Cursor)e;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static object GetHandCursor() {
return Cursors.Hand;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static int GetTimerInterval(object d) {
// The interval is in milliseconds; a Timer rejects values below 1.
return ((System.Windows.Forms.Timer)d).Interval;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static void SleepThread(int d) {
// Blocks the calling thread; on the UI thread no painting or input is handled during the wait.
Thread.Sleep(d);
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static void SetTimerEnabled(object d,bool e) {
((System.Windows.Forms.Timer)d).Enabled=e;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static void InitDHParameter(object d,object e) {
((PreviewControl.Source.CustomControls.DHParameter)d).Init((PreviewControl.DataPreview)e);
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static object GetPaintGraphics(object d) {
// This Graphics is valid only while the Paint handler runs and must not be kept or disposed by the
// handler.
return ((PaintEventArgs)d).Graphics;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static void ClearGraphics(object d,Color e) {
((Graphics)d).Clear(e);
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static object GetGreenBrush() {
// Brushes.Green is a shared system brush, so it must not be disposed.
return Brushes.Green;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static void DrawStringOnGraphics(object d,object e,object o,object s,float x,float y) {
((Graphics)d).DrawString((string)e,(Font)o,(Brush)s,x,y);
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static object GetControlBitmap(object d) {
// Returns the base control's bitmap as object; callers cast it back to Image for the image helpers
// below.
return ((ViewControl.CommonControl)d).ControlBitmap;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static int GetImageHeight(object d) {
return ((Image)d).Height;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static void DisposeImage(object d) {
((Image)d).Dispose();
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static object GetGraphicsFromImage(object d) {
// The new Graphics draws into the image and belongs to the caller, who must dispose of it; images
// with an indexed pixel format throw here.
return Graphics.FromImage((Image)d);
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static void IntersectGraphicsClip(object d,object e) {
((Graphics)d).IntersectClip((Region)e);
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static void ExcludeGraphicsClip(object d,Rectangle e) {
((Graphics)d).ExcludeClip(e);
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static int GetRectangleListCount(object d) {
return ((List<Rectangle>)d).Count;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static void SetGraphicsTransform(object d,object e) {
((Graphics)d).Transform=(Matrix)e;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static void DrawLineFloat(object d,object e,float o,float s,float x,float y) {
((Graphics)d).DrawLine((Pen)e,o,s,x,y);
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static void ResetGraphicsClip(object d) {
((Graphics)d).ResetClip();
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static void ResetGraphicsTransform(object d) {
((Graphics)d).ResetTransform();
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static void DrawImageAt(object d,object e,int o,int s) {
((Graphics)d).DrawImage((Image)e,o,s);
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static void DrawLineInt(object d,object e,int o,int s,int x,int y) {
((Graphics)d).DrawLine((Pen)e,o,s,x,y);
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static Color GetOrangeColor() {
return Color.Orange;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static void FillRectangleInt(object d,object e,int o,int s,int x,int y) {
((Graphics)d).FillRectangle((Brush)e,o,s,x,y);
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static int GetControlRight(object d) {
// Right equals Left plus Width, in the parent's coordinates, not the control's own.
return ((Control)d).Right;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static object GetControlFont(object d) {
// Returns the control's font, which may be inherited from its parent.
return ((Control)d).Font;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static Size GetImageSize(object d) {
return ((Image)d).Size;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static void DrawImageInRectangle(object d,object e,Rectangle o) {
((Graphics)d).DrawImage((Image)e,o);
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static object GetGrayBrush() {
// Like the green brush, this system brush is shared and must not be disposed.
return Brushes.Gray;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static void FillRectangleArea(object d,object e,Rectangle o) {
((Graphics)d).FillRectangle((Brush)e,o);
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static int GetMouseEventY(object d) {
// Y is in the client coordinates of the control that raised the event.
return ((MouseEventArgs)d).Y;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static MouseButtons GetMouseEventButton(object d) {
// Button is a flags value, so more than one button can be reported at once.
return ((MouseEventArgs)d).Button;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static void InvokeDataPosChange(object d,int nInstantIndex,double _pos) {
((DataPreview.DataPosChange)d).Invoke(nInstantIndex,_pos);
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static TimeSpan SubtractDateTimes(DateTime d,DateTime e) {
// The result is positive when d is later than e; for example 10:00:05 minus 10:00:02 gives three
// seconds, and the Kind of each value is ignored.
return d-e;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static bool IsThreadAlive(object d) {
// True from Start until the thread's method returns or it is aborted.
return ((Thread)d).IsAlive;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static void StartThread(object d) {
((Thread)d).Start();
}
}
}
