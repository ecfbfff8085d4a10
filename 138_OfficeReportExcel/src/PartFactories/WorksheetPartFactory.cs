/*
 * Builds one worksheet part step by step. BeginCreate adds an empty WorksheetPart under the given
 * relationship id and attaches a new Worksheet, the Add methods append children to it, and
 * FinishedCreate returns the part and forgets it. Append adds at the end without reordering, so
 * calls must follow the element order the spreadsheet schema requires, which is the order of the
 * methods here. Calling an Add method before BeginCreate or after FinishedCreate throws
 * NullReferenceException, because the worksheet field is null then.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System;
using System.Linq;

namespace OfficeReport.Excel.PartFactories
{
    /// <summary>
    /// WorkSheet生成工厂类
    /// 使用步骤为:
    /// 1.BeginCreate方法
    /// 2....
    /// 5.FinishedCreate方法
    /// </summary>
    public class WorksheetPartFactory
    {
        protected WorksheetPart part;

        protected Worksheet workSheet;

        /// <summary>
        /// A second BeginCreate without FinishedCreate overwrites both fields, while the earlier
        /// part stays added to the workbook.
        /// </summary>
        public void BeginCreate(WorkbookPart workbookpart, string id)
        {
            if (null == workbookpart)
            {
                throw new ArgumentException("document参数不能为NULL");
            }
            part = workbookpart.AddNewPart<WorksheetPart>(id);
            // Ignorable names the x14ac prefix, but this method does not declare it; that is left
            // to AddNamespaceDeclaration.
            this.workSheet = new Worksheet()
            {
                MCAttributes = new MarkupCompatibilityAttributes()
                {
                    Ignorable = "x14ac"
                }
            };
            part.Worksheet = this.workSheet;
        }

        public void AddNamespaceDeclaration(String prefix, String uri)
        {
            this.workSheet.AddNamespaceDeclaration(prefix, uri);
        }
        public void AddSheetDimension(String value)
        {
            SheetDimension sheetDimension = new SheetDimension()
            {
                Reference = value
            };
            this.workSheet.Append(sheetDimension);
        }
        public void AddSheetViews(params SheetView[] sheetviews)
        {
            SheetViews sheetViews = new SheetViews();
            // Null views are skipped, yet SheetViews is appended even when it ends up empty.
            foreach (SheetView sheetview in sheetviews)
            {
                if (null != sheetview)
                {
                    sheetViews.Append(sheetview);
                }
            }
            this.workSheet.Append(sheetViews);
        }
        public void AddSheetFormatProperties(SheetFormatProperties sheetformatpros)
        {
            if (null != sheetformatpros)
            {
                this.workSheet.Append(sheetformatpros);
            }
        }
        public void AddSheetData()
        {
            // Appends an empty SheetData; no rows are written here.
            SheetData sheetData = new SheetData();
            this.workSheet.Append(sheetData);
        }
        public void AddPhoneticProperties(PhoneticProperties phoneticProperties)
        {
            if (null != phoneticProperties)
            {
                this.workSheet.Append(phoneticProperties);
            }
        }
        public void AddPageMargins(PageMargins pageMargins)
        {
            if (null != pageMargins)
            {
                this.workSheet.Append(pageMargins);
            }
        }
        public void AddPageSetup(PageSetup pageSetup)
        {
            if (null != pageSetup)
            {
                this.workSheet.Append(pageSetup);
            }
        }
        /// <summary>
        /// 完成建造
        /// </summary>
        public WorksheetPart FinishedCreate()
        {
            if (null == part)
            {
                throw new NotSupportedException("还没有开始进行建造，在调用此方法前请先调用BeginCreate方法");
            }
            WorksheetPart result = part;
            // With both fields cleared, calling FinishedCreate again throws until BeginCreate
            // runs.
            part = null;
            workSheet = null;
            return result;
        }
    }
}
