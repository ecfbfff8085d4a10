/*
 * Holds two unsigned numbers, LastEdited and LowestEdited, which start at 5 and 4. They can be set
 * to any value, and neither property checks the other.
 */
namespace OfficeReport.Excel.Wizards
{
    public class ExcelVersionInfo
    {
        public ExcelVersionInfo()
        {
            LastEdited = 5;
            LowestEdited = 4;
        }

        uint lastEdited;

        public uint LastEdited
        {
            get
            {
                return lastEdited;
            }
            set
            {
                lastEdited = value;
            }
        }

        uint lowestEdited;

        public uint LowestEdited
        {
            get
            {
                return lowestEdited;
            }
            set
            {
                lowestEdited = value;
            }
        }
    }
}
