/*
 * Builds an Excel report in two stages. SetValue and AddMergeCellValue buffer cell values in
 * rowSet, found by row index and then by column. Save hands the whole buffer to the workbook and
 * closes it. The styling calls pass rowSet by reference to the workbook wrapper, while SetWarpText
 * and MergeCell go to the workbook directly. Save closes the workbook, so it comes after every
 * other call.
 */
using System.Collections.Generic;
using System.Drawing;
using OfficeReport.Excel.Writers;
using OfficeReport.Excel;
using System.Drawing.Drawing2D;

namespace DORVAREN.Demarcate
{
    /// <summary>
    /// 标定报告格式薄记文件
    /// 每一行每一列的数据先保存在行列表中，保存时统一写入excel；
    /// </summary>
    public class DemarcateExport
    {
        /// <summary>
        /// excel文件
        /// </summary>
        private OfficeReport.Excel.OpenXmlExcel m_Excel;

        /// <summary>
        /// 存入数据的临时列表，保存后自动刷新
        /// </summary>
        private ExcelRowsSet rowSet;

        /// <summary>
        /// The workbook is created with one sheet, and sheet 1 is selected with no column widths;
        /// SetPageIndex can select another sheet later.
        /// </summary>
        public DemarcateExport(string filename, string sheetName)
        {
            m_Excel = new OpenXmlExcel();

            m_Excel.CreateExcel(filename, 1);

            m_Excel.SetSheetIndex(1,null);

            rowSet = new ExcelRowsSet();
        }


        /// <summary>
        /// 在当前行当前列填写数据；
        /// </summary>
        /// <param name="rowIdx"></param>
        /// <param name="celIdx"></param>
        /// <param name="obj"></param>
        public void SetValue(int rowIdx, int celIdx, object obj)
        {
            ExcelRow eRow;

            // Rows and cells are created on first use, so writing the same position twice keeps
            // one cell and the last value wins. Example: SetValue(3, 2, "a") and then SetValue(3,
            // 2, "b") leave one cell at row 3, column 2 holding "b".
            eRow = rowSet.Find(F => F.RowIndex == rowIdx);

            if (eRow == null)
            {
                eRow = new ExcelRow();
                eRow.RowIndex = rowIdx;

                rowSet.Add(eRow);
            }
            ExcelCell eCell= eRow.Cells.Find(F => F.Y == celIdx);

            if (eCell == null)
            {

                // Cells keep the row in X and the column in Y; lookups inside a row match on Y.
                eCell = new ExcelCell();
                eCell.X = rowIdx;
                eCell.Y = celIdx;


                eRow.Cells.Add(eCell);
            }

            eCell.Value = obj;
        }


        /// <summary>
        /// Uses the same find-or-create as SetValue, and also records mergeRowIdx and mergeColIdx
        /// on the buffered cell in MargeX and MargeY.
        /// </summary>
        public void AddMergeCellValue(int rowIdx, int colIdx, int mergeRowIdx, int mergeColIdx, object obj)
        {
            ExcelRow eRow;

            eRow = rowSet.Find(F => F.RowIndex == rowIdx);

            if (eRow == null)
            {
                eRow = new ExcelRow();
                eRow.RowIndex = rowIdx;

                rowSet.Add(eRow);
            }
            ExcelCell eCell = eRow.Cells.Find(F => F.Y == colIdx);

            if (eCell == null)
            {

                eCell = new ExcelCell();
                eCell.X = rowIdx;
                eCell.Y = colIdx;


                eRow.Cells.Add(eCell);
            }

            eCell.MargeX = mergeRowIdx;
            eCell.MargeY = mergeColIdx;
            eCell.Value = obj;
        }



        /// <summary>
        /// 将某一行某一列的单元格的数据，移动到另外一个行列；
        /// </summary>
        /// <param name="RowIdx"></param>
        /// <param name="ColIdx"></param>
        /// <param name="changeRowIdx"></param>
        /// <param name="changeColIdx"></param>
        /// <param name="isMerge">标记是否需要合并标记，移动时，原Excel单元格有合并并置于新的Cells中
        /// 设置为true，需要标记；否则丢失合并信息</param>
        public void ChangeCellValue(int RowIdx, int ColIdx, int changeRowIdx, int changeColIdx, bool isMerge = false)
        {
            // Both the source row and the target row and cell must already have been buffered;
            // only a missing source cell in an existing row returns early.
            ExcelCell oldCell = rowSet.Find(F => F.RowIndex == RowIdx).Cells.Find(F => F.Y == ColIdx);

            if (oldCell == null)
                return;

            ExcelCell newCell = rowSet.Find(F => F.RowIndex == changeRowIdx).Cells.Find(F => F.Y == changeColIdx);

            // Only Value is copied; the source cell keeps its own value and styling.
            newCell.Value = oldCell.Value;

            // With isMerge set, the source cell's MargeX and MargeY point at the target position.
            if (isMerge)
            {
                oldCell.MargeX = changeRowIdx;
                oldCell.MargeY = changeColIdx;
            }
        }


