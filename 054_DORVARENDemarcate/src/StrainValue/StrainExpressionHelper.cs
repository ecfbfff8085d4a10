/*
 * Turns strain calibration results into Excel report sections by combining earlier loops stored as
 * XML with the current loop shown in the grid. ReadXmlItems pulls loops 1 to LoopCount-1 from
 * BackupDemarcateResult, and GetDataGridItems reads the grid. Both produce flat DemarcateInfo
 * rows, split into a positive and a negative entry per row when AllowReverse is set. Export groups
 * those rows by channel and scope and writes the lines returned by CalExpression, merging the
 * channel and scope cells. ExportDH3820 instead builds per-channel, per-point statistics (average,
 * deviation, linearity, repeatability) and writes one table per channel. Callers set
 * ExtendTemplate, DataGrid and, for more than one loop, BackupDemarcateResult, and call
 * SetColIndex before either export.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Windows.Documents;
using ObdeVio;
using OfficeReport.Excel;
using ParamSetup;
using DH.Windows.Forms;
using DH.IO;
using HorizontalAlignment = OfficeReport.Excel.HorizontalAlignment;

namespace DORVAREN.Demarcate.StrainValue
{
    /// <summary>
    /// One instance carries state between its own steps: m_LoopCount, the column indices and the
    /// header values are fields, so each writer depends on what earlier steps of the same export
    /// stored.
    /// </summary>
    class StrainExpressionHelper
    {        
        /// <summary>
        /// Set by Export and ExportDH3820 from the template loop count. ReadXmlItems and the table
        /// writers read it, so it must be set before calling them.
        /// </summary>
        private int m_LoopCount = 0;
        /// <summary>
        /// Model, Temperature and Humidity stay unset until UpdateBaseInfo loads them; only
        /// ExportDH3820 calls it, and Export never reads them.
        /// </summary>
        private string Model;
        private string Temperature;
        private string Humidity;

        /// <summary>
        /// Grid holding the current loop; GetDataGridItems reads every row, taking the channel,
        /// scope, standard and measured cells at the positions set by SetColIndex.
        /// </summary>
        private DH.Windows.Forms.RowMergedGrid _dataGrid;

        /// <summary>
        /// XML of earlier loops. ReadXmlItems expects DemarcateLoop elements with a Code attribute
        /// per loop, each with row children holding Cell elements keyed by a Column attribute. It
        /// is needed whenever the template LoopCount is above 1.
        /// </summary>
        private XmlDocument _backupDemarcateResult;

        /// <summary>
        /// Kept for callers; the export paths in this class read only ExtendTemplate.
        /// </summary>
        private List<MeasureRange<StrainRangeValue, int>> _template;

        /// <summary>
        /// Source of AllowReverse and LoopCount, which choose every branch here. AllowReverse
        /// splits each row into positive and negative entries, and LoopCount sets how many readings
        /// each calibration point must supply.
        /// </summary>
        private StrainValueExtendTemplate _extendTemplate;

        /// <summary>
        /// Grid column positions set by SetColIndex. They default to 0, so if SetColIndex is not
        /// called first, every comparison in GetDataGridItems matches column 0 and the channel name
        /// text reaches float.Parse.
        /// </summary>
        private int ChnNameColIndex;
        private int ScopeColIndex;
        private int PositiveStandValueColIndex;
        private int PositiveMeasureValueColIndex;
        private int NegativeStandValueColIndex;
        private int NegativeMeasureValueColIndex;

        public StrainValueExtendTemplate ExtendTemplate
        {
            get { return _extendTemplate; }
            set { _extendTemplate = value; }
        } 

        public List<MeasureRange<StrainRangeValue, int>> Template
        {
            get { return _template; }
            set { _template = value; }
        }

        public DH.Windows.Forms.RowMergedGrid DataGrid
        {
            get { return _dataGrid; }
            set { _dataGrid = value; }
        }

        public XmlDocument BackupDemarcateResult
        {
            get { return _backupDemarcateResult; }
            set { _backupDemarcateResult = value; }
        }
       
        /// <summary>
        /// Fixes the grid layout that GetDataGridItems relies on: channel 0, scope 1, positive
        /// standard and reading 2 and 3, negative standard and reading 7 and 8. ReadXmlItems reads
        /// the same column numbers from the XML Cell elements, so both sources must keep this
        /// layout.
        /// </summary>
        public void SetColIndex()
        {
            ChnNameColIndex = 0;
            ScopeColIndex = 1;
            PositiveStandValueColIndex = 2;
            PositiveMeasureValueColIndex = 3;
            NegativeStandValueColIndex = 7;
            NegativeMeasureValueColIndex = 8;
        }

        /// <summary>
        /// Collects the loops stored in the XML into flat rows, from Code 1 to m_LoopCount-1; the
        /// final loop comes from the grid instead. Returns null as soon as one Code has no element.
        /// Row order inside a loop element gives Index 0, 1, 2 and so on, restarting for every
        /// matching element. LoopIndex is loop-1, so with m_LoopCount 3 the XML rows carry
        /// LoopIndex 0 and 1.
        /// </summary>
        private List<DemarcateInfo> ReadXmlItems()
        {
            List<DemarcateInfo> list = new List<DemarcateInfo>();
            // With reversal each XML row produces two entries sharing channel, scope and Index:
            // Cells 2 and 3 give the positive standard and reading, Cells 7 and 8 the negative
            // ones, and IsNegative tells them apart.
            if (_extendTemplate.AllowReverse)
            {
                // m_LoopCount is read here, so Export and ExportDH3820 assign it before calling;
                // at 0 or 1 the loop body never runs and an empty list comes back.
                for (int loop = 1; loop < m_LoopCount; loop++)
                {
                    // 找到第loop次的标定数据
                    XmlNodeList loopNodes = BackupDemarcateResult.SelectNodes("descendant::DemarcateLoop[@Code=" + loop + "]");
                    // A missing loop ends the whole read with null rather than a partial list, so
                    // callers get either every earlier loop or none.
                    if (loopNodes == null || loopNodes.Count < 1)
                    {
                        return null;
                    }
                    foreach (XmlNode loopNode in loopNodes)            // 获取第loop次的标定数据
                    {
                        int nIndex = 0;
                        foreach (XmlNode row in loopNode.ChildNodes)   // 应变的回合包含正负相反数
                        {       
                            DemarcateInfo itemPositive = new DemarcateInfo();
                            DemarcateInfo itemNegative = new DemarcateInfo();     
                            // Each row must carry these Cells with a Value attribute, or the
                            // dereference throws; values go through float.Parse, which uses the
                            // current culture's number format.
                            XmlNode cellNode = row.SelectSingleNode("descendant::Cell[@Column=" + 0 + "]");
                            itemPositive.ChannelName = cellNode.Attributes["Value"].Value; 
                            itemNegative.ChannelName = cellNode.Attributes["Value"].Value;
                            cellNode = row.SelectSingleNode("descendant::Cell[@Column=" + 1 + "]");
                            itemPositive.Scope = float.Parse(cellNode.Attributes["Value"].Value); 
                            itemNegative.Scope = float.Parse(cellNode.Attributes["Value"].Value);

                            cellNode = row.SelectSingleNode("descendant::Cell[@Column=" + 2 + "]");
                            itemPositive.Standard = float.Parse(cellNode.Attributes["Value"].Value); 
                            cellNode = row.SelectSingleNode("descendant::Cell[@Column=" + 3 + "]");
                            itemPositive.MeasureValue = float.Parse(cellNode.Attributes["Value"].Value); 

                            cellNode = row.SelectSingleNode("descendant::Cell[@Column=" + 7 + "]");
                            itemNegative.Standard = float.Parse(cellNode.Attributes["Value"].Value); 
                            cellNode = row.SelectSingleNode("descendant::Cell[@Column=" + 8 + "]");
                            itemNegative.MeasureValue = float.Parse(cellNode.Attributes["Value"].Value);

                            itemPositive.Index = nIndex;
                            itemNegative.Index = nIndex;
                            itemPositive.LoopIndex = loop - 1;
                            itemNegative.LoopIndex = loop - 1;
                            itemPositive.IsNegative = false;
                            itemNegative.IsNegative = true;
                            list.Add(itemPositive);
                            list.Add(itemNegative);                                                     
                            nIndex++;
                        }
                    }
                }
            }
            else
            {
                // Without reversal each XML row gives one entry from Cells 0 to 3, and IsNegative
                // is not set here.
                for (int loop = 1; loop < m_LoopCount; loop++)
                {
                    // 找到第loop次的标定数据
                    XmlNodeList loopNodes = BackupDemarcateResult.SelectNodes("descendant::DemarcateLoop[@Code=" + loop + "]");
                    if (loopNodes == null || loopNodes.Count < 1)
                    {
                        return null;
                    }
                    foreach (XmlNode loopNode in loopNodes)            // 获取第loop次的标定数据
                    {
                        int nIndex = 0;
                        foreach (XmlNode row in loopNode.ChildNodes)
                        {
                            DemarcateInfo item = new DemarcateInfo();
                            XmlNode cellNode = row.SelectSingleNode("descendant::Cell[@Column=" + 0 + "]");
                            item.ChannelName = cellNode.Attributes["Value"].Value;
                            cellNode = row.SelectSingleNode("descendant::Cell[@Column=" + 1 + "]");
                            item.Scope = float.Parse(cellNode.Attributes["Value"].Value);
                            cellNode = row.SelectSingleNode("descendant::Cell[@Column=" + 2 + "]");
                            item.Standard = float.Parse(cellNode.Attributes["Value"].Value);
                            cellNode = row.SelectSingleNode("descendant::Cell[@Column=" + 3 + "]");
                            item.MeasureValue = float.Parse(cellNode.Attributes["Value"].Value);
                            item.Index = nIndex;
                            item.LoopIndex = loop - 1;                            
                            list.Add(item);
                            nIndex++;
                        }
                    }
                }
            }
            return list;
        }
        
        /// <summary>
        /// Groups rows into one StrainExpressionItem per channel and scope pair, appending
        /// standards and readings in arrival order: first every grid row, then the XML rows. Scope
        /// is matched by exact float equality, and the order in which pairs first appear fixes the
        /// order of the result, which Export's merge tracking follows. XML rows are only appended
        /// to groups already made from the grid, so each XML channel and scope must also appear in
        /// the grid.
        /// </summary>
        private List<StrainExpressionItem> GetExpressionItems(List<DemarcateInfo> infoItems, List<DemarcateInfo> gridItems)
        {
            List<StrainExpressionItem> items = new List<StrainExpressionItem>();
            string chName = "";
            float scope = 0;
            if (_extendTemplate.AllowReverse)
            {
                // With reversal the positive and negative entries of a row land in the same group,
                // so a group's lists interleave them: a row with standards 500 and -500 adds 500
                // then -500.
                for (int i = 0; i < gridItems.Count; i++)
                {
                    chName = gridItems[i].ChannelName;
                    scope = gridItems[i].Scope;
                    // Each lookup scans the groups built so far, keeping them in first-seen order.
                    StrainExpressionItem item = items.Where(s => s.ChannelName == chName && s.Scope == scope).FirstOrDefault();
                    if (item == null)
                    {
                        StrainExpressionItem newItem = new StrainExpressionItem();
                        newItem.ChannelName = chName;
                        newItem.Scope = scope;
                        newItem.Standards = new List<float>();
                        newItem.MeasureValues = new List<float>();
                        newItem.Standards.Add(gridItems[i].Standard);
                        newItem.MeasureValues.Add(gridItems[i].MeasureValue);
                        items.Add(newItem);
                    }
                    else
                    {
                        item.Standards.Add(gridItems[i].Standard);
                        item.MeasureValues.Add(gridItems[i].MeasureValue);
                    }
                }
                // A null infoItems is how Export and single-loop templates arrive; the grid groups
                // are then final.
                if (infoItems == null)
                {
                    return items;
                }
                for (int i = 0; i < infoItems.Count; i++)
                {
                    chName = infoItems[i].ChannelName;
                    scope = infoItems[i].Scope;
                    StrainExpressionItem item = items.Where(s => s.ChannelName == chName && s.Scope == scope).FirstOrDefault();
                    item.Standards.Add(infoItems[i].Standard);
                    item.MeasureValues.Add(infoItems[i].MeasureValue);
                }
            }
            else
            {
                // Without reversal, a point whose standard is greater than both neighbours in the
                // flat list is added twice. For standards 0, 500, 1000, 500, 0 the 1000 at
                // position 2 beats 500 on each side, so the group gets 0, 500, 1000, 1000, 500, 0.
                // The first and last positions never qualify because each lacks one neighbour.
                for (int i = 0; i < gridItems.Count; i++)
                {
                    chName = gridItems[i].ChannelName;
                    scope = gridItems[i].Scope;
                    StrainExpressionItem item = items.Where(s => s.ChannelName == chName && s.Scope == scope).FirstOrDefault();
                    if (item == null)
                    {
                        StrainExpressionItem newItem = new StrainExpressionItem();
                        newItem.ChannelName = chName;
                        newItem.Scope = scope;
                        newItem.Standards = new List<float>();
                        newItem.MeasureValues = new List<float>();
                        if (i > 0 && i < gridItems.Count-1 && gridItems[i].Standard > gridItems[i - 1].Standard && gridItems[i].Standard > gridItems[i + 1].Standard)
                        {
                            newItem.Standards.Add(gridItems[i].Standard);
                            newItem.MeasureValues.Add(gridItems[i].MeasureValue);
                        }
                        newItem.Standards.Add(gridItems[i].Standard);
                        newItem.MeasureValues.Add(gridItems[i].MeasureValue);
                        items.Add(newItem);
                    }
                    else
                    {
                        if (i > 0 && i < gridItems.Count-1 && gridItems[i].Standard > gridItems[i - 1].Standard && gridItems[i].Standard > gridItems[i + 1].Standard)
                        {
                            item.Standards.Add(gridItems[i].Standard);
                            item.MeasureValues.Add(gridItems[i].MeasureValue);
                        }
                        item.Standards.Add(gridItems[i].Standard);
                        item.MeasureValues.Add(gridItems[i].MeasureValue);
                    }
                }
                if (infoItems == null)
                {
                    return items;
                }
                // XML rows follow the same peak rule, with neighbours taken from the XML list, so
                // at the border between two loops a row is compared with the other loop's row.
                for (int i = 0; i < infoItems.Count; i++)
                {
                    chName = infoItems[i].ChannelName;
                    scope = infoItems[i].Scope;
                    StrainExpressionItem item = items.Where(s => s.ChannelName == chName && s.Scope == scope).FirstOrDefault();
                    if (i > 0 && i < infoItems.Count - 1 && infoItems[i].Standard > infoItems[i - 1].Standard && infoItems[i].Standard > infoItems[i + 1].Standard)
                    {
                        item.Standards.Add(infoItems[i].Standard);
                        item.MeasureValues.Add(infoItems[i].MeasureValue);
                    }
                    item.Standards.Add(infoItems[i].Standard);
                    item.MeasureValues.Add(infoItems[i].MeasureValue);
                }
            }
            return items;
        }

        /// <summary>
        /// Reads every grid row into DemarcateInfo entries using the SetColIndex positions,
        /// scanning all cells of a row and keeping only those columns. Index is the row number,
        /// matching the per-row Index of ReadXmlItems. LoopIndex is the template LoopCount for
        /// every grid entry, whereas XML entries carry loop-1.
        /// </summary>
        private List<DemarcateInfo> GetDataGridItems()
        {
            List<DemarcateInfo> DataGridInfo = new List<DemarcateInfo>();
            if (_extendTemplate.AllowReverse)
            {
                for (int iRow = 0; iRow < DataGrid.Rows.Count; iRow++)
                {
                    DataGridViewRow rowInfo = DataGrid.Rows[iRow];
                    DemarcateInfo itemPositive = new DemarcateInfo();
                    DemarcateInfo itemNegative = new DemarcateInfo();
                    for (int j = 0; j < rowInfo.Cells.Count; j++)
                    {
                        string strValue = ReadCellValue(rowInfo, j);
                        // A cell such as "Ch1(1000)" is cut to the text between the first "(" and
                        // the first ")", here "1000", before parsing. Cells without "(" are used
                        // as they are, and null cells arrive as an empty string from
                        // ReadCellValue.
                        if (strValue.IndexOf("(") != -1)
                        {
                            int nLeft = strValue.IndexOf("(");
                            int nRight = strValue.IndexOf(")");
                            strValue = strValue.Substring(nLeft + 1, nRight - nLeft - 1);
                        }
                        if (j == ChnNameColIndex)
                        {
                            itemPositive.ChannelName = strValue;
                            itemNegative.ChannelName = strValue;
                        } 
                        // Scope is copied to both entries, but standards and readings come from
                        // separate columns, so one grid row yields the positive point from columns
                        // 2 and 3 and the negative point from 7 and 8.
                        if (j == ScopeColIndex)
                        {
                            itemPositive.Scope = float.Parse(strValue);
                            itemNegative.Scope = float.Parse(strValue);
                        }
                        if (j == PositiveStandValueColIndex)
                        {
                            itemPositive.Standard = float.Parse(strValue);
                        }
                        if (j == PositiveMeasureValueColIndex)
                        {
                            itemPositive.MeasureValue = float.Parse(strValue);
                        }
                        if (j == NegativeStandValueColIndex)
                        {
                            itemNegative.Standard = float.Parse(strValue);
                        }
                        if (j == NegativeMeasureValueColIndex)
                        {
                            itemNegative.MeasureValue = float.Parse(strValue);
                        }
                    }
                    itemPositive.Index = iRow;
                    itemPositive.LoopIndex = _extendTemplate.LoopCount;
                    itemNegative.Index = iRow;
                    itemNegative.LoopIndex = _extendTemplate.LoopCount;
                    itemPositive.IsNegative = false;
                    itemNegative.IsNegative = true;
                    DataGridInfo.Add(itemPositive);
                    DataGridInfo.Add(itemNegative);
                }
            }
            else
            {
                // Without reversal, columns 7 and 8 are ignored and one entry per row is produced.
                for (int iRow = 0; iRow < DataGrid.Rows.Count; iRow++)
                {
                    DataGridViewRow rowInfo = DataGrid.Rows[iRow];
                    DemarcateInfo item = new DemarcateInfo();
                    for (int j = 0; j < rowInfo.Cells.Count; j++)
                    {
                        string strValue = ReadCellValue(rowInfo, j);
                        if (strValue.IndexOf("(") != -1)
                        {
                            int nLeft = strValue.IndexOf("(");
                            int nRight = strValue.IndexOf(")");
                            strValue = strValue.Substring(nLeft + 1, nRight - nLeft - 1);
                        }
                        if (j == ChnNameColIndex)
                        {
                            item.ChannelName = strValue;
                        }
                        if (j == ScopeColIndex)
                        {
                            item.Scope = float.Parse(strValue);
                        }
                        if (j == PositiveStandValueColIndex)
                        {
                            item.Standard = float.Parse(strValue);
                        }
                        if (j == PositiveMeasureValueColIndex)
                        {
                            item.MeasureValue = float.Parse(strValue);
                        }
                    }
                    item.Index = iRow;
                    item.LoopIndex = _extendTemplate.LoopCount;
                    DataGridInfo.Add(item);
                }
            }
            return DataGridInfo;
        }

        /// <summary>
        /// Decimal places used when rounding averages, differences, linearity and repeatability in
        /// the DH3820 tables.
        /// </summary>
        private int m_DigitalCount = 3;

        /// <summary>
        /// Writes the expression section below a result table that is already on the sheet.
        /// Parameters are read first so that CalExpression gets the bridge type and poisson value.
        /// Items come from grid rows alone when LoopCount is 1, otherwise from XML plus grid.
        /// sheetName is not used here. Each returned line takes one row: channel in column 1, scope
        /// in column 2, and the line merged from column 3 to visibleColumnCount.
        /// </summary>
        public void Export(DemarcateExport excelFile, string sheetName, int nRowIndex, int visibleColumnCount)
        {
            string bridgeType = "";
            float poisson = 0f;
            GetParameterInfo(ref bridgeType, ref poisson);
            List<StrainExpressionItem> list = new List<StrainExpressionItem>();
            // m_LoopCount is only assigned in this branch; ReadXmlItems reads it here, and it is
            // not reached when LoopCount is 1.
            if (this._extendTemplate.LoopCount > 1)
            {
                this.m_LoopCount = this._extendTemplate.LoopCount;
                List<DemarcateInfo> infoItems = this.ReadXmlItems();
                List<DemarcateInfo> gridItems = this.GetDataGridItems();
                list = this.GetExpressionItems(infoItems, gridItems);
            }
            else
            {
                List<DemarcateInfo> list3 = this.GetDataGridItems();
                list = this.GetExpressionItems(null, list3);
            }
            // If ReadXmlItems found a loop missing, infoItems is null and GetExpressionItems falls
            // back to grid rows only, so this check only stops on an empty grid.
            if ((list != null) && (list.Count >= 1))
            {
                // Skips the result table, sized as grid rows times loop count, plus two rows. With
                // 4 grid rows, 3 loops and nRowIndex 5, writing starts at row 5+12+2 = 19.
                nRowIndex += (this.DataGrid.Rows.Count * this._extendTemplate.LoopCount) + 2;
                int startCellCol = nRowIndex;
                int mergeRowStartIndex = nRowIndex;
                int mergeCell2FirstRowStartIndex = nRowIndex;
                // Merge tracking starts from the first item, and a new range opens whenever
                // channel or scope differs from the previous item. Channel ranges merge column 1
                // and scope ranges merge column 2, each closing on the row before the change.
                string chn = list[0].ChannelName;
                float scope = list[0].Scope;
                foreach (StrainExpressionItem item in list)
                {
                    float[] pos = new float[item.Standards.Count];
                    float[] data = new float[item.Standards.Count];
                    for (int k = 0; k < item.Standards.Count; k++)
                    {
                        pos[k] = item.Standards[k];
                        data[k] = item.MeasureValues[k];
                    }
                    // Copies the item's lists into arrays, pos for standards and data for
                    // readings, both sized by Standards, so MeasureValues must be at least as
                    // long.
                    List<string> list1 = CalExpression.Cal(pos, data, this._extendTemplate.AllowReverse, this._extendTemplate.LoopCount, bridgeType, poisson);

                    if (chn.Equals(item.ChannelName) == false)
                    {
                        excelFile.MergeCell(1, 1, mergeRowStartIndex, nRowIndex - 1);
                        mergeRowStartIndex = nRowIndex;
                        chn = item.ChannelName;
                    }
                    // Scope changes are detected with a 1E-05 tolerance here, unlike the exact
                    // match used for grouping.
                    if (Math.Abs((float)(scope - item.Scope)) > 1E-05)
                    {
                        excelFile.MergeCell(2, 2, mergeCell2FirstRowStartIndex, nRowIndex - 1);
                        mergeCell2FirstRowStartIndex = nRowIndex;
                        scope = item.Scope;
                    }

                    // An item whose expression list is empty writes no rows but has still updated
                    // chn and scope, so the next change is measured against it.
                    if (list1.Count > 0)
                    {
                        foreach (string line in list1)
                        {
                            excelFile.SetValue(nRowIndex, 1, item.ChannelName);
                            excelFile.SetValue(nRowIndex, 2, item.Scope.ToString());
                            excelFile.AddMergeCellValue(nRowIndex, 3, nRowIndex, visibleColumnCount, line);
                            nRowIndex++;
                        }
                    }
                }
                // Closes the last open ranges after the loop; a range whose only row is
                // nRowIndex-1 is left unmerged.
                if ((nRowIndex - 1) != mergeRowStartIndex)
                {
                    excelFile.MergeCell(1, 1, mergeRowStartIndex, nRowIndex - 1);
                }
                if ((nRowIndex - 1) != mergeCell2FirstRowStartIndex)
                {
                    excelFile.MergeCell(2, 2, mergeCell2FirstRowStartIndex, nRowIndex - 1);
                }
                // Styles and borders the whole block from the first output row to the last,
                // columns 1 to visibleColumnCount, then gives every row in it height 18.
                excelFile.SetFontStyle(startCellCol, 1, HorizontalAlignment.hGeneral, VerAlignment.vCenter, nRowIndex - 1, visibleColumnCount, -16777216, 11, "", false, true);
                excelFile.SetCellBorder(startCellCol, 1, nRowIndex - 1, visibleColumnCount, true);
                for (int i = startCellCol; i < nRowIndex; i++)
                {
                    excelFile.SetRowHeight(i, 18);
                }
            }
        }

        /// <summary>
        /// Returns the cell value as text, or an empty string for a null value, so callers can run
        /// IndexOf without null checks. Numeric columns must still hold a value, because
        /// float.Parse rejects an empty string.
        /// </summary>
        private string ReadCellValue(DataGridViewRow dataRow, int cellIndex)
        {
            object o = dataRow.Cells[cellIndex].Value;
            if (o != null)
            {
                return o.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Loads the StrainValue parameter for the default instrument's layout type. When no
        /// parameter node exists, both ref arguments keep the caller's values, which Export sets to
        /// an empty bridge type and 0. The Possion text goes through float.Parse, so it must be
        /// numeric.
        /// </summary>
        private void GetParameterInfo(ref string bridgeType, ref float possion)
        {
            // 1 应变参数
            StrainValueParameter parameter = null;
            int nLayoutType;
            int nDefaultInstrumentID;
            DemarcateEnv.Instance.SysMainController.GetDefaultInstrumentInfo(out nLayoutType, out nDefaultInstrumentID);
            XmlNode node = DecmarcateParameterHelper.ReadParameter(nLayoutType, "StrainValue");
            if (node != null)
            {
                parameter = new StrainValueParameter();
                parameter.FromXmlNode(node);
                bridgeType = parameter.BridgeType;
                possion = float.Parse(parameter.Possion);
            }
        }

        /// <summary>
        /// One statistics row of a DH3820 table: a channel, a calibration point (Index) and a sign,
        /// with its standard, the LoopCount readings, their rounded average and the deviation of
        /// the readings around that average.
        /// </summary>
        private class Demarcate3820Info
        {
            public string ChannelName;
            public float Standard;
            public List<float> MeasureValue;
            public float AvgValue;
            public float SqrtValue;
            public int Index;
            public bool IsNegative;
        }

        /// <summary>
        /// Builds statistics rows for every channel in lstChn and every distinct point index.
        /// Indices are folded first so that equal points from different loops share one index. For
        /// each index and sign, every channel needs at least LoopCount entries, since readings are
        /// taken by position 0 to LoopCount-1: fewer makes the indexing throw, and extra entries
        /// are ignored. A row's Standard comes from the first matching entry. The entries in
        /// infoItems are changed in place, with Index replaced by the folded value.
        /// </summary>
        private List<Demarcate3820Info> GetDemarcate3820InfoItems(List<DemarcateInfo> infoItems, List<string> lstChn, int StandardCount)
        {
            List<Demarcate3820Info> demarcateStatisticItems = new List<Demarcate3820Info>();
            if (_extendTemplate.AllowReverse)
            {
                // With reversal, StandardCount counts distinct standards over both signs; (n+1)/2
                // turns that into a per-row point count when only 0 is shared. For positive 0,
                // 500, 1000 and negative 0, -500, -1000 the distinct count is 5, (5+1)/2 gives 3,
                // and an index of 4 would fold to 1.
                StandardCount = (StandardCount + 1) / 2;
                foreach (DemarcateInfo dt in infoItems)
                {
                    if (dt.Index >= StandardCount)
                    {
                        dt.Index = dt.Index % StandardCount;
                    }
                }
                // lstIndex keeps folded indices in first-seen order, which becomes the row order
                // of every channel's table.
                List<int> lstIndex = new List<int>();
                foreach (DemarcateInfo dt in infoItems)
                {
                    if (!lstIndex.Contains(dt.Index))
                    {
                        lstIndex.Add(dt.Index);
                    }
                }
                foreach (string chn in lstChn)
                {
                    List<Demarcate3820Info> currentChnItems = new List<Demarcate3820Info>();
                    List<DemarcateInfo> currentPosInfoItems = infoItems.Where(x => x.ChannelName == chn && x.IsNegative == false).ToList();
                    List<DemarcateInfo> currentNegInfoItems = infoItems.Where(x => x.ChannelName == chn && x.IsNegative == true).ToList();

                    foreach (int rowIndex in lstIndex)
                    {
                        Demarcate3820Info currentPosItem = new Demarcate3820Info();
                        currentPosItem.ChannelName = chn;
                        currentPosItem.MeasureValue = new List<float>();
                        currentPosItem.Index = rowIndex;
                        currentPosItem.IsNegative = false;
                        List<DemarcateInfo> posTemp = currentPosInfoItems.Where(x => x.Index == rowIndex).ToList();//取出相同Index的回合
                        currentPosItem.Standard = posTemp[0].Standard;
                        // Averages the LoopCount readings and rounds the average to m_DigitalCount
                        // places. The deviation is then the square root of the mean squared
                        // difference from that rounded average. For readings 500, 502, 504 the
                        // average is 502, the squared differences sum to 8, and the deviation is
                        // sqrt(8/3), about 1.633.
                        float posSQRT = 0f;
                        for (int i = 0; i < _extendTemplate.LoopCount; i++)
                        {
                            currentPosItem.MeasureValue.Add(posTemp[i].MeasureValue);
                        }
                        currentPosItem.AvgValue = (float)System.Math.Round(currentPosItem.MeasureValue.Average(), m_DigitalCount);
                        for (int i = 0; i < currentPosItem.MeasureValue.Count; i++)
                        {
                            posSQRT += (float)Math.Pow((currentPosItem.MeasureValue[i] - currentPosItem.AvgValue), 2);
                        }
                        currentPosItem.SqrtValue = (float)Math.Sqrt(posSQRT / currentPosItem.MeasureValue.Count);
                        currentChnItems.Add(currentPosItem);

                        // The negative row of the same index follows directly, so the list
                        // alternates positive and negative rows; ExportAllowReverse splits them
                        // again by IsNegative.
                        Demarcate3820Info currentNegItem = new Demarcate3820Info();
                        currentNegItem.ChannelName = chn;
                        currentNegItem.MeasureValue = new List<float>();
                        currentNegItem.Index = rowIndex;
                        currentNegItem.IsNegative = true;
                        List<DemarcateInfo> negTemp = currentNegInfoItems.Where(x => x.Index == rowIndex).ToList();//取出相同Index的回合
                        currentNegItem.Standard = negTemp[0].Standard;
                        float negSQRT = 0f;
                        for (int i = 0; i < _extendTemplate.LoopCount; i++)
                        {
                            currentNegItem.MeasureValue.Add(negTemp[i].MeasureValue);
                        }
                        currentNegItem.AvgValue = (float)System.Math.Round(currentNegItem.MeasureValue.Average(), m_DigitalCount);
                        for (int i = 0; i < currentNegItem.MeasureValue.Count; i++)
                        {
                            negSQRT += (float)Math.Pow((currentNegItem.MeasureValue[i] - currentNegItem.AvgValue), 2);
                        }
                        currentNegItem.SqrtValue = (float)Math.Sqrt(negSQRT / currentNegItem.MeasureValue.Count);
                        currentChnItems.Add(currentNegItem);
                    }
                    demarcateStatisticItems.AddRange(currentChnItems);
                }
            }
            else
            {
                // Without reversal, 2n-1 counts the positions of a sequence that rises through n
                // standards and falls back. For 0, 500, 1000, 500, 0 the distinct count is 3 and
                // StandardCount becomes 5, so indices 0 to 4 stay as they are and 5 folds to 0.
                StandardCount = StandardCount * 2 - 1;
                foreach (DemarcateInfo dt in infoItems)
                {
                    if (dt.Index >= StandardCount)
                    {
                        dt.Index = dt.Index % StandardCount;
                    }
                }
                List<int> lstIndex = new List<int>();
                foreach (DemarcateInfo dt in infoItems)
                {
                    if (!lstIndex.Contains(dt.Index))
                    {
                        lstIndex.Add(dt.Index);
                    }
                }
                foreach (string chn in lstChn)
                {
                    List<Demarcate3820Info> currentChnItems = new List<Demarcate3820Info>();
                    // Up and down passes keep separate indices, so a standard that appears twice
                    // becomes two table rows, each averaging its own readings.
                    List<DemarcateInfo> currentInfoItems = infoItems.Where(x => x.ChannelName == chn).ToList();
                    foreach (int rowIndex in lstIndex)
                    {
                        Demarcate3820Info currentItem = new Demarcate3820Info();
                        currentItem.ChannelName = chn;
                        currentItem.MeasureValue = new List<float>();
                        currentItem.Index = rowIndex;
                        List<DemarcateInfo> tempInfoItems = currentInfoItems.Where(x => x.Index == rowIndex).ToList();
                        currentItem.Standard = tempInfoItems[0].Standard;
                        float Sqrt = 0f;
                        for (int i = 0; i < _extendTemplate.LoopCount; i++)
                        {
                            currentItem.MeasureValue.Add(tempInfoItems[i].MeasureValue);
                        }
                        currentItem.AvgValue = (float)System.Math.Round(currentItem.MeasureValue.Average(), m_DigitalCount);
                        for (int i = 0; i < currentItem.MeasureValue.Count; i++)
                        {
                            Sqrt += (float)Math.Pow((currentItem.MeasureValue[i] - currentItem.AvgValue), 2);
                        }
                        currentItem.SqrtValue = (float)Math.Sqrt(Sqrt / currentItem.MeasureValue.Count);  
                        currentChnItems.Add(currentItem);
                    }
                    demarcateStatisticItems.AddRange(currentChnItems);
                }
            }
            return demarcateStatisticItems;
        }
        /// <summary>
        /// Writes the DH3820-style report: a title, a model line, then for each channel a header
        /// and a statistics table with a summary of maxima. Loop data are the XML loops followed by
        /// the grid, so the reading order in each row follows the loops in that order. sheetName is
        /// only passed on to InitExcelHead.
        /// </summary>
        public void ExportDH3820(DemarcateExport excelFile, string sheetName, int nRowIndex)
        {
            this.UpdateBaseInfo();                                                //获取型号
            this.m_LoopCount = this._extendTemplate.LoopCount;                    //标定次数
            List<DemarcateInfo> infoItems = new List<DemarcateInfo>();
            List<DemarcateInfo> gridItems = new List<DemarcateInfo>();
            if (this._extendTemplate.LoopCount > 1)
            {
                infoItems = this.ReadXmlItems();                                  //历史回合数据
                gridItems = this.GetDataGridItems();                              //标定显示界面                              
            }
            else
            {                
                gridItems = this.GetDataGridItems();                              //标定显示界面
            }
            // A null list means ReadXmlItems found a loop missing, and the report is skipped
            // entirely.
            if (infoItems == null)
            {
                return;
            }
            // XML rows come first and grid rows last; when LoopCount is 1, infoItems starts empty
            // and only grid rows remain.
            infoItems.AddRange(gridItems);                                        //全回合数据
            // After AddRange the list is not null, so this returns only when grid and XML together
            // gave no rows.
            if ((infoItems == null) || (infoItems.Count < 1))
            {
                return;
            }
            // Channels are collected in first-seen order, and that order becomes the order of the
            // tables. lstStandard is used only for its count, the number of distinct standards
            // over all channels and loops, compared as exact floats; GetDemarcate3820InfoItems
            // turns that count into the folding period.
            List<string> lstChn = new List<string>();                             //获取测点名称
            List<float> lstStandard = new List<float>();                          //获取标定数量
            foreach (DemarcateInfo dt in infoItems)
            {
                if (!lstChn.Contains(dt.ChannelName))
                {
                    lstChn.Add(dt.ChannelName);
                }
                if (!lstStandard.Contains(dt.Standard))
                {
                    lstStandard.Add(dt.Standard);
                }
            }
          
            List<Demarcate3820Info> currentChnInfos = GetDemarcate3820InfoItems(infoItems, lstChn, lstStandard.Count);//获取标定统计数据
           
            ///////////////////////////////////////////向Excel写数据///////////////////////
            int ColumnCount = this.m_LoopCount + 5 < 9 ? 9 : this.m_LoopCount + 5;                //填写头部数据并合并        
            // ColumnCount is LoopCount+5 but at least 9, so 1 to 4 loops give 9 and 6 loops give
            // 11. The title is merged from column 2 to ColumnCount+1, or to 2*ColumnCount+1 when
            // the positive and negative tables sit side by side.
            excelFile.AddMergeCellValue(nRowIndex, 2, nRowIndex, this._extendTemplate.AllowReverse ? ColumnCount * 2 + 1 : ColumnCount + 1, MultiLanguage.GetText(35717));
            excelFile.SetRowHeight(1, 35);
            excelFile.SetFontStyle(nRowIndex, 2, HorizontalAlignment.hCenter, VerAlignment.vCenter, -1, -1, -16777216, 16, "", true, true);  //设置水平垂直对齐；字体大小，颜色等
            nRowIndex = nRowIndex + 1;

            excelFile.SetValue(nRowIndex, 2, MultiLanguage.GetText(35718));                                   //型号
            excelFile.SetValue(nRowIndex, 3, this.Model);
            excelFile.SetFontStyle(nRowIndex, 3, HorizontalAlignment.hLeft, VerAlignment.vCenter, -1, -1, -16777216, 11, "", false, true); 
            // A second localized label is merged across columns 8 to 10 of the model row.
            excelFile.AddMergeCellValue(nRowIndex, 8, nRowIndex, 10, MultiLanguage.GetText(35719));
            nRowIndex = nRowIndex + 1;

            ////////////////////////////////////基础数据写入完毕，开始写每次数据//////////////////////////////////
            int currentRow;
            // currentRow is the row after the channel line that InitExcelHead writes at nRowIndex,
            // and it becomes the top of the table's border. InitExcelHead moves nRowIndex to the
            // first data row, and the table writer then moves it past its summary row.
            foreach (string chn in lstChn)
            {
                currentRow = nRowIndex + 1;                                                       //每个表的开始填写位置
                this.InitExcelHead(excelFile, chn, Temperature, Humidity, ref nRowIndex, sheetName);//每次标定表头数据标题
                // This channel's rows keep their build order: by folded index and, with reversal,
                // alternating positive and negative.
                var currentChnInfosTemp = currentChnInfos.Where(x => x.ChannelName == chn).ToList();
                if (this._extendTemplate.AllowReverse == true)
                {                    
                    this.ExportAllowReverse(excelFile, currentChnInfosTemp, currentRow, ref nRowIndex);                   
                }
                else
                {
                    this.ExportNotAllowReverse(excelFile, currentChnInfosTemp, currentRow, ref nRowIndex);
                }                
            }

            List<OfficeReport.Excel.Writers.ExcelCellWidthParam> ColumnWidth = new List<OfficeReport.Excel.Writers.ExcelCellWidthParam>();  //设置列宽
            // One width entry per used column, from 1 to the title's last column.
            for (int i = 1; i <= (_extendTemplate.AllowReverse ? 2 * ColumnCount + 1 : ColumnCount + 1); i++)
            {
                ColumnWidth.Add(new OfficeReport.Excel.Writers.ExcelCellWidthParam()
                {
                    Id = i,
                    Width = 10.64f
                });
            }
            excelFile.SetPageIndex(1, ColumnWidth);
            // Every row from 1 to the final nRowIndex, which the table writers left two rows past
            // the last summary row, gets height 18.
            for (int i = 1; i <= nRowIndex; i++)
            {
                excelFile.SetRowHeight(i, 18);
            }
        }

        /// <summary>
        /// Reads the model, temperature and humidity header values from DecmarcateHead.ini in the
        /// user's Templates special folder, using sections Target and Common. A backslash is
        /// appended only when the folder path lacks one.
        /// </summary>
        private void UpdateBaseInfo()
        {
            string loadPath = Environment.GetFolderPath(Environment.SpecialFolder.Templates);
            if (!loadPath.EndsWith("\\"))
            {
                loadPath += "\\";
            }
            loadPath += "DecmarcateHead.ini";
            DH.IO.IniFile iniFile = DH.IO.IniFile.CreateInstance(loadPath);            
            Model = iniFile.GetIniKeyValue("Target", "Model");
            Temperature = iniFile.GetIniKeyValue("Common", "Temperature");
            Humidity = iniFile.GetIniKeyValue("Common", "Humidity");
        }

        /// <summary>
        /// Writes one channel's header block starting at nRowIndex and leaves nRowIndex on the
        /// first data row. With reversal that is 4 rows (channel line, +/- line, two label rows);
        /// without it, 3 rows. Temperature and humidity get "℃" and "%" appended.
        /// </summary>
        private void InitExcelHead(DemarcateExport excelFile, string chn, string Temperature, string Humidity, ref int nRowIndex, string sheetName)
        {
            int ColumnCount = m_LoopCount + 5 < 9 ? 9 : m_LoopCount + 5;
            // FormNullCount pads the reading area to at least four columns. With 3 loops it is 1:
            // readings take columns 3 to 5, column 6 stays empty, and the average lands in column
            // 7. With 4 or more loops no padding is added.
            int FormNullCount = 4 - m_LoopCount < 0 ? 0 : 4 - m_LoopCount;
            int NeedMergeRowF = 0;
            int NeedMergeRowFN = 0;
                       
            excelFile.SetValue(nRowIndex, 2, MultiLanguage.GetText(35720));                 //测点名称
            excelFile.SetValue(nRowIndex, 3, chn);
            excelFile.SetValue(nRowIndex, 6, MultiLanguage.GetText(35721));                 //温度/湿度
            excelFile.SetValue(nRowIndex, 7, Temperature + "℃");
            excelFile.SetValue(nRowIndex, 8, MultiLanguage.GetText(35722));
            excelFile.SetValue(nRowIndex, 9, Humidity + "%");
            excelFile.SetFontStyle(nRowIndex, 3, HorizontalAlignment.hLeft, VerAlignment.vCenter, -1, -1, -16777216, 11, "", false, true);
            excelFile.SetFontStyle(nRowIndex, 7, HorizontalAlignment.hLeft, VerAlignment.vCenter, -1, -1, -16777216, 11, "", false, true);
            excelFile.SetFontStyle(nRowIndex, 9, HorizontalAlignment.hLeft, VerAlignment.vCenter, -1, -1, -16777216, 11, "", false, true);
            nRowIndex = nRowIndex + 1;

            if (this._extendTemplate.AllowReverse == true)
            {
                // NeedMergeRowF is the last column of the positive half and NeedMergeRowFN the
                // average column of the negative half. With 3 loops, NeedMergeRowF = 3+1+6 = 10,
                // so the positive half spans columns 2 to 10 and the negative half 11 to 19, and
                // NeedMergeRowFN = 10+2+3+1 = 16.
                NeedMergeRowF = m_LoopCount + FormNullCount + 6;
                NeedMergeRowFN = NeedMergeRowF + 2 + m_LoopCount + FormNullCount;
                excelFile.AddMergeCellValue(nRowIndex, 2, nRowIndex, NeedMergeRowF, "+");
                excelFile.AddMergeCellValue(nRowIndex, NeedMergeRowF + 1, nRowIndex, 2 * NeedMergeRowF - 1, "-");
                excelFile.SetFontStyle(nRowIndex, 2, HorizontalAlignment.hCenter, VerAlignment.vCenter, nRowIndex, 2 * NeedMergeRowF - 1, -16777216, 11, "", false, true);
                nRowIndex = nRowIndex + 1;

                // Each label spans both label rows except the reading label, which covers the
                // reading columns on the first row only; the second row then receives Xi1, Xi2 and
                // so on beneath it.
                excelFile.AddMergeCellValue(nRowIndex, 2, nRowIndex + 1, 2, MultiLanguage.GetText(35723) + Environment.NewLine + "(με)");         //标注值
                excelFile.AddMergeCellValue(nRowIndex, 3, nRowIndex, 2 + m_LoopCount + FormNullCount, MultiLanguage.GetText(35724));              //复测值
                excelFile.AddMergeCellValue(nRowIndex, m_LoopCount + FormNullCount + 3, nRowIndex + 1, m_LoopCount + FormNullCount + 3, MultiLanguage.GetText(35725) + Environment.NewLine + "Xi(με)");      //平均值
                excelFile.AddMergeCellValue(nRowIndex, m_LoopCount + FormNullCount + 4, nRowIndex + 1, m_LoopCount + FormNullCount + 4, MultiLanguage.GetText(35726) + Environment.NewLine + "ΔXi(με)");      
                excelFile.AddMergeCellValue(nRowIndex, m_LoopCount + FormNullCount + 5, nRowIndex + 1, m_LoopCount + FormNullCount + 5, MultiLanguage.GetText(35727) + Environment.NewLine + "(%)");            //线性度
                excelFile.AddMergeCellValue(nRowIndex, m_LoopCount + FormNullCount + 6, nRowIndex + 1, m_LoopCount + FormNullCount + 6, MultiLanguage.GetText(35728) + Environment.NewLine + "(%)");            //重复性                                                     

                // Negative labels mirror the positive ones shifted right by NeedMergeRowF-1
                // columns: standard at NeedMergeRowF+1, readings up to NeedMergeRowFN-1, then
                // average, difference, linearity and repeatability.
                excelFile.AddMergeCellValue(nRowIndex, NeedMergeRowF + 1, nRowIndex + 1, NeedMergeRowF + 1, MultiLanguage.GetText(35723) + Environment.NewLine + "(με)");  //标注值                
                excelFile.AddMergeCellValue(nRowIndex, NeedMergeRowF + 2, nRowIndex, NeedMergeRowFN - 1, MultiLanguage.GetText(35724));  //复测值                
                excelFile.AddMergeCellValue(nRowIndex, NeedMergeRowFN, nRowIndex + 1, NeedMergeRowFN, MultiLanguage.GetText(35725) + Environment.NewLine + "Xi(με)");                  //平均值
                excelFile.AddMergeCellValue(nRowIndex, NeedMergeRowFN + 1, nRowIndex + 1, NeedMergeRowFN + 1, MultiLanguage.GetText(35726) + Environment.NewLine + "ΔXi(με)");         
                excelFile.AddMergeCellValue(nRowIndex, NeedMergeRowFN + 2, nRowIndex + 1, NeedMergeRowFN + 2, MultiLanguage.GetText(35727) + Environment.NewLine + "(%)");              //线性度                
                excelFile.AddMergeCellValue(nRowIndex, NeedMergeRowFN + 3, nRowIndex + 1, NeedMergeRowFN + 3, MultiLanguage.GetText(35728) + Environment.NewLine + "(%)");              //重复性
                excelFile.SetFontStyle(nRowIndex, 2, HorizontalAlignment.hCenter, VerAlignment.vCenter, nRowIndex + 1, NeedMergeRowF * 2 - 1, -16777216, 11, "", false, true);
                excelFile.SetWarpText(nRowIndex, 2, nRowIndex + 1, NeedMergeRowF * 2 - 1);
                nRowIndex = nRowIndex + 1;
                for (int i = 0; i < m_LoopCount; i++)                               //复测值
                {
                    excelFile.SetValue(nRowIndex, 3 + i, "Xi" + (i + 1).ToString());
                    excelFile.SetValue(nRowIndex, NeedMergeRowF + 2 + i, "Xi" + (i + 1).ToString());
                }
            }
            else
            {
                excelFile.AddMergeCellValue(nRowIndex, 2, nRowIndex + 1, 2, MultiLanguage.GetText(35723) + Environment.NewLine + "(με)");         //标注值
                excelFile.AddMergeCellValue(nRowIndex, 3, nRowIndex, 2 + m_LoopCount + FormNullCount, MultiLanguage.GetText(35724));              //复测值
                excelFile.AddMergeCellValue(nRowIndex, m_LoopCount + FormNullCount + 3, nRowIndex + 1, m_LoopCount + FormNullCount + 3, MultiLanguage.GetText(35725) + Environment.NewLine + "Xi(με)");       //平均值
                excelFile.AddMergeCellValue(nRowIndex, m_LoopCount + FormNullCount + 4, nRowIndex + 1, m_LoopCount + FormNullCount + 4, MultiLanguage.GetText(35726) + Environment.NewLine + "ΔXi(με)");       
                excelFile.AddMergeCellValue(nRowIndex, m_LoopCount + FormNullCount + 5, nRowIndex + 1, m_LoopCount + FormNullCount + 5, MultiLanguage.GetText(35727) + Environment.NewLine + "(%)");            //线性度
                excelFile.AddMergeCellValue(nRowIndex, m_LoopCount + FormNullCount + 6, nRowIndex + 1, m_LoopCount + FormNullCount + 6, MultiLanguage.GetText(35728) + Environment.NewLine + "(%)");            //重复性
                excelFile.SetFontStyle(nRowIndex, 2, HorizontalAlignment.hCenter, VerAlignment.vCenter, nRowIndex + 1, ColumnCount + 1, -16777216, 11, "", false, true);
                excelFile.SetWarpText(nRowIndex, 2, nRowIndex + 1, ColumnCount + 1);
                nRowIndex = nRowIndex + 1;
                for (int i = 0; i < m_LoopCount; i++)                               //复测值
                {
                    excelFile.SetValue(nRowIndex, 3 + i, "Xi" + (i + 1).ToString());
                }
            }
            nRowIndex = nRowIndex + 1;
        }

        /// <summary>
        /// Widens the given extremes with every row: maximum and minimum average, maximum and
        /// minimum standard, and largest absolute standard. Callers seed the first four from the
        /// first row and the last with 0, so an empty list leaves those seeds unchanged.
        /// </summary>
        private void CalData(List<Demarcate3820Info> currentChnInfos, ref float maxAvg, ref float minAvg, ref float maxStandard, ref float minStandard, ref float maxAbsStandard)
        {
            if (currentChnInfos.Count() < 1)
            {
                return;
            }
            foreach (Demarcate3820Info info in currentChnInfos)
            {
                if (maxAvg < info.AvgValue)
                {
                    maxAvg = info.AvgValue;
                }
                if (minAvg > info.AvgValue)
                {
                    minAvg = info.AvgValue;
                }
                if (maxStandard < info.Standard)
                {
                    maxStandard = info.Standard;
                }
                if (minStandard > info.Standard)
                {
                    minStandard = info.Standard;
                }
                if (maxAbsStandard < Math.Abs(info.Standard))
                {
                    maxAbsStandard = Math.Abs(info.Standard);
                }
            }
        }        

        /// <summary>
        /// Writes the positive table in columns 2 to NeedMergeRowF and the negative table from
        /// NeedMergeRowF+1, with row i of each side on the same sheet row. Both sides need at least
        /// one row, since their first rows seed the extremes. The summary row and border size use
        /// the negative count; GetDemarcate3820InfoItems makes one row of each sign per index, so
        /// the counts match.
        /// </summary>
        private void ExportAllowReverse(DemarcateExport excelFile, List<Demarcate3820Info> currentChnInfos, int firstRowindex, ref int nRowIndex)
        {
            int FormNullCount = 4 - m_LoopCount < 0 ? 0 : 4 - m_LoopCount;
            int NeedMergeRowF = m_LoopCount + FormNullCount + 6;

            List<Demarcate3820Info> PosInfos = currentChnInfos.Where(x => x.IsNegative == false).ToList();
            List<Demarcate3820Info> NegInfos = currentChnInfos.Where(x => x.IsNegative == true).ToList();
            float maxAvgP = PosInfos[0].AvgValue;
            float minAvgP = PosInfos[0].AvgValue;
            float maxStandardP = PosInfos[0].Standard;
            float minStandardP = PosInfos[0].Standard;
            float maxAbsStandardP = 0;
            CalData(PosInfos, ref maxAvgP, ref minAvgP, ref maxStandardP, ref minStandardP, ref maxAbsStandardP);

            float maxAvgN = NegInfos[0].AvgValue;
            float minAvgN = NegInfos[0].AvgValue;
            float maxStandardN = NegInfos[0].Standard;
            float minStandardN = NegInfos[0].Standard;
            float maxAbsStandardN = 0;
            CalData(NegInfos, ref maxAvgN, ref minAvgN, ref maxStandardN, ref minStandardN, ref maxAbsStandardN);

            List<float> linerity = new List<float>();                       //存储线性度和重复性
            List<float> respon = new List<float>();
            List<float> linerityN = new List<float>();                       //存储线性度和重复性
            List<float> responN = new List<float>();
            for (int i = 0; i < PosInfos.Count; i++)
            {
                excelFile.SetValue(nRowIndex + i, 2, PosInfos[i].Standard.ToString());
                for (int j = 0; j < m_LoopCount; j++)
                {
                    excelFile.SetValue(nRowIndex + i, 3 + j, PosInfos[i].MeasureValue[j].ToString());
                }               
                // The average is shown rounded to a whole number, while the difference, linearity
                // and repeatability use the 3-place average.
                excelFile.SetValue(nRowIndex + i, 3 + m_LoopCount + FormNullCount, Math.Round(PosInfos[i].AvgValue, 0).ToString());  //平均值
                // Linearity compares each average with the straight line through (minStandard,
                // minAvg) and (maxStandard, maxAvg). For standards 0 to 1000 with averages 1 to
                // 999, the line at 500 is 500*0.998+1 = 500, so an average of 502 gives a
                // difference of 2 and a linearity of |100*2/1000| = 0.2. With a single distinct
                // standard the span is zero, and the float division yields NaN or infinity rather
                // than throwing.
                float linetemp = (float)(PosInfos[i].AvgValue - (PosInfos[i].Standard * (maxAvgP - minAvgP) / (maxStandardP - minStandardP) + (maxStandardP * minAvgP - minStandardP * maxAvgP) / (maxStandardP - minStandardP)));
                linetemp = (float)Math.Round(linetemp, m_DigitalCount);
                excelFile.SetValue(nRowIndex + i, 4 + m_LoopCount + FormNullCount, linetemp.ToString());  //平均值和标定值之差
                float line = (float)Math.Abs(100 * linetemp / (maxStandardP - minStandardP));
                line = (float)Math.Round(line, m_DigitalCount);
                excelFile.SetValue(nRowIndex + i, 5 + m_LoopCount + FormNullCount, line.ToString());                               //线性度
                linerity.Add(line);
                // Repeatability adds the gap between average and standard to twice the deviation
                // and divides by the largest absolute standard: average 502, standard 500 and
                // deviation 1.5 give (2+3)*100/1000 = 0.5.
                float respontemp = (float)((Math.Abs(PosInfos[i].AvgValue - PosInfos[i].Standard) + 2 * PosInfos[i].SqrtValue) * 100 / Math.Abs(maxAbsStandardP));
                respontemp = (float)Math.Round(respontemp, m_DigitalCount);
                excelFile.SetValue(nRowIndex + i, 6 + m_LoopCount + FormNullCount, respontemp.ToString());                        //重复性
                respon.Add(respontemp);
            }

            for (int i = 0; i < NegInfos.Count; i++)
            {
                excelFile.SetValue(nRowIndex + i, NeedMergeRowF + 1, NegInfos[i].Standard.ToString());
                for (int j = 0; j < m_LoopCount; j++)
                {
                    excelFile.SetValue(nRowIndex + i, NeedMergeRowF + 2 + j, NegInfos[i].MeasureValue[j].ToString());
                }
                excelFile.SetValue(nRowIndex + i, NeedMergeRowF + 2 + m_LoopCount + FormNullCount, Math.Round(NegInfos[i].AvgValue, 0).ToString());  //平均值
                // The negative rows use the same calculation with their own extremes, so each sign
                // is fitted against its own line.
                float linetemp = (float)(NegInfos[i].AvgValue - (NegInfos[i].Standard * (maxAvgN - minAvgN) / (maxStandardN - minStandardN) + (maxStandardN * minAvgN - minStandardN * maxAvgN) / (maxStandardN - minStandardN)));
                linetemp = (float)Math.Round(linetemp, m_DigitalCount);
                excelFile.SetValue(nRowIndex + i, NeedMergeRowF + 3 + m_LoopCount + FormNullCount, linetemp.ToString());  //平均值和标定值之差
                float line = (float)Math.Abs(100 * linetemp / (maxStandardN - minStandardN));
                line = (float)Math.Round(line, m_DigitalCount);
                excelFile.SetValue(nRowIndex + i, NeedMergeRowF + 4 + m_LoopCount + FormNullCount, line.ToString());                               //线性度
                linerityN.Add(line);
                float respontemp = (float)((Math.Abs(NegInfos[i].AvgValue - NegInfos[i].Standard) + 2 * NegInfos[i].SqrtValue) * 100 / Math.Abs(maxAbsStandardN));
                respontemp = (float)Math.Round(respontemp, m_DigitalCount);
                excelFile.SetValue(nRowIndex + i, NeedMergeRowF + 5 + m_LoopCount + FormNullCount, respontemp.ToString());                        //重复性
                responN.Add(respontemp);
            }
            // Body style starts at firstRowindex+3, the first data row, while the border starts at
            // firstRowindex, the +/- line; both end on the last data row, firstRowindex+Count+2.
            excelFile.SetFontStyle(firstRowindex + 3, 2, HorizontalAlignment.hLeft, VerAlignment.vCenter, firstRowindex + NegInfos.Count + 2, 2 * NeedMergeRowF - 1, -16777216, 11, "", false, true);
            excelFile.SetCellBorder(firstRowindex, 2, firstRowindex + NegInfos.Count + 2, 2 * NeedMergeRowF - 1, true);

            // The summary sits one row below the data, leaving a blank row, and shows each side's
            // largest linearity and repeatability rounded to 2 places. Max needs a non-empty list,
            // which the index-zero reads above already require.
            excelFile.SetValue(nRowIndex + NegInfos.Count + 1, 3, MultiLanguage.GetText(35729));
            excelFile.SetValue(nRowIndex + NegInfos.Count + 1, 4, Math.Round(linerity.Max(), 2).ToString());                    //线性度最大值
            excelFile.SetValue(nRowIndex + NegInfos.Count + 1, 5, "%");
            excelFile.SetValue(nRowIndex + NegInfos.Count + 1, 7, MultiLanguage.GetText(35730));
            excelFile.SetValue(nRowIndex + NegInfos.Count + 1, 8, Math.Round(respon.Max(), 2).ToString());                      //重复性最大值
            excelFile.SetValue(nRowIndex + NegInfos.Count + 1, 9, "%");

            excelFile.SetValue(nRowIndex + NegInfos.Count + 1, NeedMergeRowF + 2, MultiLanguage.GetText(35729));
            excelFile.SetValue(nRowIndex + NegInfos.Count + 1, NeedMergeRowF + 3, Math.Round(linerityN.Max(), 2).ToString());                    //线性度最大值
            excelFile.SetValue(nRowIndex + NegInfos.Count + 1, NeedMergeRowF + 4, "%");
            excelFile.SetValue(nRowIndex + NegInfos.Count + 1, NeedMergeRowF + 6, MultiLanguage.GetText(35730));
            excelFile.SetValue(nRowIndex + NegInfos.Count + 1, NeedMergeRowF + 7, Math.Round(responN.Max(), 2).ToString());                      //重复性最大值
            excelFile.SetValue(nRowIndex + NegInfos.Count + 1, NeedMergeRowF + 8, "%");
            // Moves nRowIndex two rows past the summary, leaving one blank row before the next
            // channel's header.
            nRowIndex = nRowIndex + (NegInfos.Count + 3);

        }

        /// <summary>
        /// Single-table form: statistics rows go in columns 2 to ColumnCount+1, in the order
        /// GetDemarcate3820InfoItems produced them, and currentChnInfos needs at least one row.
        /// Repeatability here divides by the absolute value of CalData's maxStandard rather than by
        /// maxAbsStandard; the two are equal whenever the largest standard is also the largest in
        /// size.
        /// </summary>
        private void ExportNotAllowReverse(DemarcateExport excelFile, List<Demarcate3820Info> currentChnInfos, int firstRowindex, ref int nRowIndex)
        {        
            int ColumnCount = m_LoopCount + 5 < 9 ? 9 : m_LoopCount + 5;
            int FormNullCount = 4 - m_LoopCount < 0 ? 0 : 4 - m_LoopCount;   
           
            float maxAvg = currentChnInfos[0].AvgValue;
            float minAvg = currentChnInfos[0].AvgValue;
            float maxStandard = currentChnInfos[0].Standard;
            float minStandard = currentChnInfos[0].Standard;
            float maxAbsStandard = 0;
            CalData(currentChnInfos, ref maxAvg, ref minAvg, ref maxStandard, ref minStandard, ref maxAbsStandard);
            List<float> linerity = new List<float>();                       //存储线性度和重复性
            List<float> respon = new List<float>();
            for (int i = 0; i < currentChnInfos.Count; i++)
            {
                excelFile.SetValue(nRowIndex + i, 2, currentChnInfos[i].Standard.ToString());
                for (int j = 0; j < m_LoopCount; j++)
                {
                    excelFile.SetValue(nRowIndex + i, 3 + j, currentChnInfos[i].MeasureValue[j].ToString());
                }              
                excelFile.SetValue(nRowIndex + i, 3 + m_LoopCount + FormNullCount, Math.Round(currentChnInfos[i].AvgValue, 0).ToString());  //平均值
                float linetemp = (float)(currentChnInfos[i].AvgValue - (currentChnInfos[i].Standard * (maxAvg - minAvg) / (maxStandard - minStandard) + (maxStandard * minAvg - minStandard * maxAvg) / (maxStandard - minStandard)));
                linetemp = (float)Math.Round(linetemp, m_DigitalCount);
                excelFile.SetValue(nRowIndex + i, 4 + m_LoopCount + FormNullCount, linetemp.ToString());  //平均值和标定值之差
                float line = (float)Math.Abs(100 * linetemp / (maxStandard - minStandard));
                line = (float)Math.Round(line, m_DigitalCount);
                excelFile.SetValue(nRowIndex + i, 5 + m_LoopCount + FormNullCount, line.ToString());                               //线性度
                linerity.Add(line);
                float respontemp = (float)((Math.Abs(currentChnInfos[i].AvgValue - currentChnInfos[i].Standard) + 2 * currentChnInfos[i].SqrtValue) * 100 / Math.Abs(maxStandard));
                respontemp = (float)Math.Round(respontemp, m_DigitalCount);
                excelFile.SetValue(nRowIndex + i, 6 + m_LoopCount + FormNullCount, respontemp.ToString());                        //重复性
                respon.Add(respontemp);
                // Style covers from the second label row (firstRowindex+1) and the border from the
                // first (firstRowindex), both down to the last data row, firstRowindex+Count+1;
                // the same ranges are set again on each pass.
                excelFile.SetFontStyle(firstRowindex + 1, 2, HorizontalAlignment.hLeft, VerAlignment.vCenter, firstRowindex + currentChnInfos.Count + 1, ColumnCount + 1, -16777216, 11, "", false, true);
                excelFile.SetCellBorder(firstRowindex, 2, firstRowindex + currentChnInfos.Count + 1, ColumnCount + 1, true);
            }
            // Summary placement and the final advance follow the reversed form: a blank row, the
            // summary, then nRowIndex two rows past it.
            excelFile.SetValue(nRowIndex + currentChnInfos.Count + 1, 3, MultiLanguage.GetText(35729));
            excelFile.SetValue(nRowIndex + currentChnInfos.Count + 1, 4, Math.Round(linerity.Max(), 2).ToString());                    //线性度最大值
            excelFile.SetValue(nRowIndex + currentChnInfos.Count + 1, 5, "%");
            excelFile.SetValue(nRowIndex + currentChnInfos.Count + 1, 7, MultiLanguage.GetText(35730));
            excelFile.SetValue(nRowIndex + currentChnInfos.Count + 1, 8, Math.Round(respon.Max(), 2).ToString());                      //重复性最大值
            excelFile.SetValue(nRowIndex + currentChnInfos.Count + 1, 9, "%");
            nRowIndex = nRowIndex + (currentChnInfos.Count + 3);
        }
    }
}
