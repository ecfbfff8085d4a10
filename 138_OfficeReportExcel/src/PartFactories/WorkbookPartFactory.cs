/*
 * Builds the workbook part of a spreadsheet document. BeginCreate adds the part and an empty
 * workbook root. Each Add method builds one child element from plain values and appends it.
 * FinishedCreate returns the part and resets the fields for reuse. Children appear in the XML in
 * call order, so callers must follow the SpreadsheetML order: file version, workbook properties,
 * book views, sheets, calculation properties.
 */
using System;
using System.Linq;

using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace OfficeReport.Excel.PartFactories
{
    public class WorkbookPartFactory
    {
        protected WorkbookPart part;
        protected DocumentFormat.OpenXml.Spreadsheet.Workbook workbook;
        public void BeginCreate(DocumentFormat.OpenXml.Packaging.SpreadsheetDocument document)
        {
            if(document == null)
            {
                throw new ArgumentNullException("document参数不能为null");
            }
           
            part = document.AddWorkbookPart();
            workbook = new Workbook();
            part.Workbook = workbook;
        }

        /// <summary>
        /// Like every Add method, this needs BeginCreate first; otherwise workbook is null and a
        /// NullReferenceException follows.
        /// </summary>
        public void AddNamespaceDeclaration(string prefix, string uri)
        {
            workbook.AddNamespaceDeclaration(prefix, uri);
        }

        /// <summary>
        /// The unsigned version numbers are stored as decimal text, so lastEdited 5 is written as
        /// "5".
        /// </summary>
        public void AddFileVersion(string applicationName, uint lastEdited, uint lowestEdited, uint buildVersion)
        {
            var fileVersion = new FileVersion()
            {
                ApplicationName = applicationName,
                LastEdited = lastEdited.ToString(),
                LowestEdited = lowestEdited.ToString(),
                BuildVersion = buildVersion.ToString()
            };
            workbook.Append(fileVersion);
        }

        public void AddWorkbookProperties(bool filterPrivacy, uint defaultThemeVersion)
        {
            var workbookProperties = new WorkbookProperties()
            {
                FilterPrivacy = filterPrivacy,
                DefaultThemeVersion = UInt32Value.FromUInt32(defaultThemeVersion),
            };
            workbook.Append(workbookProperties);
        }

        /// <summary>
        /// Only one view is placed in the BookViews wrapper it creates.
        /// </summary>
        public void AddBookViews(WorkbookView workbookView)
        {
            var bookViews = new BookViews();
            bookViews.Append( workbookView);
            workbook.Append(bookViews);
        }

        /// <summary>
        /// With no arguments an empty Sheets element is still appended, and each Sheet keeps the
        /// Name, SheetId and Id the caller set.
        /// </summary>
        public void AddSheets(params Sheet[] sheets)
        {
            Sheets sheetParts = new Sheets();
            foreach(var sheet in sheets)
            {
                sheetParts.Append(sheet);
            }
            workbook.Append(sheetParts);
        }

        /// <summary>
        /// FullCalculationOnLoad is fixed to true, which tells the opening application to
        /// recalculate all formulas when the file loads.
        /// </summary>
        public void AddCalculationProperties(uint calculationId)
        {
            var calculationProperties = new CalculationProperties()
            {
                CalculationId = UInt32Value.FromUInt32(calculationId),
                FullCalculationOnLoad = true,
            };
            workbook.Append(calculationProperties);
        }

        public WorkbookPart FinishedCreate()
        {
            // Throws NotSupportedException when BeginCreate was never called or the part was
            // already handed out.
            if(part == null)
            {
                throw new NotSupportedException("还没有开始进行建造，在调用此方法前请先调用BeginCreate方法");
            }
            var p = part;
            part = null;
            workbook = null;
            return p;
        }
    }
}