        /// <summary>
        /// 设置行高
        /// </summary>
        /// <param name="rowIdx"></param>
        /// <param name="height"></param>
        public void SetRowHeight(int rowIdx, int height)
        {
            ExcelRow eRow;

            eRow = rowSet.Find(F => F.RowIndex == rowIdx);

            // Only a row that is already buffered gets a height, so calling this before any value
            // is set in that row does nothing.
            if (eRow != null)
            {
                eRow.height = height;
            }
        }

        /// <summary>
        /// 设置区域背景颜色
        /// </summary>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <param name="color"></param>
        public void SetBackGroundColor(int X, int Y, Color color,
            int MargX = -1, int MargY = -1)
        {
            m_Excel.SetBackGroundColor(X, Y, color, ref rowSet, MargX, MargY);
        }


        /// <summary>
        /// 设置表格的边框；
        /// </summary>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        public void SetCellBorder(int X, int Y,
            int MargX = -1, int MargY = -1,
            bool isInnerBorder = false)
        {
            m_Excel.SetCellBorder(X, Y, ref rowSet, MargX, MargY, isInnerBorder);
        }

        /// <summary>
        /// 设置某一个格子的内容显示的样式
        /// </summary>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        public void SetFontStyle(int X, int Y, HorizontalAlignment horAligment = HorizontalAlignment.Center,
            VerAlignment verAligment = VerAlignment.Middle,
            int MargX = -1, int MargY = -1,
            int argb = -16777216,
            int fontSize = 11, string fontName = "",
            bool Overstriking = false,
            bool bSaveColor=true)
        {
            m_Excel.SetFontStyle(X, Y, ref rowSet, horAligment, verAligment,
                argb, fontSize, fontName,
                Overstriking,MargX, MargY, bSaveColor);
        }

        /// <summary>
        ///  设置内容自动换行
        /// </summary>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        public void SetWarpText(int X, int Y, int MargX = -1, int MargY = -1)
        {
            m_Excel.SetWarpText(X, Y, MargX, MargY);
        }

        /// <summary>
        /// 初始化Sheet置容；
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="widthParam"></param>
        public void SetPageIndex(int pageIndex, List<ExcelCellWidthParam> widthParam = null)
        {
            m_Excel.SetSheetIndex(pageIndex, widthParam);
        }

        /// <summary>
        /// 合并单元格；
        /// </summary>
        /// <param name="startColumn"></param>
        /// <param name="endColumn"></param>
        /// <param name="startRow"></param>
        /// <param name="EndRow"></param>
        public void MergeCell(int startColumn, int endColumn, int startRow, int EndRow)
        {
            m_Excel.MergeCell(startColumn, endColumn, startRow, EndRow);
        }


        /// <summary>
        /// Writes every buffered row in one call and then closes the workbook; rowSet itself is not
        /// cleared.
        /// </summary>
        public void Save()
        {
            m_Excel.AddRow(rowSet);

            m_Excel.Close();
        }

        /// <summary>
        /// 将Excel列表中的行保存并清楚格式设置、
        /// </summary>
        /// <param name="dataRow"></param>
        protected void WriteToExcel(ref List<ExcelRow> dataRow)
        {
            // Writes only rows that hold at least one cell. Example: with four rows of which two
            // have cells, those two are added and the caller gets four new empty rows. When every
            // row is empty, nothing is written and dataRow is left as it was.
            bool bHaveValue = false;
            ExcelRowsSet rowlist = new ExcelRowsSet();

            for (int i = 0; i < dataRow.Count; i++)
            {
                if (dataRow[i].Cells.Count > 0)
                {
                    bHaveValue = true;
                    rowlist.Add(dataRow[i]);
                }
            }
            if (bHaveValue)
            {
                m_Excel.AddRow(rowlist);//新增行
                int i = dataRow.Count; //刷新数据，将以前已经保存在Excel 文件中的行格式（文本颜色，背景色等式样删除）
                // Because dataRow is passed by ref, the caller's reference now points to the fresh
                // list, which drops the written values and their formatting.
                dataRow = new List<ExcelRow>();
                for (int j = 0; j < i; j++)
                {
                    dataRow.Add(new ExcelRow());
                }
            }
        }
    }
}
