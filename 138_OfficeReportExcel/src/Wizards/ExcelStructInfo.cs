using System.Collections.Generic;

namespace OfficeReport.Excel.Wizards
{
    /// <summary>
    /// 工作簿结构信息：各页标题(顺序即页序)与扩展属性
    /// </summary>
    public class ExcelStructInfo
    {
        public List<string> SheetTitles = new List<string>();
        public DocSecturities DocumentSecturity = DocSecturities.None;
        public string Company = string.Empty;
        public bool LinksUpToDate = false;
        public string Manager = string.Empty;
    }
}
