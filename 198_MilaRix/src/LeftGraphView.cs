/*
 * Shows the cursor values published by the chart. The first entry's frequency and result go to two
 * text fields, the second entry's result goes to a third, and any remaining entries are listed in
 * the data grid. The grid is bound once to an observable collection, so clearing and refilling it
 * updates the view in place.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace MilaRix
{
    /// <summary>
    /// Interaction logic for LeftGraphView.xaml
    /// </summary>
    public partial class LeftGraphView : UserControl
    {
        private ObservableCollection<WpfLeftGraphParam> m_WpfLeftGraphParam;
        public LeftGraphView()
        {
            InitializeComponent();
            m_WpfLeftGraphParam = new ObservableCollection<WpfLeftGraphParam>();
            dataGrid.ItemsSource = m_WpfLeftGraphParam;
        }
        /// <summary>
        /// A null or empty list leaves the display unchanged. A non-empty list must have at least
        /// two entries, since lstData[1] is read.
        /// </summary>
        public void SetDatas(List<WpfLeftGraphParam> lstData, string _unit)
        {
            if (lstData == null||lstData.Count==0)
            {
                return;
            }
            m_textferq.Text = lstData[0].m_FrequencyValue + "Hz";
            m_texttarget.Text = lstData[0].ResultData.ToString() + _unit;
            m_texthecheng.Text = lstData[1].ResultData.ToString() + _unit;
            m_WpfLeftGraphParam.Clear();
            for (int i = 2; i < lstData.Count; i++)
            {
                m_WpfLeftGraphParam.Add(lstData[i]);
            }
           
        }

        /// <summary>
        /// Clears the grid, the three text fields and the combo selection. It does not release any
        /// resources.
        /// </summary>
        public void Dispose()
        {
            m_WpfLeftGraphParam.Clear();
            m_textferq.Text = "";
            m_texttarget.Text = "";
            m_texthecheng.Text = "";
            combSelectValue.SelectedIndex = -1;
        }
    }
}
