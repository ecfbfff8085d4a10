using System;
using System.IO;
using DocumentFormat.OpenXml.Packaging;

namespace OfficeReport.Excel.PartFactories
{
    /// <summary>
    /// 工作表的打印设置部件生成工厂，内容为base64给出的二进制数据
    /// </summary>
    public class SpreadsheetPrinterSettingsPartFactory
    {
        protected SpreadsheetPrinterSettingsPart part;

        public void BeginCreate(WorksheetPart worksheetPart, string id)
        {
            if (worksheetPart == null)
            {
                throw new ArgumentNullException("worksheetPart参数不能为null");
            }
            part = worksheetPart.AddNewPart<SpreadsheetPrinterSettingsPart>(id);
        }

        public void FeedData(string base64Data)
        {
            using (var stream = new MemoryStream(Convert.FromBase64String(base64Data)))
            {
                part.FeedData(stream);
            }
        }

        public SpreadsheetPrinterSettingsPart FinishedCreate()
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
