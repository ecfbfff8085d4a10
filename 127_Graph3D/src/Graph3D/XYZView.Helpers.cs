/*
 * Wraps single WPF and project-type member accesses in static helpers of the XYZView partial
 * class. Each helper takes loosely typed object arguments and casts them to the concrete type
 * right before the one call it forwards. Because the casts happen at run time, a wrong argument
 * type surfaces as InvalidCastException inside the helper, and a null reference surfaces as
 * NullReferenceException, rather than either failing at the call site. The helpers keep no state
 * of their own. The two nested classes at the end are the exception: each carries an owner view
 * and a string that must be assigned before its single method runs.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using Graph3D;

namespace BRARENIA
{
    public partial class XYZView : UserControl, I3DView
    {
        /// <summary>
        /// Canvas.Top is an attached property, so the value is always stored on the element but
        /// only moves it when its layout parent is a Canvas; SetCanvasLeft works the same way for
        /// the left edge.
        /// </summary>
        internal static void SetCanvasTop(object element, double value)
        {
            Canvas.SetTop((UIElement)element, value);
        }

        internal static void SetCanvasLeft(object element, double value)
        {
            Canvas.SetLeft((UIElement)element, value);
        }

        /// <summary>
        /// ActualHeight stays 0 until the element has been measured and arranged, so calls before
        /// the first layout pass read zero.
        /// </summary>
        internal static double GetActualHeight(object element)
        {
            return ((FrameworkElement)element).ActualHeight;
        }

        internal static void SetVisibility(object element, Visibility value)
        {
            ((UIElement)element).Visibility = value;
        }

        /// <summary>
        /// The string must be in Point3D's parse format, three numbers such as "1,2,3"; other text
        /// makes Point3D.Parse throw.
        /// </summary>
        internal static Point3D ParsePoint3D(object text)
        {
            return Point3D.Parse((string)text);
        }

        /// <summary>
        /// Reads the index stored on the point; GetYIndex, SetXIndex and SetYIndex reach the same
        /// object's other index fields.
        /// </summary>
        internal static int GetXIndex(object point)
        {
            return ((ObservePoint)point).XIndex;
        }

        internal static Point3D GetSourcePoint(object point)
        {
            return ((ObservePoint)point).Source;
        }

        internal static void SetSourcePoint(object point, Point3D value)
        {
            ((ObservePoint)point).Source = value;
        }

        internal static void SetLeftOffset(object point, double value)
        {
            ((ObservePoint)point).LeftOffset = value;
        }

        /// <summary>
        /// Clearing drops every child from the collection in one step; AddChild puts elements back
        /// one at a time.
        /// </summary>
        internal static void ClearChildren(object children)
        {
            ((UIElementCollection)children).Clear();
        }

        internal static void SetStyle(object element, object style)
        {
            ((FrameworkElement)element).Style = (Style)style;
        }

        internal static void SetDataContext(object element, object dataContext)
        {
            ((FrameworkElement)element).DataContext = dataContext;
        }

        /// <summary>
        /// Returns the position at which the child was inserted, as UIElementCollection.Add reports
        /// it.
        /// </summary>
        internal static int AddChild(object children, object child)
        {
            return ((UIElementCollection)children).Add((UIElement)child);
        }

        /// <summary>
        /// Differs from FormatNumber only in forwarding to ToStringEx instead of ToString; both
        /// pass the digit count and format string through unchanged.
        /// </summary>
        internal static object FormatNumberEx(double value, int digits, object format)
        {
            return ObdeVio.ExtFun.ToStringEx(value, digits, (string)format);
        }

        internal static int GetYIndex(object point)
        {
            return ((ObservePoint)point).YIndex;
        }

        /// <summary>
        /// Exactly three arguments are supplied, so format may use placeholders {0} to {2}; a {3}
        /// or higher makes string.Format throw FormatException.
        /// </summary>
        internal static object FormatText(object format, object arg0, object arg1, object arg2)
        {
            return string.Format((string)format, arg0, arg1, arg2);
        }

        internal static object GetSurfaceFill(object surface)
        {
            return ((Surface)surface).Fill;
        }

        /// <summary>
        /// The rate is passed unchanged to the material; no clamping or range check happens here.
        /// </summary>
        internal static Color GetFillColor(object material, float rate)
        {
            return ((FillMaterial)material).GetColor(rate);
        }

        internal static void SetTextForeground(object textBlock, object brush)
        {
            ((TextBlock)textBlock).Foreground = (Brush)brush;
        }

        internal static void SetXValue(object point, double value)
        {
            ((ObservePoint)point).XValue = value;
        }

        internal static void SetZValue(object point, double value)
        {
            ((ObservePoint)point).ZValue = value;
        }

        internal static void SetTextBlockText(object textBlock, object text)
        {
            ((TextBlock)textBlock).Text = (string)text;
        }

        internal static void SetInfo(object point, object info)
        {
            ((ObservePoint)point).Info = (string)info;
        }

        internal static void SetForeBrush(object point, object brush)
        {
            ((ObservePoint)point).ForeBrush = (Brush)brush;
        }

        internal static object GetContent(object control)
        {
            return ((ContentControl)control).Content;
        }

        internal static object GetDataContext(object element)
        {
            return ((FrameworkElement)element).DataContext;
        }

        /// <summary>
        /// OriginalSource is the element the event actually started on, which can be a nested part
        /// of a template rather than the element whose handler is running.
        /// </summary>
        internal static object GetOriginalSource(object args)
        {
            return ((RoutedEventArgs)args).OriginalSource;
        }

        /// <summary>
        /// The position is in the coordinate space of relativeTo, so the same event gives different
        /// points for different reference elements.
        /// </summary>
        internal static Point GetMousePosition(object args, object relativeTo)
        {
            return ((MouseEventArgs)args).GetPosition((IInputElement)relativeTo);
        }

        /// <summary>
        /// Nothing is returned; HitTest reports each hit to resultCallback, while filterCallback
        /// decides which visuals are tested at all.
        /// </summary>
        internal static void HitTestVisual(object reference, object filterCallback, object resultCallback, object hitTestParameters)
        {
            VisualTreeHelper.HitTest((Visual)reference, (HitTestFilterCallback)filterCallback, (HitTestResultCallback)resultCallback, (HitTestParameters)hitTestParameters);
        }

        /// <summary>
        /// The list is cast to a list of point lists, so passing a flat List&lt;Point3D&gt; here
        /// fails the cast; GetPointCount is the flat counterpart.
        /// </summary>
        internal static int GetListCount(object list)
        {
            return ((List<List<Point3D>>)list).Count;
        }

        /// <summary>
        /// Only ray hit results carry a 3D point; a hit result of another kind fails the cast.
        /// </summary>
        internal static Point3D GetPointHit(object result)
        {
            return ((RayHitTestResult)result).PointHit;
        }

        internal static int GetPointCount(object list)
        {
            return ((List<Point3D>)list).Count;
        }

        internal static void SetYValue(object point, double value)
        {
            ((ObservePoint)point).YValue = value;
        }

        internal static void SetYIndex(object point, int value)
        {
            ((ObservePoint)point).YIndex = value;
        }

        internal static void SetXIndex(object point, int value)
        {
            ((ObservePoint)point).XIndex = value;
        }

        internal static void SetTopOffset(object point, double value)
        {
            ((ObservePoint)point).TopOffset = value;
        }

        internal static void SetTextBoxText(object textBox, object text)
        {
            ((TextBox)textBox).Text = (string)text;
        }

        /// <summary>
        /// Casting both sides to string makes == compare text rather than references; two nulls
        /// compare equal, and null against any text does not.
        /// </summary>
        internal static bool AreStringsEqual(object left, object right)
        {
            return (string)left == (string)right;
        }

        internal static object FormatNumber(double value, int digits, object format)
        {
            return ObdeVio.ExtFun.ToString(value, digits, (string)format);
        }

        internal static void SetTerminal(object arrow, Point3D value)
        {
            ((Arrow)arrow).Terminal = value;
        }

        internal static object GetBackground(object control)
        {
            return ((Control)control).Background;
        }

        internal static void SetBackground(object control, object brush)
        {
            ((Control)control).Background = (Brush)brush;
        }

        internal static object GetForeground(object control)
        {
            return ((Control)control).Foreground;
        }

        internal static void SetForeground(object control, object brush)
        {
            ((Control)control).Foreground = (Brush)brush;
        }

        internal static object GetBorderBrush(object control)
        {
            return ((Control)control).BorderBrush;
        }

        internal static void SetBorderBrush(object control, object brush)
        {
            ((Control)control).BorderBrush = (Brush)brush;
        }

        internal static object GetTextBlockText(object textBlock)
        {
            return ((TextBlock)textBlock).Text;
        }

        /// <summary>
        /// A null text throws NullReferenceException from Trim.
        /// </summary>
        internal static object TrimString(object text)
        {
            return ((string)text).Trim();
        }

        /// <summary>
        /// The dispatcher is the one bound to the thread that created the object, which is where
        /// InvokeDispatcher sends work.
        /// </summary>
        internal static object GetDispatcher(object dispatcherObject)
        {
            return ((DispatcherObject)dispatcherObject).Dispatcher;
        }

        /// <summary>
        /// The object[] cast makes the array the delegate's argument list rather than a single
        /// argument; Invoke runs the delegate synchronously on the dispatcher's thread, blocks the
        /// caller until it finishes, and returns its result.
        /// </summary>
        internal static object InvokeDispatcher(object dispatcher, object method, object args)
        {
            return ((Dispatcher)dispatcher).Invoke((Delegate)method, (object[])args);
        }

        internal static void SetObverseType(object trackball, ObverseType value)
        {
            ((Trackball)trackball).ObverseType = value;
        }

        internal static void SetIsSolid(object surface, bool value)
        {
            ((Surface)surface).IsSolid = value;
        }

        internal static void SetIsVisible(object model, bool value)
        {
            ((ModelBase)model).IsVisible = value;
        }

        internal static void SetOpacity(object element, double value)
        {
            ((UIElement)element).Opacity = value;
        }

        internal static void SetTextBlockBackground(object textBlock, object brush)
        {
            ((TextBlock)textBlock).Background = (Brush)brush;
        }

        /// <summary>
        /// RenderSize, like ActualHeight, is empty until the element has been laid out.
        /// </summary>
        internal static Size GetRenderSize(object element)
        {
            return ((UIElement)element).RenderSize;
        }

        internal static void SetLeftCal(object point, double value)
        {
            ((ObservePoint)point).LeftCal = value;
        }

        internal static double GetLeftOffset(object point)
        {
            return ((ObservePoint)point).LeftOffset;
        }

        /// <summary>
        /// Delegates are immutable, so the combination only takes effect once the caller stores the
        /// returned value; a null first or second yields the other one unchanged.
        /// </summary>
        internal static object CombineDelegates(object first, object second)
        {
            return Delegate.Combine((Delegate)first, (Delegate)second);
        }

        /// <summary>
        /// Removes the last occurrence of value's invocation list from source and returns the new
        /// delegate, which is null once nothing is left; the caller must keep the result.
        /// </summary>
        internal static object RemoveDelegate(object source, object value)
        {
            return Delegate.Remove((Delegate)source, (Delegate)value);
        }

        /// <summary>
        /// Invoking a null handler throws NullReferenceException, so an event field with no
        /// subscribers cannot be passed here directly.
        /// </summary>
        internal static void InvokeRoutedEvent(object handler, object sender, object args)
        {
            ((RoutedEventHandler)handler).Invoke(sender, (RoutedEventArgs)args);
        }

        internal static int GetSignalType3(object signal)
        {
            return ((Algorithm.Signal)signal).GetSignalType();
        }

        /// <summary>
        /// LoadComponent fills the existing component from the XAML resource at the given relative
        /// Uri rather than creating a new object.
        /// </summary>
        internal static void LoadComponent(object component, object resourceLocator)
        {
            Application.LoadComponent(component, (Uri)resourceLocator);
        }

        /// <summary>
        /// Each attach helper subscribes with +=, so attaching the same handler twice makes it run
        /// twice per event; none of them offers a matching detach.
        /// </summary>
        internal static void AttachMouseDoubleClick(object control, object handler)
        {
            ((Control)control).MouseDoubleClick += (MouseButtonEventHandler)handler;
        }

        internal static void AttachMouseEnter(object element, object handler)
        {
            ((UIElement)element).MouseEnter += (MouseEventHandler)handler;
        }

        internal static void AttachMouseMove(object element, object handler)
        {
            ((UIElement)element).MouseMove += (MouseEventHandler)handler;
        }

        internal static void AttachMouseLeave(object element, object handler)
        {
            ((UIElement)element).MouseLeave += (MouseEventHandler)handler;
        }

        internal static void AttachMouseLeftButtonDown(object element, object handler)
        {
            ((UIElement)element).MouseLeftButtonDown += (MouseButtonEventHandler)handler;
        }

        internal static void AttachClick(object button, object handler)
        {
            ((ButtonBase)button).Click += (RoutedEventHandler)handler;
        }

        internal static void AttachLoaded(object element, object handler)
        {
            ((FrameworkElement)element).Loaded += (RoutedEventHandler)handler;
        }

        internal static void AttachIsEnabledChanged(object element, object handler)
        {
            ((UIElement)element).IsEnabledChanged += (DependencyPropertyChangedEventHandler)handler;
        }

        /// <summary>
        /// Pairs an owner view with a title string so the title can be applied later by a
        /// parameterless call; Owner and value must be set first, and a null value makes ApplyTitle
        /// throw when trimming.
        /// </summary>
        private sealed class TitleUpdater
        {
            public XYZView Owner;
            public string value;

            public void ApplyTitle()
            {
                // Trims surrounding white space before the text becomes the X title's content, so
                // " Time " shows as "Time".
                SetContent(Owner.tbXTitle, TrimText(value));
            }

            internal static object TrimText(object text)
            {
                return ((string)text).Trim();
            }

            internal static void SetContent(object control, object content)
            {
                ((ContentControl)control).Content = content;
            }
        }

        /// <summary>
        /// Holds the same owner and string pair as TitleUpdater, but applies the trimmed value to
        /// the Y title directly instead of going through static helpers; a null value again throws
        /// on Trim.
        /// </summary>
        private sealed class ContentUpdater
        {
            public XYZView Owner;
            public string value;

            public void ApplyContent()
            {
                Owner.tbYTitle.Content = value.Trim();
            }
        }
    }
}
