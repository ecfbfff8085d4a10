using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ViewControl
{
    /// <summary>
    /// 数值表(TimeTable、YBHTable)的基类：选择改变的通知，取值列(表头上为样本状态、下为取值时间)的添加与列宽
    /// </summary>
    public class BaseTable : UserControl
    {
        /// <summary>
        /// 表中选中的通道改变
        /// </summary>
        public event Action SelectionChanged;

        protected const string m_StrFormat = "{0}\t";

        /// <summary>
        /// 主面板的宽度，各列按它分配
        /// </summary>
        public double m_MainPannelWidth;

        protected LoadExperimentParam m_LoadParam = null;
        protected bool m_IsAnalysis = false;

        public virtual void SetParam(LoadExperimentParam loadParam, bool isAnalysis)
        {
            m_LoadParam = loadParam;
            m_IsAnalysis = isAnalysis;
        }

        public virtual BaseChannel GetSelectChannel()
        {
            return null;
        }

        public virtual void SetDataSource(ObservableCollection<BaseChannel> lstChannel)
        {
        }

        public virtual void AddColumn(string strSampleStatus, string strTime, int valueCount)
        {
        }

        public virtual void ResetColumnWidth()
        {
        }

        public virtual bool SaveData(string fileName)
        {
            return false;
        }

        public virtual void Dispose()
        {
        }

        protected void FireSelectionChanged()
        {
            if (SelectionChanged != null)
            {
                SelectionChanged();
            }
        }

        /// <summary>
        /// 加第valueCount个取值的一列：表头格中放样本状态与取值时间，表中为各通道的该个值
        /// </summary>
        protected void AddColumn(string strSampleStatus, string strTime, int valueCount, Grid headerGrid, DataGrid dataGrid)
        {
            SplitHeader header = new SplitHeader();
            header.TopContent = strSampleStatus ?? "";
            header.BottomContent = strTime ?? "";
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition());
            Grid.SetColumn(header, headerGrid.ColumnDefinitions.Count - 1);
            headerGrid.Children.Add(header);

            DataGridTextColumn column = new DataGridTextColumn();
            column.Binding = new Binding("SignalValues[" + (valueCount - 1) + "].Value");
            dataGrid.Columns.Add(column);

            ResetColumnWidth();
        }

        /// <summary>
        /// 存为文本(.txt)还是Excel表
        /// </summary>
        protected bool IsText(string fileName)
        {
            return string.Equals(System.IO.Path.GetExtension(fileName), ".txt", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 样本号表中通道的数据类型(应变花的类型，或单片的应力、基准)
        /// </summary>
        protected string GetDataType(BaseChannel channel)
        {
            if (channel is YBHChannel)
            {
                return (channel as YBHChannel).DataType;
            }
            if (channel is StrainChannel)
            {
                return (channel as StrainChannel).DataType;
            }
            return "";
        }

        protected double GetTotalWidth(DataGrid dataGrid)
        {
            return dataGrid.ActualWidth;
        }

        protected double GetTotal(List<double> list)
        {
            double total = 0;
            foreach (double width in list)
            {
                total += width;
            }
            return total;
        }

        /// <summary>
        /// 表头格的两行文字所需的宽度
        /// </summary>
        protected double GetMinWidth(SplitHeader header)
        {
            if (header == null)
            {
                return 0;
            }
            header.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return header.DesiredSize.Width;
        }
    }
}
