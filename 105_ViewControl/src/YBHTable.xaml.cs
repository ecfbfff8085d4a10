/*
 * Shows channels in a WPF DataGrid grouped by DisplayName and then DataType, forwards grid
 * selection changes to the base class, and exports the table to text or Excel. SetDataSource must
 * run before SaveData, because SaveData reads the ListCollectionView it installs. SaveData splits
 * the grouped channels into runs of equal DisplayName and takes the time points from the first
 * channel. It then hands both to one of four writers, chosen by the vertical flag in m_LoadParam
 * and by IsText on the file name. ResetColumnWidth keeps header grid column i and data grid column
 * i minus ValueColumnStartIndex at the same width.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.IO;

namespace ViewControl
{
    /// <summary>
    /// YBHTable.xaml 的交互逻辑
    /// </summary>
    public partial class YBHTable : BaseTable
    {
        // 标本性状列开始位置
        private const int ValueColumnStartIndex = 2;
        public YBHTable()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The handler is detached while the base class applies the parameters, so a
        /// SelectionChanged raised during that work is not forwarded. Pairing the removal with
        /// AddEvent also keeps exactly one subscription however often SetParam is called.
        /// </summary>
        public override void SetParam(LoadExperimentParam loadParam,bool isAnalysis)
        {
            RemoveEvent();
            base.SetParam(loadParam,isAnalysis);
            AddEvent();
        }

        private void AddEvent()
        {
            m_DataGrid.SelectionChanged += new SelectionChangedEventHandler(m_DataGrid_SelectionChanged);
        }

        private void RemoveEvent()
        {
            m_DataGrid.SelectionChanged -= m_DataGrid_SelectionChanged;
        }
        /// <summary>
        /// Relays every grid selection change through FireSelectionChanged; GetSelectChannel then
        /// reports which channel is selected.
        /// </summary>
        void m_DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FireSelectionChanged();
        }

        /// <summary>
        /// Returns null when nothing is selected, and also when the selected row is not a
        /// BaseChannel, since the as cast then yields null.
        /// </summary>
        public override BaseChannel GetSelectChannel()
        {
            if ( m_DataGrid.SelectedItem == null)
            {
                return null;
            }
            return m_DataGrid.SelectedItem as BaseChannel;
        }

        /// <summary>
        /// 设置显示数据表的数据
        /// </summary>
        public override void SetDataSource(ObservableCollection<BaseChannel> lstChannel)
        {
            // Wrapping the channels in a ListCollectionView groups the rows first by DisplayName
            // and within that by DataType; SaveData later enumerates this same view to get the
            // export order.
            ListCollectionView lcv = new ListCollectionView(lstChannel);
            lcv.GroupDescriptions.Add(new PropertyGroupDescription("DisplayName"));
            lcv.GroupDescriptions.Add(new PropertyGroupDescription("DataType"));
            m_DataGrid.ItemsSource = lcv;
        }

        public override void AddColumn(string strSampleStatus, string strTime, int valueCount)
        {
            // Delegates to the base overload, passing this table's header grid and data grid as
            // the targets.
            AddColumn(strSampleStatus, strTime, valueCount, columnHeaderGrid, m_DataGrid);
        }

        /// <summary>
        /// 改变时间大小后,重新设置表头与表内容对齐
        /// </summary>
        public override void ResetColumnWidth()
        {
            double totolW = m_MainPannelWidth - ybhNameGridColumn.Width.Value - dataTypeGridColumn.Width.Value;
            if (totolW < 0)
            {
                totolW = 0;
            }

            // Columns below ValueColumnStartIndex keep their width. Each later header column i
            // takes the minimum width reported by the SplitHeader child at index i, and data grid
            // column i minus 2 gets the same width, so header column 2 pairs with data column 0.
            for (int i = ValueColumnStartIndex; i < columnHeaderGrid.ColumnDefinitions.Count; i++)
            {
               double width = GetMinWidth(columnHeaderGrid.Children[i] as SplitHeader);

               columnHeaderGrid.ColumnDefinitions[i].Width = new GridLength(width, GridUnitType.Pixel);
               m_DataGrid.Columns[i - ValueColumnStartIndex].Width = new DataGridLength(width,DataGridLengthUnitType.Pixel);
            }
        }

        /// <summary>
        /// 保存数据到xls或txt
        /// </summary>
        public override bool SaveData(string fileName)
        {
            // Without the ListCollectionView that SetDataSource assigns, false is returned. Enumerating
            // the view yields channels in grouped order, so rows with the same DisplayName arrive next
            // to each other.
            ListCollectionView view = m_DataGrid.ItemsSource as ListCollectionView;
            if (view == null)
            {
                return false;
            }
            List<BaseChannel> lstChannel = new List<BaseChannel>();
            foreach (BaseChannel channel in view)
            {
                lstChannel.Add(channel);
            }

            // An empty view leaves nothing to export.
            if (lstChannel == null || lstChannel.Count == 0)
            {
                return false;
            }

            // Time points and sample statuses come only from the first channel. The vertical
            // writers index every channel's SignalValues by these positions, so a channel with
            // fewer values throws inside the writer and the save returns false.
            List<SignalValue> lstValue = lstChannel[0].SignalValues.ToList();
            if (lstValue == null || lstValue.Count == 0)
            {
                return false;
            }

            // Because the view is grouped by DisplayName, equal names are adjacent, so one pass
            // that compares each channel with the first member of the current run is enough: names
            // A, A, B become [[A, A], [B]].
            List<List<BaseChannel>> lstlstChannel = new List<List<BaseChannel>>();
            List<BaseChannel> lstTemp = new List<BaseChannel>();
            foreach (BaseChannel channel in lstChannel)
            {
                string strCurrentDisplayName = channel.DisplayName;
                if (lstTemp.Count == 0)
                {
                    lstTemp.Add(channel);
                    continue;
                }
                string strPreDisplayName = lstTemp[0].DisplayName;
                if (strCurrentDisplayName == strPreDisplayName)
                {
                    lstTemp.Add(channel);
                }
                else
                {
                    lstlstChannel.Add(lstTemp);
                    lstTemp = new List<BaseChannel>();
                    lstTemp.Add(channel);
                }
            }
            // The last run is added here, because inside the loop a run is added to the result
            // only when the name changes.
            if (lstTemp.Count > 0)
            {
                lstlstChannel.Add(lstTemp);
            }

            // m_IsVertical picks the layout and IsText picks text over Excel; all four writers
            // take the same inputs.
            bool bSaveToText = IsText(fileName);
            if (m_LoadParam.m_IsVertical)
            {
                if (bSaveToText)
                {
                    return SaveVertialText(lstValue, lstlstChannel, fileName);
                }
                else
                {
                    return SaveVertialExcel(lstValue, lstlstChannel, fileName);
                }
            }

            if (bSaveToText)
            {
                return SaveHorizonText(lstValue, lstlstChannel, fileName);
            }
            else
            {
                return SaveHorizonExcel(lstValue, lstlstChannel, fileName);
            }
        }

        /// <summary>
        /// 纵向保存成excel
        /// </summary>
        private bool SaveVertialExcel(List<SignalValue> lstValue, List<List<BaseChannel>> lstlstChannel, string fileName)
        {
            bool bSave = false;
            // Any exception, whether from Create, Save or a short SignalValues list, leaves bSave
            // false, and the finally block closes the Excel helper in every case.
            try
            {
                MSOffice.MSExcel.Create(false);

                MSOffice.MSExcel.SetCellValue(1, 2, ObdeVio.MultiLanguage.GetText(33198));
                MSOffice.MSExcel.SetCellValue(2, 1, ObdeVio.MultiLanguage.GetText(33206));
                MSOffice.MSExcel.SetCellValue(2, 2, ObdeVio.MultiLanguage.GetText(33199));

                // 显示项目内容
                int changeName = 3;
                // Each run gets consecutive columns from column 3. With runs [A, A] and [B], A's
                // name is merged over columns 3 to 4 and B's is in column 5, and row 2 under them
                // holds each channel's data type.
                for (int i = 0; i < lstlstChannel.Count; i++)
                {
                    List<BaseChannel> lstChannel = lstlstChannel[i];

                    int startColumn = changeName;
                    int endColumn = changeName + lstChannel.Count - 1;
                    MSOffice.MSExcel.SetMergeCellValue(1, startColumn, endColumn, lstChannel[0].DisplayName);

                    for (int j = 0; j < lstChannel.Count; j++)
                    {
                        BaseChannel channel = lstChannel[j];
                        string strType = GetDataType(channel);
                        MSOffice.MSExcel.SetCellValue(2, startColumn + j, strType);
                    }

                    // The next run starts in the column after the previous run's last column.
                    changeName = endColumn + 1;
                }

                int rowIndex = 3;
                // Each time point i takes two rows: 3 + 2i for the time and 4 + 2i for the sample
                // status, so i = 0 uses rows 3 and 4 and i = 1 uses rows 5 and 6.
                for (int i = 0; i < lstValue.Count; i++)
                {
                    // changeName is reset so that the values for every time point restart at
                    // column 3, in the same column order as the header.
                    changeName = 3;

                    int timeRow = rowIndex + 2 * i;
                    int sampleRow = timeRow + 1;
                    // The leading apostrophe makes Excel store the time as text instead of
                    // converting it.
                    MSOffice.MSExcel.SetCellValue(timeRow, 1, "'" + lstValue[i].GetValueTime);
                    MSOffice.MSExcel.SetCellValue(sampleRow, 1, lstValue[i].SampleStatus);

                    for (int j = 0; j < lstlstChannel.Count; j++)
                    {
                        List<BaseChannel> lstChannel = lstlstChannel[j];
                        for (int n = 0; n < lstChannel.Count; n++)
                        {
                            BaseChannel channel = lstChannel[n];
                            // Each value is given both the time row and the sample row, so it
                            // spans the two rows of its time point in its channel's column.
                            MSOffice.MSExcel.SetMergeRowValue(timeRow, sampleRow, changeName, channel.SignalValues[i].Value.ToString());
                            changeName++;
                        }
                    }
                }

                MSOffice.MSExcel.Save(fileName, true);
                bSave = true;
            }
            catch 
            {

            }
            finally
            {
                MSOffice.MSExcel.Close();
            }
            return bSave;
        }

        /// <summary>
        /// 纵向保存成txt
        /// </summary>
        private bool SaveVertialText(List<SignalValue> lstValue, List<List<BaseChannel>> lstlstChannel, string fileName)
        {
            bool bSave = false;
            StreamWriter sw = null;
            try
            {
                // The false argument overwrites an existing file instead of appending to it.
                sw = new StreamWriter(fileName, false);

                // First line: an empty field and a label, then the DisplayName under the first
                // channel of each run with empty fields under the rest, so each name sits above
                // its run's first data type.
                sw.Write(m_StrFormat, "");
                sw.Write(m_StrFormat, ObdeVio.MultiLanguage.GetText(33198));
                for (int i = 0; i < lstlstChannel.Count; i++)
                {
                    List<BaseChannel> lstChannel = lstlstChannel[i];

                    for (int j = 0; j < lstChannel.Count; j++)
                    {
                        if (j == 0)
                        {
                            BaseChannel channel = lstChannel[0];
                            string strDisplayName = channel.DisplayName;
                            sw.Write(m_StrFormat, strDisplayName);
                        }
                        else
                        {
                            sw.Write(m_StrFormat, "");
                        }
                    }
                }
                sw.WriteLine();

                // 写两个头信息
                sw.Write(m_StrFormat, ObdeVio.MultiLanguage.GetText(33206));
                sw.Write(m_StrFormat, ObdeVio.MultiLanguage.GetText(33199));

                // Second line: two labels, then one data type per channel, in the same channel
                // order as the names above.
                for (int i = 0; i < lstlstChannel.Count; i++)
                {
                    List<BaseChannel> lstChannel = lstlstChannel[i];

                    for (int j = 0; j < lstChannel.Count; j++)
                    {
                        BaseChannel channel = lstChannel[j];
                        string strType = GetDataType(channel);
                        sw.Write(m_StrFormat, strType);
                    }
                }
                sw.WriteLine();

                // Each time point writes one line holding the time, an empty field and every
                // channel's value, then a separate line holding only the sample status.
                for (int i = 0; i < lstValue.Count; i++)
                {
                    sw.Write(m_StrFormat, lstValue[i].GetValueTime);
                    sw.Write(m_StrFormat, "");

                    for (int j = 0; j < lstlstChannel.Count; j++)
                    {
                        List<BaseChannel> lstChannel = lstlstChannel[j];

                        for (int n = 0; n < lstChannel.Count; n++)
                        {
                            BaseChannel channel = lstChannel[n];
                            sw.Write(m_StrFormat, channel.SignalValues[i].Value.ToString());
                        }
                    }

                    sw.WriteLine();
                    sw.Write(m_StrFormat, lstValue[i].SampleStatus);
                    sw.WriteLine();

                }

                bSave = true;
            }
            catch
            {
            }
            finally
            {
                // Close and Dispose run only when the writer was created; if the constructor
                // threw, sw is still null.
                if (sw != null)
                {
                    sw.Close();
                    sw.Dispose();
                }
            }
            return bSave;
        }

        /// <summary>
        /// 横向保持成excel
        /// </summary>
        private bool SaveHorizonExcel(List<SignalValue> lstValue, List<List<BaseChannel>> lstlstChannel, string fileName)
        {
            bool bSave = false;
            try
            {
                MSOffice.MSExcel.Create(false);

                // Transposed layout: columns 1 and 2 start with the two labels, each spread over
                // rows 1 to 2, and the time points run across the columns from column 3.
                MSOffice.MSExcel.SetMergeRowValue(1, 2, 1, ObdeVio.MultiLanguage.GetText(33198));
                MSOffice.MSExcel.SetMergeRowValue(1, 2, 2, ObdeVio.MultiLanguage.GetText(33199));

                // 显示时间
                int rowIndex = 3;
                // Time point i goes in column 3 + i, with the time in row 1 and the sample status
                // in row 2.
                for (int i = 0; i < lstValue.Count; i++)
                {
                    MSOffice.MSExcel.SetCellValue(1, rowIndex + i, "'" + lstValue[i].GetValueTime);
                    MSOffice.MSExcel.SetCellValue(2, rowIndex + i, lstValue[i].SampleStatus);
                }

                // 显示项目内容
                int changeName = 3;
                // Each run takes consecutive rows from row 3. With runs [A, A] and [B], A's name
                // is merged in column 1 over rows 3 to 4 and B's is in row 5, while column 2 holds
                // each channel's data type.
                for (int i = 0; i < lstlstChannel.Count; i++)
                {
                    List<BaseChannel> lstChannel = lstlstChannel[i];
                    if (lstChannel.Count == 0)
                    {
                        continue;
                    }
                    string strDisplayName = lstChannel[0].DisplayName;
                    int iChannelCount = lstChannel.Count;

                    MSOffice.MSExcel.SetMergeRowValue(changeName, changeName + iChannelCount - 1, 1, strDisplayName);

                    for (int n = 0; n < iChannelCount; n++)
                    {
                        BaseChannel channel = lstChannel[n];
                        string strType = GetDataType(channel);

                        MSOffice.MSExcel.SetCellValue(changeName + n, 2, strType);

                        // 设置值
                        for (int j = 0; j < channel.SignalValues.Count; j++)
                        {
                            // Values use each channel's own count, so a channel longer than the
                            // first one writes past the last time column instead of failing.
                            MSOffice.MSExcel.SetCellValue(changeName+n, rowIndex + j, channel.SignalValues[j].Value.ToString());
                        }
                    }

                    // 改变开始行位置
                    changeName += iChannelCount;
                }

                MSOffice.MSExcel.Save(fileName, true);
                bSave = true;

            }
            catch
            {
            }
            finally
            {
                MSOffice.MSExcel.Close();
            }
            return bSave;
        }

        /// <summary>
        /// 横向保持成txt
        /// </summary>
        private bool SaveHorizonText(List<SignalValue> lstValue, List<List<BaseChannel>> lstlstChannel, string fileName)
        {
            bool bSave = false;
            StreamWriter sw = null;
            try
            {
                sw = new StreamWriter(fileName, false);

                // Line one holds two labels and then each time; line two holds two empty fields
                // and then each sample status, so times and statuses sit over the value columns.
                sw.Write(m_StrFormat, ObdeVio.MultiLanguage.GetText(33198));
                sw.Write(m_StrFormat, ObdeVio.MultiLanguage.GetText(33199));

                for (int i = 0; i < lstValue.Count; i++)
                {
                    sw.Write(m_StrFormat, lstValue[i].GetValueTime);
                }
                sw.WriteLine();

                // 写两个头信息
                sw.Write(m_StrFormat, "");
                sw.Write(m_StrFormat, "");
                for (int i = 0; i < lstValue.Count; i++)
                {
                    sw.Write(m_StrFormat, lstValue[i].SampleStatus);
                }
                sw.WriteLine();

                // 显示项目内容
                for (int i = 0; i < lstlstChannel.Count; i++)
                {
                    List<BaseChannel> lstChannel = lstlstChannel[i];
                    if (lstChannel.Count == 0)
                    {
                        continue;
                    }
                    int iChannelCount = lstChannel.Count;

                    // One line per channel. The run's DisplayName appears only on the middle
                    // channel, at index count / 2 with integer division, and other channels get an
                    // empty field there; counts 1, 2 and 3 put the name at indexes 0, 1 and 1.
                    for (int n = 0; n < iChannelCount; n++)
                    {
                        if (n == iChannelCount / 2)
                        {
                            string strDisplayName = lstChannel[0].DisplayName;
                            sw.Write(m_StrFormat, strDisplayName);
                        }
                        else
                        {
                            sw.Write(m_StrFormat, "");
                        }

                        BaseChannel channel = lstChannel[n];

                        string strType = GetDataType(channel);
                        sw.Write(m_StrFormat, strType);

                        // As in the Excel writer, each channel writes all of its own values.
                        for (int j = 0; j < channel.SignalValues.Count; j++)
                        {
                            sw.Write(m_StrFormat, channel.SignalValues[j].Value.ToString());
                        }

                        sw.WriteLine();
                    }

                }
                bSave = true;
            }
            catch
            {
            }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                    sw.Dispose();
                }
            }
            return bSave;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public override void Dispose()
        {
        }
    }
}
