/*
 * Streams worksheets, the shared-string table and the style sheet straight into the parts of a
 * package that already exists, so large sheets are written row by row rather than held as an
 * object tree. Begin opens the sharedStrings and styles parts and writes their opening text. For
 * each sheet the caller calls SetPageIndex, then the style setters, MergeCell and WriteSet for
 * each batch of rows, then EndWrite. End finishes both shared parts and closes the package. The
 * style setters record per-cell choices in an ExcelStyleHelper and add placeholder cells to the
 * row set, and WriteSet turns those records into cellXfs IDs before it emits each cell with its
 * style index.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Drawing;
using System.IO.Packaging;
using DocumentFormat.OpenXml.Packaging;
using System.Web;
namespace OfficeReport.Excel.Writers
{
    /// <summary>
    /// 大数据量excel写出使用XmlWriter
    /// </summary>    
    public class ExcelBigDataXmlWriter : IExcelWriter
    {
        /// <summary>
        /// Style registry for the whole workbook. It is created in Begin, so every style setter and
        /// WriteSet needs Begin to have run first. It lives until End writes the style sheet from
        /// its tables.
        /// </summary>
        private ExcelStyleHelper styleHelper;
        /// <summary>
        /// 开始写入
        /// </summary>
        public virtual void Begin(Package package)
        {

            // The lists created here collect shared strings, merge ranges and list validations
            // until they are written. Both parts fetched below must already be in the package,
            // because Package.GetPart throws when a part is missing.
            _package = package;
            _sharedStringList = new List<string>();
            _sharedMarginInfo = new List<string>();
            _sharedFormula1List = new Dictionary<string,string>();
            #region shardString
            // The shared-string stream stays open for the whole run. Strings from every sheet are
            // appended to it, and End seeks back into its header to fill in the counts.
            Uri sstUri = new Uri("/xl/sharedStrings.xml", UriKind.Relative);
            PackagePart sstpart = _package.GetPart(sstUri);
            _sharedStringStream = sstpart.GetStream();
            WriteSharedStringHeader();
            #endregion

            #region styles
            // The style part gets only its root start tag here. Its body is built in a
            // StringBuilder from the helper's tables and written by End.
            Uri styleUri = new Uri("/xl/styles.xml", UriKind.Relative);
            PackagePart stylepart = _package.GetPart(styleUri);
            _styleStringStream = stylepart.GetStream();
            WriteStyleHeader();
            
            #endregion

            // The helper is created after the two headers, so no setter can record a style before
            // Begin has opened both parts.
            styleHelper = new ExcelStyleHelper();

        }

        /// <summary>
        /// 传递页索引
        /// <param name="index">页内容的1为单位的索引号</param>
        /// </summary>
        public virtual void SetPageIndex(int index,List<ExcelCellWidthParam> widthParam = null)
        {
            // Call this before any WriteSet for the sheet: the writer created below is what
            // WriteSet checks for and writes into.
            _pageIndex = index;
            // Sheet parts are named by the decimal index, as the Open XML SDK names them. For
            // example, 1 gives sheet1.xml and 10 gives sheet10.xml. The package must already
            // contain a part with that name, or GetPart throws.
            string indexhex = _pageIndex.ToString();
            Uri sheet1Uri = new Uri("/xl/worksheets/sheet" + indexhex + ".xml", UriKind.Relative);
            PackagePart sheetppart = _package.GetPart(sheet1Uri);
            Stream sheetpartStream = sheetppart.GetStream();
            // Each call replaces the sheet writer, so EndWrite has to be called for one sheet
            // before the next index is set.
            _xmlTextWriter = new XmlTextWriter(sheetpartStream, Encoding.UTF8);

            // WriteHeader leaves the sheetData element open. Rows from WriteSet go inside it until
            // WriteTail closes it.
            WriteHeader(widthParam);
        }
        /// <summary>
        /// 合并单元格左上角坐标 其坐标参考方法WriteSet的cells，但要求创建单元格时为左上角。同样右下角参考cells
        /// </summary>
        /// <param name="startColumn">左上角列数</param>
        /// <param name="endColumn">右下角列数</param>
        /// <param name="startRow">左上角行数 必须与创建时的行数一致</param> 
        /// <param name="EndRow">右下角行数</param>
        private  List<Tuple<int, int, int, int>> margInfo = new List<Tuple<int, int, int, int>>();
        /// <summary>
        /// The tuple stores (startColumn, endColumn, startRow, EndRow). WriteSet reads Item3/Item1
        /// as the top-left corner and Item4/Item2 as the bottom-right. For example, MergeCell(1, 3,
        /// 2, 2) becomes the range from row 2, column 1 to row 2, column 3. Nothing is written
        /// here: the range waits in the list until WriteSet writes its next row.
        /// </summary>
        public virtual void MergeCell(int startColumn, int endColumn, int startRow, int EndRow)
        {
            margInfo.Add(new Tuple<int,int,int,int>(startColumn,endColumn,startRow,EndRow));
        }

        /// <summary>
        /// 写入一个列集合（行对象）
        /// </summary>
        public virtual void WriteSet(ExcelRowsSet rows)
        {
            // Rows are sorted by the row number of their first cell and cells by column, and every
            // recorded style gets its cellXfs ID. This must happen first so the style IDs exist
            // when WriteCell asks the helper for them.
            GetXFListAndSortExcelRowSet(ref rows);
            if (_xmlTextWriter == null)
                throw new Exception("请进行初始化");

            // The span is taken from the first row's cell count and reused for every row. For a
            // first cell in column 1 and 5 cells, spans reads "1:5". An empty row set writes
            // nothing.
            int maxCellSpan = 0;
            if (rows.Count > 0)
            {
                maxCellSpan = rows[0].Cells.Count;
            }
            foreach (ExcelRow row in rows)
            {
                // The row number comes from the first cell's X, not from RowIndex, so a row with
                // no cells throws here. After sorting, that cell is also the leftmost one.
                int rowIdx = row.Cells[0].X;
                _xmlTextWriter.WriteStartElement("row");
                _xmlTextWriter.WriteAttributeString("", "r", "", rowIdx.ToString());
                _xmlTextWriter.WriteAttributeString("", "spans", "", row.Cells[0].Y + ":" + (row.Cells[0].Y + maxCellSpan - 1));
                // A height of zero or less leaves the row at the default height of 13.5 set in
                // WriteHeader.
                if (row.height > 0)
                {
                    _xmlTextWriter.WriteAttributeString("", "ht", "", row.height.ToString());
                    _xmlTextWriter.WriteAttributeString("", "customHeight", "", "1");
                }
                // The x14ac prefix used here is declared on the worksheet element in WriteHeader.
                _xmlTextWriter.WriteAttributeString("x14ac:dyDescent", "0.15");
                foreach (ExcelCell cell in row.Cells)
                {
                    WriteCell(_xmlTextWriter, cell);
                    // A cell with both MargeX and MargeY other than -1 adds a range from its own
                    // position to the merge end. Duplicates are allowed at this point; TrimMarg
                    // removes them when the sheet ends.
                    if (cell.MargeX != -1 && cell.MargeY != -1)
                    {
                        _sharedMarginInfo.Add(GetLocation(cell.X, cell.Y) + ":" + GetLocation(cell.MargeX, cell.MargeY));
                    }
                    // Validation lists are keyed by cell location, so a second cell at the same
                    // location throws from Dictionary.Add.
                    if (!string.IsNullOrEmpty(cell.Formula1))
                    {
                        _sharedFormula1List.Add(GetLocation(cell.X, cell.Y).ToString(), cell.Formula1);
                    }
                }
                // Ranges queued by MergeCell are added while the first row of the batch is
                // written, and the list is then cleared. They therefore land in this sheet
                // whichever row they name. With an empty batch they stay queued for a later call.
                foreach (var item in margInfo)
                {
                    _sharedMarginInfo.Add(GetLocation(item.Item3,item.Item1) + ":" + GetLocation(item.Item4,item.Item2));
                }
                margInfo.Clear();
                // Each row element is closed before the next begins, so cells of one ExcelRow
                // always stay in one row element.
                _xmlTextWriter.WriteEndElement();
            }
           
        }

        /// <summary>
        /// 完成单页的写入并关闭写入器
        /// </summary>
        public virtual void EndWrite()
        {
            // WriteTail closes sheetData and worksheet, and closing the writer ends the sheet
            // part. The shared strings and styles stay open and are finished only in End.
            WriteTail();
            _xmlTextWriter.Close();
        }

        /// <summary>
        /// 完成写出操作
        /// </summary>
        public virtual void End()
        {
            // The order matters. First the style sheet is written from the helper's tables, then
            // any buffered strings and the closing tag. Only then are the counts written back into
            // the header. Closing the package last flushes all parts. End must follow EndWrite of
            // the last sheet.
            WriteStyle();
           
            // Strings are also flushed in batches from WriteString, so this list holds only those
            // added since the last batch.
            if (_sharedStringList.Count > 0)
            {
                WriteStrings();
            }
            WriteSharedStringTail();

            //更新共享字符串信息
            UpdateStringCount();

            //关闭共享字符串的StreamWriter
            _swSharedString.Close();
            // The style writer is closed before its underlying stream, so its buffered text
            // reaches the part first.
            if (this._swStyleString != null)
                this._swStyleString.Close();
            _styleStringStream.Close();
            // After this the package can no longer be written, so the writer is single-use: a new
            // document needs a new Begin with a new package.
            _package.Close();
          
        }

        #region 样式


        /// <summary>
        /// 设置单元格字体样式
        /// </summary>
        /// <param name="X">行数</param>
        /// <param name="Y">列数</param>
        /// <param name="fontstyle">字体样式</param>
        /// <param name="MargX">合并行数</param>
        /// <param name="MargY">合并列数</param>
        public virtual void SetFontStyle(int X, int Y, ExcelFont fontstyle, ref ExcelRowsSet rowSet, int MargX = -1, int MargY = -1,bool saveColor = true)
        {
            // When both merge bounds are -1, only the one cell is styled. When only MargX is -1,
            // columns Y through MargY of row X are styled; when only MargY is -1, rows X through
            // MargX of column Y. Otherwise the full rectangle is styled. For example, X=2, Y=1,
            // MargX=-1, MargY=3 styles (2,1), (2,2) and (2,3). An end lower than its start gives
            // an empty loop and styles nothing.
            if (MargX == -1 && MargY == -1)
            {
                CheckExcleCell(X, Y, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs
                // saveColor is passed through to the helper unchanged for every cell of the range.
                styleHelper.SaveExcelFont(X, Y, fontstyle,saveColor);
            }
            else
            {

                if (MargX == -1)
                {
                    for (int y = Y; y <= MargY; y++)
                    {
                        CheckExcleCell(X, y, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs

                        styleHelper.SaveExcelFont(X, y, fontstyle, saveColor);
                    }

                }
                else if (MargY == -1)
                {
                    for (int x = X; x <= MargX; x++)
                    {
                        CheckExcleCell(x, Y, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs

                        styleHelper.SaveExcelFont(x, Y, fontstyle, saveColor);
                    }

                }
                else
                {

                    for (int x = X; x <= MargX; x++)
                    {
                        for (int y = Y; y <= MargY; y++)
                        {
                            CheckExcleCell(x, y, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs

                            styleHelper.SaveExcelFont(x, y, fontstyle, saveColor);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 设置单元格背景色
        /// </summary>
        /// <param name="X">行数</param>
        /// <param name="Y">列数</param>
        /// <param name="color">背景色</param>
        /// <param name="MargX">合并行数</param>
        /// <param name="MargY">合并列数</param>
        public virtual void SetBackGroundColor(int X, int Y, Color color, ref ExcelRowsSet rowSet, int MargX = -1, int MargY = -1)
        {
            // One fill object with the given RGB colour is shared by every cell of the range.
            ExcelFill newFill = new ExcelFill();
            newFill.FillRgb = color;
            // The range follows the same -1 rules as SetFontStyle, and each covered cell also gets
            // a placeholder in the row set.
            if (MargX == -1 && MargY == -1)
            {
                CheckExcleCell(X, Y, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs
           
                styleHelper.SaveExcelFill(X, Y, newFill);
            }
            else
            {

                if (MargX == -1)
                {
                    for (int y = Y; y <= MargY; y++)
                    {
                        CheckExcleCell(X, y, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs

                        styleHelper.SaveExcelFill(X, y, newFill);
                    }

                }
                else if (MargY == -1)
                {
                    for (int x = X; x <= MargX; x++)
                    {
                        CheckExcleCell(x, Y, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs

                        styleHelper.SaveExcelFill(x, Y, newFill);
                    }

                }
                else
                {

                    for (int x = X; x <= MargX; x++)
                    {
                        for (int y = Y; y <= MargY; y++)
                        {
                            CheckExcleCell(x, y, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs

                            styleHelper.SaveExcelFill(x, y, newFill);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 设置边框的四个边 若MergeX==X&&MergeY==Y则只有四条边有颜色，若MergeX==X||MergeY==Y则头尾有4个颜色的组合，中间是相应的划分线 否则四个角是
        /// 头尾列的组合，中间有相应的划分线
        /// </summary>
        /// <param name="X">行</param>
        /// <param name="Y">列</param>
        /// <param name="rowSet">style作用范围</param>
        /// <param name="MargX">结束行</param>
        /// <param name="MargY">结束列</param>
        /// <param name="IsInnerBorder">方正的相应格子是否有边框标志</param>
        public virtual void SetCellBorder(int X, int Y, ref ExcelRowsSet rowSet, int MargX, int MargY, bool IsInnerBorder = false)
        {
            // Each cell gets its own border object, chosen so that together they outline the block
            // from (X, Y) to (MargX, MargY). Corners get two sides, edge cells one and interior
            // cells none. Both ends are used as real positions here; -1 has no special meaning.
            ExcelBorder border;
            //如果是单个格子
            if (MargX == X)
            {
                if (MargY == Y)
                {
                    // A single cell gets all four sides.
                    border = new ExcelBorder();
                    border.Style = BorderStyle.left_top_right_bottom;
                    CheckExcleCell(X, Y, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs
                    styleHelper.SaveBorderStyle(X, Y, border);
                }
                else if (MargY - Y == 1)
                {
                    // Two cells in one row. For X=MargX=2, Y=1, MargY=2, cell (2,1) gets
                    // top_bottom_left and (2,2) gets top_bottom_right.
                    border = new ExcelBorder();
                    border.Style = BorderStyle.top_bottom_left;
                    CheckExcleCell(X, Y, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs
                    styleHelper.SaveBorderStyle(X, Y, border);
                    border = new ExcelBorder();
                    border.Style = BorderStyle.top_bottom_right;
                    CheckExcleCell(MargX, MargY, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs
                    styleHelper.SaveBorderStyle(MargX, MargY, border);
                }
                else
                {
                    // Three or more cells in one row. For Y=2, MargY=5 the cells get
                    // top_bottom_left, top_buttom, top_buttom, top_bottom_right. The middle loop
                    // uses MargX, which equals X in this branch.
                    border = new ExcelBorder();
                    border.Style = BorderStyle.top_bottom_left;
                    CheckExcleCell(X, Y, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs
                    styleHelper.SaveBorderStyle(X, Y, border);
                    for (int y = Y + 1; y < MargY; y++)//除去四个角
                    {
                        border = new ExcelBorder();
                        border.Style = BorderStyle.top_buttom;
                        CheckExcleCell(MargX, y, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs
                        styleHelper.SaveBorderStyle(MargX, y, border);
                    }
                    border = new ExcelBorder();
                    border.Style = BorderStyle.top_bottom_right;
                    CheckExcleCell(MargX, MargY, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs
                    styleHelper.SaveBorderStyle(MargX, MargY, border);
                }

            }
            //如果在同一排
            else if (MargX - X == 1)
            {
                //如果只有一个格子
                if (MargY == Y)
                {
                    // Two rows, one column: the top cell is open at the bottom and the bottom cell
                    // is open at the top.
                    border = new ExcelBorder();
                    border.Style = BorderStyle.left_right_top;
                    CheckExcleCell(X, Y, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs
                    styleHelper.SaveBorderStyle(X, Y, border);
                    border = new ExcelBorder();
                    border.Style = BorderStyle.left_right_bottom;
                    CheckExcleCell(MargX, MargY, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs
                    styleHelper.SaveBorderStyle(MargX, MargY, border);
                }
                //如果是两个格子
                else if (MargY - Y == 1)
                {
                    // A two-by-two block, in which every cell is a corner with two sides.
                    border = new ExcelBorder();
                    border.Style = BorderStyle.left_top;
                    CheckExcleCell(X, Y, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs
                    styleHelper.SaveBorderStyle(X, Y, border);
                    border = new ExcelBorder();
                    border.Style = BorderStyle.right_top;
                    CheckExcleCell(X, MargY, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs
                    styleHelper.SaveBorderStyle(X, MargY, border);
                    border = new ExcelBorder();
                    border.Style = BorderStyle.left_bottom;
                    CheckExcleCell(MargX, Y, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs
                    styleHelper.SaveBorderStyle(MargX, Y, border);
                    border = new ExcelBorder();
                    border.Style = BorderStyle.right_bottom;
                    CheckExcleCell(MargX, MargY, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs
                    styleHelper.SaveBorderStyle(MargX, MargY, border);
                }
                //最后一种
                else
                {
                    // Two rows with three or more columns. The top row runs left_top, top...,
                    // right_top and the bottom row left_bottom, bottom..., right_bottom. There are
                    // no interior cells.
                    border = new ExcelBorder();
                    border.Style = BorderStyle.left_top;
                    CheckExcleCell(X, Y, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs
                    styleHelper.SaveBorderStyle(X, Y, border);
                    //左上角 左边和上边
                    for (int y = Y + 1; y < MargY; y++)//除去四个角
                    {
                        border = new ExcelBorder();
                        border.Style = BorderStyle.top;
                        CheckExcleCell(X, y, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs
                        styleHelper.SaveBorderStyle(X, y, border);
                    }
                    border = new ExcelBorder();
                    border.Style = BorderStyle.right_top;
                    CheckExcleCell(X, MargY, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs
                    styleHelper.SaveBorderStyle(X, MargY, border);
                    //右上角
                    border = new ExcelBorder();
                    border.Style = BorderStyle.left_bottom;
                    CheckExcleCell(MargX, Y, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs
                    styleHelper.SaveBorderStyle(MargX, Y, border);
                    for (int y = Y + 1; y < MargY; y++)//除去四个角
                    {
                        border = new ExcelBorder();
                        border.Style = BorderStyle.bottom;
                        CheckExcleCell(MargX, y, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs
                        styleHelper.SaveBorderStyle(MargX, y, border);
                    }
                    //左边角和底边
                    border = new ExcelBorder();
                    border.Style = BorderStyle.right_bottom;
                    CheckExcleCell(MargX, MargY, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs
                    styleHelper.SaveBorderStyle(MargX, MargY, border);
                    //右边角和底边
                }
            }
            else
            {

                //如果只有一个格子
                if (MargY == Y)
                {
                    // Three or more rows in one column. For X=1, MargX=4 the cells get
                    // left_right_top, left_right, left_right, left_right_bottom.
                    border = new ExcelBorder();
                    border.Style = BorderStyle.left_right_top;
                    CheckExcleCell(X, Y, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs
                    styleHelper.SaveBorderStyle(X, Y, border);
                    for (int x = X + 1; x < MargX; x++)//除去四个角
                    {
                        border = new ExcelBorder();
                        border.Style = BorderStyle.left_right;
                        CheckExcleCell(x, Y, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs
                        styleHelper.SaveBorderStyle(x, Y, border);
                    }
                    border = new ExcelBorder();
                    border.Style = BorderStyle.left_right_bottom;
                    CheckExcleCell(MargX, MargY, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs
                    styleHelper.SaveBorderStyle(MargX, MargY, border);
                }
                    //如果是两个格子
                else if (MargY - Y == 1)
                {
                    // Three or more rows and two columns: corners at both ends and a single left
                    // or right side on each middle row.
                    border = new ExcelBorder();
                    border.Style = BorderStyle.left_top;
                    CheckExcleCell(X, Y, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs
                    styleHelper.SaveBorderStyle(X, Y, border);
                    border = new ExcelBorder();
                    border.Style = BorderStyle.right_top;
                    CheckExcleCell(X, MargY, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs
                    styleHelper.SaveBorderStyle(X, MargY, border);
                    for (int x = X + 1; x < MargX; x++)//除去四个角
                    {
                        border = new ExcelBorder();
                        border.Style = BorderStyle.left;
                        CheckExcleCell(x, Y, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs
                        styleHelper.SaveBorderStyle(x, Y, border);
                        border = new ExcelBorder();
                        border.Style = BorderStyle.right;
                        CheckExcleCell(x, MargY, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs
                        styleHelper.SaveBorderStyle(x, MargY, border);
                    }
                    border = new ExcelBorder();
                    border.Style = BorderStyle.left_bottom;
                    CheckExcleCell(MargX, Y, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs
                    styleHelper.SaveBorderStyle(MargX, Y, border);
                    border = new ExcelBorder();
                    border.Style = BorderStyle.right_bottom;
                    CheckExcleCell(MargX, MargY, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs
                    styleHelper.SaveBorderStyle(MargX, MargY, border);
                }
                    //最后一种
                else
                {
                    //如果相应用相同列用若干行并且方阵中的边框
                    if (IsInnerBorder)
                    {
                        // IsInnerBorder is consulted only in this last case. Every column after
                        // the first gets top, bottom and right, and the first column gets all four
                        // sides. Adjacent cells' sides then meet to form a full grid.
                        for (int x = X; x <= MargX; x++)
                        {
                            for (int y = Y + 1; y <= MargY; y++)
                            {
                                border = new ExcelBorder();
                                border.Style = BorderStyle.top_bottom_right;
                                CheckExcleCell(x, y, ref rowSet);
                                styleHelper.SaveBorderStyle(x, y, border);
                            }
                        }

                        for (int x = X; x <= MargX; x++)
                        {
                            border = new ExcelBorder();
                            border.Style = BorderStyle.left_top_right_bottom;
                            CheckExcleCell(x, Y, ref rowSet);
                            styleHelper.SaveBorderStyle(x, Y, border);
                        }
                    }
                    else
                    {
                        // Without inner borders only the outline is drawn: the top row, the outer
                        // columns of the middle rows and the bottom row, each corner with two
                        // sides.
                        border = new ExcelBorder();
                        border.Style = BorderStyle.left_top;
                        CheckExcleCell(X, Y, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs
                        styleHelper.SaveBorderStyle(X, Y, border);
                        for (int y = Y + 1; y < MargY; y++)//除去四个角
                        {
                            border = new ExcelBorder();
                            border.Style = BorderStyle.top;
                            CheckExcleCell(X, y, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs
                            styleHelper.SaveBorderStyle(X, y, border);
                        }
                        border = new ExcelBorder();
                        border.Style = BorderStyle.right_top;
                        CheckExcleCell(X, MargY, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs
                        styleHelper.SaveBorderStyle(X, MargY, border);
                        for (int x = X + 1; x < MargX; x++)//除去四个角
                        {
                            border = new ExcelBorder();
                            border.Style = BorderStyle.left;
                            CheckExcleCell(x, Y, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs
                            styleHelper.SaveBorderStyle(x, Y, border);
                            border = new ExcelBorder();
                            border.Style = BorderStyle.right;
                            CheckExcleCell(x, MargY, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs
                            styleHelper.SaveBorderStyle(x, MargY, border);
                        }
                        border = new ExcelBorder();
                        border.Style = BorderStyle.left_bottom;
                        CheckExcleCell(MargX, Y, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs
                        styleHelper.SaveBorderStyle(MargX, Y, border);
                        for (int y = Y + 1; y < MargY; y++)//除去四个角
                        {
                            border = new ExcelBorder();
                            border.Style = BorderStyle.bottom;
                            CheckExcleCell(MargX, y, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs
                            styleHelper.SaveBorderStyle(MargX, y, border);
                        }
                        border = new ExcelBorder();
                        border.Style = BorderStyle.right_bottom;
                        CheckExcleCell(MargX, MargY, ref rowSet);//设置作用范围的cell 便于之后设置下列最后input的xfs
                        styleHelper.SaveBorderStyle(MargX, MargY, border);
                    }
                }
            }
        }

        /// <summary>
        /// 设置单元格自动换行
        /// </summary>
        /// <param name="X">起始行</param>
        /// <param name="Y">起始列</param>
        /// <param name="MargX">结束行</param>
        /// <param name="MargY">结束列</param>
        public virtual void SetWarpText(int X, int Y, int MargX, int MargY)
        {

            // The range uses the same -1 rules as SetFontStyle. No row set is passed, so wrapping
            // is stored only in the helper. A cell is written with it only if it is already in the
            // row set or another setter adds it.
            if (MargX == -1 && MargY != -1)
            {
                for (int y = Y; y <= MargY; y++)
                {
                    styleHelper.SetWrapText(X, y, true);
                }
            }
            else if (MargX != -1 && MargY == -1)//列间
            {
                for (int x = X; x <= MargX; x++)
                {
                    styleHelper.SetWrapText(x, Y, true);
                }
            }
            else
                if (MargX == -1 && MargY == -1)//单个单元格
                {
                    styleHelper.SetWrapText(X, Y, true);
                }
                else//矩阵
                {
                    for (int x = X; x <= MargX; x++)
                    {
                        for (int y = Y; y <= MargY; y++)
                        {
                            styleHelper.SetWrapText(x, y, true);
                        }
                    }
                }

        }

        /// <summary>
        /// 检查在创建某格子时是否先创建好周围格子是存在，若没有进行新建
        /// </summary>
        /// <param name="rowIdx">行数</param>
        /// <param name="cloumnIdx">列数</param>
        /// <param name="rowSet">当前工作表</param>
        private void CheckExcleCell(int rowIdx, int cloumnIdx, ref ExcelRowsSet rowSet)
        {

            // Rows are matched by RowIndex and cells by column Y. A missing row is created holding
            // just this cell, and a missing cell is appended out of order, because WriteSet sorts
            // cells before writing. A placeholder has a null Value, which WriteCell writes as an
            // empty cell that still carries its style.
            ExcelRow row = rowSet.Find(F => F.RowIndex == rowIdx);
            if (row == null)
            {
                row = new ExcelRow();
                row.RowIndex = rowIdx;
                ExcelCell cell = new ExcelCell();
                cell.X = rowIdx;
                cell.Y = cloumnIdx;
                row.Cells.Add(cell);
                rowSet.Add(row);
            }
            else
            {
                ExcelCell cell = row.Cells.Find(F => F.Y == cloumnIdx);
                if (cell == null)
                {
                    cell = new ExcelCell();
                    cell.X = rowIdx;
                    cell.Y = cloumnIdx;
                    row.Cells.Add(cell);
                }
            }
        }
        #endregion
        /// <summary>
        /// 写入段头部数据
        /// </summary>
        ///<param name="widthParam">列宽集合</param>
        private void WriteHeader(List<ExcelCellWidthParam> widthParam = null)
        {
            // Elements are written in the order the SpreadsheetML worksheet schema requires:
            // sheetPr, dimension, sheetViews, sheetFormatPr, cols, then sheetData. sheetData is
            // left open for WriteSet.
            _xmlTextWriter.Formatting = Formatting.Indented;
            _xmlTextWriter.WriteStartDocument(true);
            _xmlTextWriter.WriteStartElement("worksheet");
            // The x14ac and mc namespaces are declared so rows and the format element can carry
            // x14ac:dyDescent, which mc:Ignorable lets readers that don't know it skip.
            _xmlTextWriter.WriteAttributeString("xmlns:x14ac", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/ac");
            _xmlTextWriter.WriteAttributeString("mc:Ignorable", "x14ac");
            _xmlTextWriter.WriteAttributeString("xmlns:mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            _xmlTextWriter.WriteAttributeString("xmlns:r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            _xmlTextWriter.WriteAttributeString("xmlns", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");

            _xmlTextWriter.WriteStartElement("sheetPr");
            // codeName uses the index in hexadecimal, so page 10 gets "SheetA" while its part is
            // sheet10.xml.
            _xmlTextWriter.WriteAttributeString("codeName", "Sheet" + _pageIndex.ToString("X"));
            _xmlTextWriter.WriteEndElement();

            _xmlTextWriter.WriteStartElement("dimension");
            // The dimension is always written as "A1", however many rows follow.
            _xmlTextWriter.WriteAttributeString("ref", "A1");
            _xmlTextWriter.WriteEndElement();
            _xmlTextWriter.WriteStartElement("sheetViews");
            _xmlTextWriter.WriteStartElement("sheetView");
            _xmlTextWriter.WriteAttributeString("workbookViewId", "0");
            _xmlTextWriter.WriteEndElement();
            _xmlTextWriter.WriteEndElement();
            //列定义
            _xmlTextWriter.WriteStartElement("sheetFormatPr");
            _xmlTextWriter.WriteAttributeString("x14ac:dyDescent", "0.15");
            _xmlTextWriter.WriteAttributeString("defaultRowHeight", "13.5");
            _xmlTextWriter.WriteEndElement();
            // Each width entry becomes a one-column range with min and max both set to its Id.
            // With null, no cols element is written and the sheet keeps default widths.
            if (widthParam != null)
            {
                _xmlTextWriter.WriteStartElement("cols");
                foreach (var param in widthParam)
                {
                    _xmlTextWriter.WriteStartElement("col");
                    _xmlTextWriter.WriteAttributeString("min", param.Id.ToString());
                    _xmlTextWriter.WriteAttributeString("max", param.Id.ToString());
                    _xmlTextWriter.WriteAttributeString("width", param.Width.ToString());
                    _xmlTextWriter.WriteAttributeString("customWidth", "1");
                    _xmlTextWriter.WriteEndElement(); 
                }
               _xmlTextWriter.WriteEndElement();
            }

            _xmlTextWriter.WriteStartElement("sheetData");

           
            
        }
         
        /// <summary>
        /// 写入段尾部数据
        /// </summary>
        private void WriteTail()
        {
            // sheetData must be closed first, since mergeCells, phoneticPr, dataValidations and
            // pageMargins follow it in schema order.
            _xmlTextWriter.WriteEndElement();//node "sheetData"
            if (_sharedMarginInfo != null && _sharedMarginInfo.Count > 0)
            {
                
                // TrimMarg replaces the list through its ref argument, so the count written next
                // is the count after duplicates are removed.
                TrimMarg(ref _sharedMarginInfo);//去除相同的合并单元格位置范围信息
                _xmlTextWriter.WriteStartElement("mergeCells");
                _xmlTextWriter.WriteAttributeString("count", _sharedMarginInfo.Count.ToString());
                foreach (string marg in _sharedMarginInfo)
                {
                    _xmlTextWriter.WriteStartElement("mergeCell");
                    _xmlTextWriter.WriteAttributeString("ref", marg);
                    _xmlTextWriter.WriteEndElement();
                }
                _xmlTextWriter.WriteEndElement();
                // Resetting here keeps one sheet's merges out of the next sheet.
                _sharedMarginInfo = new List<string>();
            }
            // fontId 1 refers to the second fixed font that WriteFonts always emits.
            _xmlTextWriter.WriteStartElement("phoneticPr");
            _xmlTextWriter.WriteAttributeString("type", "noConversion");
            _xmlTextWriter.WriteAttributeString("fontId", "1");
            _xmlTextWriter.WriteEndElement();
            string formula1;
            // Each entry becomes a list validation on one cell. The stored text is wrapped in
            // double quotes, so a Formula1 of Yes,No is written as "Yes,No", an inline
            // comma-separated list.
            if (_sharedFormula1List != null && _sharedFormula1List.Count > 0)
            {
             _xmlTextWriter.WriteStartElement("dataValidations");
                _xmlTextWriter.WriteAttributeString("count", _sharedFormula1List.Count.ToString());
                foreach (string formulaKey in _sharedFormula1List.Keys)
                {
                    _xmlTextWriter.WriteStartElement("dataValidation");
                    _xmlTextWriter.WriteAttributeString("type", "list");
                    _xmlTextWriter.WriteAttributeString("allowBlank", "1");
                    _xmlTextWriter.WriteAttributeString("showInputMessage", "1");
                    _xmlTextWriter.WriteAttributeString("showErrorMessage", "1");
                    _xmlTextWriter.WriteAttributeString("sqref", formulaKey);
                    _xmlTextWriter.WriteStartElement("formula1");
                    _sharedFormula1List.TryGetValue(formulaKey, out formula1);
                    _xmlTextWriter.WriteValue("\"" + formula1 + "\"");
                    _xmlTextWriter.WriteEndElement();

                    _xmlTextWriter.WriteEndElement();


                }
                _xmlTextWriter.WriteEndElement();
                // Reset so the next sheet starts without this sheet's validations.
                _sharedFormula1List = new Dictionary<string, string>();
             }

            // Fixed page margins, the same for every sheet, written last inside worksheet as the
            // schema order requires.
            _xmlTextWriter.WriteStartElement("pageMargins");
            _xmlTextWriter.WriteAttributeString("footer", "0.3");
            _xmlTextWriter.WriteAttributeString("header", "0.3");
            _xmlTextWriter.WriteAttributeString("bottom", "0.75");
            _xmlTextWriter.WriteAttributeString("top", "0.75");
            _xmlTextWriter.WriteAttributeString("right", "0.7");
            _xmlTextWriter.WriteAttributeString("left", "0.7");
            _xmlTextWriter.WriteEndElement();
            _xmlTextWriter.WriteEndElement();//node "worksheet"
        }
        //去除list<string>中重复的合并范围信息
        private void TrimMarg(ref List<string> marginInfo)
        {
            // Keeps the first occurrence of each range, in its original order, by comparing every
            // entry with those already kept; the work grows with the square of the count. For
            // example, [A1:B2, C1:C3, A1:B2] becomes [A1:B2, C1:C3].
            List<string> marginInfoList = new List<string>();
            bool theSameRes;
            foreach (string marg in marginInfo)
            {
                theSameRes = false;
                foreach (string tempSame in marginInfoList)
                {
                    if (tempSame.Equals(marg))
                    {
                        theSameRes = true;
                    }
                }
                if (!theSameRes)
                    marginInfoList.Add(marg);
            }
            marginInfo = marginInfoList;
        }
        /// <summary>
        /// 写入单元格信息
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="cell"></param>
        private void WriteCell(XmlWriter writer, ExcelCell cell)
        {
            //cell中Value为空意味着是创建合并区域的需求
            if (cell.Value == null)
            {
                // A cell without a value still gets a c element so its position and style survive.
                // With ConditionalFormatting it becomes a formula cell with no cached value.
                int styleID;
                if (!string.IsNullOrEmpty(cell.ConditionalFormatting))
                {
                    writer.WriteStartElement("c");
                    writer.WriteAttributeString("r", GetLocation(cell.X, cell.Y));
                    styleID = styleHelper.GetExcelStyleID(cell.X, cell.Y);
                    if (styleID != -1)
                    {
                        writer.WriteAttributeString("s", styleID.ToString());
                    }
                    writer.WriteStartElement("f");
                    writer.WriteValue(cell.ConditionalFormatting);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                else
                {
                    writer.WriteStartElement("c");
                    writer.WriteAttributeString("r", GetLocation(cell.X, cell.Y));
                    styleID = styleHelper.GetExcelStyleID(cell.X, cell.Y);
                    if (styleID != -1)
                    {
                        writer.WriteAttributeString("s", styleID.ToString());
                    }
                    writer.WriteEndElement();
                }

            }
            else
            {

                // Only int, double, float, decimal, DateTime and string are accepted. Any other
                // value type, such as long or bool, throws and stops the write.
                Type t = cell.Value.GetType();

                if (t == typeof(int) || t == typeof(double) || t == typeof(float) || t == typeof(decimal))
                {
                    WriteNumber(writer, cell);
                }
                else if (t == typeof(DateTime))
                {
                    WriteDateTime(writer, cell);
                }
                else if (t == typeof(string))
                {
                    WriteString(writer, cell);
                }
                else
                {
                    throw new Exception("不支持的类型：" + t.Name);
                }
            }
        }

        /// <summary>
        /// 写入数值
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="cell"></param>
        private void WriteNumber(XmlWriter writer, ExcelCell cell)
        {
            // The s attribute is omitted when the helper returns -1, which leaves the cell on
            // cellXfs entry 0.
            writer.WriteStartElement("c");
            writer.WriteAttributeString("r", GetLocation(cell.X, cell.Y));
            int styleID = styleHelper.GetExcelStyleID(cell.X, cell.Y);
            if (styleID != -1)
            {
                writer.WriteAttributeString("s", styleID.ToString());
            }
            if (!string.IsNullOrEmpty(cell.ConditionalFormatting))
            {
                writer.WriteStartElement("f");
                writer.WriteValue(cell.ConditionalFormatting);
                writer.WriteEndElement();
            }
            writer.WriteStartElement("v");
            // XmlWriter.WriteValue formats the number without regard to the current culture, so
            // the decimal separator is a dot.
            writer.WriteValue(cell.Value);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// 写入日期
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="cell"></param>
        private void WriteDateTime(XmlWriter writer, ExcelCell cell)
        {
            writer.WriteStartElement("c");
            writer.WriteAttributeString("r", GetLocation(cell.X, cell.Y));
            // Style 1 is the second fixed cellXfs entry from WriteCellStyleXfs, which applies
            // custom format 176 (yyyy/m/d h:mm:ss.000). Any style recorded in the helper for this
            // cell is not applied.
            writer.WriteAttributeString("s", "1");                                  //日期格式是1
            if (!string.IsNullOrEmpty(cell.ConditionalFormatting))
            {
                writer.WriteStartElement("f");
                writer.WriteValue(cell.ConditionalFormatting);
                writer.WriteEndElement();
            }

            writer.WriteStartElement("v");
            DateTime d = (DateTime)cell.Value;
            // Stored as an OLE Automation date: days since 30 December 1899, with the time of day
            // as the fraction. Noon on 1 January 1900, for example, becomes 2.5.
            writer.WriteValue(d.ToOADate());
            writer.WriteEndElement();
            writer.WriteEndElement();

        }

        /// <summary>
        /// 写入字符串
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="cell"></param>
        private void WriteString(XmlWriter writer, ExcelCell cell)
        {
            // The text is HTML-encoded because WriteSharedString writes it raw into the XML
            // stream. Every call adds a new entry, even for repeated text, so the index written
            // below always matches the entry's position in the table.
            string sValue = HttpUtility.HtmlEncode((string)cell.Value);
            _sharedStringList.Add(sValue);
            // Once more than 10000 strings are buffered they are written out and dropped, which
            // bounds memory on large sheets. The index counter is not affected.
            if (_sharedStringList.Count > 10000)
            {
                WriteStrings();
                _sharedStringList.Clear();
            }

            writer.WriteStartElement("c");
            writer.WriteAttributeString("r", GetLocation(cell.X, cell.Y));
            int styleID = styleHelper.GetExcelStyleID(cell.X, cell.Y);
            if (styleID != -1)
            {
                writer.WriteAttributeString("s", styleID.ToString());
            }
            // t="s" makes the v value an index into the shared-string table rather than the text
            // itself.
            writer.WriteAttributeString("t", "s");

            if (!string.IsNullOrEmpty(cell.ConditionalFormatting))
            {
                writer.WriteStartElement("f");
                writer.WriteValue(cell.ConditionalFormatting);
                writer.WriteEndElement();
            }

            writer.WriteStartElement("v");
            writer.WriteValue(_sharedStringIndex);
            writer.WriteEndElement();

            writer.WriteEndElement();

            // The counter is never reset, so indexes keep counting across sheets. End writes its
            // final value as both count and uniqueCount.
            _sharedStringIndex++;

        }


       

   

        #region Common方法
        private void WriteSharedStringHeader()
        {
            // The header is written from the start of the part. Its count and uniqueCount
            // attributes are runs of spaces that reserve room for the digits UpdateStringCount
            // later writes over them.
            _sharedStringStream.Seek(0, SeekOrigin.Begin);
            _swSharedString = new StreamWriter(_sharedStringStream, Encoding.UTF8);

            string line1 = @"<?xml version=""1.0"" encoding=""UTF-8"" standalone=""yes""?>" +
                            @"<sst xmlns=""http://schemas.openxmlformats.org/spreadsheetml/2006/main"" count=""               uniqueCount=""               >";
            _swSharedString.Write(line1);
            _swSharedString.Flush();
        }

        /// <summary>
        /// 写入所有存储的字符串
        /// </summary>
        private void WriteStrings()
        {
            // Each buffered string becomes one si element, in the order the indexes were handed
            // out.
            foreach (string s in _sharedStringList)
            {
                WriteSharedString(s);
            }
            _swSharedString.Flush();
        }

        /// <summary>
        /// 写入共享字符串表中的信息
        /// </summary>
        /// <param name="value"></param>
        private void WriteSharedString(string value)
        {
            // One builder is reused for every entry rather than creating a new one per string.
            _builderSharedString.Clear();
            _builderSharedString.Append("<si><t>");
            _builderSharedString.Append(value);
            _builderSharedString.Append("</t><phoneticPr fontId=\"1\" type=\"noConversion\"/></si>");

            _swSharedString.Write(_builderSharedString.ToString());

        }

        /// <summary>
        /// 写入字符串尾部信息
        /// </summary>
        private void WriteSharedStringTail()
        {
            // The closing tag goes at the current end of the table. UpdateStringCount then seeks
            // back into the header.
            _swSharedString.Write("</sst>");
            _swSharedString.Flush();
        }

        /// <summary>
        /// 更新共享字符串统计信息
        /// </summary>
        private void UpdateStringCount()
        {
            // Both offsets are byte positions inside the header written by
            // WriteSharedStringHeader, so any change to that header text must move them. The
            // number plus its closing quote has to fit in the spaces reserved there.
            _sharedStringStream.Seek(136, SeekOrigin.Begin);
            _swSharedString.Write(_sharedStringIndex + "\"");
            _swSharedString.Flush();

            _sharedStringStream.Seek(164, SeekOrigin.Begin);
            _swSharedString.Write(_sharedStringIndex + "\"");
            _swSharedString.Flush();
        }
        #endregion


        #region 样式
        
        /// <summary>
        /// The parts are appended in schema order: numFmts and fonts, then fills, borders,
        /// cellStyleXfs and cellXfs, then the tail. WriteFonts must run first because it clears the
        /// builder.
        /// </summary>
        private void WriteStyle()
        {
            WriteFonts();
            WriteFills();
            WriteCellStyleXfs();
            WriteStyleTail();
        }

        private void  WriteStyleHeader()
        {
            // As with the shared strings, the part is written from offset 0 and only the root
            // start tag goes out now.
            _styleStringStream.Seek(0, SeekOrigin.Begin);
            _swStyleString = new StreamWriter(_styleStringStream, Encoding.UTF8);

            string line1 = @"<?xml version=""1.0"" encoding=""UTF-8"" standalone=""yes""?>" +
                            @"<x:styleSheet xmlns:mc=""http://schemas.openxmlformats.org/markup-compatibility/2006"" xmlns:x14ac=""http://schemas.microsoft.com/office/spreadsheetml/2009/9/ac"" mc:Ignorable=""x14ac"" xmlns:x=""http://schemas.openxmlformats.org/spreadsheetml/2006/main"">";
            _swStyleString.Write(line1);
            _swStyleString.Flush();
        }
        
        /// <summary>
        /// 字体设置
        /// </summary>
        private void WriteFonts()
        {

            // Clearing the builder here means the style sheet body always starts with numFmts; the
            // later style writers only append.
            List<ExcelFont> fontlist = styleHelper.GetExcelFontTable();
            _builderStyleString.Clear();
            // Two fixed fonts come first and the helper's fonts follow, hence a count of
            // fontlist.Count + 2.
            _builderStyleString.Append(@"<x:numFmts count=""1""><x:numFmt numFmtId=""176"" formatCode=""yyyy/m/d\ h:mm:ss.000"" /></x:numFmts>" +
               @"<x:fonts count =""" + (fontlist.Count + 2) + "\" x14ac:knownFonts = \"1\">");
            _builderStyleString.Append("<x:font><x:sz val=\"11\" /><x:color theme=\"1\" /><x:name val=\"Arial\" /><x:family val=\"2\" /><x:scheme val=\"minor\" /></x:font>");
            _builderStyleString.Append("<x:font> <x:sz val=\"9\" /><x:name val=\"Arial\" /><x:family val=\"3\" /><x:charset val=\"134\" /><x:scheme val=\"minor\" /></x:font>");
            string colorString;
            foreach (var excelfont in fontlist)
            {
                // ToArgb gives a signed int, and base-16 conversion prints its two's-complement
                // bits. Opaque red (0xFFFF0000) therefore becomes "ffff0000", the eight-digit ARGB
                // form the rgb attribute takes.
                colorString = Convert.ToString(excelfont.FontColor.ToArgb(), 16);
                _builderStyleString.Append("<x:font>");
                if (excelfont.Overstriking == true)
                {
                    _builderStyleString.Append("<x:b/>");
                }
               
                // Size and name are copied from the helper's font unchanged; family and scheme are
                // fixed for every added font.
                _builderStyleString.Append("<x:sz val=\"" + excelfont.FontSize + "\" /><x:color rgb=\"" + colorString + "\" /><x:name val=\"" + excelfont.FontName + "\" /><x:family val=\"2\"/><x:scheme val=\"minor\" /></x:font>");
          
            }
            _builderStyleString.Append("</x:fonts>");
        }

        /// <summary>
        /// 单元格背景色 暂设置为solid
        /// </summary>
        private void WriteFills()
        {
            // Two fixed fills, none and gray125, come before the helper's fills, hence
            // fillList.Count + 2.
            List<ExcelFill> fillList = styleHelper.GetExcelFillTable();
            _builderStyleString.Append(@"<x:fills count ="" " + (fillList.Count + 2) + "\">");
            _builderStyleString.Append("<x:fill><x:patternFill patternType = \"none\"></x:patternFill></x:fill><x:fill><x:patternFill patternType = \"gray125\"></x:patternFill></x:fill>");
            string colorString;
            foreach (var fill in fillList)
            {
                colorString = Convert.ToString(fill.FillRgb.ToArgb(), 16);
                // Every helper fill is written as a solid pattern whose foreground is its colour,
                // in the same ARGB hex form as the fonts.
                _builderStyleString.Append("<x:fill><x:patternFill patternType = \"solid\"><x:fgColor rgb = \"" + colorString + "\" index = \"64\"></x:fgColor></x:patternFill></x:fill>");
            }
            _builderStyleString.Append("</x:fills>");

        }
        private void WriteCellStyleXfs()
        {
            // An empty border comes first as border 0, then one entry per helper border in table
            // order. Each BorderStyle value that SetCellBorder assigns has a case below, so the
            // element count matches the count attribute.
            List<ExcelBorder> borderList = styleHelper.GetBorderStyleTable();
            _builderStyleString.Append(@"<x:borders count = """+ (borderList.Count + 1) + "\">");
            _builderStyleString.Append(@"<x:border><x:left/><x:right/><x:top/><x:bottom/><x:diagonal/></x:border>");
            foreach (ExcelBorder border in borderList)
            {
                switch (border.Style)
                {
                    case BorderStyle.left_top:
                        _builderStyleString.Append(@"<x:border><x:left style=""thin""><x:color auto=""1""/></x:left><x:right/><x:top style=""thin""><x:color auto=""1""/></x:top><x:bottom/><x:diagonal/></x:border>");
                        break;
                    case BorderStyle.top:
                        _builderStyleString.Append(@"<x:border><x:left/><x:right/><x:top style=""thin""><x:color auto=""1""/></x:top><x:bottom/><x:diagonal/></x:border>");
                        break;
                    case BorderStyle.right_top:
                        _builderStyleString.Append(@"<x:border><x:left/><x:right style=""thin""><x:color auto=""1""/></x:right><x:top style=""thin""><x:color auto=""1""/></x:top><x:bottom/><x:diagonal/></x:border>");
                        break;
                    case BorderStyle.right:
                        _builderStyleString.Append(@"<x:border><x:left/><x:right style=""thin""><x:color auto=""1""/></x:right><x:top/><x:bottom/><x:diagonal/></x:border>");
                        break;
                    case BorderStyle.right_bottom:
                        _builderStyleString.Append(@"<x:border><x:left/><x:right style=""thin""><x:color auto=""1""/></x:right><x:top/><x:bottom style=""thin""><x:color auto=""1""/></x:bottom><x:diagonal/></x:border>");
                        break;
                    case BorderStyle.bottom:
                        _builderStyleString.Append(@"<x:border><x:left/><x:right/><x:top/><x:bottom style=""thin""><x:color auto=""1""/></x:bottom><x:diagonal/></x:border>");
                        break;
                    case BorderStyle.left_bottom:
                        _builderStyleString.Append(@"<x:border><x:left style=""thin""><x:color auto=""1""/></x:left><x:right/><x:top/><x:bottom style=""thin""><x:color auto=""1""/></x:bottom><x:diagonal/></x:border>");
                        break;
                    case BorderStyle.left:
                        _builderStyleString.Append(@"<x:border><x:left style=""thin""><x:color auto=""1""/></x:left><x:right/><x:top/><x:bottom/><x:diagonal/></x:border>");
                        break;
                    case BorderStyle.left_right_top:
                        _builderStyleString.Append(@"<x:border><x:left style=""thin""><x:color auto=""1""/></x:left><x:right style=""thin""><x:color auto=""1""/></x:right><x:top style=""thin""><x:color auto=""1""/></x:top><x:bottom/><x:diagonal/></x:border>");
                        break;
                    case BorderStyle.left_right_bottom:
                        _builderStyleString.Append(@"<x:border><x:left style=""thin""><x:color auto=""1""/></x:left><x:right style=""thin""><x:color auto=""1""/></x:right><x:top/><x:bottom style=""thin""><x:color auto=""1""/></x:bottom><x:diagonal/></x:border>");
                        break;
                    case BorderStyle.top_bottom_left:
                        _builderStyleString.Append(@"<x:border><x:left style=""thin""><x:color auto=""1""/></x:left><x:right/><x:top style=""thin""><x:color auto=""1""/></x:top><x:bottom style=""thin""><x:color auto=""1""/></x:bottom><x:diagonal/></x:border>");
                        break;
                    case BorderStyle.top_bottom_right:
                        _builderStyleString.Append(@"<x:border><x:left/><x:right style=""thin""><x:color auto=""1""/></x:right><x:top style=""thin""><x:color auto=""1""/></x:top><x:bottom style=""thin""><x:color auto=""1""/></x:bottom><x:diagonal/></x:border>");
                        break;
                    case BorderStyle.left_top_right_bottom:
                        _builderStyleString.Append(@"<x:border><x:left style=""thin""><x:color auto=""1""/></x:left><x:right style=""thin""><x:color auto=""1""/></x:right><x:top style=""thin""><x:color auto=""1""/></x:top><x:bottom style=""thin""><x:color auto=""1""/></x:bottom><x:diagonal/></x:border>");
                        break;
                    case BorderStyle.top_buttom:
                        _builderStyleString.Append(@"<x:border><x:left/><x:right/><x:top style=""thin""><x:color auto=""1""/></x:top><x:bottom style=""thin""><x:color auto=""1""/></x:bottom><x:diagonal/></x:border>");
                        break;
                    case BorderStyle.left_right:
                        _builderStyleString.Append(@"<x:border><x:left style=""thin""><x:color auto=""1""/></x:left><x:right style=""thin""><x:color auto=""1""/></x:right><x:top/><x:bottom/><x:diagonal/></x:border>");
                        break;
                }

            }

             _builderStyleString.Append("</x:borders>");
            // A single base format, referred to by xfId 0 in every cellXfs entry.
            _builderStyleString.Append(@"<x:cellStyleXfs count = """ + 1 + "\"><x:xf numFmtId=\"0\" fontId=\"0\" fillId=\"0\" borderId=\"0\"/></x:cellStyleXfs>");
            List<ExcelCellXfs> cellXfsList = styleHelper.GetExcelCellXfsTable();
            // Entry 0 is the default and entry 1 the date format used by WriteDateTime, so the
            // helper's formats take positions 2 onward. This is why the count is cellXfsList.Count
            // + 2.
            _builderStyleString.Append(@"<x:cellXfs count = """ + (cellXfsList.Count + 2) + "\">" + "<x:xf numFmtId=\"0\" fontId=\"0\" fillId=\"0\" borderId=\"0\" xfId = \"0\" />" + "<x:xf numFmtId=\"176\" fontId=\"0\" fillId=\"0\" borderId=\"0\" xfId=\"0\" applyNumberFormat=\"1\" />");
            foreach (var item in cellXfsList)
            {
                // Every helper format sets applyFill and applyBorder and uses number format 0, so
                // numbers styled here show in the general format.
                _builderStyleString.Append("<x:xf numFmtId=\"0\" fontId=\"" + item.FontId.ToString() + "\" fillId=\"" + item.FillId.ToString() + "\" borderId=\"" + item.BorderId.ToString() + "\" xfId = \"0\" applyFill = \"1\" applyBorder = \"1\" >");
                // An alignment element is added only when a horizontal or vertical value or
                // wrapping is set. The alignment strings are written as given.
                if(!string.IsNullOrEmpty(item.HorizontalAlignment)
                    || !string.IsNullOrEmpty(item.VerticalAlignment)
                    || item.wrapText)
                {
                    _builderStyleString.Append("<x:alignment");
                    if (!string.IsNullOrEmpty(item.HorizontalAlignment))
                    {
                        
                        _builderStyleString.Append(" horizontal = \"" + item.HorizontalAlignment + "\"");
                    }
                    if (!string.IsNullOrEmpty(item.VerticalAlignment))
                    {
                        _builderStyleString.Append(" vertical = \"" + item.VerticalAlignment + "\"");
                    }
                    if (item.wrapText)
                    {
                        _builderStyleString.Append( " wrapText=\"1\"");
                    }
                    _builderStyleString.Append("/>");
                }
                _builderStyleString.Append("</x:xf>");
            }
            _builderStyleString.Append("</x:cellXfs>");
        
        }
        private void WriteStyleTail()
        {
            // Closes the sheet with one cell style named "Common" bound to the base format, plus
            // empty dxfs and default table styles.
            _builderStyleString.Append(@" <x:cellStyles count=""1""><x:cellStyle name=""Common"" xfId=""0"" builtinId=""0"" /></x:cellStyles><x:dxfs count=""0"" /><x:tableStyles count=""0"" defaultTableStyle=""TableStyleMedium2"" defaultPivotStyle=""PivotStyleMedium9"" /></x:styleSheet>");
            // The body reaches the stream only now, so before End the part holds just the header.
            _swStyleString.Write(_builderStyleString.ToString());
            _swStyleString.Flush();
        }
        #endregion 样式


        /// <summary>
        /// 进行格式整理：
        /// 排序 XFID设定
        /// </summary>
        private void GetXFListAndSortExcelRowSet(ref ExcelRowsSet rowSet)
        {
            // List.Sort is not stable, so rows whose first cells share an X may change order.
            rowSet.Sort(SortRow);
            foreach (var row in rowSet)
            {
                row.Cells.Sort(SortCell);
            }

            // Each recorded style becomes a cellXfs record, and the ID returned by
            // SaveExcelCellXfs is stored as its FormatID. This runs again on every WriteSet call.
            List<ExcelStyle> StyleTable = styleHelper.GetExcelStyleTable();
            foreach (ExcelStyle item in StyleTable)
            {
                ExcelCellXfs cellXfs = new ExcelCellXfs();
                cellXfs.FontId = item.FontId;
                cellXfs.FillId = item.FillId;
                cellXfs.BorderId = item.BorderId;
                cellXfs.wrapText = item.wrapText;
                cellXfs.HorizontalAlignment = item.Horizontal;
                cellXfs.VerticalAlignment = item.Vertical;
                item.FormatID = styleHelper.SaveExcelCellXfs(cellXfs);
            }
        }

        /// <summary>
        /// Comparison for List.Sort that orders rows by the X of their first cell. A row without
        /// cells throws.
        /// </summary>
        public static int SortRow(ExcelRow first, ExcelRow second)
        {
            if (first.Cells[0].X > second.Cells[0].X)
                return 1;
            else if (first.Cells[0].X == second.Cells[0].X)
                return 0;
            else
                return -1;
        }
        /// <summary>
        /// 处理行中每列的xy
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns></returns>
        public static int SortCell(ExcelCell first,ExcelCell second)
        {
            // Orders cells by column Y ascending; equal columns compare as 0.
            if (first.Y > second.Y)
                return 1;
            else if (first.Y == second.Y)
                return 0;
            else
                return -1;
        }
        /// <summary>
        /// 根据行列转换为字符串，例如A2
        /// </summary>
        /// <param name="x">行号(从1开始)</param>
        /// <param name="y">列号（从1开始）</param>
        /// <returns>坐标字符串</returns>
        private string GetLocation(int x, int y)
        {
            // The column text from NumberFormatter comes first, the row number is appended and the
            // result is upper-cased. Callers pass (row, column), so GetLocation(2, 1) gives the
            // reference for row 2, column 1.
            string position = (NumberFormatter.ToNumberSystem26(y) + x).ToUpper();
            return position;
        }

         #region 变量定义

        /// <summary>
        /// Excel文档
        /// </summary>
        protected Package _package = null;

        /// <summary>
        /// 当前处理工作页索引
        /// </summary>
        protected int _pageIndex = -1;

        /// <summary>
        /// XMLWriter对象
        /// </summary>
        protected XmlTextWriter _xmlTextWriter = null;
        
        /// <summary>
        /// 共享字符串区域流
        /// </summary>
        protected Stream _sharedStringStream = null;

        /// <summary>
        /// 存储的共享字符串索引
        /// </summary>
        private int _sharedStringIndex = 0;

        /// <summary>
        /// 共享字符串列表
        /// </summary>
        private List<string> _sharedStringList = null;

        /// <summary>
        /// 共享字符串表的StreamWriter
        /// </summary>
        private StreamWriter _swSharedString = null;

        /// <summary>
        /// Excel的样式区域流
        /// </summary>
        protected Stream _styleStringStream = null;

        /// <summary>
        /// 共享字符串表的StringBuilder
        /// </summary>
        private StringBuilder _builderSharedString = new StringBuilder();

        /// <summary>
        /// 整张表的所有的合并单元格信息
        /// </summary>
        private List<string> _sharedMarginInfo = null;

        /// <summary>
        /// 整张表的所有的下拉单元格信息
        /// </summary>
        private Dictionary<string,string> _sharedFormula1List = null;

       

        /// <summary>
        /// 样式表的流
        /// </summary>
        private StreamWriter _swStyleString = null;

        /// <summary>
        /// 样式表的样式信息
        /// </summary>
        private StringBuilder _builderStyleString = new StringBuilder();

        #endregion 变量定义

    }
}
