/*
 * Builds one WPF context menu with five commands named InsertRow, RemoveRow, InsertColumn,
 * RemoveColumn and CancelCompleted, and turns clicks on them into plain Action events.
 * CreateContextMenu fills the shared menu field and attaches one click handler. OnColumnHeader,
 * OnRowHeader and OnCell then choose which items are visible by their position in that list, and
 * OnEmpty or OnAvailable hide or show the whole menu. A click is routed by the item's Name to a
 * private raiser, which invokes the matching event's delegate. CreateContextMenu must run before
 * the visibility methods, because they index into the items it adds.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ObdeVio;

namespace FenbeVel
{
    public class ExcelGridContextMenuHelper
    {
        /// <summary>
        /// Backing delegates for the five events; each is null while it has no subscribers, which
        /// is why the raisers below use ?.Invoke.
        /// </summary>
        private Action _fnInsertRow = null, _fnRemoveRow = null, _fnInsertColumn = null, _fnRemoveColumn = null;
        private Action _fnCancelCompleted = null;
        /// <summary>
        /// One menu per helper, created here and filled by CreateContextMenu; the visibility
        /// methods and the click handler all work on this same instance.
        /// </summary>
        private ContextMenu menu = new ContextMenu();
        public event Action InsertRow
        {
            // Lock-free subscribe: read the current delegate, build a new combined one, and store
            // it only if the field still holds what was read. If another thread changed the field
            // in the meantime, CompareExchange returns a different value and the loop retries, so
            // no subscription is lost. The other four events repeat this pattern.
            add {
                Action handler, calculated;
                do
                {
                    handler = _fnInsertRow;
                    calculated = (Action)Delegate.Combine(handler, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref _fnInsertRow, calculated, handler) != handler); 
            }
            // Same retry loop for unsubscribing; Delegate.Remove returns null once the last
            // handler is removed, and leaves the list unchanged if value was never subscribed.
            remove {
                Action handler, calculated;
                do
                {
                    handler = this._fnInsertRow;
                    calculated = (Action)Delegate.Remove(handler, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref this._fnInsertRow, calculated, handler) != handler); 
            }
        }
        public event Action RemoveRow
        {
            add {
                Action handler, calculated;
                do
                {
                    handler = this._fnRemoveRow;
                    calculated = (Action)Delegate.Combine(handler, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref this._fnRemoveRow, calculated, handler) != handler); 
            }
            remove {
                Action handler, calculated;
                do
                {
                    handler = this._fnRemoveRow;
                    calculated = (Action)Delegate.Remove(handler, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref this._fnRemoveRow, calculated, handler) != handler); 
            }
        }
        public event Action InsertColumn
        {
            add {
                Action handler, calculated;
                do
                {
                    handler = this._fnInsertColumn;
                    calculated = (Action)Delegate.Combine(handler, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref this._fnInsertColumn, calculated, handler) != handler); 
            }
            remove {
                Action handler, calculated;
                do
                {
                    handler = this._fnInsertColumn;
                    calculated = (Action)Delegate.Remove(handler, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref this._fnInsertColumn, calculated, handler) != handler); 
            }
        }
        public event Action RemoveColumn
        {
            add {
                Action handler, calculated;
                do
                {
                    handler = this._fnRemoveColumn;
                    calculated = (Action)Delegate.Combine(handler, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref this._fnRemoveColumn, calculated, handler) != handler); 
            }
            remove {
                Action handler, calculated;
                do
                {
                    handler = this._fnRemoveColumn;
                    calculated = (Action)Delegate.Remove(handler, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref this._fnRemoveColumn, calculated, handler) != handler); 
            }
        }
        public event Action CancelCompleted
        {
            add {
                Action handler, calculated;
                do
                {
                    handler = this._fnCancelCompleted;
                    calculated = (Action)Delegate.Combine(handler, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref this._fnCancelCompleted, calculated, handler) != handler); 
            }
            remove {
                Action handler, calculated;
                do
                {
                    handler = this._fnCancelCompleted;
                    calculated = (Action)Delegate.Remove(handler, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref this._fnCancelCompleted, calculated, handler) != handler); 
            }
        }
        /// <summary>
        /// Menu Кожен пункт в меню складається з стрінга і Action
        /// </summary>
        public ContextMenu CreateContextMenu()
        {
            {
                {
                    // Item order is fixed: indexes 0 to 4 are used by OnRowHeader, OnColumnHeader
                    // and OnCell, and each Name must match a string tested in MenuItem_Click.
                    // Header text comes from MultiLanguage by numeric id.
                    menu.Items.Add(new MenuItem() { Name = "InsertRow", Header = MultiLanguage.GetText(454) });
                    menu.Items.Add(new MenuItem() { Name = "RemoveRow", Header = MultiLanguage.GetText(455) });
                    menu.Items.Add(new MenuItem() { Name = "InsertColumn", Header = MultiLanguage.GetText(456) });
                    menu.Items.Add(new MenuItem() { Name = "RemoveColumn", Header = MultiLanguage.GetText(457) });
                    menu.Items.Add(new MenuItem() { Name = "CancelCompleted", Header = MultiLanguage.GetText(458) });
                    // A single handler on the menu catches Click as it bubbles up from every item,
                    // so the items need no handlers of their own.
                    menu.AddHandler( MenuItem.ClickEvent, new RoutedEventHandler(MenuItem_Click));
                }
                return menu;
            }
        }
        /// <summary>
        /// Клип зроблен на імені колонки
        /// </summary>
        public void OnColumnHeader()
        {
            {
                // Hide every item first so that only the column items end up visible; the cast
                // assumes every item in the menu is a MenuItem.
                foreach (MenuItem m in menu.Items)
                {
                    m.Visibility = Visibility.Collapsed;
                }
                // Indexes 2 and 3 are InsertColumn and RemoveColumn as added by CreateContextMenu;
                // before that call the list is empty and this indexer throws.
                MenuItem m3 = (MenuItem)menu.Items[2];
                MenuItem m4 = (MenuItem)menu.Items[3];
                // Shows the whole menu again in case OnEmpty hid it earlier.
                OnAvailable();
                m3.Visibility = Visibility.Visible;
                m4.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Клип зроблен на номері рядка
        /// </summary>
        public void OnRowHeader()
        {
            {
                foreach (MenuItem m in menu.Items)
                {
                    m.Visibility = Visibility.Collapsed;
                }
                // Indexes 0 and 1 are InsertRow and RemoveRow, the only items left visible for a
                // row header.
                MenuItem m1 = (MenuItem)menu.Items[0];
                MenuItem m2 = (MenuItem)menu.Items[1];
                OnAvailable();
                m1.Visibility = Visibility.Visible;
                m2.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Клип зроблен на комірці
        /// </summary>
        public void OnCell()
        {
            {
                foreach (MenuItem m in menu.Items)
                {
                    m.Visibility = Visibility.Collapsed;
                }
                // Index 4 is CancelCompleted, the only item left visible for a cell click.
                MenuItem m5 = (MenuItem)menu.Items[4];
                OnAvailable();
                m5.Visibility = Visibility.Visible;
            }
        }
        public void OnEmpty()
        {
             {
                 // Hides the menu as a whole and leaves each item's visibility as it was;
                 // OnAvailable or any of the header and cell methods makes it visible again.
                 menu.Visibility = Visibility.Collapsed;
             }
        }
        public void OnAvailable()
        {
             {
                 menu.Visibility = Visibility.Visible;
             }
        }
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
             {
                 string m;
                 {
                     {
                         // Source is the clicked MenuItem as the event bubbles up to the menu; if
                         // the source is not a MenuItem, m is null and no branch matches.
                         m = (e.Source as MenuItem)?.Name;
                         if (m == "InsertRow")
                         {
                             OnInsertRow();
                             return;
                         }
                         if (m == "RemoveRow")
                         {
                             OnRemoveRow();
                             return;
                         }
                         if (m == "InsertColumn")
                         {
                             OnInsertColumn();
                             return;
                         }
                         if (m == "RemoveColumn")
                         {
                             OnRemoveColumn();
                             return;
                         }
                         if (m == "CancelCompleted")
                         {
                             OnCancelCompleted();
                             return;
                         }
                         // A name that matches none of the five items raises nothing.
                         return;
                     }
                 }
             }
        }
        private void OnInsertRow()
        {
            // Does nothing when no handler is subscribed; otherwise every subscriber runs, in the
            // order it was added.
            _fnInsertRow?.Invoke();
        }
        private void OnRemoveRow()
        {
            _fnRemoveRow?.Invoke();
        }
        private void OnInsertColumn()
        {
            _fnInsertColumn?.Invoke();
        }
        private void OnRemoveColumn()
        {
            _fnRemoveColumn?.Invoke();
        }
        private void OnCancelCompleted()
        {
            _fnCancelCompleted?.Invoke();
        }
    }
}
