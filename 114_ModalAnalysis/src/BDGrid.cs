/*
 * A user control that wraps the data grid dgTestInfo and passes through its items, selection and
 * selection events. Setting ItemsSource picks a column layout from the current model's selected
 * recognize method, then binds the grid and selects its first row.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ModalAnalysis
{
    public partial class BDGrid : UserControl
    {
        public BDGrid()
        {
            this.InitializeComponent();
        }

        public ItemCollection Items
        {
            get
            {
                return dgTestInfo.Items;
            }
        }

        /// <summary>
        /// Holds the last value given to ItemsSource, so the getter returns that value rather than
        /// reading it back from the grid.
        /// </summary>
        System.Collections.IEnumerable itemSource;

        public System.Collections.IEnumerable ItemsSource
        {
            get
            {
                return itemSource;
            }

            set
            {
                // Column visibility is set before the source reaches the grid, so each new source
                // is shown with the layout for the method selected at that moment.
                this.BindColumn();
                itemSource = value;
                dgTestInfo.ItemsSource = value;
                // The first row is selected again on every assignment, including when the same
                // source is assigned twice.
                dgTestInfo.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Write-only: callers can change the grid's selection mode but cannot read it here.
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
            get
            {
                return dgTestInfo.SelectedItem;
            }
        }

        public System.Collections.IList SelectItems
        {
            get
            {
                return dgTestInfo.SelectedItems;
            }
        }

        public int SelectedIndex
        {
            get
            {
                return dgTestInfo.SelectedIndex;
            }
        }

        public void AddSelectionEvent(SelectionChangedEventHandler handler)
        {
            // Detaching before attaching means repeated calls with the same handler leave it
            // subscribed once, so it does not fire twice per selection change.
            dgTestInfo.SelectionChanged -= handler;
            dgTestInfo.SelectionChanged += handler;
        }

        public void RemoveEvent(SelectedCellsChangedEventHandler handler)
        {
            // Only detaches SelectedCellsChanged handlers, not handlers added through
            // AddSelectionEvent.
            dgTestInfo.SelectedCellsChanged -= handler;
        }

        private void BindColumn()
        {
            MDModel m = ModelData.ST.ModelST;
            // Only OPPolyLSCF shows the batch, number and direction columns and hides the input
            // and output columns. Any other method, no selected method, or no model gives the
            // reverse layout.
            if (m != null && m.SelectedRecognizeMethod != null && m.SelectedRecognizeMethod.Method == ModalID.OPPolyLSCF)
            {
                this.dcBatNo.Visibility = System.Windows.Visibility.Visible;
                dcNumber.Visibility = System.Windows.Visibility.Visible;
                dcDirection.Visibility = System.Windows.Visibility.Visible;

                dcInputNumber.Visibility = System.Windows.Visibility.Collapsed;
                dcInputDirection.Visibility = System.Windows.Visibility.Collapsed;
                dcOutputNumber.Visibility = System.Windows.Visibility.Collapsed;
                dcOutputDirection.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                this.dcBatNo.Visibility = System.Windows.Visibility.Collapsed;
                dcNumber.Visibility = System.Windows.Visibility.Collapsed;
                dcDirection.Visibility = System.Windows.Visibility.Collapsed;

                dcInputNumber.Visibility = System.Windows.Visibility.Visible;
                dcInputDirection.Visibility = System.Windows.Visibility.Visible;
                dcOutputNumber.Visibility = System.Windows.Visibility.Visible;
                dcOutputDirection.Visibility = System.Windows.Visibility.Visible;
            }
        }
    }
}
