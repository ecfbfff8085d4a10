/*
 * Shows a relation table in which each reference becomes a row whose cells mark, per load, "√" or
 * "×" for whether the relation exists. Init binds two observable collections, one to the header
 * ItemsControl and one to the DataGrid, so SetValue only has to fill them. SetValue takes the
 * header names from the first reference and then calls SetDataGridColumns. That method builds a
 * reference column plus one column per header, sized so the header and the grid line up.
 */
#region using

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ObdeVio;

#endregion

//根据guanXiDataParam这个变量，把数据封装到m_WpfGuanXiParam变量中，“是/否”用“√/×”表示
//m_WpfGuanXiParam作为DataGrid的数据源加载
//用m_WpfGuanXiHeadParam存储列头名称，与DataGrid加载加载验证完整性

namespace MilaRix
{
    /// <summary>
    /// GuanXiView.xaml 的交互逻辑
    /// </summary>
    public partial class GuanXiView : Window
    {
        public GuanXiView()
        {
            InitializeComponent();

            Init();
        }

        void Init()
        {
            // Both collections are created and bound once here. SetValue later adds to these same
            // instances, and the bound controls update through their change notifications.
            m_WpfGuanXiHeadParam = new ObservableCollection<GuanXiHeadParam>();
            this.HeadItemsControl.ItemsSource = m_WpfGuanXiHeadParam;
            m_WpfGuanXiParam = new ObservableCollection<GuanXiParam>();
            this.dataGrid.ItemsSource = m_WpfGuanXiParam;
        }

        private ObservableCollection<GuanXiHeadParam> m_WpfGuanXiHeadParam;
        private ObservableCollection<GuanXiParam> m_WpfGuanXiParam;

        private const double DataColumnMinWidth = 60;

        /// <summary>
        /// 设置DataGrid的列
        /// </summary>
        private void SetDataGridColumns()
        {
            dataGrid.Columns.Clear();
            if (m_WpfGuanXiHeadParam == null || m_WpfGuanXiHeadParam.Count == 0)
            {
                return;
            }

            // The leading column shows each row's reference name. It is sized like
            // accelerationSpeedColumn, the same width GetDataColumnWidth subtracts, so the load
            // columns share what is left.
            Binding increateBinding=CreateBinding("GXReferenceName");
            DataGridTextColumn referenceDataGridTextColumn=CreateDataGridTextColumn(increateBinding, accelerationSpeedColumn.Width);
            dataGrid.Columns.Add(referenceDataGridTextColumn);

            for (int headIndex = 0; headIndex < m_WpfGuanXiHeadParam.Count; headIndex++)
            {

                // Column headIndex binds to element headIndex of the row's GXIsLoad list, so row
                // marks must follow the header order.
                Binding exeBinding = CreateBinding("GXIsLoad[" + headIndex.ToString() + "]");
                DataGridTextColumn loadHeadTextColumn = CreateDataGridTextColumn(exeBinding, (double)GetDataColumnWidth());
                dataGrid.Columns.Add(loadHeadTextColumn);

                // The header item gets the same width as its grid column, so the names in
                // HeadItemsControl stay aligned above the cells.
                m_WpfGuanXiHeadParam[headIndex].LoadWidth = GetDataColumnWidth();
            }
        }

        private Binding CreateBinding(string path)
        {
            Binding binding = new Binding(path);
            binding.Mode = BindingMode.OneWay;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            return binding;
        }

        private DataGridTextColumn CreateDataGridTextColumn(Binding binding, double width)
        {
            DataGridTextColumn dataGridTextColumn = new DataGridTextColumn();
            dataGridTextColumn.Width = width;
            dataGridTextColumn.IsReadOnly = true;
            dataGridTextColumn.Binding = binding;
            return dataGridTextColumn;
        }

        private double GetDataColumnWidth()
        {
            // Width per load column is the window width minus the reference column, divided
            // evenly, with 60 as the floor. For example, width 800, reference 200 and 4 loads give
            // 150; 20 loads would give 30, which is raised to 60. A NaN window width yields 60.
            double m_DataColumnWith = DataColumnMinWidth;
            if (!double.IsNaN(this.Width))
            {

                double Width = this.Width;

                //DataGrid自身所占宽度
                Width -= accelerationSpeedColumn.Width;

                if (Width > 0 && m_WpfGuanXiHeadParam.Count>0)
                {
                    m_DataColumnWith = Width / m_WpfGuanXiHeadParam.Count;
                }
            }
            if (m_DataColumnWith < DataColumnMinWidth)
            {
                m_DataColumnWith = DataColumnMinWidth;
            }
            return m_DataColumnWith;
        }

        /// <summary>
        /// 窗口从主线程传数据
        /// </summary>
        /// <param name="m_HeadLisGongKuangParam"></param>
        public void SetValue(HeadLisGongKuangParam m_HeadLisGongKuangParam)
        {
            // With no reference rows, a localized message is shown and nothing is added. The
            // header code below reads element 0, so this check must stay ahead of it.
            if (m_HeadLisGongKuangParam.m_GuanXiDataParam.Count < 1)
            {
                MessageBox.Show(MultiLanguage.GetText(50079));
                return;
            }
            GuanXiParam param;
            foreach (GuanXiDataParam guanXiDataParam in m_HeadLisGongKuangParam.m_GuanXiDataParam)
            {
                param = new GuanXiParam();
                param.GXReferenceName = guanXiDataParam.m_ReferenceName;
                foreach (GuanXiData guanXiData in guanXiDataParam.m_lstGuanXiData)
                {
                    param.GXIsLoad.Add(guanXiData.b_isExist ? "√" : "×");
                }
                m_WpfGuanXiParam.Add(param);
            }

            //DataGrid的头部
            GuanXiHeadParam headParam;
            // Header names come only from the first reference's load list, which is why every row
            // is expected to list the same loads in the same order.
            foreach (GuanXiData guanXiData in m_HeadLisGongKuangParam.m_GuanXiDataParam[0].m_lstGuanXiData)
            {
                headParam = new GuanXiHeadParam();
                headParam.LoadName = guanXiData.m_LoadName;
                m_WpfGuanXiHeadParam.Add(headParam);
            }
            // Columns are built last because SetDataGridColumns creates one column per header
            // item, so the headers must already exist.
            this.SetDataGridColumns();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
