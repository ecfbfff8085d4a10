/*
 * Records the style of one cell, keyed by its X and Y. ExcelStyleHelper creates one record per
 * coordinate on first use and writes into it the fill, font and border ids plus the alignment and
 * wrap settings.
 */
namespace OfficeReport.Excel.Writers
{
    public class ExcelStyle
    {
        private int x;
        private int y;
        /// <summary>
        /// Ids default to 0. The helper never hands out 0: fill and font ids start at 2 and border
        /// ids at 1. So 0 means nothing was saved for that kind.
        /// </summary>
        private int fillId;
        private int fontId;
        private int borderId;
        private int formatID;

        /// <summary>
        /// SaveExcelFont overwrites these from the font each time it runs for this cell, so the
        /// last saved font wins.
        /// </summary>
        public string Horizontal = "";
        public string Vertical = "";
        public bool wrapText = false;

        public int X
        {
            get
            {
                return x;
            }
            set
            {
                x = value;
            }
        }

        public int Y
        {
            get
            {
                return y;
            }
            set
            {
                y = value;
            }
        }

        public int FillId
        {
            get
            {
                return fillId;
            }
            set
            {
                fillId = value;
            }
        }

        public int FontId
        {
            get
            {
                return fontId;
            }
            set
            {
                fontId = value;
            }
        }

        public int BorderId
        {
            get
            {
                return borderId;
            }
            set
            {
                borderId = value;
            }
        }

        public int FormatID
        {
            get
            {
                return formatID;
            }
            set
            {
                formatID = value;
            }
        }

    }
}
