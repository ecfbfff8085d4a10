/*
 * Turns the rows of a grid of channel readings into one report section of an Excel sheet. SetParam
 * stores the grid, the mode flag and the time list from the first measure range, and it must run
 * before Export, since the row reading depends on the column indexes and the time list it sets.
 * Export reads each row into a channel, time and value record. It then writes a title, an
 * environment line taken from an INI file, a table of times by channels and a drift summary. In
 * one mode the summary shows the per-channel maximum, minimum and larger absolute value of the
 * two; in the other it shows each channel's largest deviation from its earliest sample, scaled by
 * full-scale range.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using DORVAREN.Demarcate;
using OfficeReport.Excel;
using Channel;
using Algorithm;
using DH.Windows.Forms;
using DH.IO;
using HorizontalAlignment = OfficeReport.Excel.HorizontalAlignment;

namespace DORVAREN.Demarcate.StrainZero
{
    class StrainZeroExpressionHelper
    {
        StrainZeroExtendParameter _extendTemplate;
        public StrainZeroExtendParameter ExtendTemplate
        {
            get
            {
                return _extendTemplate;
            }
            set
            {
                _extendTemplate = value;
            }
        }
        /// <summary>
        /// Source rows for Export. Each row needs a channel name in column 0 and a numeric value in
        /// column 3.
        /// </summary>
        public RowMergedGrid DataGrid { get; set; }
        
        int ChnNameColIndex;  //通道列索引
        int TimeColIndex;  //时间列索引        
        int ValueColIndex;  //数值列

        /// <summary>
        /// Time values of the first measure range. Grid row a is given lstTime[a % count], so the
        /// rows cycle through these times in order.
        /// </summary>
        List<int> lstTime; //时间记录
        /// <summary>
        /// True selects the Max/Min summary in Export; false selects the
        /// deviation-from-first-sample summary.
        /// </summary>
        public bool IsSTExport;

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="_DataGrid"></param>
        /// <param name="_IsSTExport"></param>
        /// <param name="Ranges"></param>
        public void SetParam(RowMergedGrid _DataGrid, bool _IsSTExport, List<MeasureRange<int, int>> Ranges)
        {
            DataGrid = _DataGrid;
            IsSTExport = _IsSTExport;

            // Column indexes must be set before GetDataGridItems reads rows, and Ranges must hold
            // at least one element for the time list below.
            SetColIndex();
            //获取时间记录
            lstTime = Ranges[0].Standards;
        }
        /// <summary>
        /// 设置列索引信息
        /// </summary>
        public void SetColIndex()
        {
            ChnNameColIndex = 0;
            // The text of this column is never used, because each record's Time comes from lstTime
            // by row position instead.
            TimeColIndex = 1;
            ValueColIndex = 3;
        }

        /// <summary>
        /// 从DataGrid中获取数据
        /// </summary>
        /// <returns></returns>
        private List<DemarcateInfo> GetDataGridItems()
        {
            List<DemarcateInfo> dataItems = new List<DemarcateInfo>();

            List<string> chnNames = new List<string>();
            foreach (DemarcateInfo info in dataItems)
            {
                if (!chnNames.Contains(info.ChannelName))
                {
                    chnNames.Add(info.ChannelName);
                }
            }
            //时间记录个数
            int TimeCounts = lstTime.Count;
            // One record per grid row, kept in row order, so the distinct channel and time lists
            // in Export follow grid order.
            for (int a = 0; a < DataGrid.Rows.Count; a++)
            {
                DataGridViewRow featherRow = DataGrid.Rows[a];
                DemarcateInfo info = new DemarcateInfo();
                for (int c = 0; c < featherRow.Cells.Count; c++)
                {
                    string featherValue = ReadCellValue(featherRow, c);
                    // Text like "A(12.5)" becomes "12.5": only the part between the first "(" and
                    // the first ")" is kept. A "(" with no ")" after it makes Substring throw.
                    if (featherValue.IndexOf("(")!=-1)
                    {
                        int indexB = featherValue.IndexOf("(");
                        int indexE = featherValue.IndexOf(")");
                        featherValue = featherValue.Substring(indexB+1, indexE-indexB-1);
                    }

                    if (c == ChnNameColIndex)//获取通道名称    
                    {
                        info.ChannelName = featherValue;
                    }
                    if (c == TimeColIndex)//获取时间记录    
                    {
                        // Example: with times {0, 60, 120}, rows 0 to 5 get 0, 60, 120, 0, 60,
                        // 120. An empty time list makes the modulo throw.
                        info.Time = lstTime[a % TimeCounts].ToString();
                    }
                    if (c == ValueColIndex)//数值    
                    {
                        // float.Parse throws on empty or non-numeric text, so every row needs a
                        // number in this column.
                        info.Value = float.Parse(featherValue);
                    }
                }
                dataItems.Add(info);
            }

            return dataItems;
        }

        /// <summary>
        /// 导出报表
        /// </summary>
        /// <param name="excelFile"></param>
        /// <param name="sheetName"></param>
        /// <param name="nRowIndex"></param>
        public void Export(DemarcateExport excelFile, string sheetName, int nRowIndex)
        {
            //从DataGrid获取数据
            List<DemarcateInfo> gridInfoItems = GetDataGridItems();
            // An empty grid leaves the sheet untouched.
            if (gridInfoItems == null || gridInfoItems.Count < 1)//如果没有数据则返回
            {
                return;
            }
            //获取环境数据
            string templatesFilePath = Environment.GetFolderPath(Environment.SpecialFolder.Templates);
            // Appends the separator only when it is missing, so the file name is joined without a
            // doubled backslash. The file supplies the model, temperature and humidity written in
            // the second row.
            if (!templatesFilePath.EndsWith(@"\")) templatesFilePath += @"\";
            templatesFilePath = templatesFilePath + @"DecmarcateHead.ini";
            IniFile iniFile = IniFile.CreateInstance(templatesFilePath);
            string modelName = iniFile.GetIniKeyValue("Target", "Model");
            string temp = iniFile.GetIniKeyValue("Common", "Temperature");
            string hum = iniFile.GetIniKeyValue("Common", "Humidity");

            List<string> lstChn = new List<string>();//记录通道列 
            List<string> lstTime = new List<string>();//记录时间列
            // Distinct channels and times, in order of first appearance. They fix the table's
            // column order and row order.
            foreach (DemarcateInfo info in gridInfoItems)
            {
                if (!lstChn.Contains(info.ChannelName))
                {
                    lstChn.Add(info.ChannelName);
                }
                if (!lstTime.Contains(info.Time))
                {
                    lstTime.Add(info.Time);
                }
            }

            int TimeCounts = lstTime.Count;  //时间记录个数
            // Channel columns run from 3 to count + 2. With fewer than six channels the block
            // still reaches column 8, so the humidity cells stay inside it. Example: 3 channels
            // give 8, and 10 channels give 12.
            int columnEndIndex = lstChn.Count + 1 < 7 ? 8 : lstChn.Count + 2;
            //报表体
            excelFile.AddMergeCellValue(nRowIndex, 2, nRowIndex, columnEndIndex,
                                           ObdeVio.MultiLanguage.GetText(35732));//"应变零点记录";  
            excelFile.SetRowHeight(1, 35);
            excelFile.SetFontStyle(nRowIndex, 2, HorizontalAlignment.Center, VerAlignment.VTop, nRowIndex, columnEndIndex, -16777216, 16, "", true, true);
            nRowIndex++;

            excelFile.SetValue(nRowIndex, 2, ObdeVio.MultiLanguage.GetText(35733));//"实验对象";
            excelFile.SetValue(nRowIndex, 3, modelName);
            excelFile.SetValue(nRowIndex, 5, ObdeVio.MultiLanguage.GetText(35721));//"环境温度:";
            excelFile.SetValue(nRowIndex, 6, temp + "℃");
            excelFile.SetValue(nRowIndex, 7, ObdeVio.MultiLanguage.GetText(35722));//"湿度:";
            excelFile.SetValue(nRowIndex, 8, hum + "%");
            excelFile.SetFontStyle(nRowIndex, 3, HorizontalAlignment.Left, VerAlignment.VTop, -1, -1, -16777216,
                                   11, "", false, true);
            excelFile.SetFontStyle(nRowIndex, 6, HorizontalAlignment.Left, VerAlignment.VTop, -1, -1, -16777216,
                                    11, "", false, true);
            excelFile.SetFontStyle(nRowIndex, 8, HorizontalAlignment.Left, VerAlignment.VTop, -1, -1, -16777216,
                                   11, "", false, true);
            nRowIndex++;

            int RowHeaderBegin = nRowIndex;
            // Two header rows: column 2 holds the time label merged over both rows. The first row
            // merges the group label across all channel columns, and the channel names go in the
            // second row below it.
            excelFile.AddMergeCellValue(nRowIndex, 2, nRowIndex + 1, 2, ObdeVio.MultiLanguage.GetText(35734));//"时间(s)"
            excelFile.AddMergeCellValue(nRowIndex, 3, nRowIndex, columnEndIndex, ObdeVio.MultiLanguage.GetText(35735));//"桥路补偿"

            nRowIndex++;

            for (int i = 0; i < lstChn.Count; i++)
            {
                excelFile.SetValue(nRowIndex, i + 3, lstChn[i]);
            }
            // Styles both header rows, from column 1 to the last column.
            excelFile.SetFontStyle(nRowIndex - 1, 1, HorizontalAlignment.Center, VerAlignment.VTop, nRowIndex, columnEndIndex, -16777216,
                                    11, "", false, true);

            nRowIndex++;  //记录开始行
            int beginRow = nRowIndex;
            // One sheet row per distinct time. A channel with no record at that time gets an empty
            // cell from ReadValue.
            for (int i = 0; i < lstTime.Count; i++)
            {
                excelFile.SetValue(nRowIndex + i, 2, lstTime[i]);
                int colBegin = 1;
                for (int j = 0; j < lstChn.Count; j++)
                {
                    //寻找通道与时间对应的值
                    string value = ReadValue(lstChn[j], lstTime[i], gridInfoItems);
                    excelFile.SetValue(nRowIndex + i, colBegin + 2, value);
                    colBegin++;
                }
            }
            // Leaves three blank rows after the last data row before the summary block.
            nRowIndex += lstTime.Count + 3;

            if (IsSTExport) //静态应变导出
            {
                excelFile.SetValue(nRowIndex, 2, "Max");
                excelFile.SetValue(nRowIndex + 1, 2, "Min");
                // Every channel has at least one record, so each list holds one entry per channel,
                // in lstChn order.
                List<DemarcateInfo> lstMaxInfo = GetMaxValueItems(gridInfoItems, lstChn);
                List<DemarcateInfo> lstMinInfo = GetMinValueItems(gridInfoItems, lstChn);
                for (int i = 0; i < lstChn.Count; i++)
                {
                    foreach (DemarcateInfo info in lstMaxInfo)
                    {
                        if (lstChn[i] == info.ChannelName)
                        {
                            string value = info.Value.ToString();
                            excelFile.SetValue(nRowIndex, i + 3, value);
                            break;
                        }
                    }
                }
                nRowIndex++;
                for (int i = 0; i < lstChn.Count; i++)
                {
                    foreach (DemarcateInfo info in lstMinInfo)
                    {
                        if (lstChn[i] == info.ChannelName)
                        {
                            string value = info.Value.ToString();
                            excelFile.SetValue(nRowIndex, i + 3, value);
                            break;
                        }
                    }
                }
                nRowIndex++;
                excelFile.SetValue(nRowIndex, 2, ObdeVio.MultiLanguage.GetText(35736));//"静态应变零点漂移(με)"
                excelFile.SetValue(nRowIndex + 1, 2, ObdeVio.MultiLanguage.GetText(35736) + ":");  //静态应变零点漂移(με):
                // Per channel, the larger of |max| and |min|. Example: max 4 and min −9 give 9.
                List<DemarcateInfo> lstSTLPInfo = GetSTLPItems(lstMaxInfo, lstMinInfo, lstChn);
                for (int i = 0; i < lstChn.Count; i++)
                {
                    foreach (DemarcateInfo info in lstSTLPInfo)
                    {
                        if (lstChn[i] == info.ChannelName)
                        {
                            float value = info.Value;
                            excelFile.SetValue(nRowIndex, i + 3, value.ToString());
                            break;
                        }
                    }
                }

                // lstChn is non-empty once the grid had rows, so index 0 exists. The strict
                // comparison keeps the earlier channel on ties.
                float maxValue = lstSTLPInfo[0].Value;
                string maxChn = lstSTLPInfo[0].ChannelName;
                foreach (DemarcateInfo info in lstSTLPInfo)
                {
                    if (maxValue < info.Value)
                    {
                        maxValue = info.Value;
                        maxChn = info.ChannelName;
                    }
                }
                // The worst drift as a percent of that channel's full-scale value. Example: 9 over
                // a range of 3000 gives 0.3.
                excelFile.SetValue(nRowIndex + 1, 3, Math.Round(maxValue / GetChnRange(maxChn) * 100, 3).ToString());
            }
            else  //静态应变零点漂移
            {
                // Per channel, the largest absolute difference from the channel's earliest-time
                // sample.
                List<DemarcateInfo> lstSTLPInfo = GetLPItems(gridInfoItems, lstChn);
                excelFile.SetValue(nRowIndex, 2, ObdeVio.MultiLanguage.GetText(35736));//"静态应变零点漂移(με)"
                excelFile.SetValue(nRowIndex + 1, 2, ObdeVio.MultiLanguage.GetText(35736) + ":");  //静态应变零点漂移(με):
                List<float> maxValues = new List<float>();
                for (int i = 0; i < lstChn.Count; i++)
                {
                    foreach (DemarcateInfo info in lstSTLPInfo)
                    {
                        if (lstChn[i] == info.ChannelName)
                        {
                            // Each cell shows the ratio to full scale rounded to three places,
                            // without the ×100. The summary uses the unrounded ratios times 100.
                            // Example: 12 over 1000 shows 0.012 here and 1.2 below.
                            float value = info.Value / GetChnRange(info.ChannelName);
                            maxValues.Add(value);
                            value = (float)Math.Round(value, 3);
                            excelFile.SetValue(nRowIndex, i + 3, value.ToString());
                            break;
                        }
                    }
                }
                // There is one ratio per channel, so the list is non-empty and Max does not throw.
                float maxV = (float)Math.Round(maxValues.Max() * 100, 3);
                excelFile.SetValue(nRowIndex + 1, 3, maxV.ToString());
            }
            // Both branches leave nRowIndex on the drift row, with the percent figure in column 3
            // of the next row. The unit goes beside that figure.
            excelFile.SetValue(nRowIndex + 1, 4, "%");
            // After this step nRowIndex − 2 is the drift row, so the border below stops there and
            // the percent row stays unbordered.
            nRowIndex += 2;
            excelFile.SetFontStyle(beginRow, 3, HorizontalAlignment.Left, VerAlignment.VTop, nRowIndex, columnEndIndex, -16777216,
                                   11, "", false, true);
            excelFile.SetFontStyle(beginRow, 2, HorizontalAlignment.Center, VerAlignment.VTop, nRowIndex, 2, -16777216,
                                   11, "", false, true);
            excelFile.SetFontStyle(nRowIndex - 1, 4, HorizontalAlignment.Right, VerAlignment.VTop, nRowIndex + 1, 4, -16777216,
                                   11, "", false, true);
            excelFile.SetCellBorder(RowHeaderBegin, 2, nRowIndex - 2, columnEndIndex, true);
            // Row heights cover the header rows down through the percent row.
            for (int i = RowHeaderBegin; i < nRowIndex; i++)
            {
                excelFile.SetRowHeight(i, 18);
            }
        }

        /// <summary>
        /// 读取单元格值
        /// </summary>
        /// <param name="dataRow"></param>
        /// <param name="cellIndex"></param>
        /// <returns></returns>
        private string ReadCellValue(DataGridViewRow dataRow, int cellIndex)
        {
            // An empty cell reads as an empty string, which only the value column cannot accept.
            return dataRow.Cells[cellIndex].Value == null ? string.Empty : dataRow.Cells[cellIndex].Value.ToString();
        }
        /// <summary>
        /// 获取数据值
        /// </summary>
        /// <param name="chn"></param>
        /// <param name="time"></param>
        /// <param name="gridInfoItems"></param>
        /// <returns></returns>
        private string ReadValue(string chn, string time, List<DemarcateInfo> gridInfoItems)
        {
            // A linear scan that returns the first match. If the same channel and time occur more
            // than once, only the first grid row's value is shown.
            foreach (DemarcateInfo info in gridInfoItems)
            {
                if (info.Time.Equals(time) && info.ChannelName.Equals(chn))
                {
                    return info.Value.ToString();
                }
            }
            // Returns an empty string when there is no match, so Export writes an empty cell for a
            // missing pair.
            return "";
        }

        /// <summary>
        /// 获取每个通道的漂移值
        /// </summary>
        /// <returns></returns>
        private List<DemarcateInfo> GetLPItems(List<DemarcateInfo> gridInfoItems, List<string> lstChn)
        {
            List<DemarcateInfo> lstMaxInfo = new List<DemarcateInfo>();
            foreach (String chn in lstChn)
            {
                List<DemarcateInfo> tmpInfo = (from x in gridInfoItems where x.ChannelName == chn select x).ToList();
                // List.Sort is not stable. When a channel has several records with the same time,
                // which of them ends up at index 0 as the reference is not fixed.
                tmpInfo.Sort(Sort);
                // A single record skips the loop and gives a drift of 0.
                if (tmpInfo.Count >= 1)
                {
                    float maxValue = 0;
                    // Each later sample is compared with index 0, the earliest time. Example:
                    // samples 5, 9 and 2 give |9−5| = 4 and |2−5| = 3, so the result is 4.
                    for (int i = 0; i < tmpInfo.Count - 1; i++)
                    {
                        if (maxValue < Math.Abs(tmpInfo[i + 1].Value - tmpInfo[0].Value))
                        {
                            maxValue = Math.Abs(tmpInfo[i + 1].Value - tmpInfo[0].Value);
                        }
                    }
                    DemarcateInfo info = new DemarcateInfo();
                    info.ChannelName = chn;
                    info.Value = maxValue;
                    lstMaxInfo.Add(info);
                }
            }
            return lstMaxInfo;
        }
        /// <summary>
        /// 获取每个通道的最大值
        /// </summary>
        /// <returns></returns>
        private List<DemarcateInfo> GetMaxValueItems(List<DemarcateInfo> gridInfoItems, List<string> lstChn)
        {
            List<DemarcateInfo> lstMaxInfo = new List<DemarcateInfo>();
            foreach (String chn in lstChn)
            {
                List<DemarcateInfo> tmpInfo = (from x in gridInfoItems where x.ChannelName == chn select x).ToList();

                // Every channel in lstChn came from gridInfoItems, so tmpInfo has at least one
                // element.
                float maxValue = tmpInfo[0].Value;
                foreach (DemarcateInfo info in tmpInfo)
                {
                    if (maxValue < info.Value)
                    {
                        maxValue = info.Value;
                    }
                }
                DemarcateInfo _info = new DemarcateInfo();
                _info.ChannelName = chn;
                _info.Value = maxValue;
                lstMaxInfo.Add(_info);
            }
            return lstMaxInfo;
        }

        /// <summary>
        /// 获取每个通道的最小值
        /// </summary>
        /// <returns></returns>
        private List<DemarcateInfo> GetMinValueItems(List<DemarcateInfo> gridInfoItems, List<string> lstChn)
        {
            List<DemarcateInfo> lstMinInfo = new List<DemarcateInfo>();
            foreach (String chn in lstChn)
            {
                List<DemarcateInfo> tmpInfo = (from x in gridInfoItems where x.ChannelName == chn select x).ToList();

                // The same single-element guarantee as in GetMaxValueItems makes index 0 valid.
                float minValue = tmpInfo[0].Value;
                foreach (DemarcateInfo info in tmpInfo)
                {
                    if (minValue > info.Value)
                    {
                        minValue = info.Value;
                    }
                }
                DemarcateInfo _info = new DemarcateInfo();
                _info.ChannelName = chn;
                _info.Value = minValue;
                lstMinInfo.Add(_info);
            }
            return lstMinInfo;
        }

        /// <summary>
        /// 静态应变零点漂移
        /// </summary>
        /// <returns></returns>
        private List<DemarcateInfo> GetSTLPItems(List<DemarcateInfo> lstMaxInfo, List<DemarcateInfo> lstMinInfo, List<string> lstChn)
        {
            List<DemarcateInfo> lstSTLPInfo = new List<DemarcateInfo>();
            foreach (String chn in lstChn)
            {
                float maxValue = 0;
                // Both lists were built from this same lstChn, so First always finds an entry.
                float valueMax = (from s in lstMaxInfo where s.ChannelName == chn select s.Value).First();
                float valueMin = (from s in lstMinInfo where s.ChannelName == chn select s.Value).First();
                maxValue = Math.Max(Math.Abs(valueMax), Math.Abs(valueMin));
                DemarcateInfo info = new DemarcateInfo();
                info.ChannelName = chn;
                info.Value = maxValue;
                lstSTLPInfo.Add(info);
            }
            return lstSTLPInfo;
        }


        /// <summary>
        /// 获取满量程值
        /// </summary>
        /// <param name="chn"></param>
        /// <returns></returns>
        private float GetChnRange(string chn)
        {
            // Returns 1 when no signal has this name or the signal has no FullValue parameter,
            // which leaves the caller's value unscaled.
            List<HardChannel> chnList = DemarcateEnv.Instance.UsefullChannels();
            float Range = 1.0f;
            object objRange;
            foreach (HardChannel channel in chnList)
            {
                Signal sig = DemarcateEnv.Instance.OnlineAnalysisTime.GetSignalBaseHardChannel(channel);
                // Stops at the first signal with this name, whether or not that signal has the
                // parameter.
                if (sig != null && sig.GetName() == chn)
                {
                    if (sig != null && sig.GetParamValue("FullValue", null, out objRange))
                    {
                        // float.Parse throws if the parameter text is not numeric.
                        Range = float.Parse(objRange.ToString());
                        break;
                    }
                    break;
                }
            }
            return Range;
        }

        /// <summary>
        /// Orders records by ascending numeric time. Times set by GetDataGridItems come from int
        /// values, so int.Parse succeeds on them.
        /// </summary>
        private static int Sort(DemarcateInfo info1, DemarcateInfo info2)
        {
            int time1 = int.Parse(info1.Time);
            int time2 = int.Parse(info2.Time);
            if (time1 > time2) return 1;
            if (time1 < time2) return -1;
            return 0;
        }

    }
}
