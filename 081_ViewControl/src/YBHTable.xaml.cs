/*
 * Shows channel values in a grid hosted in a panel and exports paged records to text or Excel.
 * SetParam and SetDataSource both redraw the header between LockDraw and StartDraw. SetDataSource
 * then grows the grid by one row per channel and one column per value of the first channel.
 * SaveData pulls each page through the ReadRecord callback and groups adjacent channels that share
 * a display name. It writes each page in vertical or horizontal layout, depending on
 * m_LoadParam.m_IsVertical, reporting progress per page and stopping when m_IsExportCanceled is
 * set.
 */
using AnalysisInterface;
using CommonInterface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ViewControl
{
    /// <summary>
    /// 使用Grid控件进行显示
    /// </summary>
    public partial class YBHTable : BaseTable
    {
        public YBHTable()
        {
            InitializeComponent();
            // The grid is placed in the panel here; Dispose clears the panel before disposing the
            // host.
            m_Panel.Controls.Add(m_MsGrid);
        }
        /// <summary>
        /// 设置外观样式
        /// </summary>
        /// <param name="mainController"></param>
        /// <param name="loadParam"></param>
        /// <param name="isAnalysis"></param>
        public override void SetParam(Common.IMainController mainController, LoadExperimentParam loadParam,
            bool isAnalysis)
        {
            // The base call comes first so the stored parameters are in place when DrawHeader
            // runs.
            base.SetParam(mainController, loadParam, isAnalysis); //保存参数
            LockDraw();
            DrawHeader();
            StartDraw();
        }
        /// <summary>
        /// 更新数据内容,需要考虑批次号还需要支持垂直显示与水平显示
        /// </summary>
        /// <param name="lstChannel"></param>
        public override void SetDataSource(List<BaseChannel> lstChannel)
        {
            // The base call stores the channels before the header and rows are rebuilt.
            base.SetDataSource(lstChannel); //保存通道
            LockDraw();
            DrawHeader(); //再绘制一次头部，防止头部信息丢失
            int chanCount = lstChannel.Count;
            int valueCount = 0;
            if (chanCount > 0)
            {
                valueCount = lstChannel[0].SignalValues.Count; //由于切口值垂直时，值数是一直增加的，因此以第一个通道的值为基准
            }
            // The grid grows from its current size. Channel rows start at FixedRows, so channel i
            // lands on row FixedRows + i.
            this.DataGrid.Rows += chanCount;
            this.DataGrid.Cols += valueCount;
            int startRow = DataGrid.FixedRows; //起始行
            //更新
            for (int i = 0; i < chanCount; i++)
            {
                int row = startRow + i;
                var chan = lstChannel[i];
                // Each channel is treated as a YBHChannel to fill the first two columns with its
                // display name and data type.
                YBHChannel wpfChannel = chan as YBHChannel;
                DataGrid.set_TextMatrix(row, 0, wpfChannel.DisplayName); //通道
                DataGrid.set_TextMatrix(row, 1, wpfChannel.DataType); //数据类型
            }
            // Enables merging on the channel-name column, so repeated names next to each other can
            // show as one block.
            DataGrid.set_MergeCol(0, true);
            RefreshRealOrBalanceValueInternal(); //刷新值列................
            DrawValues();
            // With no channels, ClearFirstRow runs after the value columns are drawn.
            if (chanCount==0)
            {
                ClearFirstRow();
            }
            StartDraw();
        }
        /// <summary>
        /// 考虑当前已指定了需要的通道，根据指定的通道读取
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="totalPageCount"></param>
        /// <param name="ReadRecord"></param>
        /// <returns></returns>
        public override bool SaveData(string fileName, long totalPageCount,Func<long,List<BaseChannel>> ReadRecord)
        {
            // Stays false when an exception is swallowed by either branch's catch, so callers see
            // failure only as a false return.
            bool result = false;
            // IsText chooses the output format from the file name; any name it rejects goes to the
            // Excel branch.
            bool isText = IsText(fileName);
            if (isText) //使用数据导出
            {
                StreamWriter sw = new StreamWriter(fileName, false);
                try
                {
                    StartProcessBar();
                    // Pages are numbered from 1 for ReadRecord. The percent counts the page being
                    // read, so with 4 pages the bar shows 25, 50, 75 and 100.
                    for (long i = 0; i < totalPageCount; i++)
                    {
                        if (m_IsExportCanceled)
                        {
                            break;
                        }
                        int percent = (int)((i + 1) * 100f / totalPageCount);
                        DisplayProcessBar(percent, "");
                        List<BaseChannel> lstChannel = ReadRecord(i + 1);
                        // Pages with no channels, or whose first channel has no values, are
                        // skipped and add nothing to the file.
                        if (lstChannel == null)
                        {
                            continue;
                        }
                        if (lstChannel.Count == 0)
                        {
                            continue;
                        }
                        var lstValue = lstChannel[0].SignalValues; //以第一个通道作为值基准
                        if (lstValue == null)
                        {
                            continue;
                        }
                        if (lstValue.Count == 0)
                        {
                            continue;
                        }
                        List<List<BaseChannel>> lstlstChannel = GetGroupChannels(lstChannel);
                        if (m_LoadParam.m_IsVertical)
                        {
                            // A failed page write returns false at once; the finally block still
                            // closes the writer and the progress bar.
                            if (!SaveVertialText(lstValue, lstlstChannel, sw))
                            {
                                return false;
                            }
                        }
                        else
                        {
                            if (!SaveHorizonText(lstValue, lstlstChannel, sw))
                            {
                                return false;
                            }
                        }
                        BaseChannel.ClearData(lstChannel);
                        BaseChannel.ClearData(lstlstChannel);
                    }
                    // Also reached after a cancel, so a cancelled export returns true with the
                    // pages written so far.
                    result = true;
                }
                catch
                { }
                finally
                {
                    sw.Close();
                    CloseProcessBar();
                }
            }
            else//excel导出
            {
                var writer = new OfficeReport.Excel.OpenXmlExcel();
                try
                {
                    StartProcessBar();
                    // One sheet is created per page up front. SetSheetIndex selects the page's
                    // sheet before the page is read, so a skipped page leaves its sheet empty.
                    writer.CreateExcel(fileName, (int)totalPageCount);
                    for (int i = 0; i < totalPageCount; i++)
                    {
                        if (m_IsExportCanceled)
                        {
                            break;
                        }
                        int percent = (int)((i + 1) * 100f / totalPageCount);
                        DisplayProcessBar(percent, "");
                        writer.SetSheetIndex(i + 1);
                        // Uses the same 1-based page number as the text branch.
                        List<BaseChannel> lstChannel = ReadRecord(i + 1);
                        if (lstChannel == null)
                        {
                            continue;
                        }
                        if (lstChannel.Count == 0)
                        {
                            continue;
                        }
                        var lstValue = lstChannel[0].SignalValues; //以第一个通道作为值基准
                        if (lstValue == null)
                        {
                            continue;
                        }
                        if (lstValue.Count == 0)
                        {
                            continue;
                        }
                        List<List<BaseChannel>> lstlstChannel = GetGroupChannels(lstChannel);
                        // Builds the whole page as rows in memory, then writes them through
                        // AddRow.
                        var content = GetExcelExportContent(lstlstChannel, lstValue, m_LoadParam.m_IsVertical);
                        AddRow(content, writer);
                        content.Clear();
                        BaseChannel.ClearData(lstChannel);
                        BaseChannel.ClearData(lstlstChannel);
                    }
                    result = true;
                }
                catch (Exception)
                { }
                finally
                {
                    writer.Close();
                    CloseProcessBar();
                }
            }
            return result;
        }
        /// <summary>
        /// 将通道按照通道名进行分组
        /// </summary>
        /// <param name="lstChannel"></param>
        /// <returns></returns>
        static List<List<BaseChannel>> GetGroupChannels(List<BaseChannel> lstChannel)
        {
            // Groups only consecutive channels with equal display names: A, A, B, A gives [A, A],
            // [B], [A]. An empty input gives an empty list.
            List<List<BaseChannel>> lstlstChannel = new List<List<BaseChannel>>(); //分组后的通道
            List<BaseChannel> lstGroup = new List<BaseChannel>(); //临时存储每项的组
            foreach (BaseChannel chan in lstChannel)
            {
                string displayName = chan.DisplayName; //展示名
                if (lstGroup.Count == 0) //当前无数据，加入。此处需要考虑只有一行，则设置 lstGroup为空的情况
                {
                    lstGroup.Add(chan);
                }
                else
                {
                    //比较，如果与存储的展示名不同，则调整到lstlstChannel中，换为下一组
                    string tagName = lstGroup[0].DisplayName;
                    if (displayName == tagName)
                    {
                        lstGroup.Add(chan);
                    }
                    else
                    {
                        // When the name changes, the finished group is stored and a new group
                        // starts with the current channel.
                        lstlstChannel.Add(lstGroup);
                        lstGroup = new List<BaseChannel>();
                        lstGroup.Add(chan);
                    }
                }
            }
            // The last group is never stored inside the loop, so it is added here.
            if (lstGroup.Count > 0 && !lstlstChannel.Contains(lstGroup))
            {
                lstlstChannel.Add(lstGroup);
            }
            return lstlstChannel;
        }
        
        /// <summary>
        /// Vertical layout. The first row puts each group's name over its first column, with blanks
        /// over the rest, and the second row lists data types. Each value index then gets a row
        /// with its time and all channel values, followed by a row with its sample status. Any
        /// exception, such as a channel with fewer values than the first channel, makes this return
        /// false.
        /// </summary>
        bool SaveVertialText(List<SignalValue> lstValue, List<List<BaseChannel>> lstlstChannel, StreamWriter sw)
        {
            bool result = false;
            try
            {
                //第一行
                sw.Write(m_StrFormat, ObdeVio.MultiLanguage.GetText(38798));
                for (int i = 0; i < lstlstChannel.Count; i++)
                {
                    List<BaseChannel> lstChannel = lstlstChannel[i];
                    for (int j = 0; j < lstChannel.Count; j++)
                    {
                        if (j == 0)
                        {
                            BaseChannel baseChannel = lstChannel[j];
                            sw.Write(m_StrFormat, baseChannel.DisplayName);
                        }
                        else
                        {
                            sw.Write(m_StrFormat, "");
                        }
                    }
                }
                sw.WriteLine();
                //第二行
                sw.Write(m_StrFormat, ObdeVio.MultiLanguage.GetText(38799));
                for (int i = 0; i < lstlstChannel.Count; i++)
                {
                    List<BaseChannel> lstChannel = lstlstChannel[i];
                    for (int j = 0; j < lstChannel.Count; j++)
                    {
                        BaseChannel wpfChannel = lstChannel[j];
                        string dataType = GetDataType(wpfChannel);
                        sw.Write(m_StrFormat, dataType);
                    }
                }
                sw.WriteLine();
                //第三行开始的值
                for (int i = 0; i < lstValue.Count; i++)
                {
                    // lstValue comes from the first channel, so its length sets the number of
                    // rows, and every channel is indexed with the same i.
                    sw.Write(m_StrFormat, lstValue[i].GetValueTime);
                    for (int j = 0; j < lstlstChannel.Count; j++)
                    {
                        List<BaseChannel> lstChannel = lstlstChannel[j];
                        for (int k = 0; k < lstChannel.Count; k++)
                        {
                            BaseChannel wpfChannel = lstChannel[k];
                            sw.Write(m_StrFormat, wpfChannel.SignalValues[i].Value.ToString());
                        }
                    }
                    sw.WriteLine();
                    sw.Write(m_StrFormat, lstValue[i].SampleStatus);
                    sw.WriteLine();
                }
                result = true;
            }
            catch
            { }
            return result;
        }
        /// <summary>
        /// Horizontal layout. Two header rows carry the value times and the sample statuses, then
        /// each channel gets a row with its data type and all of its own values. Exceptions are
        /// swallowed and reported as false.
        /// </summary>
        bool SaveHorizonText(List<SignalValue> lstValue, List<List<BaseChannel>> lstlstChannel, StreamWriter sw)
        {
            bool result = false;
            try
            {
                //第一行
                sw.Write(m_StrFormat, ObdeVio.MultiLanguage.GetText(38798));
                sw.Write(m_StrFormat, ObdeVio.MultiLanguage.GetText(38799));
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
                for (int i = 0; i < lstlstChannel.Count; i++)
                {
                    List<BaseChannel> lstChannel = lstlstChannel[i];
                    if (lstChannel.Count == 0)
                    {
                        continue;
                    }
                    int halfRowCount = lstChannel.Count;
                    for (int j = 0; j < halfRowCount; j++) //上半部分
                    {
                        // The group name goes on the middle row: row index 1 for 3 channels, index
                        // 1 for 2 channels, index 0 for 1 channel. Every other row gets a blank
                        // first cell.
                        if (j == halfRowCount / 2)
                        {
                            string displayName = lstChannel[0].DisplayName;
                            sw.Write(m_StrFormat, displayName);
                        }
                        else
                        {
                            sw.Write(m_StrFormat, "");
                        }
                        BaseChannel wpfChannel = lstChannel[j];
                        string dataType = GetDataType(wpfChannel);
                        sw.Write(m_StrFormat, dataType);
                        // Writes every value the channel holds, not limited to the first channel's
                        // value count.
                        for (int k = 0; k < wpfChannel.SignalValues.Count; k++)
                        {
                            sw.Write(m_StrFormat, wpfChannel.SignalValues[k].Value.ToString());
                        }
                        sw.WriteLine();
                    }
                }
                result = true;
            }
            catch
            { }
            return result;
        }
        /// <summary>
        /// 用于保存excel格式的内容
        /// </summary>
        /// <param name="lstlstChannel"></param>
        /// <param name="lstValue"></param>
        /// <param name="isVertical"></param>
        /// <returns></returns>
        List<List<object>> GetExcelExportContent(List<List<BaseChannel>> lstlstChannel, List<SignalValue> lstValue,
            bool isVertical)
        {
            // Builds the rows as object lists for AddRow. Horizontal output follows
            // SaveHorizonText, except that the group name sits on the group's first row. Vertical
            // output adds a values row and a sample-status row for each value index.
            List<List<object>> result = new List<List<object>>();
            if (isVertical == false) //水平
            {
                List<object> lstHead0 = new List<object>(); //表头
                lstHead0.Add(GetObject(ObdeVio.MultiLanguage.GetText(38798)));
                lstHead0.Add(GetObject(ObdeVio.MultiLanguage.GetText(38799)));
                foreach (var value in lstValue)
                {
                    lstHead0.Add(GetObject(value.GetValueTime));
                }
                result.Add(lstHead0);
                List<object> lstHead1 = new List<object>(); //表头2
                lstHead1.Add(GetObject(""));
                lstHead1.Add(GetObject(""));
                foreach (var value in lstValue)
                {
                    lstHead1.Add(GetObject(value.SampleStatus));
                }
                result.Add(lstHead1);
                for (int i = 0; i < lstlstChannel.Count; i++)
                {
                    List<BaseChannel> lstChannel = lstlstChannel[i];
                    if (lstChannel.Count == 0)
                    {
                        continue;
                    }
                    string channelName = lstChannel[0].DisplayName; //通道名称
                    int halfRowCount = lstChannel.Count; 
                    for (int j = 0; j < halfRowCount; j++) //上半部分
                    {
                        BaseChannel wpfChannel = lstChannel[j];
                        List<object> lst = new List<object>();//行数据
                        if (j == 0)
                        {
                            lst.Add(GetObject(channelName));
                        }
                        else
                        {
                            lst.Add(GetObject(""));   
                        }
                        string dataType = GetDataType(wpfChannel);
                        lst.Add(GetObject(dataType));
                        // Each channel is indexed up to the first channel's value count, so a
                        // shorter channel throws and SaveData's catch turns the export result into
                        // false.
                        for (int k = 0; k < lstValue.Count; k++)
                        {
                            lst.Add(CheckIsFloatAndConvertToObject(wpfChannel.SignalValues[k].Value));  
                        }
                        result.Add(lst);
                    }
                }
            }
            else
            {
                List<object> lstHead0 = new List<object>(); //表头
                lstHead0.Add(ObdeVio.MultiLanguage.GetText(38798));
                List<object> lstHead1 = new List<object>(); //表头2
                lstHead1.Add(ObdeVio.MultiLanguage.GetText(38799));
                for (int i = 0; i < lstlstChannel.Count; i++)
                {
                    List<BaseChannel> lstChannel = lstlstChannel[i];
                    if (lstChannel.Count == 0)
                    {
                        continue;
                    }
                    string channelName = lstChannel[0].DisplayName; //通道名称
                    int halfRowCount = lstChannel.Count;
                    for (int j = 0; j < halfRowCount; j++) //上半部分
                    {
                        BaseChannel wpfChannel = lstChannel[j];
                        //行数据
                        if (j == 0)
                        {
                            // One header cell is added per channel, so the name and data-type
                            // columns line up with the value columns added to lst0 below.
                            lstHead0.Add(channelName);
                        }
                        else
                        {
                            lstHead0.Add("");   
                        }
                        lstHead1.Add(GetDataType(wpfChannel));
                    }
                }
                // The two header rows are added only after every group has contributed its
                // columns.
                result.Add(lstHead0);
                result.Add(lstHead1);
                //数据
                for (int i = 0; i < lstValue.Count; i++)
                {
                    // Each value index produces two rows: lst0 with the time and every channel's
                    // value, and lst1 with only the sample status.
                    List<object> lst0 = new List<object>();
                    lst0.Add(lstValue[i].GetValueTime);
                    List<object> lst1 = new List<object>();
                    lst1.Add(lstValue[i].SampleStatus);
                    for (int j = 0; j < lstlstChannel.Count; j++)
                    {
                        List<BaseChannel> lstChannel = lstlstChannel[j];
                        if (lstChannel.Count == 0)
                        {
                            continue;
                        }
                        else
                        {
                            for (int k = 0; k < lstChannel.Count; k++)
                            {
                                BaseChannel wpfChannel = lstChannel[k];
                                //行数据
                                lst0.Add(CheckIsFloatAndConvertToObject(wpfChannel.SignalValues[i].Value));  
                            }
                        }
                    }
                    result.Add(lst0);
                    result.Add(lst1);
                }
            }
            return result;
        }
        /// <summary>
        /// 释放对象
        /// </summary>
        public override void Dispose()
        {
            // Panel controls are removed before the host is disposed, and the base class then
            // releases its own resources.
            m_Panel.Controls.Clear();
            m_Host.Dispose();
            base.Dispose();
        }

    }
}
