/*
 * Holds one font choice as a plain object that can be copied.
 */
using System.Windows.Media;

namespace ParamCommonControl
{
    public class DHFont
    {
        public string FontFamily { get; set; }
        public float FontSize { get; set; }
        public bool IsBold { get; set; }
        public bool IsItalic { get; set; }

        /// <summary>
        /// A shallow copy is enough because every field is a string, float or bool.
        /// </summary>
        public DHFont Clone()
        {
            return MemberwiseClone() as DHFont;
        }
    }
}
