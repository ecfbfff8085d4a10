using System;
using System.Collections.Generic;
using Algorithm;
using Common;
using ObdeVio;
using OfficeReport.Excel;
using OfficeReport.Excel.Writers;

namespace ViewControl
{
    /// <summary>
    /// 水气试验数据导出excel：第2行为试验信息(时间、型号、名称、编号)，第4行为表头(时间列、各通道列)，
    /// 其后每行一个采样点；数据分段读取，一页写满换下一页(同210的WaterPressChat导出的布局)
    /// </summary>
    class ExcelExport
    {
        private const int DataCountEachTime = 1048576;
        private const int ROW_MAX_COUNT = 1048575;

        private IMainController m_MainController;
        private ExportParam m_ExportParam;
        private List<Signal> m_Signals = new List<Signal>();
        private string m_FileName;
        private WaterGasModel m_WaterGasModel;
        private OpenXmlExcel m_Excel;

        public void SetParam(ExportParam exportParam, List<Signal> lstSignal, string filePath, IMainController MainController, WaterGasModel model)
        {
            m_ExportParam = exportParam;
            m_Signals = new List<Signal>(lstSignal);
            m_FileName = filePath;
            m_MainController = MainController;
            m_WaterGasModel = model;
        }

        /// <summary>
        /// 导出excel
        /// </summary>
        /// <returns>0 成功，其他不成功</returns>
        public int Output()
        {
            if (m_Signals.Count == 0)
                return 0;
            int nOutputStatus = 0;
            try
            {
                long totalCount = m_Signals[0].GetTotalDataCount();
                m_Excel = new OpenXmlExcel();
                m_Excel.CreateExcel(m_FileName, (int)(totalCount / ROW_MAX_COUNT) + 1);
                m_Excel.SetSheetIndex(1, null);

                ExcelRowsSet head = new ExcelRowsSet();
                ExcelRow infoRow = new ExcelRow();
                AddExcelCell(2, 1, MultiLanguage.GetText(50505), infoRow);
                AddExcelCell(2, 2, m_WaterGasModel.Time, infoRow);
                AddExcelCell(2, 3, MultiLanguage.GetText(50506), infoRow);
                AddExcelCell(2, 4, m_WaterGasModel.Model, infoRow);
                AddExcelCell(2, 5, MultiLanguage.GetText(50507), infoRow);
                AddExcelCell(2, 6, m_WaterGasModel.Name, infoRow);
                AddExcelCell(2, 7, MultiLanguage.GetText(50508), infoRow);
                AddExcelCell(2, 8, m_WaterGasModel.Number, infoRow);
                head.Add(infoRow);
                ExcelRow titleRow = new ExcelRow();
                AddExcelCell(4, 1, MultiLanguage.GetText(4037), titleRow);
                for (int i = 0; i < m_Signals.Count; i++)
                    AddExcelCell(4, i + 2, string.Format("{0} [{1}]", m_Signals[i].GetName(), m_Signals[i].GetUnit()), titleRow);
                head.Add(titleRow);
                m_Excel.AddRow(head);

                int nDigitalCount = m_ExportParam != null ? m_ExportParam.DigitalCount : 3;
                int xDigitalCount = Signal.GetXDigitalCount(m_Signals[0]);
                long perEachTime = Math.Max(1024, DataCountEachTime / m_Signals.Count);
                int rowIndex = 5;
                for (long start = 0; start < totalCount; start += perEachTime)
                {
                    long readCount = Math.Min(perEachTime, totalCount - start);
                    double[] xData = null;
                    List<double[]> yData = new List<double[]>();
                    int minCount = int.MaxValue;
                    foreach (Signal signal in m_Signals)
                    {
                        double[] ys = null, xs = null;
                        // 读取起点按秒给出，与210一致
                        long res = signal.ReadSerialDataFromFile(0, (long)(start / signal.GetSampleFreq()), readCount, ref ys, ref xs, true);
                        if (res == 0 || ys == null) ys = new double[0];
                        if (xData == null) xData = xs ?? new double[0];
                        yData.Add(ys);
                        minCount = Math.Min(minCount, ys.Length);
                    }
                    minCount = Math.Min(minCount, xData.Length);
                    if (minCount == 0)
                        continue;
                    if (m_MainController != null)
                        m_MainController.ShowTip(string.Format(MultiLanguage.GetText(50554), (int)((double)start / totalCount * 100)), false);

                    ExcelRowsSet rows = new ExcelRowsSet();
                    for (int n = 0; n < minCount; n++)
                    {
                        ExcelRow row = new ExcelRow();
                        AddExcelCell(rowIndex, 1, ObdeVio.ExtFun.Round(xData[n], xDigitalCount), row);
                        for (int j = 0; j < yData.Count; j++)
                            AddExcelCell(rowIndex, j + 2, ObdeVio.ExtFun.Round(yData[j][n], nDigitalCount), row);
                        rows.Add(row);
                        //一页满了换下一页
                        if (rowIndex > ROW_MAX_COUNT)
                        {
                            m_Excel.AddRow(rows);
                            rows = new ExcelRowsSet();
                            m_Excel.SetSheetIndex(m_Excel.PageIndex + 1, null);
                            rowIndex = 1;
                        }
                        else
                            rowIndex++;
                    }
                    if (rows.Count > 0)
                        m_Excel.AddRow(rows);
                }
            }
            catch (Exception ex)
            {
                nOutputStatus = -1;
                ObdeVio.Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
            finally
            {
                if (m_Excel != null)
                    m_Excel.Close();
            }
            return nOutputStatus;
        }

        private void AddExcelCell(int rowIndex, int columnIndex, object val, ExcelRow excelRow)
        {
            ExcelCell excelCell = new ExcelCell();
            excelCell.X = rowIndex;
            excelCell.Y = columnIndex;
            excelCell.Value = val;
            excelRow.Cells.Add(excelCell);
        }
    }
}
