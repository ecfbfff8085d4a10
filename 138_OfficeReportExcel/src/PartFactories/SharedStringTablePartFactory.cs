using System;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace OfficeReport.Excel.PartFactories
{
    /// <summary>
    /// 共享字符串表部件(/xl/sharedStrings.xml)生成工厂，建出空表，由写出器之后填写
    /// </summary>
    public class SharedStringTablePartFactory
    {
        protected SharedStringTablePart part;

        public void BeginCreate(WorkbookPart workbook, string id)
        {
            if (workbook == null)
            {
                throw new ArgumentNullException("workbook参数不能为null");
            }
            part = workbook.AddNewPart<SharedStringTablePart>(id);
            part.SharedStringTable = new SharedStringTable() { Count = 0U, UniqueCount = 0U };
        }

        public SharedStringTablePart FinishedCreate()
        {
            if (part == null)
            {
                throw new NotSupportedException("还没有开始进行建造，在调用此方法前请先调用BeginCreate方法");
            }
            var p = part;
            part = null;
            return p;
        }
    }
}
