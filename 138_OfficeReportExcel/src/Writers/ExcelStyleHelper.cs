/*
 * Removes duplicate fills, fonts, borders and cell formats by storing them in growing lists, and
 * gives each distinct entry an id. It also keeps one ExcelStyle record per (X, Y) cell, noting
 * which ids that cell uses. SaveExcelFill, SaveExcelFont and SaveBorderStyle look for an equal
 * entry and add one with a new id if none matches. They then write the id into the cell's record,
 * creating the record on first use. SaveExcelCellXfs removes duplicate format combinations without
 * touching cell records. The getters return the live lists.
 */
using System.Collections.Generic;

namespace OfficeReport.Excel.Writers
{
    public class ExcelStyleHelper
    {
        /// <summary>
        /// A new entry gets id Count + 2. While entries are added only here, the first id is 2, the
        /// next 3, and each id equals its index plus 2.
        /// </summary>
        private List<ExcelFill> ExcelFillTable;

        /// <summary>
        /// Holds the copies made by SaveExcelFont, never the caller's own objects.
        /// </summary>
        private List<ExcelFont> ExcelFontTable;

        private List<ExcelCellXfs> ExcelCellXfsTable;

        /// <summary>
        /// Border ids equal index plus 1, so the first is 1.
        /// </summary>
        private List<ExcelBorder> BorderStyleTable;

        /// <summary>
        /// Holds at most one record per (X, Y) as long as it is filled only here, because each
        /// method adds a record only after Find found none. Every lookup is a linear scan.
        /// </summary>
        private List<ExcelStyle> ExcelStyleTable;

        public ExcelStyleHelper()
        {
            ExcelFillTable = new List<ExcelFill>();
            ExcelFontTable = new List<ExcelFont>();
            ExcelCellXfsTable = new List<ExcelCellXfs>();
            BorderStyleTable = new List<ExcelBorder>();
            ExcelStyleTable = new List<ExcelStyle>();
        }

        /// <summary>
        /// Clears all tables, including the cell records, so no record keeps ids from before.
        /// </summary>
        public void CleanTables()
        {
            // After clearing, the next fill, font or format id is 2 again and the next border id
            // is 1.
            ExcelStyleTable.Clear();
            ExcelFillTable.Clear();
            ExcelFontTable.Clear();
            ExcelCellXfsTable.Clear();
            BorderStyleTable.Clear();
        }


        /// <summary>
        /// 通过传入一个背景色的对象，进行查找，如果找到则返回他的FillID,
        /// 如果没有找到，则存入此对象，然后返回他的ID
        /// </summary>
        public int SaveExcelFill(int X, int Y, ExcelFill fill)
        {
            // Color's == compares the name and known-colour state as well as ARGB, so Color.Red
            // and Color.FromArgb(255, 0, 0) count as different fills.
            var findFill = ExcelFillTable.Find(F => F.FillRgb == fill.FillRgb);
            var cellStyle = ExcelStyleTable.Find(F => F.X == X && F.Y == Y);
            if (cellStyle == null)
            {
                cellStyle = new ExcelStyle();
                cellStyle.X = X;
                cellStyle.Y = Y;
                ExcelStyleTable.Add(cellStyle);
            }
            // On a miss, the caller's object itself is stored and its FillId overwritten. On a
            // hit, the caller's object is left unchanged. For example, with an empty table a first
            // colour gets 2, a second 3, and the first colour again returns 2.
            if (findFill == null)
            {
                fill.FillId = ExcelFillTable.Count + 2;
                ExcelFillTable.Add(fill);
                cellStyle.FillId = fill.FillId;
                return fill.FillId;
            }
            else
            {
                cellStyle.FillId = findFill.FillId;
                return findFill.FillId;
            }

        }

