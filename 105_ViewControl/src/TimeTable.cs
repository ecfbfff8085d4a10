/*
 * Shows channels in a data grid with a parallel header grid of SplitHeader cells, sizes the
 * columns, and exports the shown values to text or Excel. SetParam and Dispose manage the single
 * SelectionChanged subscription that forwards grid selection to FireSelectionChanged.
 * ResetColumnWidth computes one width per grid column and writes it to both grids, which must line
 * up by index. SaveData takes the channels from ItemsSource and picks one of four writers by
 * m_IsVertical and by IsText on the file name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;






using System.IO;
using ObdeVio;
using MSOffice;

namespace ViewControl
{
    public partial class TimeTable : BaseTable
    {
        /// <summary>
        /// Starting width of column 1; ResetColumnWidth adds any surplus grid width to this column.
        /// </summary>
        const int UnitColumnWidth = 60;
        /// <summary>
        /// Lower bound for column 2, used only when neither m_IsModifyData nor analysis mode is
        /// set.
        /// </summary>
        const int RealTimeColumnMinWidth = 100;
        const int ColumnCountBeforeRealTime = 2;

        public TimeTable()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The handler is detached while the base class applies the settings, so changes made there
        /// raise no selection event. Removing it before adding it back keeps exactly one
        /// subscription however often SetParam is called.
        /// </summary>
        public override void SetParam(LoadExperimentParam loadParam, bool isAnalysis)
        {
            RemoveEvent();
            base.SetParam(loadParam, isAnalysis);
            AddEvent();
        }

        void AddEvent()
        {
            m_DataGrid.SelectionChanged += m_DataGrid_SelectionChanged;
        }

        void RemoveEvent()
        {
            m_DataGrid.SelectionChanged -= m_DataGrid_SelectionChanged;
        }

        void m_DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FireSelectionChanged();
        }

        /// <summary>
        /// Returns null when nothing is selected or when the selected row is not a BaseChannel.
        /// </summary>
        public override BaseChannel GetSelectChannel()
        {
            if (m_DataGrid.SelectedItem == null)
            {
                return null;
            }

            return m_DataGrid.SelectedItem as BaseChannel;
        }

        public override void SetDataSource(ObservableCollection<BaseChannel> lstChannel)
        {
            m_DataGrid.ItemsSource = lstChannel;
        }

        public override void AddColumn(string strSampleStatus, string strTime, int valueCount)
        {
            base.AddColumn(strSampleStatus, strTime, valueCount, columnHeaderGrid, m_DataGrid);
        }

        /// <summary>
        /// Columns 0 and 1 take the channel column width and 60. In modify or analysis mode, column
        /// 2 is hidden at width 0 and columns 3 onward share the rest of m_MainPannelWidth.
        /// Otherwise columns 2 onward share it. Each shared column gets the larger of the even
        /// share and its own minimum.
        /// </summary>
        public override void ResetColumnWidth()
        {
            bool isAnalysis = m_IsAnalysis;
            bool isModifyData = m_LoadParam.m_IsModifyData;

            int lastFixColumnIndex = 2;
            double totalWodth = GetTotalWidth(m_DataGrid);

            ObservableCollection<DataGridColumn> lstColumns = m_DataGrid.Columns;
            int columnCount = lstColumns.Count;

            List<double> list = new List<double>();
            list.Add(channelColumn.Width.Value);
            list.Add(UnitColumnWidth);
            if (isModifyData || isAnalysis)
            {
                list.Add(0);
                if (columnCount > lastFixColumnIndex + 1)
                {
                    // Example: panel 700 and channel column 120 leave 700 − 180 = 520. With 6
                    // columns, 3 of them share it at about 173.3 each, unless a header needs more.
                    double remainWidth = m_MainPannelWidth - GetTotal(list);
                    // When the fixed columns already exceed the panel, each shared column falls
                    // back to its own minimum width.
                    if (remainWidth < 0)
                    {
                        remainWidth = 0;
                    }

                    int averageColumnCount = columnCount - lastFixColumnIndex - 1;
                    double averageColumnWidth = remainWidth / averageColumnCount;

                    for (int i = lastFixColumnIndex + 1; i < columnCount; i++)
                    {
                        double minWidth = GetMinWidth(columnHeaderGrid.Children[i] as SplitHeader);

                        double width = averageColumnWidth > minWidth ? averageColumnWidth : minWidth;
                        list.Add(width);
                    }
                }
            }
            else
            {
                double remainWidth = m_MainPannelWidth - GetTotal(list);
                if (remainWidth < 0)
                {
                    remainWidth = 0;
                }

                // Same example in this branch: 520 shared by columns 2 to 5 gives 130 each, which
                // is above column 2's floor of 100.
                double averageColumnWidth = remainWidth / (columnCount - lastFixColumnIndex);

                for (int i = lastFixColumnIndex; i < columnCount; i++)
                {
                    double minWidth = 0;
                    if (i == lastFixColumnIndex)
                    {
                        minWidth = RealTimeColumnMinWidth;
                    }
                    else
                    {
                        minWidth = GetMinWidth(columnHeaderGrid.Children[i] as SplitHeader);
                    }

                    double width = averageColumnWidth > minWidth ? averageColumnWidth : minWidth;
                    list.Add(width);
                }
            }

            // If the grid is wider than the summed widths, the difference goes to column 1 so the
            // columns fill the grid. Example: a grid of 800 and a sum of 700 turn 60 into 160.
            double listTotalWidth = GetTotal(list);
            double dataColumnWidth = list[1];
            if (totalWodth > listTotalWidth)
            {
                dataColumnWidth += totalWodth - listTotalWidth;
            }

            list[1] = dataColumnWidth;

            // Giving each grid column and its header column definition the same pixel width keeps
            // the headers aligned with the cells. Both list and ColumnDefinitions need an entry
            // for every grid column.
            for (int i = 0; i < lstColumns.Count; i++)
            {
                DataGridColumn column = lstColumns[i];
                column.Width = list[i];
                columnHeaderGrid.ColumnDefinitions[i].Width = new GridLength(list[i], GridUnitType.Pixel);
            }
        }

        //保存显示数据文件
        public override bool SaveData(String fileName)
        {
            // Returns false when ItemsSource is not an ObservableCollection of BaseChannel or
            // holds no channels.
            ObservableCollection<BaseChannel> source = m_DataGrid.ItemsSource as ObservableCollection<BaseChannel>;
            List<BaseChannel> channels = source == null ? null : source.ToList();
            if (channels == null || channels.Count == 0)
            {
                return false;
            }

            // The first channel's values supply the times and statuses for the whole file. An
            // empty first channel means nothing is saved.
            List<SignalValue> values = channels[0].SignalValues.ToList();
            if (values == null || values.Count == 0)
            {
                return false;
            }

            bool isText = IsText(fileName);
            if (m_LoadParam.m_IsVertical)
            {
                if (isText)
                {
                    return SaveVerticalText(channels, values, fileName);
                }
                else
                {
                    return SaveVerticalExcel(channels, values, fileName);
                }
            }
            else
            {
                if (isText)
                {
                    return SaveHorizonText(channels, values, fileName);
                }
                else
                {
                    return SaveHorizonExcel(channels, values, fileName);
                }
            }
        }


        /// <summary>
        /// Writes one column per channel from column 2, with names in row 1 and units in row 2.
        /// From row 3, each sample gets two rows: time above status in column 1, and each value
        /// merged over both rows. Example: sample 0 uses rows 3–4 and sample 1 uses rows 5–6.
        /// </summary>
        bool SaveVerticalExcel(List<BaseChannel> lstChannel, List<SignalValue> lstValue, String fileName)
        {

            bool isSuccess = false;



            try
            {
                MSExcel.Create(false);

                int beginColumn = 2;
                for (int i = 0; i < lstChannel.Count; i++)
                {
                    BaseChannel channel = lstChannel[i];
                    MSExcel.SetCellValue(1, beginColumn + i, channel.DisplayName);
                    MSExcel.SetCellValue(2, beginColumn + i, channel.ChannelUnit);
                }

                MSExcel.SetCellValue(2, 1, MultiLanguage.GetText((int)MultiLanguageRes.CMN_hour));

                int beginRow = 3;
                for (int i = 0; i < lstValue.Count; i++)
                {
                    int rowBegin = beginRow + 2 * i;
                    int rowEnd = beginRow + 2 * i + 1;

                    // The leading apostrophe makes Excel keep the time as text instead of
                    // converting it.
                    MSExcel.SetCellValue(rowBegin, 1, "'" + lstValue[i].GetValueTime);
                    MSExcel.SetCellValue(rowEnd, 1, lstValue[i].SampleStatus);


                    for (int k = 0; k < lstChannel.Count; k++)
                    {
                        MSExcel.SetMergeRowValue(rowBegin, rowEnd, beginColumn + k, lstChannel[k].SignalValues[i].Value.ToString());
                    }
                }

                MSExcel.Save(fileName, true);

                isSuccess = true;
            }
            catch
            {
            }
            finally
            {
                // Runs whether the save succeeded or threw; the catch swallows any exception, so
                // the caller only sees false.
                MSExcel.Close();
            }

            return isSuccess;
        }

        /// <summary>
        /// Text form of the vertical layout, with each cell written through m_StrFormat. The first
        /// line holds an empty cell and the channel names, the second the hour label and the units.
        /// Then each sample gets one line with its time and values, followed by one line with its
        /// status alone.
        /// </summary>
        bool SaveVerticalText(List<BaseChannel> lstChannel, List<SignalValue> lstValue, String fileName)
        {
            bool isSuccess = false;
            StreamWriter sw = null;

            try
            {
                // Passing false overwrites any existing file. Text written before an exception is
                // still flushed by Close in finally, so a failed save can leave a partial file.
                sw = new StreamWriter(fileName, false);
                sw.Write(m_StrFormat, "");
                for (int i = 0; i < lstChannel.Count; i++)
                {
                    BaseChannel item = lstChannel[i];
                    sw.Write(m_StrFormat, item.DisplayName);
                }
                sw.WriteLine();
                sw.Write(m_StrFormat, MultiLanguage.GetText((int)MultiLanguageRes.CMN_hour));

                for (int i = 0; i < lstChannel.Count; i++)
                {
                    BaseChannel item = lstChannel[i];
                    sw.Write(m_StrFormat, item.ChannelUnit);
                }

                sw.WriteLine();

                for (int i = 0; i < lstValue.Count; i++)
                {
                    sw.Write(m_StrFormat, lstValue[i].GetValueTime);
                    for (int j = 0; j < lstChannel.Count; j++)
                    {
                        sw.Write(m_StrFormat, lstChannel[j].SignalValues[i].Value.ToString());
                    }

                    sw.WriteLine();
                    sw.Write(m_StrFormat, lstValue[i].SampleStatus);
                    sw.WriteLine();
                }

                isSuccess = true;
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

            return isSuccess;
        }


        /// <summary>
        /// Rows 1–2 of columns 1 and 2 are merged label cells. From column 3, each sample gets a
        /// column with its time in row 1 and its status in row 2. From row 3, each channel gets a
        /// row with its name, unit and as many values as it holds. Example: channel 1's first value
        /// lands in row 4, column 3.
        /// </summary>
        bool SaveHorizonExcel(List<BaseChannel> lstChannel, List<SignalValue> lstValue, String fileName)
        {

            bool isSuccess = false;

            try
            {
                MSExcel.Create(false);
                MSExcel.SetMergeRowValue(1, 2, 1, MultiLanguage.GetText((int)MultiLanguageRes.TIME_PLOT_XML_Channel));
                MSExcel.SetMergeRowValue(1, 2, 2, MultiLanguage.GetText((int)MultiLanguageRes.TIME_PLOT_XML_Unit));

                int beginColumn = 3;

                for (int i = 0; i < lstValue.Count; i++)
                {
                    MSExcel.SetCellValue(1, beginColumn + i, "'" + lstValue[i].GetValueTime);
                    MSExcel.SetCellValue(2, beginColumn + i, lstValue[i].SampleStatus);
                }

                int beginRow = 3;
                for (int i = 0; i < lstChannel.Count; i++)
                {
                    BaseChannel channel = lstChannel[i];
                    MSExcel.SetCellValue(beginRow + i, 1, channel.DisplayName);
                    MSExcel.SetCellValue(beginRow + i, 2, channel.ChannelUnit);

                    for (int k = 0; k < channel.SignalValues.Count; k++)
                    {
                        MSExcel.SetCellValue(beginRow + i, beginColumn + k, channel.SignalValues[k].Value.ToString());
                    }
                }

                MSExcel.Save(fileName, true);
                isSuccess = true;
            }
            catch
            {
            }
            finally
            {
                MSExcel.Close();
            }

            return isSuccess;
        }


        /// <summary>
        /// Text form of the horizontal layout: a label line with the times, a status line starting
        /// with two empty cells, then one line per channel with its name, unit and values.
        /// </summary>
        bool SaveHorizonText(List<BaseChannel> lstChannel, List<SignalValue> lstValue, String fileName)
        {

            bool isSuccess = false;
            StreamWriter sw = null;

            try
            {
                sw = new StreamWriter(fileName, false);
                sw.Write(m_StrFormat, MultiLanguage.GetText((int)MultiLanguageRes.TIME_PLOT_XML_Channel));
                sw.Write(m_StrFormat, MultiLanguage.GetText((int)MultiLanguageRes.TIME_PLOT_XML_Unit));

                for (int i = 0; i < lstValue.Count; i++)
                {
                    sw.Write(m_StrFormat, lstValue[i].GetValueTime);
                }

                sw.WriteLine();
                sw.Write(m_StrFormat, "");
                sw.Write(m_StrFormat, "");

                for (int i = 0; i < lstValue.Count; i++)
                {
                    sw.Write(m_StrFormat, lstValue[i].SampleStatus);
                }

                sw.WriteLine();

                for (int i = 0; i < lstChannel.Count; i++)
                {
                    BaseChannel channel = lstChannel[i];

                    sw.Write(m_StrFormat, channel.DisplayName);
                    sw.Write(m_StrFormat, channel.ChannelUnit);

                    for (int k = 0; k < channel.SignalValues.Count; k++)
                    {
                        sw.Write(m_StrFormat, channel.SignalValues[k].Value.ToString());
                    }

                    sw.WriteLine();
                }

                isSuccess = true;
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

            return isSuccess;
        }

        /// <summary>
        /// Detaches the selection handler so the grid no longer calls FireSelectionChanged on this
        /// table.
        /// </summary>
        public override void Dispose()
        {
            RemoveEvent();
        }
    }
}
