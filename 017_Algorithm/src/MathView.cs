/*
 * Gathers static adapters for MathView that each take loosely typed object arguments, cast them to
 * a concrete WPF, collection or analysis type, and forward to one member: a property read or
 * write, a method call, or an event subscription. Callers pass plain object references and get
 * objects or primitives back, so type checks happen only at run time inside each adapter. None of
 * the methods keep state of their own. Every effect lands on the passed object or on the static
 * service being called. A wrong argument type throws InvalidCastException at the cast.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using TalveDor;

namespace Algorithm
{
    public partial class MathView
    {
        /// <summary>
        /// The separators array goes straight to String.Split, so a null or empty array splits on
        /// white space. Adjacent separators produce empty entries: "a,,b" split on ',' gives three
        /// strings, "a", "", "b". The result is the string array, returned as object.
        /// </summary>
        internal static object SplitText(object text, object separators)
        {
            return ((string)text).Split((char[])separators);
        }

        /// <summary>
        /// The non-generic IEnumerator cast also accepts generic enumerators, because
        /// IEnumerator&lt;T&gt; derives from it. It returns false once the enumerator has moved
        /// past the last element, and Current must only be read after a true result.
        /// </summary>
        internal static bool MoveNextEnumerator(object enumerator)
        {
            return ((System.Collections.IEnumerator)enumerator).MoveNext();
        }

        /// <summary>
        /// Throws InvalidCastException when the object does not implement IDisposable, and
        /// NullReferenceException when it is null.
        /// </summary>
        internal static void DisposeObject(object disposable)
        {
            ((IDisposable)disposable).Dispose();
        }

        /// <summary>
        /// A null reference passes the string cast, so null text returns true just as "" does; only
        /// a non-string object throws.
        /// </summary>
        internal static bool IsNullOrEmptyText(object text)
        {
            return string.IsNullOrEmpty((string)text);
        }

        internal static int TextToInt(object text)
        {
            return ObdeVio.ExtFun.ToInt((string)text);
        }

        internal static object GetLanguageText(int id)
        {
            return ObdeVio.MultiLanguage.GetText(id);
        }

        /// <summary>
        /// Menu and button must both be FrameworkElements; the three strings pass through
        /// unchanged, null included, and their handling is left to FenbeVel.WpfUtil.
        /// </summary>
        internal static void SetMenuButtonToolTip(object menu, object button, object title, object text, object shortcut)
        {
            FenbeVel.WpfUtil.SetMenuButtonToolTip((FrameworkElement)menu, (FrameworkElement)button, (string)title, (string)text, (string)shortcut);
        }

        internal static bool ValidateAuth(Guid id)
        {
            return ObdeVio.AuthQuery.Validate(id);
        }

        internal static Guid TextToGuid(object text)
        {
            return ObdeVio.ExtFun.ToGuid((string)text);
        }

        /// <summary>
        /// Reads the IsOnLine property of an Analysis, unlike IsGroupOnLine below, which calls a
        /// method on a Group.
        /// </summary>
        internal static bool IsAnalysisOnLine(object analysis)
        {
            return ((Analysis)analysis).IsOnLine;
        }

        internal static object GetMenuItemIcon(object menuItem)
        {
            return ((MenuItem)menuItem).Icon;
        }

        internal static object GetImageSource(object image)
        {
            return ((Image)image).Source;
        }

        internal static void SetMathButtonLeftImageSource(object button, object source)
        {
            ((PreviewControl.DHMathButton)button).LeftImageSource = (ImageSource)source;
        }

        /// <summary>
        /// HeaderedItemsControl is the base of both MenuItem and TreeViewItem, so either kind of
        /// item is accepted here.
        /// </summary>
        internal static object GetHeader(object item)
        {
            return ((HeaderedItemsControl)item).Header;
        }

        internal static void SetMathButtonLeftText(object button, object text)
        {
            ((PreviewControl.DHMathButton)button).LeftText = (string)text;
        }

        internal static object GetUid(object element)
        {
            return ((UIElement)element).Uid;
        }

        internal static object GetToolTip(object element)
        {
            return ((FrameworkElement)element).ToolTip;
        }

        internal static void SetToolTip(object element, object toolTip)
        {
            ((FrameworkElement)element).ToolTip = toolTip;
        }

        internal static void SetTag(object element, object tag)
        {
            ((FrameworkElement)element).Tag = tag;
        }

        /// <summary>
        /// The LeftID value comes back boxed as object, whatever its declared type.
        /// </summary>
        internal static object GetMathButtonLeftID(object button)
        {
            return ((PreviewControl.DHMathButton)button).LeftID;
        }

        internal static void SetPopupIsOpen(object popup, bool isOpen)
        {
            ((System.Windows.Controls.Primitives.Popup)popup).IsOpen = isOpen;
        }

        /// <summary>
        /// OriginalSource is the element where the routed event started, which can be a part inside
        /// a control template rather than the element that raised the handler.
        /// </summary>
        internal static object GetOriginalSource(object args)
        {
            return ((RoutedEventArgs)args).OriginalSource;
        }

        internal static object GetMathButtonLeftImageSource(object button)
        {
            return ((PreviewControl.DHMathButton)button).LeftImageSource;
        }

        internal static object CreateGroupMessage(object analysisMath, object name)
        {
            return ((AnalysisMath)analysisMath).CreateGroup((string)name);
        }

        /// <summary>
        /// Each GroupMessage setter from here on writes exactly one property and does nothing else.
        /// </summary>
        internal static void SetGroupMessageID(object groupMessage, int id)
        {
            ((GroupMessage)groupMessage).ID = id;
        }

        internal static void SetGroupMessageName(object groupMessage, object name)
        {
            ((GroupMessage)groupMessage).Name = (string)name;
        }

        internal static void SetGroupMessageMathType(object groupMessage, object mathType)
        {
            ((GroupMessage)groupMessage).MathType = (string)mathType;
        }

        internal static object GetMathShowGroupName(object group)
        {
            return AnalysisMath.GetMathShowGroupName((Group)group);
        }

        internal static void SetGroupMessageShowGroupName(object groupMessage, object showGroupName)
        {
            ((GroupMessage)groupMessage).ShowGroupName = (string)showGroupName;
        }

        internal static void SetGroupMessageSetup(object groupMessage, object setup)
        {
            ((GroupMessage)groupMessage).Setup = (string)setup;
        }

        internal static void SetGroupMessageMathImage(object groupMessage, object image)
        {
            ((GroupMessage)groupMessage).MathImage = (ImageSource)image;
        }

        internal static void SetGroupMessageIsSave(object groupMessage, bool isSave)
        {
            ((GroupMessage)groupMessage).IsSave = isSave;
        }

        internal static bool IsGroupOnLine(object group)
        {
            return ((Group)group).IsOnLine();
        }

        internal static void SetGroupMessageMeasure(object groupMessage, object measure)
        {
            ((GroupMessage)groupMessage).Measure = (string)measure;
        }

        /// <summary>
        /// MaxRand and MinRand are set independently, and nothing here checks that the minimum
        /// stays at or below the maximum.
        /// </summary>
        internal static void SetGroupMessageMaxRand(object groupMessage, double maxRand)
        {
            ((GroupMessage)groupMessage).MaxRand = maxRand;
        }

        internal static void SetGroupMessageMinRand(object groupMessage, double minRand)
        {
            ((GroupMessage)groupMessage).MinRand = minRand;
        }

        internal static void SetGroupMessageGroup(object groupMessage, object group)
        {
            ((GroupMessage)groupMessage).Group = (Group)group;
        }

        internal static int GetGroupSignalStatus(object group)
        {
            return ((Group)group).GetGroupSignalStatus();
        }

        internal static void SetGroupMessageSignalStatus(object groupMessage, int signalStatus)
        {
            ((GroupMessage)groupMessage).SignalStatus = signalStatus;
        }

        /// <summary>
        /// This sets only the SignalMessage side of the link, and SetGroupMessageSignalMessage sets
        /// only the GroupMessage side, so both must be called for the two objects to point at each
        /// other.
        /// </summary>
        internal static void SetSignalMessageGroupMessage(object signalMessage, object groupMessage)
        {
            ((SignalMessage)signalMessage).GroupMessage = (GroupMessage)groupMessage;
        }

        internal static void SetSignalMessageID(object signalMessage, int id)
        {
            ((SignalMessage)signalMessage).ID = id;
        }

        internal static bool GetGroupIsSave(object group)
        {
            return ((Group)group).GetGroupIsSave();
        }

        internal static void SetSignalMessageIsSave(object signalMessage, bool isSave)
        {
            ((SignalMessage)signalMessage).IsSave = isSave;
        }

        internal static void SetGroupMessageSignalMessage(object groupMessage, object signalMessage)
        {
            ((GroupMessage)groupMessage).SignalMessage = (SignalMessage)signalMessage;
        }

        internal static object GetGroupMessageSignalMessage(object groupMessage)
        {
            return ((GroupMessage)groupMessage).SignalMessage;
        }

        internal static void SetIsEnabled(object element, bool isEnabled)
        {
            ((UIElement)element).IsEnabled = isEnabled;
        }

        /// <summary>
        /// CollectionView.Count counts the items visible through the view after any filter, not
        /// necessarily every item in the source.
        /// </summary>
        internal static int GetCollectionViewCount(object view)
        {
            return ((CollectionView)view).Count;
        }

        /// <summary>
        /// Returns false when no item ends up current, as happens on an empty view.
        /// </summary>
        internal static bool MoveCurrentToLast(object view)
        {
            return ((CollectionView)view).MoveCurrentToLast();
        }

        internal static object GetImageButtonSource(object button)
        {
            return ((FenbeVel.DHImageButton)button).ImageSource;
        }

        /// <summary>
        /// Because arg is typed object, the Format(string, object) overload is chosen, so an object
        /// array passed here counts as one argument and is not spread over {1}, {2}. For example,
        /// "{0} items" with 3 gives "3 items". A null format throws ArgumentNullException.
        /// </summary>
        internal static object FormatText(object format, object arg)
        {
            return string.Format((string)format, arg);
        }

        /// <summary>
        /// TryFindResource searches the element, its ancestors and then application resources, and
        /// returns null instead of throwing when the key is not found.
        /// </summary>
        internal static object TryFindResourceOf(object element, object key)
        {
            return ((FrameworkElement)element).TryFindResource(key);
        }

        internal static void SetGroupMessageModule(object groupMessage, object module)
        {
            ((GroupMessage)groupMessage).Module = (string)module;
        }

        internal static void SetGroupMessageIsShowOFFline(object groupMessage, bool isShowOFFline)
        {
            ((GroupMessage)groupMessage).IsShowOFFline = isShowOFFline;
        }

        /// <summary>
        /// The cast needs an actual List&lt;Group&gt;; any other IList implementation throws.
        /// </summary>
        internal static int GetGroupListCount(object groupList)
        {
            return ((List<Group>)groupList).Count;
        }

        /// <summary>
        /// Once ItemsSource is set, the control's Items collection cannot be changed directly, and
        /// adding to it throws InvalidOperationException.
        /// </summary>
        internal static void SetItemsSource(object itemsControl, object itemsSource)
        {
            ((ItemsControl)itemsControl).ItemsSource = (System.Collections.IEnumerable)itemsSource;
        }

        internal static void SetSignalMessageSignal(object signalMessage, object signal)
        {
            ((SignalMessage)signalMessage).Signal = (Signal)signal;
        }

        internal static object GetSignalName(object signal)
        {
            return ((Signal)signal).GetName();
        }

        internal static void SetSignalMessageSignalName(object signalMessage, object signalName)
        {
            ((SignalMessage)signalMessage).SignalName = (string)signalName;
        }

        internal static bool IsSignalStoreData(object signal)
        {
            return ((Signal)signal).IsStoreData();
        }

        internal static object GetColorBrush(int index)
        {
            return FenbeVel.ElriTix.GetColorBrush(index);
        }

        /// <summary>
        /// Only a SolidColorBrush has a single Color, so a gradient or image brush fails the cast.
        /// </summary>
        internal static Color GetBrushColor(object brush)
        {
            return ((SolidColorBrush)brush).Color;
        }

        internal static void SetSignalMessageColor(object signalMessage, Color color)
        {
            ((SignalMessage)signalMessage).Color = color;
        }

        internal static object GetSignalMessageSignal(object signalMessage)
        {
            return ((SignalMessage)signalMessage).Signal;
        }

        internal static object GetSignalMessageSignalName(object signalMessage)
        {
            return ((SignalMessage)signalMessage).SignalName;
        }

        internal static bool ChangeSignalName(object signal, object name)
        {
            return ((Signal)signal).ChangeSignalName((string)name);
        }

        internal static void DeleteGroup(object analysis, object group)
        {
            ((Analysis)analysis).DelGroup((Group)group);
        }

        internal static int GetGroupMessageListCount(object groupMessageList)
        {
            return ((List<GroupMessage>)groupMessageList).Count;
        }

        internal static object GetGroupMessageGroup(object groupMessage)
        {
            return ((GroupMessage)groupMessage).Group;
        }

        /// <summary>
        /// Parameter holds the command's CommandParameter and is null when none was given.
        /// </summary>
        internal static object GetCommandParameter(object args)
        {
            return ((ExecutedRoutedEventArgs)args).Parameter;
        }

        internal static Color GetSignalMessageColor(object signalMessage)
        {
            return ((SignalMessage)signalMessage).Color;
        }

        internal static Color ChooseColor(Color color)
        {
            return FenbeVel.ElriTix.GetColor(color);
        }

        internal static object GetCurrentItem(object view)
        {
            return ((CollectionView)view).CurrentItem;
        }

        /// <summary>
        /// ObservableCollection&lt;GroupMessage&gt; derives from Collection&lt;GroupMessage&gt;, so
        /// it passes this cast.
        /// </summary>
        internal static int GetGroupMessageCollectionCount(object collection)
        {
            return ((System.Collections.ObjectModel.Collection<GroupMessage>)collection).Count;
        }

        /// <summary>
        /// The index is a position in the view, as returned by GetCurrentPosition. The view throws
        /// InvalidOperationException when its source does not allow removal.
        /// </summary>
        internal static void RemoveAtPosition(object view, int index)
        {
            ((ListCollectionView)view).RemoveAt(index);
        }

        /// <summary>
        /// Returns whether the item that ends up current lies inside the view; false means the item
        /// was not found there.
        /// </summary>
        internal static bool MoveCurrentToItem(object view, object item)
        {
            return ((CollectionView)view).MoveCurrentTo(item);
        }

        /// <summary>
        /// Returns false when the element cannot take focus, for instance when it is not focusable,
        /// visible or enabled.
        /// </summary>
        internal static bool FocusElement(object element)
        {
            return ((UIElement)element).Focus();
        }

        /// <summary>
        /// Ends the edit transaction the view has open on its current edit item and saves the
        /// changes.
        /// </summary>
        internal static void CommitListEdit(object view)
        {
            ((ListCollectionView)view).CommitEdit();
        }

        /// <summary>
        /// List&lt;T&gt; raises no change notifications, so a view or control bound to the same
        /// list does not see this removal until it is refreshed. Later groups shift down one index.
        /// </summary>
        internal static void RemoveGroupAt(object groupList, int index)
        {
            ((List<Group>)groupList).RemoveAt(index);
        }

        /// <summary>
        /// CurrentPosition is -1 before the first item and on an empty view, and equals Count after
        /// the last item, so it must be checked before being used as a RemoveAtPosition index.
        /// </summary>
        internal static int GetCurrentPosition(object view)
        {
            return ((CollectionView)view).CurrentPosition;
        }

        internal static void RemoveFromList(object view, object item)
        {
            ((ListCollectionView)view).Remove(item);
        }

        internal static double GetVerticalOffset(object scrollViewer)
        {
            return ((ScrollViewer)scrollViewer).VerticalOffset;
        }

        /// <summary>
        /// Delta is positive when the wheel turns away from the user and negative toward them. One
        /// standard notch is 120.
        /// </summary>
        internal static int GetWheelDelta(object args)
        {
            return ((MouseWheelEventArgs)args).Delta;
        }

        internal static void ScrollToVerticalOffset(object scrollViewer, double offset)
        {
            ((ScrollViewer)scrollViewer).ScrollToVerticalOffset(offset);
        }

        /// <summary>
        /// DataGrid.DeleteCommand is a static routed command shared by every DataGrid, not tied to
        /// one grid instance.
        /// </summary>
        internal static object GetDataGridDeleteCommand()
        {
            return DataGrid.DeleteCommand;
        }

        /// <summary>
        /// Walks the visual tree, not the logical tree, and returns null at the root. The element
        /// must be a Visual or Visual3D.
        /// </summary>
        internal static object GetTreeParent(object element)
        {
            return VisualTreeHelper.GetParent((DependencyObject)element);
        }

        /// <summary>
        /// Returns false when the commit fails, for example when validation of the edited cell or
        /// row does not pass.
        /// </summary>
        internal static bool CommitDataGridEdit(object dataGrid, DataGridEditingUnit unit, bool exitEditingMode)
        {
            return ((DataGrid)dataGrid).CommitEdit(unit, exitEditingMode);
        }

        /// <summary>
        /// Valid child indexes for GetTreeChild run from 0 to this count minus one.
        /// </summary>
        internal static int GetTreeChildrenCount(object element)
        {
            return VisualTreeHelper.GetChildrenCount((DependencyObject)element);
        }

        internal static object GetTreeChild(object element, int index)
        {
            return VisualTreeHelper.GetChild((DependencyObject)element, index);
        }

        /// <summary>
        /// Loads the XAML resource at the relative Uri into the given component object.
        /// </summary>
        internal static void LoadComponentFrom(object component, object locator)
        {
            Application.LoadComponent(component, (Uri)locator);
        }

        /// <summary>
        /// Each of the Add methods from here on uses +=, so calling one twice with the same handler
        /// registers it twice and it then runs twice per event. The handler must already be the
        /// exact delegate type the cast names, because a delegate of another type with the same
        /// signature fails the cast.
        /// </summary>
        internal static void AddCommandExecuted(object binding, object handler)
        {
            ((CommandBinding)binding).Executed += (ExecutedRoutedEventHandler)handler;
        }

        internal static void AddMathButtonLeftClick(object button, object handler)
        {
            ((PreviewControl.DHMathButton)button).LeftClick += (RoutedEventHandler)handler;
        }

        internal static void AddMouseLeftButtonDown(object element, object handler)
        {
            ((UIElement)element).MouseLeftButtonDown += (MouseButtonEventHandler)handler;
        }

        internal static void AddMathButtonRightClick(object button, object handler)
        {
            ((PreviewControl.DHMathButton)button).RightClick += (RoutedEventHandler)handler;
        }

        /// <summary>
        /// The delegate type must match the routed event's handler type, or AddHandler throws
        /// ArgumentException. Without the handledEventsToo flag, events already marked handled are
        /// not delivered to it.
        /// </summary>
        internal static void AddRoutedHandler(object element, object routedEvent, object handler)
        {
            ((UIElement)element).AddHandler((RoutedEvent)routedEvent, (Delegate)handler);
        }

        internal static void AddSelectionChanged(object selector, object handler)
        {
            ((System.Windows.Controls.Primitives.Selector)selector).SelectionChanged += (SelectionChangedEventHandler)handler;
        }

        internal static void AddPreviewMouseWheel(object element, object handler)
        {
            ((UIElement)element).PreviewMouseWheel += (MouseWheelEventHandler)handler;
        }

        /// <summary>
        /// PreviewMouseDown tunnels from the root down, so this handler runs before handlers on
        /// child elements, whichever button is pressed.
        /// </summary>
        internal static void AddPreviewMouseDown(object element, object handler)
        {
            ((UIElement)element).PreviewMouseDown += (MouseButtonEventHandler)handler;
        }
    }
}
