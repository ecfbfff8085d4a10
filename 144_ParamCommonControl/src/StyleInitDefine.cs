/*
 * Static default font family, font size and bold flag shared as global style settings.
 */
using System.IO.IsolatedStorage;

namespace ParamCommonControl
{
    class StyleInitDefine
    {
        public static string mFontFamily = "Microsoft YaHei";
        public static float nFontSize = 15.0f;

        public static int nBoldCursor = 1;             // 0: Normal ,  1: Bold

    }

}
