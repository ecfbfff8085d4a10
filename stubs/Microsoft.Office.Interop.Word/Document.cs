// Stand-in for the Word primary interop assembly (Microsoft.Office.Interop.Word): document content
// interfaces, with only the members the program calls. Word does the work behind them.
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
    public interface Window { Pane ActivePane { get; } }

    public interface Pane { View View { get; } }

    public interface View { Zoom Zoom { get; } }

    public interface Zoom { int Percentage { get; set; } }

    public interface PageSetup
    {
        WdPaperSize PaperSize { get; set; }
        WdOrientation Orientation { get; set; }
        float TopMargin { get; set; }
        float BottomMargin { get; set; }
        float LeftMargin { get; set; }
        float RightMargin { get; set; }
    }

    public interface Paragraphs : IEnumerable
    {
        int Count { get; }
        Paragraph this[int Index] { get; }
        Paragraph Add(ref object Range);
    }

    public interface Paragraph { Range Range { get; } }

    public interface Range
    {
        string Text { get; set; }
        int Bold { get; set; }
        Font Font { get; }
        ParagraphFormat ParagraphFormat { get; }
        Paragraphs Paragraphs { get; }
        InlineShapes InlineShapes { get; }
        void InsertParagraphAfter();
        void InsertAfter(string Text);
        void InsertBreak(ref object Type);
    }

    public interface Font
    {
        float Size { get; set; }
        string Name { get; set; }
        WdColor Color { get; set; }
    }

    public interface ParagraphFormat
    {
        WdParagraphAlignment Alignment { get; set; }
        WdLineSpacing LineSpacingRule { get; set; }
        float LineSpacing { get; set; }
        float FirstLineIndent { get; set; }
    }

    public interface InlineShapes
    {
        InlineShape AddPicture(string FileName, ref object LinkToFile, ref object SaveWithDocument, ref object Range);
        InlineShape AddOLEControl(ref object ClassType, ref object Range);
    }

    public interface InlineShape { OLEFormat OLEFormat { get; } }

    public interface OLEFormat { dynamic Object { get; } }

    [ComImport, Guid("00020975-0000-0000-C000-000000000046")]
    public interface Selection
    {
        Range Range { get; }
        Font Font { get; }
        ParagraphFormat ParagraphFormat { get; }
        Cells Cells { get; }
        void Collapse([Optional] ref object Direction);
        void InsertFile(string FileName, [Optional] ref object Range, [Optional] ref object ConfirmConversions, [Optional] ref object Link, [Optional] ref object Attachment);
        void InsertNewPage();
        void WholeStory();
        void Copy();
        void TypeText(string Text);
        void TypeParagraph();
        int EndKey([Optional] ref object Unit, [Optional] ref object Extend);
        int MoveDown([Optional] ref object Unit, [Optional] ref object Count, [Optional] ref object Extend);
    }

    public interface Cells
    {
        WdCellVerticalAlignment VerticalAlignment { get; set; }
        WdRowHeightRule HeightRule { get; set; }
        float Height { get; set; }
        float Width { get; set; }
    }
}
