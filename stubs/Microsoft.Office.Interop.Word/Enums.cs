// Stand-in for the Word primary interop assembly (Microsoft.Office.Interop.Word): the enumerations
// the program uses, with their type-library values.
namespace Microsoft.Office.Interop.Word
{
    public enum WdAlertLevel { wdAlertsNone = 0 }

    public enum WdPaperSize { wdPaperA4 = 7 }

    public enum WdOrientation { wdOrientPortrait = 0 }

    public enum WdParagraphAlignment { wdAlignParagraphLeft = 0, wdAlignParagraphCenter = 1 }

    public enum WdSaveFormat { wdFormatDocumentDefault = 16 }

    public enum WdSaveOptions { wdDoNotSaveChanges = 0 }

    public enum WdCollapseDirection { wdCollapseEnd = 0 }

    public enum WdUnits { wdLine = 5 }

    public enum WdBreakType { wdSectionBreakNextPage = 2 }

    public enum WdColor { wdColorBlack = 0, wdColorGreen = 32768 }

    public enum WdLineSpacing { wdLineSpaceExactly = 4 }

    public enum WdRowAlignment { wdAlignRowCenter = 1 }

    public enum WdCellVerticalAlignment { wdCellAlignVerticalCenter = 1 }

    public enum WdRowHeightRule { wdRowHeightExactly = 2 }

    public enum WdBorderType { wdBorderTop = -1, wdBorderLeft = -2, wdBorderBottom = -3, wdBorderRight = -4, wdBorderHorizontal = -5, wdBorderVertical = -6 }

    public enum WdLineWidth { wdLineWidth050pt = 4 }

    public enum WdLineStyle { wdLineStyleDouble = 7 }
}
