using System.Linq;
using System.Text;
using DocumentFormat.OpenXml.Drawing;

namespace OfficeReport.Excel.Wizards
{
    /// <summary>
    /// 新建工作簿的默认主题(Office配色与字体，最简的格式方案)
    /// </summary>
    public class DefaultThemeProvider
    {
        public ThemeElements ProvideThemeElements()
        {
            string[] colors = { "dk2", "1F497D", "lt2", "EEECE1", "accent1", "4F81BD", "accent2", "C0504D", "accent3", "9BBB59",
                "accent4", "8064A2", "accent5", "4BACC6", "accent6", "F79646", "hlink", "0000FF", "folHlink", "800080" };
            StringBuilder xml = new StringBuilder("<a:themeElements xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\"><a:clrScheme name=\"Office\">");
            xml.Append("<a:dk1><a:sysClr val=\"windowText\" lastClr=\"000000\"/></a:dk1><a:lt1><a:sysClr val=\"window\" lastClr=\"FFFFFF\"/></a:lt1>");
            for (int i = 0; i < colors.Length; i += 2)
            {
                xml.Append("<a:" + colors[i] + "><a:srgbClr val=\"" + colors[i + 1] + "\"/></a:" + colors[i] + ">");
            }
            xml.Append("</a:clrScheme><a:fontScheme name=\"Office\">");
            xml.Append("<a:majorFont><a:latin typeface=\"Cambria\"/><a:ea typeface=\"\"/><a:cs typeface=\"\"/></a:majorFont>");
            xml.Append("<a:minorFont><a:latin typeface=\"Calibri\"/><a:ea typeface=\"\"/><a:cs typeface=\"\"/></a:minorFont></a:fontScheme>");
            // 格式方案每个列表至少三项
            string fill = "<a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill>";
            string fills = string.Concat(Enumerable.Repeat(fill, 3));
            xml.Append("<a:fmtScheme name=\"Office\"><a:fillStyleLst>" + fills + "</a:fillStyleLst><a:lnStyleLst>");
            foreach (int w in new[] { 9525, 25400, 38100 })
            {
                xml.Append("<a:ln w=\"" + w + "\">" + fill + "</a:ln>");
            }
            xml.Append("</a:lnStyleLst><a:effectStyleLst>" + string.Concat(Enumerable.Repeat("<a:effectStyle><a:effectLst/></a:effectStyle>", 3)));
            xml.Append("</a:effectStyleLst><a:bgFillStyleLst>" + fills + "</a:bgFillStyleLst></a:fmtScheme></a:themeElements>");
            return new ThemeElements(xml.ToString());
        }

        public ObjectDefaults ProvideObjectDefaults()
        {
            return new ObjectDefaults();
        }

        public ExtraColorSchemeList ProvideExtraColorSchemeList()
        {
            return new ExtraColorSchemeList();
        }
    }
}
