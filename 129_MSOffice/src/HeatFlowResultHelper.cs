/*
 * Exports two lists of CalcResult objects to a two-sheet Excel workbook through the static MSExcel
 * wrapper: one sheet for the heat-flow list and one for the pressure list. On each sheet, cell
 * (1,1) holds the list count and is followed by the unit text. Row 2 holds headers split from one
 * comma-separated text, and data starts at row 3, where each CalcResult spans one row per entry of
 * its m_lstResultData. Three public methods build this layout differently: cell by cell with
 * merged per-result cells, or as one object[,] block written by a single SetRangeValue call.
 * MSExcel keeps the open workbook between calls, so each method runs Create, the sheet writes,
 * Format, Save and Close in that order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using ObdeVio;
namespace MSOffice
{
    /// <summary>
    /// Holds no fields. Every method works only through its arguments and the static MSExcel
    /// workbook, so one call builds and saves one workbook from start to finish.
    /// </summary>
    public class HeatFlowResultHelper
    {
        /// <summary>
        /// Writes both sheets cell by cell. Values that belong to a whole CalcResult are written
        /// once into a block spanning that result's rows, while each ResultData entry gets its own
        /// row. Returns true after Save and Close succeed, or false if any call throws; the finally
        /// block calls Close in both cases.
        /// </summary>
        public static bool SaveCalcResult(List<CalcResult> sisHeatFlow, List<CalcResult> sisPress, string fileName = "")
        {
            try
            {
                // Starts a new workbook; every later MSExcel call in this method acts on it until
                // Close.
                MSExcel.Create(false);
                // The unit text is fetched once and reused on both sheets.
                string strUnit = ObdeVio.MultiLanguage.GetText(1197);
                string strHeatFlowHeaders = ObdeVio.MultiLanguage.GetText(18101);

                // The first sheet, renamed here, receives the heat-flow list.
                MSExcel.ChangeSheetName(ObdeVio.MultiLanguage.GetText(18102));
                // Cell (1,1) records how many list entries were passed, including any null entries
                // the loop below skips, not how many data rows follow.
                MSExcel.SetCellValue(1, 1, sisHeatFlow.Count);
                
                MSExcel.SetMergeCellValue(1, 2, 6, strUnit);
                // Each comma-separated piece becomes one header on row 2, so the number of headers
                // follows this text, not the 25 data columns.
                string[] heatFlowHeaders = strHeatFlowHeaders.Split(',');
                for (int i = 0; i < heatFlowHeaders.Length; i++)
                {
                    MSExcel.SetCellValue(2, i+1, heatFlowHeaders[i]);
                }

                // Data starts at row 3, below the count row and the header row; nCurrRow always
                // points at the first free sheet row.
                int nCurrRow = 3;
                foreach (var heatFlow in sisHeatFlow)
                {
                    CalcResult calcRes = heatFlow;
                    // A null entry takes no rows at all.
                    if (calcRes == null)
                    {
                        continue;
                    }
                    ObservableCollection<ResultData> lstRsltData = calcRes.m_lstResultData;
                    int rowDataCount = lstRsltData.Count;
                    int strartRow = nCurrRow;
                    // endRow is the last sheet row of this result. With 3 data entries starting at
                    // row 3, endRow is 5 and the next result starts at row 6. With 0 or 1 entries,
                    // endRow equals the start row, so a result without data still occupies one row
                    // holding only its per-result values.
                    int endRow = rowDataCount > 1 ? nCurrRow + rowDataCount - 1 : nCurrRow;
                    // Columns 1 to 9 carry per-result values, each placed over the result's whole
                    // row span.
                    SetMergeRowValueAndBorder(strartRow, endRow, 1, calcRes.m_nID);
                    SetMergeRowValueAndBorder(strartRow, endRow, 2, calcRes.m_RunName);
                    SetMergeRowValueAndBorder(strartRow, endRow, 3, calcRes.ChannelName);
                    SetMergeRowValueAndBorder(strartRow, endRow, 4, calcRes.ChannelStatus);
                    SetMergeRowValueAndBorder(strartRow, endRow, 5, calcRes.BlowUpMacWorkType);
                    SetMergeRowValueAndBorder(strartRow, endRow, 6, calcRes.CoordinateX);
                    SetMergeRowValueAndBorder(strartRow, endRow, 7, calcRes.CoordinateY);
                    SetMergeRowValueAndBorder(strartRow, endRow, 8, calcRes.CoordinateZ);
                    SetMergeRowValueAndBorder(strartRow, endRow, 9, calcRes.SensorID);
                    // Columns 10 to 18 take one ResultData entry per row, starting at the result's
                    // first row.
                    for (int i = 0; i < rowDataCount; i++)
                    {
                        MSExcel.SetCellValue(strartRow + i, 10, lstRsltData[i].InitPress);
                        MSExcel.SetCellValue(strartRow + i, 11, lstRsltData[i].InitResis);
                        MSExcel.SetCellValue(strartRow + i, 12, lstRsltData[i].LeadResis);
                        MSExcel.SetCellValue(strartRow + i, 13, lstRsltData[i].Coief);
                        MSExcel.SetCellValue(strartRow + i, 14, lstRsltData[i].SensorPCK);
                        MSExcel.SetCellValue(strartRow + i, 15, lstRsltData[i].m_DianXueValue);
                        MSExcel.SetCellValue(strartRow + i, 16, lstRsltData[i].m_Result);
                        MSExcel.SetCellValue(strartRow + i, 17, lstRsltData[i].m_WuLiValue);
                        MSExcel.SetCellValue(strartRow + i, 18, lstRsltData[i].m_Routine);
                    }
                    // Columns 19 to 25 hold the remaining per-result values, giving 25 columns in
                    // all.
                    SetMergeRowValueAndBorder(strartRow, endRow, 19, calcRes.m_PointPosition);
                    SetMergeRowValueAndBorder(strartRow, endRow, 20, calcRes.m_PointId);
                    SetMergeRowValueAndBorder(strartRow, endRow, 21, calcRes.ModelFaceConvert);
                    SetMergeRowValueAndBorder(strartRow, endRow, 22, calcRes.SerialType);
                    SetMergeRowValueAndBorder(strartRow, endRow, 23, calcRes.OutLet);
                    SetMergeRowValueAndBorder(strartRow, endRow, 24, calcRes.LineId);
                    SetMergeRowValueAndBorder(strartRow, endRow, 25, calcRes.m_fltRand);
                    // Move past this block; for a result with no data this still advances one row,
                    // as endRow equals strartRow.
                    nCurrRow = endRow + 1;
                }
                // Format is called once per sheet, after that sheet's data is written.
                MSExcel.Format();

                string strPressHeaders = ObdeVio.MultiLanguage.GetText(18103);
                // A second sheet is added for the pressure list; the writes below repeat the first
                // sheet's row layout: count, unit, headers, then data from row 3.
                MSExcel.AddSheet(ObdeVio.MultiLanguage.GetText(18104));

                // Again the count of list entries, nulls included.
                MSExcel.SetCellValue(1, 1, sisPress.Count);
                MSExcel.SetMergeCellValue(1, 2, 6, strUnit);

                string[] pressHeaders = strPressHeaders.Split(',');
                for (int i = 0; i < pressHeaders.Length; i++)
                 {
                    MSExcel.SetCellValue(2, i + 1, pressHeaders[i]);
                }

                // The row counter restarts at 3 because the pressure data goes on the new sheet.
                nCurrRow = 3;
                foreach (var press in sisPress)
                {
                    CalcResult calcRes = press;
                    if (calcRes == null)
                    {
                        continue;
                    }
                    ObservableCollection<ResultData> lstRsltData = calcRes.m_lstResultData;
                    int rowDataCount = lstRsltData.Count;
                    int strartRow = nCurrRow;
                    // Same span rule as on the heat-flow sheet: n entries cover n rows, and zero
                    // or one entry covers one row.
                    int endRow = rowDataCount > 1 ? nCurrRow + rowDataCount - 1 : nCurrRow;
                    // The pressure layout uses 24 columns: 1 to 8 per result, 9 to 14 per data
                    // entry, 15 to 24 per result.
                    SetMergeRowValueAndBorder(strartRow, endRow, 1, calcRes.m_nID);
                    SetMergeRowValueAndBorder(strartRow, endRow, 2, calcRes.m_RunName);
                    SetMergeRowValueAndBorder(strartRow, endRow, 3, calcRes.ChannelName);
                    SetMergeRowValueAndBorder(strartRow, endRow, 4, calcRes.ChannelStatus);
                    SetMergeRowValueAndBorder(strartRow, endRow, 5, calcRes.BlowUpMacWorkType);
                    SetMergeRowValueAndBorder(strartRow, endRow, 6, calcRes.CoordinateX);
                    SetMergeRowValueAndBorder(strartRow, endRow, 7, calcRes.CoordinateY);
                    SetMergeRowValueAndBorder(strartRow, endRow, 8, calcRes.CoordinateZ);
                    for (int i = 0; i < rowDataCount; i++)
                    {
                        MSExcel.SetCellValue(strartRow + i, 9, lstRsltData[i].SensorSlope);
                        MSExcel.SetCellValue(strartRow + i, 10, lstRsltData[i].SensorInter);
                        MSExcel.SetCellValue(strartRow + i, 11, lstRsltData[i].m_DianXueValue);
                        MSExcel.SetCellValue(strartRow + i, 12, lstRsltData[i].m_WuLiValue);
                        MSExcel.SetCellValue(strartRow + i, 13, lstRsltData[i].PressUnit);
                        MSExcel.SetCellValue(strartRow + i, 14, lstRsltData[i].m_Routine);
                    }
                    // Here SensorID comes after the per-entry columns instead of in column 9. The
                    // result-level SensorSlope and SensorInter are written beside the per-row
                    // values of the same names.
                    SetMergeRowValueAndBorder(strartRow, endRow, 15, calcRes.SensorID);
                    SetMergeRowValueAndBorder(strartRow, endRow, 16, calcRes.SensorSlope);
                    SetMergeRowValueAndBorder(strartRow, endRow, 17, calcRes.SensorInter);
                    SetMergeRowValueAndBorder(strartRow, endRow, 18, calcRes.m_PointPosition);
                    SetMergeRowValueAndBorder(strartRow, endRow, 19, calcRes.m_PointId);
                    SetMergeRowValueAndBorder(strartRow, endRow, 20, calcRes.ModelFaceConvert);
                    SetMergeRowValueAndBorder(strartRow, endRow, 21, calcRes.SerialType);
                    SetMergeRowValueAndBorder(strartRow, endRow, 22, calcRes.OutLet);
                    SetMergeRowValueAndBorder(strartRow, endRow, 23, calcRes.LineId);
                    SetMergeRowValueAndBorder(strartRow, endRow, 24, calcRes.m_fltRand);
                    nCurrRow = endRow + 1;
                }
                MSExcel.Format();
                // fileName is passed to Save unchanged, including the default empty string.
                MSExcel.Save(fileName, false);
                MSExcel.Close();

                // true is returned only when both sheets, Save and Close completed without an
                // exception.
                return true;

            }
            catch
            {
                // Any exception ends here as false, with no detail kept. This includes an
                // exception from MSExcel or from the data, for example a non-null result whose
                // m_lstResultData is null.
                return false;
            }
            finally 
            {
                // Close runs on success and on failure, so it is reached even when a write throws
                // part way through a sheet.
                MSExcel.Close();
            }
        }

        /// <summary>
        /// Passes the first row, last row, column and value straight to MSExcel.SetMergeRowValue,
        /// which places the value over the rows row1 to row2 in that column.
        /// </summary>
        private static void SetMergeRowValueAndBorder(int row1, int row2, int column, object value)
        {
            MSExcel.SetMergeRowValue(row1, row2, column, value);
        }

        /// <summary>
        /// Produces the same two sheets as SaveCalcResult but builds each sheet's data as an
        /// object[,] and writes it with one SetRangeValue call instead of one call per cell.
        /// Nothing is merged: per-result values appear only on a result's first row, and the rows
        /// below get empty strings. Unlike SaveCalcResult, a result with no ResultData entries adds
        /// no rows here.
        /// </summary>
        public static bool QuickSaveCalcResult_Combine(List<CalcResult> sisHeatFlow, List<CalcResult> sisPress, string fileName = "")
        {
            try
            {
                MSExcel.Create(false);
                string strUnit = ObdeVio.MultiLanguage.GetText(1197);
                string strHeatFlowHeaders = ObdeVio.MultiLanguage.GetText(18101);

                MSExcel.ChangeSheetName(ObdeVio.MultiLanguage.GetText(18102));
                MSExcel.SetCellValue(1, 1, sisHeatFlow.Count);

                MSExcel.SetMergeCellValue(1, 2, 6, strUnit);
                string[] heatFlowHeaders = strHeatFlowHeaders.Split(',');
                for (int i = 0; i < heatFlowHeaders.Length; i++)
                {
                    MSExcel.SetCellValue(2, i + 1, heatFlowHeaders[i]);
                }

                // totalrow is the sum of the ResultData counts over the list, so the array has
                // exactly one row per data entry.
                int totalrow = GetTotalRowCount(sisHeatFlow);
                // When there are no data rows, the array is not built and nothing is written below
                // the headers.
                if (totalrow > 0)
                {
                    // The 25 columns match the heat-flow layout of SaveCalcResult. Array indices
                    // are 0-based, so array column 9 lands in sheet column 10.
                    object[,] strdata = new object[totalrow, 25];
                    // Here nCurrRow is an array row index starting at 0, not a sheet row.
                    int nCurrRow = 0;
                    foreach (var heatFlow in sisHeatFlow)
                    {
                        CalcResult calcRes = heatFlow;
                        if (calcRes == null)
                        {
                            continue;
                        }
                        ObservableCollection<ResultData> lstRsltData = calcRes.m_lstResultData;
                        for (int i = 0; i < lstRsltData.Count; i++)
                        {
                            ResultData currResultData = lstRsltData[i];

                            int currIndex = nCurrRow + i;
                            // Only a result's first data row carries its per-result values.
                            // Example: results with 3 and 1 entries fill array rows 0 to 2 and row
                            // 3; rows 1 and 2 get empty strings in columns 0 to 8 and 18 to 24.
                            if (i == 0)
                            {
                                strdata[currIndex, 0] = calcRes.m_nID;
                                strdata[currIndex, 1] = calcRes.m_RunName;
                                strdata[currIndex, 2] = calcRes.ChannelName;
                                strdata[currIndex, 3] = calcRes.ChannelStatus;
                                strdata[currIndex, 4] = calcRes.BlowUpMacWorkType;
                                strdata[currIndex, 5] = calcRes.CoordinateX;
                                strdata[currIndex, 6] = calcRes.CoordinateY;
                                strdata[currIndex, 7] = calcRes.CoordinateZ;
                                strdata[currIndex, 8] = calcRes.SensorID;
                            }
                            else
                            {
                                // Every cell of the array is assigned on one branch or the other,
                                // so no element is left null.
                                strdata[currIndex, 0] = "";
                                strdata[currIndex, 1] = "";
                                strdata[currIndex, 2] = "";
                                strdata[currIndex, 3] = "";
                                strdata[currIndex, 4] = "";
                                strdata[currIndex, 5] = "";
                                strdata[currIndex, 6] = "";
                                strdata[currIndex, 7] = "";
                                strdata[currIndex, 8] = "";
                            }

                            // Array columns 9 to 17 are filled on every row from the current
                            // ResultData entry.
                            strdata[currIndex, 9] = currResultData.InitPress;
                            strdata[currIndex, 10] = currResultData.InitResis;
                            strdata[currIndex, 11] = currResultData.LeadResis;
                            strdata[currIndex, 12] = currResultData.Coief;
                            strdata[currIndex, 13] = currResultData.SensorPCK;
                            strdata[currIndex, 14] = currResultData.m_DianXueValue;
                            strdata[currIndex, 15] = currResultData.m_Result;
                            strdata[currIndex, 16] = currResultData.m_WuLiValue;
                            strdata[currIndex, 17] = currResultData.m_Routine;
                            if (i == 0)
                            {
                                strdata[currIndex, 18] = calcRes.m_PointPosition;
                                strdata[currIndex, 19] = calcRes.m_PointId;
                                strdata[currIndex, 20] = calcRes.ModelFaceConvert;
                                strdata[currIndex, 21] = calcRes.SerialType;
                                strdata[currIndex, 22] = calcRes.OutLet;
                                strdata[currIndex, 23] = calcRes.LineId;
                                strdata[currIndex, 24] = calcRes.m_fltRand;
                            }
                            else
                            {
                                strdata[currIndex, 18] = "";
                                strdata[currIndex, 19] = "";
                                strdata[currIndex, 20] = "";
                                strdata[currIndex, 21] = "";
                                strdata[currIndex, 22] = "";
                                strdata[currIndex, 23] = "";
                                strdata[currIndex, 24] = "";
                            }
                        }
                        // Skip past this result's rows so the next result starts directly below.
                        nCurrRow += lstRsltData.Count;
                    }
                    // Array row 0 lands on sheet row 3, so with totalrow 4 the block covers sheet
                    // rows 3 to 6 and columns 1 to 25.
                    MSExcel.SetRangeValue(3, 1, totalrow, 25, strdata, true);
                }

                MSExcel.Format();


                string strPressHeaders = ObdeVio.MultiLanguage.GetText(18103);
                MSExcel.AddSheet(ObdeVio.MultiLanguage.GetText(18104));

                MSExcel.SetCellValue(1, 1, sisPress.Count);
                MSExcel.SetMergeCellValue(1, 2, 6, strUnit);
                string[] pressHeaders = strPressHeaders.Split(',');
                for (int i = 0; i < pressHeaders.Length; i++)
                {
                    MSExcel.SetCellValue(2, i + 1, pressHeaders[i]);
                }
                // totalrow is reused for the pressure list and sizes the second array.
                totalrow = GetTotalRowCount(sisPress);
                if (totalrow > 0)
                {
                    // The pressure array has 24 columns: 0 to 7 and 14 to 23 hold per-result
                    // values, and 8 to 13 hold per-entry values.
                    object[,] strdata = new object[totalrow, 24];

                    int nCurrRow = 0;
                    foreach (var press in sisPress)
                    {
                        CalcResult calcRes = press;
                        if (calcRes == null)
                        {
                            continue;
                        }
                        ObservableCollection<ResultData> lstRsltData = calcRes.m_lstResultData;
                        for (int i = 0; i < lstRsltData.Count; i++)
                        {
                            ResultData currResultData = lstRsltData[i];
                            // Same first-row rule as the heat-flow array, with rows indexed
                            // directly as nCurrRow + i.
                            if (i == 0)
                            {
                                strdata[nCurrRow + i, 0] = calcRes.m_nID;
                                strdata[nCurrRow + i, 1] = calcRes.m_RunName;
                                strdata[nCurrRow + i, 2] = calcRes.ChannelName;
                                strdata[nCurrRow + i, 3] = calcRes.ChannelStatus;
                                strdata[nCurrRow + i, 4] = calcRes.BlowUpMacWorkType;
                                strdata[nCurrRow + i, 5] = calcRes.CoordinateX;
                                strdata[nCurrRow + i, 6] = calcRes.CoordinateY;
                                strdata[nCurrRow + i, 7] = calcRes.CoordinateZ;
                            }
                            else
                            {
                                strdata[nCurrRow + i, 0] = "";
                                strdata[nCurrRow + i, 1] = "";
                                strdata[nCurrRow + i, 2] = "";
                                strdata[nCurrRow + i, 3] = "";
                                strdata[nCurrRow + i, 4] = "";
                                strdata[nCurrRow + i, 5] = "";
                                strdata[nCurrRow + i, 6] = "";
                                strdata[nCurrRow + i, 7] = "";
                            }

                            strdata[nCurrRow + i, 8] = currResultData.SensorSlope;
                            strdata[nCurrRow + i, 9] = currResultData.SensorInter;
                            strdata[nCurrRow + i, 10] = currResultData.m_DianXueValue;
                            strdata[nCurrRow + i, 11] = currResultData.m_WuLiValue;
                            strdata[nCurrRow + i, 12] = currResultData.PressUnit;
                            strdata[nCurrRow + i, 13] = currResultData.m_Routine;
                            if (i == 0)
                            {
                                strdata[nCurrRow + i, 14] = calcRes.SensorID;
                                strdata[nCurrRow + i, 15] = calcRes.SensorSlope;
                                strdata[nCurrRow + i, 16] = calcRes.SensorInter;
                                strdata[nCurrRow + i, 17] = calcRes.m_PointPosition;
                                strdata[nCurrRow + i, 18] = calcRes.m_PointId;
                                strdata[nCurrRow + i, 19] = calcRes.ModelFaceConvert;
                                strdata[nCurrRow + i, 20] = calcRes.SerialType;
                                strdata[nCurrRow + i, 21] = calcRes.OutLet;
                                strdata[nCurrRow + i, 22] = calcRes.LineId;
                                strdata[nCurrRow + i, 23] = calcRes.m_fltRand;
                            }
                            else
                            {
                                strdata[nCurrRow + i, 14] = "";
                                strdata[nCurrRow + i, 15] = "";
                                strdata[nCurrRow + i, 16] = "";
                                strdata[nCurrRow + i, 17] = "";
                                strdata[nCurrRow + i, 18] = "";
                                strdata[nCurrRow + i, 19] = "";
                                strdata[nCurrRow + i, 20] = "";
                                strdata[nCurrRow + i, 21] = "";
                                strdata[nCurrRow + i, 22] = "";
                                strdata[nCurrRow + i, 23] = "";

                            }
                        }
                        nCurrRow += lstRsltData.Count;
                    }
                    // Writes the pressure block from row 3 of the second sheet, 24 columns wide.
                    MSExcel.SetRangeValue(3, 1, totalrow, 24, strdata, true);
                }

                MSExcel.Format();
                MSExcel.Save(fileName, false);
                MSExcel.Close();

                return true;

            }
            catch
            {
                return false;
            }
            finally
            {
                MSExcel.Close();
            }
        }

        /// <summary>
        /// Builds the same workbook as QuickSaveCalcResult_Combine, but takes its arrays from
        /// GetHeatFlowContent and GetPressContent. These repeat the per-result values on every row
        /// of a result instead of leaving them blank. Column 1 also differs: it takes each
        /// ResultData entry's m_nID rather than the CalcResult's.
        /// </summary>
        public static bool QuickSaveCalcResult(List<CalcResult> sisHeatFlow, List<CalcResult> sisPress, string fileName = "")
        {
            try
            {
                MSExcel.Create(false);
                string strUnit = ObdeVio.MultiLanguage.GetText(1197);
                string strHeatFlowHeaders = ObdeVio.MultiLanguage.GetText(18101);

                MSExcel.ChangeSheetName(ObdeVio.MultiLanguage.GetText(18102));
                MSExcel.SetCellValue(1, 1, sisHeatFlow.Count);

                MSExcel.SetMergeCellValue(1, 2, 6, strUnit);
                string[] heatFlowHeaders = strHeatFlowHeaders.Split(',');
                for (int i = 0; i < heatFlowHeaders.Length; i++)
                {
                    MSExcel.SetCellValue(2, i + 1, heatFlowHeaders[i]);
                }

                int heatFlowRowCount;
                int heatFlowColumnColumn;
                // The helper returns the row count and column count through out parameters, so the
                // range write below uses exactly the array's shape.
                object[,] objHeatFlowContent = GetHeatFlowContent(sisHeatFlow, out heatFlowRowCount, out heatFlowColumnColumn);
                // A row count of 0 means the returned array is empty, so no range is written.
                if (heatFlowRowCount > 0)
                {
                    MSExcel.SetRangeValue(3, 1, heatFlowRowCount, heatFlowColumnColumn, objHeatFlowContent, true);
                }

                MSExcel.Format();


                string strPressHeaders = ObdeVio.MultiLanguage.GetText(18103);
                MSExcel.AddSheet(ObdeVio.MultiLanguage.GetText(18104));

                MSExcel.SetCellValue(1, 1, sisPress.Count);
                MSExcel.SetMergeCellValue(1, 2, 6, strUnit);
                string[] pressHeaders = strPressHeaders.Split(',');
                for (int i = 0; i < pressHeaders.Length; i++)
                {
                    MSExcel.SetCellValue(2, i + 1, pressHeaders[i]);
                }

                int pressRowCount;
                int pressColumnCount;
                // Same pattern for the pressure sheet, with a column count of 24.
                object[,] objPressContent = GetPressContent(sisPress, out pressRowCount, out pressColumnCount);
                if (pressRowCount > 0)
                {
                    MSExcel.SetRangeValue(3, 1, pressRowCount, pressColumnCount, objPressContent, true);
                }

                MSExcel.Format();
                MSExcel.Save(fileName, false);
                MSExcel.Close();

                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                MSExcel.Close();
            }
        }


        /// <summary>
        /// Flattens the heat-flow list into one array row per ResultData entry, 25 columns wide,
        /// copying the owning CalcResult's values into each of its rows. The out parameters report
        /// the array's shape. With no data entries, the row count is 0 while the column count is
        /// still 25.
        /// </summary>
        public static object[,] GetHeatFlowContent(List<CalcResult> sisHeatFlow, out int heatFlowTotalRowCount, out int HeatFlowColumnCount)
        {
            heatFlowTotalRowCount = GetTotalRowCount(sisHeatFlow);
            HeatFlowColumnCount = 25;

            object[,] result = new object[heatFlowTotalRowCount, HeatFlowColumnCount];
            int nCurrRow = 0;
            foreach (CalcResult heatflow in sisHeatFlow)
            {
                if (heatflow == null)
                {
                    continue;
                }
                ObservableCollection<ResultData> lstRsltData = heatflow.m_lstResultData;
                // This result fills resultdataCount rows, then nCurrRow moves on by the same
                // amount. Example: counts 2 and 3 fill rows 0 to 1 and rows 2 to 4.
                int resultdataCount = lstRsltData.Count;

                for (int i = 0; i < resultdataCount; i++)
                {
                    int currRow = nCurrRow + i;
                    ResultData currResultData = lstRsltData[i];
                    // Column 0 comes from the ResultData entry, not from the CalcResult, so the
                    // rows of one result can show different ids.
                    result[currRow, 0] = currResultData.m_nID;
                    result[currRow, 1] = heatflow.m_RunName;
                    result[currRow, 2] = heatflow.ChannelName;
                    result[currRow, 3] = heatflow.ChannelStatus;
                    result[currRow, 4] = heatflow.BlowUpMacWorkType;
                    result[currRow, 5] = heatflow.CoordinateX;
                    result[currRow, 6] = heatflow.CoordinateY;
                    result[currRow, 7] = heatflow.CoordinateZ;
                    result[currRow, 8] = heatflow.SensorID;
                    // Columns 9 to 17 hold per-entry values; every other column repeats the
                    // result's values.
                    result[currRow, 9] = currResultData.InitPress;
                    result[currRow, 10] = currResultData.InitResis;
                    result[currRow, 11] = currResultData.LeadResis;
                    result[currRow, 12] = currResultData.Coief;
                    result[currRow, 13] = currResultData.SensorPCK;
                    result[currRow, 14] = currResultData.m_DianXueValue;
                    result[currRow, 15] = currResultData.m_Result;
                    result[currRow, 16] = currResultData.m_WuLiValue;
                    result[currRow, 17] = currResultData.m_Routine;
                    result[currRow, 18] = heatflow.m_PointPosition;
                    result[currRow, 19] = heatflow.m_PointId;
                    result[currRow, 20] = heatflow.ModelFaceConvert;
                    result[currRow, 21] = heatflow.SerialType;
                    result[currRow, 22] = heatflow.OutLet;
                    result[currRow, 23] = heatflow.LineId;
                    result[currRow, 24] = heatflow.m_fltRand;
                }

                nCurrRow += resultdataCount;
            }

            return result;
        }

        /// <summary>
        /// Pressure counterpart of GetHeatFlowContent, with 24 columns: 0 to 7 and 14 to 23 come
        /// from the CalcResult, and 8 to 13 from each ResultData entry. The loop variable heatflow
        /// holds entries of the pressure list.
        /// </summary>
        public static object[,] GetPressContent(List<CalcResult> sisPress, out int pressTotalRowCount, out int PressColumnCount)
        {
            pressTotalRowCount = GetTotalRowCount(sisPress);
            PressColumnCount = 24;

            object[,] result = new object[pressTotalRowCount, PressColumnCount];
            int nCurrRow = 0;
            foreach (CalcResult heatflow in sisPress)
            {
                if (heatflow == null)
                {
                    continue;
                }
                ObservableCollection<ResultData> lstRsltData = heatflow.m_lstResultData;
                int resultdataCount = lstRsltData.Count;

                for (int i = 0; i < resultdataCount; i++)
                {
                    int currRow = nCurrRow + i;
                    ResultData currResultData = lstRsltData[i];
                    // As in the heat-flow array, column 0 takes the ResultData entry's m_nID.
                    result[currRow, 0] = currResultData.m_nID;
                    result[currRow, 1] = heatflow.m_RunName;
                    result[currRow, 2] = heatflow.ChannelName;
                    result[currRow, 3] = heatflow.ChannelStatus;
                    result[currRow, 4] = heatflow.BlowUpMacWorkType;
                    result[currRow, 5] = heatflow.CoordinateX;
                    result[currRow, 6] = heatflow.CoordinateY;
                    result[currRow, 7] = heatflow.CoordinateZ;
                    result[currRow, 8] = currResultData.SensorSlope;
                    result[currRow, 9] = currResultData.SensorInter;
                    result[currRow, 10] = currResultData.m_DianXueValue;
                    result[currRow, 11] = currResultData.m_WuLiValue;
                    result[currRow, 12] = currResultData.PressUnit;
                    result[currRow, 13] = currResultData.m_Routine;
                    // SensorID and the result-level SensorSlope and SensorInter follow the
                    // per-entry columns, matching the order of the cell-by-cell pressure sheet.
                    result[currRow, 14] = heatflow.SensorID;
                    result[currRow, 15] = heatflow.SensorSlope;
                    result[currRow, 16] = heatflow.SensorInter;
                    result[currRow, 17] = heatflow.m_PointPosition;
                    result[currRow, 18] = heatflow.m_PointId;
                    result[currRow, 19] = heatflow.ModelFaceConvert;
                    result[currRow, 20] = heatflow.SerialType;
                    result[currRow, 21] = heatflow.OutLet;
                    result[currRow, 22] = heatflow.LineId;
                    result[currRow, 23] = heatflow.m_fltRand;
                }

                nCurrRow += resultdataCount;
            }

            return result;
        }

        /// <summary>
        /// Sums the ResultData counts of all list entries. Every array-building caller sizes its
        /// array from this total, so it must count the same entries the fill loops write. Example:
        /// entries with 3, 0 and 2 data entries give 5; an empty list gives 0.
        /// </summary>
        private static int GetTotalRowCount(List<CalcResult> lst)
        {
            int res = 0;
            foreach (var item in lst)
            {
                res += item.m_lstResultData.Count;
            }
            return res;
        }

    }
}