        /// <summary>
        /// Sets the flag only on the cell record and adds nothing to the format table.
        /// </summary>
        public void SetWrapText(int X, int Y, bool wrapText)
        {
            var ExcelStyleFind = ExcelStyleTable.Find(F => F.X == X && F.Y == Y);
            if (ExcelStyleFind == null)
            {
                ExcelStyleFind = new ExcelStyle();
                ExcelStyleFind.X = X;
                ExcelStyleFind.Y = Y;
                ExcelStyleTable.Add(ExcelStyleFind);
            }
            ExcelStyleFind.wrapText = wrapText;
        }


        /// <summary>
        /// 保存字体样式并返回本字体样式的FontId
        /// 如果saveColor为true。那将保留这次调用所传递过来的字体颜色，
        /// 否则在没有找到精确匹配的字体时，会使用和当前行地址匹配的字体颜色
        /// </summary>
        public int SaveExcelFont(int X, int Y, ExcelFont font, bool saveColor = true)
        {
            ExcelFont findFont;
            // The caller's font stays unchanged. This copy is what gets stored on a miss, and its
            // colour may be replaced below.
            font = font.CopyFont();
            var cellStyle = ExcelStyleTable.Find(F => F.X == X && F.Y == Y);
            // The cell's existing colour is kept only when saveColor is false and the cell already
            // has a record. Otherwise the passed colour is used. For example, cell (3, 4) saved
            // with red Calibri 11 gets font 2. Saving blue Calibri 11 with Overstriking there,
            // with saveColor false, turns the copy red and, finding no match, stores it as font 3.
            if (cellStyle != null && saveColor == false)
            {
                // A record created by the fill, border or wrap methods still has FontId 0, which
                // no font carries. That case falls to the branch below that matches on the passed
                // colour.
                findFont = ExcelFontTable.Find(F => F.FontId == cellStyle.FontId);
                if (findFont != null)
                {
                    font.FontColor = findFont.FontColor;
                    // Reuse needs all six attributes to be equal; FontId is not compared.
                    findFont = ExcelFontTable.Find(F => F.FontColor == font.FontColor
                        && F.FontName == font.FontName
                        && F.FontSize == font.FontSize
                        && F.Horizontal == font.Horizontal
                        && F.Vertical == font.Vertical
                        && F.Overstriking == font.Overstriking);
                    if (findFont == null)
                    {
                        font.FontId = ExcelFontTable.Count + 2;
                        ExcelFontTable.Add(font);
                        cellStyle.FontId = font.FontId;
                        // Every path copies the font's alignment text onto the cell record,
                        // replacing whatever an earlier call put there.
                        cellStyle.Vertical = font.Vertical;
                        cellStyle.Horizontal = font.Horizontal;
                        return font.FontId;
                    }
                    else
                    {
                        cellStyle.FontId = findFont.FontId;
                        cellStyle.Vertical = font.Vertical;
                        cellStyle.Horizontal = font.Horizontal;
                        return findFont.FontId;
                    }
                }
                else//没有找到精确匹配的字体颜色，那么就直接匹配其他信息
                {
                    findFont = ExcelFontTable.Find(F =>
                        F.FontColor == font.FontColor
                        && F.FontName == font.FontName
                        && F.FontSize == font.FontSize
                        && F.Horizontal == font.Horizontal
                        && F.Vertical == font.Vertical
                        && F.Overstriking == font.Overstriking);
                    if (findFont == null)
                    {
                        font.FontId = ExcelFontTable.Count + 2;
                        ExcelFontTable.Add(font);
                        cellStyle.FontId = font.FontId;
                        cellStyle.Vertical = font.Vertical;
                        cellStyle.Horizontal = font.Horizontal;
                        return font.FontId;
                    }
                    else
                    {
                        cellStyle.FontId = findFont.FontId;
                        cellStyle.Vertical = font.Vertical;
                        cellStyle.Horizontal = font.Horizontal;
                        return findFont.FontId;
                    }
                }
            }
            else
            {
                findFont = ExcelFontTable.Find(F =>
                        F.FontColor == font.FontColor
                        && F.FontName == font.FontName
                        && F.FontSize == font.FontSize
                        && F.Horizontal == font.Horizontal
                        && F.Vertical == font.Vertical
                        && F.Overstriking == font.Overstriking);
                // Only this branch creates a cell record; the saveColor-false branch runs only
                // when one exists.
                if (cellStyle == null)
                {
                    cellStyle = new ExcelStyle()
                    {
                        X = X,
                        Y = Y
                    };
                    ExcelStyleTable.Add(cellStyle);
                }

                if (findFont == null)
                {
                    font.FontId = ExcelFontTable.Count + 2;
                    ExcelFontTable.Add(font);
                    cellStyle.FontId = font.FontId;
                    cellStyle.Vertical = font.Vertical;
                    cellStyle.Horizontal = font.Horizontal;
                    return font.FontId;
                }
                else
                {
                    cellStyle.FontId = findFont.FontId;
                    cellStyle.Vertical = font.Vertical;
                    cellStyle.Horizontal = font.Horizontal;
                    return findFont.FontId;
                }
            }


        }


