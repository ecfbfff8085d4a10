/*
 * Tracks whether the user has edited the adjust grid, and keeps dataGridL editable only while
 * cbBaoDaiNum has an entry past the first selected. Code that sets the index goes through
 * SetBaoDaiNumSelectIndex, which detaches the selection handler during the change so the change
 * flag stays untouched. User selections in either combo box raise the flag, and callers read or
 * clear it with GetIsChange and SetIsChange.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Algorithm;

namespace ViewControl
{
    /// <summary>
    /// Interaction logic for AdjustDataGridControl.xaml
    /// </summary>
    public partial class AdjustDataGridControl : UserControl
    {
        private bool m_IsChange;
        public AdjustDataGridControl()
        {
            InitializeComponent();
            // Detaching before attaching keeps exactly one subscription of the selection handler.
            DelEvent();
            SetUI();
            AddEvent();
            m_IsChange = false;
        }
        public bool GetIsChange()
        {
            return m_IsChange;
        }
        public void SetIsChange(bool isChange)
        {
            m_IsChange = isChange;
        }

        private void SetUI()
        {
            // SelectedIndex is -1 with nothing selected and 0 for the first entry, and both cases
            // make the grid read-only.
            dataGridL.IsReadOnly = cbBaoDaiNum.SelectedIndex < 1;
        }

        public void SetBaoDaiNumSelectIndex(int index)
        {
            DelEvent();
            this.cbBaoDaiNum.SelectedIndex = index;
            SetUI();
            AddEvent();
        }

        private void AddEvent()
        {
            this.cbBaoDaiNum.SelectionChanged += new SelectionChangedEventHandler(cbBaoDaiNum_SelectionChanged);
        }
        private void DelEvent()
        {
            this.cbBaoDaiNum.SelectionChanged -= new SelectionChangedEventHandler(cbBaoDaiNum_SelectionChanged);
        }

        private void comSelectedSignal_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_IsChange = true;
        }

        private void comSelectedSignal_DropDownOpened(object sender, EventArgs e)
        {
           
        }

        private void cbBaoDaiNum_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_IsChange = true;
            SetUI();
        }
    }
}
