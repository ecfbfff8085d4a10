/*
 * Measures how wide six localized texts, fetched by resource number, would render in a control's
 * font family and size, and returns the widest. Each width comes from a WPF FormattedText.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ObdeVio;
using FontStyles = System.Windows.FontStyles;

namespace ParamCommonControl
{
    class LengthHelper
    {
        /// <summary>
        /// Returns 0 only when every text measures zero width. The resource numbers are fixed in
        /// the list below.
        /// </summary>
        public static double GetMaxLength(Control ctl)
        {

            List<int> _resourceList = new List<int>();
            _resourceList.Add(1633);
            _resourceList.Add(31222);
            _resourceList.Add(1632);
            _resourceList.Add(31216);
            _resourceList.Add(31228);
            _resourceList.Add(31234);

            //先遍历得出最长项的长度
            double maxLength = 0;
            foreach (int _currentResource in _resourceList)
            {
                //计算文本宽度的方法——GetRadioButtonWidth(text, ctl)
                //此文件的最后一个方法
                var width = GetRadioButtonWidth(MultiLanguage.GetText(_currentResource), ctl);
                if (width > maxLength)
                    maxLength = width;
            }

            return maxLength;
        }

        /// <summary>
        /// c#获得字符串长度
        /// </summary>
        /// <param name="str"></param>
        /// <param name="ctl"></param>
        /// <returns></returns>
        private static double GetRadioButtonWidth(string str, Control ctl)
        {
            // Only the control's FontFamily and FontSize are used; its own style, weight and
            // stretch are replaced by Normal, so a bold control's text measures narrower than it
            // draws.
            Typeface typeface = new Typeface(ctl.FontFamily,
                FontStyles.Normal, FontWeights.Normal,
                FontStretches.Normal);
            FormattedText fomatedText = new FormattedText(str, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, ctl.FontSize, Brushes.Black);
            // This is the width of the text alone, excluding trailing whitespace, any radio-button
            // glyph and any padding.
            double _width = fomatedText.Width; //就是这个关键属性啦
            return _width;


        }
    }
}
