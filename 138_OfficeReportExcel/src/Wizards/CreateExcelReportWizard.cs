/*
 * Writes a new spreadsheet file from settings supplied through the Set methods. It also forwards
 * the IExcelWriter calls to an optional inner writer. ExcutingReport creates the document at the
 * target path. CreateParts then runs a fixed series of part factories: extended properties, the
 * workbook with its sheet list, one worksheet part per sheet title, shared strings, styles, theme,
 * and package properties. The sheet list and the worksheet parts are linked only through ids,
 * which both sides build as "rId" plus the one-based sheet position.
 */
using OfficeReport.Excel.Writers;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using OfficeReport.Excel.PartFactories;

namespace OfficeReport.Excel.Wizards
{
    public class CreateExcelReportWizard : IExcelWriter
    {
        /// <summary>
        /// structInfo.SheetTitles decides how many sheets, worksheet parts and title entries are
        /// written, and in what order.
        /// </summary>
        protected ExcelStructInfo structInfo;
        protected ExcelVersionInfo versionInfo;
        protected PackageInfo packageInfo;
        protected string targetPath;
        /// <summary>
        /// Target of every forwarded writer call; while it is null, those calls do nothing.
        /// </summary>
        protected IExcelWriter excelWriter;
        public void SetTargetPath(string path)
        {
            this.targetPath = path;
        }
        public void SetStructInfos(ExcelStructInfo structInfo)
        {
            this.structInfo = structInfo;
        }
        public void SetVersionInfos(ExcelVersionInfo versionInfo)
        {
            this.versionInfo = versionInfo;
        }
        public void SetPackageInfo(PackageInfo packageInfo)
        {
            this.packageInfo = packageInfo;
        }
        /// <summary>
        /// All four Set methods must be called first. A null structInfo, versionInfo or packageInfo
        /// throws NullReferenceException partway through CreateParts.
        /// </summary>
        public void ExcutingReport()
        {
            // Create makes a new file at targetPath, replacing any existing one, and the using
            // block closes the package even if a factory throws.
            using (SpreadsheetDocument document = SpreadsheetDocument.Create(targetPath, SpreadsheetDocumentType.Workbook))
            {
                CreateParts(document);
            }
        }
        public string TargetPath { get { return targetPath; } }
        /// <summary>
        /// The workbook part must exist before the worksheet, shared string, style and theme parts,
        /// because each of those is added beneath it.
        /// </summary>
        protected void CreateParts(SpreadsheetDocument document)
        {
            CreateExtendedFileParts(document);
            var workbook = CreateWorkbookPart(document);
            CreateWorkSheetParts(workbook);
            CreateShareStringTablePart(workbook);
            CreateWorkbookStylesPart(workbook);
            CreateThemePart(workbook);            
            CreatePackageProperties(document);
        }
        protected void CreateExtendedFileParts(SpreadsheetDocument document)
        {
            // Only this relationship id gets a random suffix; the workbook's child parts use fixed
            // ids.
            RandomIdGenerator idGenerator = new RandomIdGenerator();
            ExtendedFilePropertiesPartFactory factory = new ExtendedFilePropertiesPartFactory();
            factory.BeginCreate(document, "rId" + idGenerator.GetRandomId());
            factory.AddNamespaceDeclaration("vt", "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes");
            factory.AddApplicatoin("Microsoft Excel");
            factory.AddDocumentSecurity(structInfo.DocumentSecturity);
            factory.AddScaleCrop(false);
            // Heading pairs and titles both come from SheetTitles. For example, the titles Sales
            // and Costs give a Worksheets count of 2, followed by those two names in that order.
            factory.AddHeadingPairs("Worksheets", (uint)structInfo.SheetTitles.Count);
            factory.AddTitlesOfParts(structInfo.SheetTitles.ToArray());
            factory.AddSharedDocument(false);
            factory.AddCompany(structInfo.Company);
            factory.AddLinksUpToDate(structInfo.LinksUpToDate);
            factory.AddManager(structInfo.Manager);
            factory.AddHyperlinksChanged(false);
            factory.AddApplicationVersion("14.0300");
            // The returned part is not needed here, because the factory has already added it to
            // the document.
            factory.FinishedCreate();
        }
        protected WorkbookPart CreateWorkbookPart(SpreadsheetDocument document)
        {
            WorkbookPartFactory factory = new WorkbookPartFactory();
            factory.BeginCreate(document);
            factory.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            // Only the last-edited and lowest-edited values come from versionInfo; the application
            // name and build number are fixed.
            factory.AddFileVersion("xl", versionInfo.LastEdited, versionInfo.LowestEdited, 9302);
            factory.AddWorkbookProperties(true, 124226);
            // The shared default view is cloned, so this document gets its own copy; an Open XML
            // element can have only one parent.
            factory.AddBookViews(WorkbookConsts.DefaultWorkbookView.Clone() as WorkbookView);
            
            // The sheet list is built before any worksheet part exists, so its ids must match the
            // ids that CreateWorkSheetParts uses later.
            var sheets = CreateWorksheets();
            factory.AddSheets(sheets);

            factory.AddCalculationProperties(122211);
            return factory.FinishedCreate();
        }
        public Sheet[] CreateWorksheets()
        {
            // The title at position i gets SheetId i+1 and Id "rId"+(i+1), so the third title gets
            // SheetId 3 and Id rId3; with no titles the array is empty.
            Sheet[] sheets = new Sheet[this.structInfo.SheetTitles.Count];
            RandomIdGenerator idGenerator = new RandomIdGenerator();
            for (int i = 0; i < structInfo.SheetTitles.Count; i++)
            {
                string sheetTitle = structInfo.SheetTitles[i];
                int index = i + 1;
                Sheet sheet = new Sheet()
                {
                    Name = sheetTitle,
                    SheetId = UInt32Value.FromUInt32((uint)index),                    
                    Id = "rId"+ index,
                };
                sheets[i] = sheet;
            }
            return sheets;
        }
        protected void CreateWorkSheetParts(WorkbookPart workbookPart)
        {
            // Uses the same "rId"+(i+1) scheme as CreateWorksheets, so each worksheet part
            // receives the id its Sheet points to; changing only one of the two formulas breaks
            // that link.
            for (int i = 0; i < structInfo.SheetTitles.Count;i++)
            {
                var part = CreateWorkSheetPart(workbookPart, "rId"+(i+1));
            }
        }
        public WorksheetPart CreateWorkSheetPart(WorkbookPart workbookPart, string id)
        {
            WorksheetPartFactory factory = new WorksheetPartFactory();
            factory.BeginCreate(workbookPart,id);
            factory.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            factory.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            factory.AddNamespaceDeclaration("x14ac", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/ac");
            // Every worksheet starts blank, with dimension A1, cell A1 selected in workbook view
            // 0, default format properties and margins, and an empty sheet data element.
            factory.AddSheetDimension("A1");
            var sheetView = new SheetView() {  WorkbookViewId = 0 };
            var selection = new Selection() { ActiveCell = "A1", SequenceOfReferences = new ListValue<StringValue>() { InnerText = "A1" } };
            sheetView.Append(selection);
            factory.AddSheetViews(sheetView);
            factory.AddSheetFormatProperties(WorksheetConsts.DefaultSheetFormatProperties.Clone() as SheetFormatProperties);
            factory.AddSheetData();
            factory.AddPageMargins(WorksheetConsts.DefaultPageMargins.Clone() as PageMargins);
            var part = factory.FinishedCreate();
            // The printer settings part is added after FinishedCreate because it belongs beneath
            // the worksheet part returned here.
            CreateSpreadsheetPrinterSettingsPart(part);
            return part;
        }
        protected void CreateSpreadsheetPrinterSettingsPart(WorksheetPart worksheetPart)
        {
            SpreadsheetPrinterSettingsPartFactory factory = new SpreadsheetPrinterSettingsPartFactory();
            // Relationship ids are scoped to their source part, so every worksheet can reuse rId1
            // without clashing with the workbook-level rId1.
            factory.BeginCreate(worksheetPart, "rId1");            
            // Every worksheet receives this same fixed base64 text.
            factory.FeedData("AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAEEAAbcAAAAA"
            +"/8AAAEACQCaCzQIZAABAA8AWAICAAEAWAICAAAAQQA0AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA"
            +"AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAQAAAAAAAAABAAAAAgAAAAEAAAD/////AAAAAAAAAAAAAAAAAAAAAA==");
            factory.FinishedCreate();
        }
        protected void CreateWorkbookStylesPart(WorkbookPart workbook)
        {
            WorkbookStylesPartFactory factory = new WorkbookStylesPartFactory();
            // Styles, theme and shared strings use fixed ids far above rId1 to rIdN, so they stay
            // apart from the sheet ids unless there are tens of thousands of sheets.
            factory.BeginCreate(workbook, "rId99999");
            factory.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            factory.AddNamespaceDeclaration("x14ac", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/ac");
            // Each stylesheet section comes from DefaultStyleProvider and is added in the order
            // the stylesheet schema lists them.
            DefaultStyleProvider styleProvider = new DefaultStyleProvider();
            factory.AddNumberingFormats(styleProvider.ProvideNumberingFormats());
            factory.AddFonts(styleProvider.ProvideFonts());
            factory.AddFills(styleProvider.ProvideFills());
            factory.AddBorders(styleProvider.ProvideBorders());
            factory.AddCellStyleFormats(styleProvider.ProvideCellStyleFormats());
            factory.AddCellFormats(styleProvider.ProvideCellFormats());
            factory.AddCellStyles(styleProvider.ProvideCellStyles());
            factory.AddDifferentialFormats(styleProvider.ProvideDifferentialFormats());
            factory.AddTableStyles(styleProvider.ProvideTableStyles());

            factory.FinishedCreate();
        }

        protected void CreateThemePart(WorkbookPart workbook)
        {
            ThemePartFactory factory = new ThemePartFactory();
            DefaultThemeProvider provider = new DefaultThemeProvider();
            factory.BeginCreate(workbook, "rId99998");
            factory.AddThemeName("Office Theme");
            factory.AddNamespaceDeclaration("a", "http://schemas.openxmlformats.org/drawingml/2006/main");
            // Provider results are cloned before they are appended, as with the default workbook
            // view, so this theme receives its own copies.
            factory.AddThemeElements(provider.ProvideThemeElements().Clone() as DocumentFormat.OpenXml.Drawing.ThemeElements);
            factory.AddObjectDefaults(provider.ProvideObjectDefaults().Clone() as DocumentFormat.OpenXml.Drawing.ObjectDefaults);
            factory.AddExtraColorSchemeList(provider.ProvideExtraColorSchemeList().Clone() as DocumentFormat.OpenXml.Drawing.ExtraColorSchemeList);
            factory.FinishedCreate();
        }
        protected void CreateShareStringTablePart(WorkbookPart workbook)
        {
            SharedStringTablePartFactory factory = new SharedStringTablePartFactory();
            // The shared string table part is created with nothing added to it.
            factory.BeginCreate(workbook, "rId99997");
            factory.FinishedCreate();
           
        }
        protected void CreatePackageProperties(SpreadsheetDocument document)
        {
            PackagePropertiesPartFactory factory = new PackagePropertiesPartFactory();
            factory.BeginCreate(document);
            factory.AddBaseInfos(packageInfo.Creator, packageInfo.Title, packageInfo.Subject, packageInfo.Category, packageInfo.Keywords, packageInfo.Description);
            // Created and Modified go through ConvertToString before they reach the factory.
            factory.AddExtendedInfos(packageInfo.ContentStatus, packageInfo.Version, packageInfo.Revision, packageInfo.Language, packageInfo.LastModifiedBy, ConvertToString(packageInfo.Created), ConvertToString(packageInfo.Modified));
            factory.FinishedCreate();
        }
        /// <summary>
        /// The date is formatted with a 24-hour clock, and "T" and "Z" are copied as literal
        /// characters because they are not custom format specifiers.
        /// </summary>
        protected string ConvertToString(DateTime dateTime)
        {
            //2006-09-14T12:18:00Z
            return dateTime.ToString("yyyy-MM-ddTHH:mm:ssZ");
        }

        /// <summary>
        /// Package.Open with only a path opens the file, creating it if needed, for read and write
        /// access.
        /// </summary>
        public virtual void Begin(string path)
        {
            // When an inner writer is set, the package opened here is not disposed in this method,
            // so closing it is left to the inner writer or the caller.
            var package = Package.Open(path);
            Begin(package);            
            if (excelWriter == null)
            {
                package.Close();
            }
        }

        /// <summary>
        /// Without an inner writer, the package is neither used nor closed here.
        /// </summary>
        public virtual void Begin(Package package)
        {
            if (excelWriter != null)
            {
                excelWriter.Begin(package);
            }
        }

        public virtual void SetPageIndex(int index, List<OfficeReport.Excel.Writers.ExcelCellWidthParam> widthParam = null)
        {
            if (excelWriter != null)
            {
                excelWriter.SetPageIndex(index, widthParam);
            }
        }

        public virtual void MergeCell(int startColumn, int endColumn, int startRow, int EndRow)
        {
            if (excelWriter != null)
            {
                excelWriter.MergeCell(startColumn, endColumn, startRow, EndRow);
            }
        }

        public virtual void WriteSet(ExcelRowsSet rows)
        {
            if (excelWriter != null)
            {
                excelWriter.WriteSet(rows);
            }
        }

        public virtual void EndWrite()
        {
            if (excelWriter != null)
            {
                excelWriter.EndWrite();
            }
        }

        public virtual void End()
        {
            if (excelWriter != null)
            {
                excelWriter.End();
            }
        }

        /// <summary>
        /// rowSet is passed by ref, so any replacement made by the inner writer reaches the caller;
        /// MargX and MargY, including their -1 defaults, are passed through unchanged.
        /// </summary>
        public virtual void SetBackGroundColor(int X, int Y, System.Drawing.Color color, ref ExcelRowsSet rowSet, int MargX = -1, int MargY = -1)
        {
            if (excelWriter != null)
            {
                excelWriter.SetBackGroundColor(X, Y, color, ref rowSet, MargX, MargY);
            }
        }

        public virtual void SetFontStyle(int X, int Y, ExcelFont fontStyle, ref ExcelRowsSet rowSet, int MargX = -1, int MargY = -1, bool saveColor = true)
        {
            if (excelWriter != null)
            {
                excelWriter.SetFontStyle(X, Y, fontStyle, ref rowSet, MargX, MargY, saveColor);
            }
        }

        /// <summary>
        /// Unlike the other forwarding methods, this one and SetWarpText are not virtual, so
        /// derived classes cannot override them.
        /// </summary>
        public void SetCellBorder(int X, int Y, ref ExcelRowsSet rowSet, int MargX = -1, int MargY = -1, bool IsInnerBorder = false)
        {
            if (excelWriter != null)
            {
                excelWriter.SetCellBorder(X, Y, ref rowSet, MargX, MargY, IsInnerBorder);
            }
        }

        public void SetWarpText(int X, int Y, int MargX = -1, int MargY = -1)
        {
            if (excelWriter != null)
            {
                excelWriter.SetWarpText(X, Y, MargX, MargY);
            }
        }
    }
}
