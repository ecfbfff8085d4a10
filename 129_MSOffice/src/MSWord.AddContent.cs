using Microsoft.Office.Interop.Word;

namespace MSOffice
{
    public partial class MSWord
    {
        /// <summary>
        /// 在文档末尾加入一段正文
        /// </summary>
        /// <param name="text">内容</param>
        /// <param name="fontSize">字体大小</param>
        public static void AddParagraph(string text, int fontSize)
        {
            Paragraph para = doc.Paragraphs.Add(ref mis);
            para.Range.Bold = 0;
            para.Range.Font.Size = fontSize;
            para.Range.Text = text;
            para.Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
            para.Range.InsertParagraphAfter();
        }

        /// <summary>
        /// 在文档末尾加入一张图片，图片嵌入文档而不链接文件
        /// </summary>
        /// <param name="fileName">图片文件</param>
        public static void AddPicture(string fileName)
        {
            Paragraph para = doc.Paragraphs.Add(ref mis);
            object linkToFile = false;
            object saveWithDocument = true;
            para.Range.InlineShapes.AddPicture(fileName, ref linkToFile, ref saveWithDocument, ref mis);
            para.Range.InsertParagraphAfter();
        }

        /// <summary>
        /// 在光标处建表并填入内容
        /// </summary>
        /// <param name="rowCount">行数</param>
        /// <param name="columnCount">列数</param>
        /// <param name="values">[行,列]的内容</param>
        /// <param name="hasBorder">是否画边框</param>
        /// <param name="setFontSize">是否设置字体大小</param>
        /// <param name="fontSize">字体大小</param>
        public static void CreateAndFillTable(int rowCount, int columnCount, string[,] values, bool hasBorder = true, bool setFontSize = false, float fontSize = 10.5f)
        {
            CreateTable(rowCount, columnCount, hasBorder, setFontSize, fontSize, 0, values);
        }

        /// <summary>
        /// 同上，并按align[行,列]设置各单元格的段落对齐(WdParagraphAlignment的值)
        /// </summary>
        public static void CreateAndFillTable(int rowCount, int columnCount, string[,] values, bool hasBorder, bool setFontSize, float fontSize, int[,] align)
        {
            CreateTable(rowCount, columnCount, hasBorder, setFontSize, fontSize, 0, values);
            Table table = doc.Tables[doc.Tables.Count];
            for (int i = 1; i <= rowCount; i++)
                for (int j = 1; j <= columnCount; j++)
                    table.Cell(i, j).Range.ParagraphFormat.Alignment = (WdParagraphAlignment)align[i - 1, j - 1];
        }

        /// <summary>
        /// 在光标处建表；values不为null时填入内容，extraStyle为特殊列的格式(见SetExtraStyle)
        /// </summary>
        public static void CreateTable(int rowCount, int columnCount, bool hasBorder, bool setFontSize, float fontSize, int extraStyle, string[,] values)
        {
            Table table = doc.Tables.Add(app.Selection.Range, rowCount, columnCount, ref mis, ref mis);
            for (int i = 1; i <= rowCount; i++)
            {
                for (int j = 1; j <= columnCount; j++)
                {
                    if (values != null)
                        table.Cell(i, j).Range.Text = values[i - 1, j - 1];
                    if (setFontSize)
                        table.Cell(i, j).Range.Font.Size = fontSize;
                }
                SetExtraStyle(table, extraStyle, i, 1);
            }
            if (hasBorder)
                SetTableBorderAndAlignment(table, WdColor.wdColorBlack);
        }

        /// <summary>
        /// 在文档末尾插入ActiveX控件，并把显示数据交给控件
        /// </summary>
        /// <param name="classType">控件的ProgID</param>
        /// <param name="xml">序列化数据</param>
        /// <param name="fileName">大数据模式下的数据文件</param>
        /// <param name="isBigData">是否大数据模式</param>
        public static void AddOLE(string classType, string xml, string fileName, bool isBigData)
        {
            Paragraph para = doc.Paragraphs.Add(ref mis);
            object type = classType;
            object range = para.Range;
            InlineShape shape = para.Range.InlineShapes.AddOLEControl(ref type, ref range);
            dynamic control = shape.OLEFormat.Object;
            control.IsBigData = isBigData;
            control.DataFileName = fileName;
            control.XmlData = xml;
            para.Range.InsertParagraphAfter();
        }
    }
}
