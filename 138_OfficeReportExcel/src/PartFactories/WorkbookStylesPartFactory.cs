using System;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace OfficeReport.Excel.PartFactories
{
    /// <summary>
    /// 样式部件(/xl/styles.xml)生成工厂；Add方法按调用顺序追加，须按架构顺序调用
    /// </summary>
    public class WorkbookStylesPartFactory
    {
        protected WorkbookStylesPart part;
        protected Stylesheet stylesheet;

        public void BeginCreate(WorkbookPart workbook, string id)
        {
            if (workbook == null)
            {
                throw new ArgumentNullException("workbook参数不能为null");
            }
            part = workbook.AddNewPart<WorkbookStylesPart>(id);
            stylesheet = new Stylesheet();
            part.Stylesheet = stylesheet;
        }

        public void AddNamespaceDeclaration(string prefix, string uri)
        {
            stylesheet.AddNamespaceDeclaration(prefix, uri);
        }

        public void AddNumberingFormats(NumberingFormats formats) { stylesheet.Append(formats); }

        public void AddFonts(Fonts fonts) { stylesheet.Append(fonts); }

        public void AddFills(Fills fills) { stylesheet.Append(fills); }

        public void AddBorders(Borders borders) { stylesheet.Append(borders); }

        public void AddCellStyleFormats(CellStyleFormats formats) { stylesheet.Append(formats); }

        public void AddCellFormats(CellFormats formats) { stylesheet.Append(formats); }

        public void AddCellStyles(CellStyles styles) { stylesheet.Append(styles); }

        public void AddDifferentialFormats(DifferentialFormats formats) { stylesheet.Append(formats); }

        public void AddTableStyles(TableStyles styles) { stylesheet.Append(styles); }

        public WorkbookStylesPart FinishedCreate()
        {
            if (part == null)
            {
                throw new NotSupportedException("还没有开始进行建造，在调用此方法前请先调用BeginCreate方法");
            }
            var p = part;
            part = null;
            stylesheet = null;
            return p;
        }
    }
}