        /// <summary>
        /// Matching compares fill, font and border ids, both alignments and wrapText, but not
        /// NumFmtId, so combinations that differ only in number format share one XfId. A new entry
        /// is the caller's object with XfId set to Count + 2.
        /// </summary>
        public int SaveExcelCellXfs(ExcelCellXfs xfs)
        {
            var findFont = ExcelCellXfsTable.Find(F =>
                    F.FillId == xfs.FillId &&
                    F.FontId == xfs.FontId &&
                    F.BorderId == xfs.BorderId &&
                    F.VerticalAlignment == xfs.VerticalAlignment &&
                    F.HorizontalAlignment == xfs.HorizontalAlignment &&
                    F.wrapText == xfs.wrapText
                    );
            if (findFont == null)
            {
                xfs.XfId = ExcelCellXfsTable.Count + 2;
                ExcelCellXfsTable.Add(xfs);
                return xfs.XfId;
            }
            else
                return findFont.XfId;

        }


        public int SaveBorderStyle(int X, int Y, ExcelBorder style)
        {
            // Style is compared with ==. A hit returns the stored BorderID and leaves the caller's
            // object unchanged.
            var findStyle = BorderStyleTable.Find(F => F.Style == style.Style);
            var cellStyle = ExcelStyleTable.Find(F => F.X == X && F.Y == Y);
            if (cellStyle == null)
            {
                cellStyle = new ExcelStyle();
                cellStyle.X = X;
                cellStyle.Y = Y;
                ExcelStyleTable.Add(cellStyle);
            }
            if (findStyle == null)
            {
                // For example, the first distinct style gets 1 and the next gets 2.
                style.BorderID = BorderStyleTable.Count + 1;
                BorderStyleTable.Add(style);
                cellStyle.BorderId = style.BorderID;
                return style.BorderID;
            }
            else
            {
                cellStyle.BorderId = findStyle.BorderID;
                return findStyle.BorderID;
            }



        }

        /// <summary>
        /// Returns -1 when no save or wrap call has touched (X, Y); otherwise returns the FormatID
        /// stored on the record.
        /// </summary>
        public int GetExcelStyleID(int X, int Y)
        {
            var styleCell = ExcelStyleTable.Find(F => F.X == X && F.Y == Y);
            if (styleCell == null)
            {
                return -1;
            }
            else
            {
                return styleCell.FormatID;
            }
        }

        /// <summary>
        /// Each getter returns the helper's own list, not a copy, so a caller that adds or removes
        /// entries shifts the Count that later ids are based on.
        /// </summary>
        public List<ExcelFill> GetExcelFillTable()
        {
            return ExcelFillTable;
        }

        public List<ExcelFont> GetExcelFontTable()
        {
            return ExcelFontTable;
        }

        public List<ExcelCellXfs> GetExcelCellXfsTable()
        {
            return ExcelCellXfsTable;
        }

        public List<ExcelBorder> GetBorderStyleTable()
        {
            return BorderStyleTable;
        }

        public List<ExcelStyle> GetExcelStyleTable()
        {
            return ExcelStyleTable;
        }
    }
}
