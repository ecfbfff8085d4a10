/*
 * Maps style numbers 0 to 5 to float arrays describing dash patterns, and returns the solid
 * pattern for any other number.
 */
using System.Collections.Generic;

namespace Display
{
    public class LineStyle
    {
        private Dictionary<int, float[]> DicLineStyle;
        private static float[] LineStyle_Solid = new float[1] { 10 };			//实线
        private static float[] LineStyle_Dot = new float[2] { 0F, 3F }; //点线 F代表float
        private static float[] LineStyle_Dash_Close = new float[2] { 4.0F, 2.0F };
        private static float[] LineStyle_Dash_Loose = new float[2] { 8.0F, 6.0F };
        private static float[] LineStyle_Dash_Dot = new float[4] { 8.0F, 3.0F, 3.0F, 3.0F };
        private static float[] LineStyle_Dash_Dot_Dot = new float[6] { 8.0F, 3.0F, 3.0F, 3.0F, 3.0F, 3.0F };
        ///0表示（实线），1表示（点线），2表示（虚线  紧密），3表示（虚线 疏松）
        ///4表示（虚线 点线），5表示（虚线 点线 点线）
        public LineStyle()
        {
            //导入线型，注意：点与线之间空隙要大点，否则虚线不像虚线
            DicLineStyle = new Dictionary<int, float[]>();
            DicLineStyle.Add(0, LineStyle_Solid);
            DicLineStyle.Add(1, LineStyle_Dot);
            DicLineStyle.Add(2, LineStyle_Dash_Close);
            DicLineStyle.Add(3, LineStyle_Dash_Loose);
            DicLineStyle.Add(4, LineStyle_Dash_Dot);
            DicLineStyle.Add(5, LineStyle_Dash_Dot_Dot);
        }

        /// <summary>
        /// Unknown indexes, negative ones included, yield the solid pattern, so the result is never
        /// null; the arrays are shared statics, so altering a returned array changes that style for
        /// every LineStyle.
        /// </summary>
        public float[] GetLineStyle(int index)
        {
            if (DicLineStyle.ContainsKey(index))
                return DicLineStyle[index];
            return LineStyle_Solid;
        }
    }
}
