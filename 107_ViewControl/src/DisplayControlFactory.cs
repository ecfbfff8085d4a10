/*
 * Chooses the display control class for a signal. Common yields a plain DisplayControl and
 * Threshold yields a ThresholdControl, both built from the same style, brush, signal, service
 * address, parameters, location and size.
 */
using System.Windows.Forms;
using Display;
using System.Drawing;

namespace ViewControl
{
    public enum ContorlType
    {
        Common,//普通
        Threshold//阀值
    }

    internal class DisplayControlFactory
    {
        /// <summary>
        /// 创建显示控件
        /// </summary>
        /// <param name="controlType">显示控件类型</param>
        /// <param name="styleParameter">样式参数</param>
        /// <param name="boderBrush">边框画刷</param>
        /// <param name="signal">代表一个信号</param>
        /// <param name="runSerial">获得数据服务地址</param>
        /// <param name="displayParam">显示参数</param>
        /// <param name="displayData">数据参数</param>
        /// <param name="location">控件的位置</param>
        /// <param name="width">控件宽度</param>
        /// <param name="height">控件高度</param>
        public static DisplayControl CreateDisplayControl(ContorlType controlType, StyleParamter styleParameter, Brush boderBrush, Algorithm.Signal signal, string runSerial, DisplayParam displayParam, DisplayData displayData, Point location, int width, int height, bool isAnalysis, SiganlValue signalValue=null)
        {
            // Stays null for any value outside the two cases, such as an integer cast to
            // ContorlType, so the caller then gets null back.
            DisplayControl displayControl = null;
            switch (controlType)
            {
                case ContorlType .Common :
                    displayControl = new DisplayControl(styleParameter, boderBrush, signal, runSerial, displayParam, displayData, location, width, height, isAnalysis);
                    break;

                case ContorlType .Threshold :
                    // Only the threshold control receives signalValue, which is null when the
                    // caller omits the optional argument.
                    displayControl = new ThresholdControl(styleParameter, boderBrush, signal, runSerial, displayParam, displayData, location, width, height, isAnalysis, signalValue);
                    break;
            } 

            return displayControl;
        }
    }
}
