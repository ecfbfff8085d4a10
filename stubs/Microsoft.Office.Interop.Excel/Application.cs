// Stand-in for the Excel primary interop assembly (Microsoft.Office.Interop.Excel), which no registry
// serves: Excel is a host program. As in the real assembly, the types are COM interface declarations
// (only the members the program calls) and Excel does the work. Creating the application goes through
// COM activation; with no Excel registered on the machine that fails as it does on a Windows machine
// without Office: COMException "Class not registered" (REGDB_E_CLASSNOTREG).
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [ComImport, Guid("000208D5-0000-0000-C000-000000000046"), CoClass(typeof(ApplicationClass))]
    public interface Application : _Application
    {
    }

    public class ApplicationClass
    {
        public ApplicationClass()
        {
            // Excel.Application is activated from the registry; no Excel is registered here.
            throw new COMException("Retrieving the COM class factory for component with CLSID {00024500-0000-0000-C000-000000000046} failed: Class not registered", unchecked((int)0x80040154));
        }
    }

    public interface _Application
    {
        bool Visible { get; set; }
        bool DisplayAlerts { get; set; }
        Workbooks Workbooks { get; }
        int Hwnd { get; }
        void Quit();
    }

    public interface Workbooks
    {
        int Count { get; }
        Workbook this[object Index] { get; }
        Workbook Add(object Template = null);
        Workbook Open(string Filename);
    }

    public interface Workbook : _Workbook
    {
    }

    public interface _Workbook
    {
        string FullName { get; }
        Sheets Worksheets { get; }
        Sheets Sheets { get; }
        void Save();
        void SaveAs(object Filename = null, object FileFormat = null, object Password = null, object WriteResPassword = null,
            object ReadOnlyRecommended = null, object CreateBackup = null, XlSaveAsAccessMode AccessMode = XlSaveAsAccessMode.xlNoChange,
            object ConflictResolution = null, object AddToMru = null, object TextCodepage = null, object TextVisualLayout = null, object Local = null);
        void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null);
    }

    public interface Sheets
    {
        int Count { get; }
        dynamic this[object Index] { get; }
        dynamic Add(object Before, object After, object Count, object Type);
    }

    public interface Worksheet : _Worksheet
    {
    }

    public interface _Worksheet
    {
        string Name { get; set; }
        Range Cells { get; }
        Range Columns { get; }
        Range Rows { get; }
        Range UsedRange { get; }
        /// <summary>Range[Cell1, Cell2]: the COM parameterized property.</summary>
        RangeProperty Range { get; }
        Range get_Range(object Cell1, object Cell2 = null);
        Shapes Shapes { get; }
        dynamic Pictures(object Index);
        void Paste(object Destination, object Link);
        void Delete();
        void SaveAs(string Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended,
            object CreateBackup, object AddToMru, object TextCodepage, object TextVisualLayout, object Local);
    }

    public interface RangeProperty
    {
        Range this[object Cell1, object Cell2 = null] { get; }
    }

    public interface Range
    {
        dynamic this[object RowIndex, object ColumnIndex = null] { get; set; }
        int Count { get; }
        Range Cells { get; }
        Range Columns { get; }
        Range Rows { get; }
        Range get_Range(object Cell1, object Cell2 = null);
        dynamic Value { get; set; }
        dynamic Value2 { get; set; }
        dynamic Formula { get; set; }
        dynamic MergeCells { get; set; }
        dynamic HorizontalAlignment { get; set; }
        dynamic Left { get; }
        dynamic Top { get; }
        dynamic Width { get; }
        dynamic Height { get; }
        Font Font { get; }
        Borders Borders { get; }
        FormatConditions FormatConditions { get; }
        dynamic AutoFit();
        dynamic Select();
        dynamic Copy(object Destination = null);
        dynamic PasteSpecial(XlPasteType Paste, XlPasteSpecialOperation Operation, object SkipBlanks, object Transpose);
    }

    public interface Font
    {
        dynamic Size { get; set; }
        dynamic Name { get; set; }
        dynamic Bold { get; set; }
        dynamic Strikethrough { get; set; }
    }

    public interface Borders
    {
        dynamic LineStyle { get; set; }
    }

    public interface FormatConditions
    {
        dynamic Add(XlFormatConditionType Type, object Operator, object Formula1);
    }

    public interface Shapes
    {
        dynamic AddPicture(string Filename, Microsoft.Office.Core.MsoTriState LinkToFile, Microsoft.Office.Core.MsoTriState SaveWithDocument,
            float Left, float Top, float Width, float Height);
    }

    public interface Pictures
    {
        dynamic Insert(string Filename, object Converter);
    }

    public enum XlFileFormat { xlWorkbookNormal = -4143, xlCSV = 6, xlOpenXMLWorkbook = 51 }

    public enum XlSaveAsAccessMode { xlNoChange = 1 }

    public enum XlSaveAction { xlSaveChanges = 1 }

    public enum XlLineStyle { xlContinuous = 1 }

    public enum XlHAlign { xlHAlignCenter = -4108 }

    public enum XlDirection { xlDown = -4121 }

    public enum XlDVType { xlValidateList = 3 }

    public enum XlFormatConditionType { xlExpression = 2 }

    public enum XlPasteType { xlPasteAll = -4104 }

    public enum XlPasteSpecialOperation { xlPasteSpecialOperationNone = -4142 }
}
