/*
 * Plain data holders that validate nothing. ExcelCell keeps a cell's X and Y, MargeX and MargeY,
 * an untyped value and two strings, and ExcelCellWidthParam pairs an id with a width.
 */
namespace OfficeReport.Excel.Writers
{
    public class ExcelCell
    {
        private int x;

        private int y;

        private int margeX;

        private int margeY;

        private object _value;

        private string formula1;

        private string conditionalFormatting;

        /// <summary>
        /// MargeX and MargeY start at -1, not at the int default 0, so an unassigned value differs
        /// from an assigned 0. X and Y still start at 0.
        /// </summary>
        public ExcelCell()
        {
            MargeX = -1;
            MargeY = -1;
        }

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



        public int MargeX
        {
            get
            {
                return margeX;
            }
            set
            {
                margeX = value;
            }
        }

        public int MargeY
        {
            get
            {
                return margeY;
            }
            set
            {
                margeY = value;
            }
        }

        /// <summary>
        /// Because it is typed as object, any value or null is stored as is.
        /// </summary>
        public object Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        public string Formula1
        {
            get
            {
                return formula1;
            }
            set
            {
                formula1 = value;
            }
        }

        public string ConditionalFormatting
        {
            get
            {
                return conditionalFormatting;
            }
            set
            {
                conditionalFormatting = value;
            }
        }

    }

    /// <summary>
    /// Public fields: both default to 0, and Width is a float.
    /// </summary>
    public class ExcelCellWidthParam
    {
        public int Id;

        public float Width;
    }
}
