/*
 * Keeps a list of selected sample indices and draws each one as a dashed vertical line across the
 * plot. The list is mirrored into the host's context menu so one selection, or all of them, can be
 * removed. Attach must run first because it creates the context menu that every menu rebuild
 * writes to. Init then supplies the plot bounds and the sample count, which are used for range
 * checks and for mapping indices to X. Select and UnSelect change the list, rebuild the menu,
 * redraw and raise IndexSelected or IndexUnSelected. Refresh replaces the list from outside and
 * raises neither event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using ObdeVio;

namespace QUANOFEN
{
    class FreqSelectionLayer : FeatureLayer
    {  
       
        public FreqSelectionLayer()
        {
            indexSelection = new List<int>();
            linePen = new Pen(Brushes.White, 2);
            linePen.DashStyle = DashStyles.DashDotDot;
        }

        public override void Attach(BaseChat host)
        {
            base.Attach(host);

            if (null != host)
            {
                host.ContextMenu = new ContextMenu();
                // A single Click handler on the menu receives the routed Click of every item added
                // later, so rebuilding the items needs no per-item wiring.
                host.ContextMenu.AddHandler(MenuItem.ClickEvent, new RoutedEventHandler(OnDeleteClick));
            }
        }

        private void OnDeleteClick(object sender, RoutedEventArgs e)
        {
            MenuItem menu = e.Source as MenuItem;
            if (null == menu || null == host) { return; }

            // DataContext carries the action: a selected index, -1 for the remove-all item, or -2
            // for the last item. Since -2 is never in the list, UnSelect(-2) changes nothing.
            int index = Convert.ToInt32(menu.DataContext);

            if (-1 == index)
            {
                // The loop runs over a copy because UnSelect removes from indexSelection, and
                // removing from a List during its own foreach throws.
                var selection = new List<int>(indexSelection);
                foreach(var i in selection)
                {
                    UnSelect(i);
                }
            }
            else
            {
                UnSelect(index);
            }

        }

        public void Init(double startX, double endX, double topY, double bottomY, int count)
        {
            this.start = startX;
            this.end = endX;
            this.top = topY;
            this.bottom = bottomY;
            this.length = count;
            indexSelection.Clear();
        }

        public void Refresh(ObservableCollection<FreqencyNode> freqSelection, Brush foreground)
        {
            linePen.Brush = foreground;
            indexSelection.Clear();
            if (null != freqSelection)
            {
                foreach (var node in freqSelection)
                {
                    indexSelection.Add(node.Index);
                }
            }

            RefreshMenuItems(indexSelection);
            Render();
        }

        private void RefreshMenuItems(List<int> selection)
        {
            host.ContextMenu.Items.Clear();
            // Headers are numbered from 1 in selection order, while each item's DataContext holds
            // the actual sample index.
            for (int i = 0; i < selection.Count; i++)
            {
                MenuItem item = new MenuItem();
                item.Header = string.Format(MultiLanguage.GetText(ResourceID.S0820), i + 1);
                item.DataContext = selection[i];
                host.ContextMenu.Items.Add(item);
            }

            // The remove-all entry appears only when there are at least two selections.
            if (1 < selection.Count)
            {
                MenuItem item = new MenuItem();
                item.Header = MultiLanguage.GetText(ResourceID.S0307);
                item.DataContext = -1;
                host.ContextMenu.Items.Add(item);
            }

            host.ContextMenu.Items.Add(new Separator());

            MenuItem itemExit = new MenuItem();
            itemExit.Header = MultiLanguage.GetText(ResourceID.S0093);
            itemExit.DataContext = - 2;
            host.ContextMenu.Items.Add(itemExit);
        }

        public void Select(int index)
        {
            // Indices outside 0..length-1 are ignored; before Init, length is 0, so nothing can be
            // selected. A duplicate index is also ignored and does not raise IndexSelected.
            if( 0 > index || index >= length) 
            {
                return ;
            }

            bool found = indexSelection.Exists(delegate(int F) {return F == index;});
            if (!found)
            {
                indexSelection.Add(index);
                RefreshMenuItems(indexSelection);
                if (null != IndexSelected) { IndexSelected(index); }
                Render();
            }
        }

        private void UnSelect(int index)
        {
            if (indexSelection.Contains(index))
            {
                indexSelection.Remove(index);
                RefreshMenuItems(indexSelection);
                Render();
                if (null != IndexUnSelected) { IndexUnSelected(index); }
            }
        }

        protected override void DrawContent(System.Windows.Media.DrawingContext drawingContext)
        {
           foreach(var index in this.indexSelection)
           {
               DrawPositionLine(drawingContext, index);
           }
        }

        private void DrawPositionLine(DrawingContext drawingContext, int index)
        {
            // With length 512, start 50 and end 562, index 128 lands at 128/512 * 512 + 50 = 178.
            double bx = ((double)index / length) * (end - start) + start;
            drawingContext.DrawLine(linePen, new Point(bx, top), new Point(bx, bottom));
        }

        private double start;
        private double end;
        private double top;
        private double bottom;
        private int length;

        private List<int> indexSelection;
        private Pen linePen;

        public Action<int> IndexSelected;
        public Action<int> IndexUnSelected;
    }
}
