// Stand-in for the Word primary interop assembly (Microsoft.Office.Interop.Word): table interfaces,
// with only the members the program calls. Word does the work behind them.
namespace Microsoft.Office.Interop.Word
{
    public interface Tables
    {
        int Count { get; }
        Table this[int Index] { get; }
        Table Add(Range Range, int NumRows, int NumColumns, ref object DefaultTableBehavior, ref object AutoFitBehavior);
    }

    public interface Table
    {
        Range Range { get; }
        Rows Rows { get; }
        Columns Columns { get; }
        Borders Borders { get; }
        Cell Cell(int Row, int Column);
        void Select();
    }

    public interface Rows
    {
        WdRowAlignment Alignment { get; set; }
        Row Add(ref object BeforeRow);
    }

    public interface Row
    {
    }

    public interface Columns { Column this[int Index] { get; } }

    public interface Column { float Width { get; set; } }

    public interface Cell
    {
        Range Range { get; }
        float Width { get; set; }
        void Merge(Cell MergeTo);
    }

    public interface Borders { Border this[WdBorderType Index] { get; } }

    public interface Border
    {
        bool Visible { get; set; }
        WdColor Color { get; set; }
        WdLineWidth LineWidth { get; set; }
        WdLineStyle LineStyle { get; set; }
    }
}
