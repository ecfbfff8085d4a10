/*
 * Wraps the DataGrid dgTestInfo and passes its items, selection and selection events through to
 * callers. Assigning ItemsSource first chooses which columns are visible from the global measure
 * force type, then binds the data and selects the first row. Because the column choice reads
 * ModelService state on every assignment, a change of force type only shows after ItemsSource is
 * set again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;
using PelviFen;

namespace MilaRix
{
    /// <summary>
    /// Interaction logic for BDGrid.xaml
    /// </summary>
    public partial class BDGrid : UserControl
    {
        private IEnumerable itemSource;
        public BDGrid()
        {
            InitializeComponent();
        }

        public ItemCollection Items
        {
            get
            {
                return this.dgTestInfo.Items;
            }
        }

        public IEnumerable ItemsSource
        {
            get
            {
                // Returns the value last assigned here, which is kept in its own field alongside
                // the grid's ItemsSource.
                return itemSource;
            }
            set
            {
                // Column visibility is switched before the data is bound, so the grid never shows
                // rows under the other force type's columns.
                BindColumn();
                itemSource = value;
                this.dgTestInfo.ItemsSource = value;
                // Choosing row 0 right after binding can raise SelectionChanged for handlers
                // already attached through AddSelectionEvent.
                this.dgTestInfo.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// This property can only be written; the current mode has to be read from the grid itself.
        /// </summary>
        public DataGridSelectionMode SelectionMode
        {
            set
            {
                this.dgTestInfo.SelectionMode = value;
            }
        }

        public object SelectItem
        {
            get { return this.dgTestInfo.SelectedItem; }
        }

        public IList SelectItems
        {
            get
            {
                return this.dgTestInfo.SelectedItems;
            }
        }

        public int SelectedIndex
        {
            get { return this.dgTestInfo.SelectedIndex; }
            set { this.dgTestInfo.SelectedIndex = value; }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="handler"></param>
        public void AddSelectionEvent(SelectionChangedEventHandler handler)
        {
            // Removing first keeps one handler attached once, however many times this is called,
            // because removing a handler that is not attached has no effect.
            this.dgTestInfo.SelectionChanged -= handler;
            this.dgTestInfo.SelectionChanged += handler;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="handler"></param>
        public void RemoveEvent(SelectedCellsChangedEventHandler handler)
        {
            // This detaches from SelectedCellsChanged. Handlers attached by AddSelectionEvent sit
            // on SelectionChanged and stay attached.
            this.dgTestInfo.SelectedCellsChanged -= handler;  
        }

        private void BindColumn()
        {
            // MEASUER_FORCE shows the batch, number and direction columns and hides the input and
            // output pairs. Any other force type does the reverse.
            if (ModelService.ST.ModelParam.MeasureForceType == ForceType.MEASUER_FORCE)
            {
                this.dcBatNo.Visibility = System.Windows.Visibility.Visible;
                this.dcNumber.Visibility = System.Windows.Visibility.Visible;
                this.dcDirection.Visibility = System.Windows.Visibility.Visible;
                this.dcInputNumber.Visibility = System.Windows.Visibility.Collapsed;
                this.dcInputDirection.Visibility = System.Windows.Visibility.Collapsed;
                this.dcOutputNumber.Visibility = System.Windows.Visibility.Collapsed;
                this.dcOutputDirection.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                this.dcBatNo.Visibility = System.Windows.Visibility.Collapsed;
                this.dcNumber.Visibility = System.Windows.Visibility.Collapsed;
                this.dcDirection.Visibility = System.Windows.Visibility.Collapsed;
                this.dcInputNumber.Visibility = System.Windows.Visibility.Visible;
                this.dcInputDirection.Visibility = System.Windows.Visibility.Visible;
                this.dcOutputNumber.Visibility = System.Windows.Visibility.Visible;
                this.dcOutputDirection.Visibility = System.Windows.Visibility.Visible;
            }
        }

    }
}
