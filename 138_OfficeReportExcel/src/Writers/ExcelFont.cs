/*
 * Font colour, name, size, Overstriking flag and alignment text, plus an id that ExcelStyleHelper
 * sets when it stores the font.
 */
using System.Drawing;
namespace OfficeReport.Excel.Writers
{
    public class ExcelFont
    {
        public int FontId;

        public Color FontColor = Color.Black;
        public string FontName = ObdeVio.MultiLanguage.GetText(53251);
        public int FontSize = 11;

        public bool Overstriking = false;
        public string Horizontal = "";
        public string Vertical = "";


        /// <summary>
        /// Copies every field into a new object, so SaveExcelFont can change the colour and id
        /// without altering the caller's font.
        /// </summary>
        public ExcelFont CopyFont()
        {
            ExcelFont font = new ExcelFont();
            font.FontColor = this.FontColor;
            font.FontId = this.FontId;
            font.FontName = this.FontName;
            font.FontSize = this.FontSize;
            font.Overstriking = this.Overstriking;
            font.Horizontal = this.Horizontal;
            font.Vertical = this.Vertical;
            return font;
        }
    }
}
