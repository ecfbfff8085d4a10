/*
 * Extension methods that turn algorithm results into the chart's display types, one output item
 * per input item, in the same order. Frequency responses become FreqPointItem lists of phase
 * difference or response value. Frequency tolerance entries become XuLineItem bands, either
 * symmetric for phase or derived from the magnitude error. Linearity results become XY points of
 * output or sensitivity against input.
 */
using Algorithm;
using System.Collections.Generic;

namespace CalibrateSystem
{
    /// <summary>
    /// 图表显示的功能扩展类
    /// 只是用于显示的转换
    /// </summary>
    public static class ChartHelper
    {
        /// <summary>
        /// An empty input gives an empty list; EllipseRect and IsSelected keep their constructor
        /// defaults until the chart paints the items.
        /// </summary>
        public static List<FreqPointItem> GetPhaseDifferPointItem(this List<FreqRespondResultItem> lstResult)
        {
            List<FreqPointItem> lstFreqPointItem = new List<FreqPointItem>();

            foreach (var freqResult in lstResult)
            {
                lstFreqPointItem.Add(new FreqPointItem() 
                {
                    Freq = freqResult.GetFreq(), 
                    Value = ObdeVio.ExtFun.ToFloat(freqResult.GetPhaseDiffer()),
                });
            }

            return lstFreqPointItem;
        }

        public static List<FreqPointItem> GetRespondResultPointItem(this List<FreqRespondResultItem> lstResult)
        {
            List<FreqPointItem> lstFreqPointItem = new List<FreqPointItem>();

            foreach (var freqResult in lstResult)
            {
                lstFreqPointItem.Add(new FreqPointItem()
                {
                    Freq = freqResult.GetFreq(),
                    Value = ObdeVio.ExtFun.ToFloat(freqResult.GetRespondResult()),
                });
            }

            return lstFreqPointItem;
        }

        /// <summary>
        /// The band is symmetric about zero: a phase error of 3 gives an upper limit of 3 and a
        /// lower limit of -3.
        /// </summary>
        public static List<XuLineItem> GetPhaseDifferXuLineItem(this List<FreqInfo> lstInfo)
        {
            List<XuLineItem> lstXuLineItem = new List<XuLineItem>();

            foreach (var info in lstInfo)
            {
                lstXuLineItem.Add(new XuLineItem() 
                {
                    StartFreq = info.GetStartFreq(),
                    EndFreq = info.GetEndFreq(),
                    XuLineUpValue = info.GetPhaseError(), 
                    XuLineBottomValue = info.GetPhaseError() * -1,
                });
            }

            return lstXuLineItem;
        }

        public static List<XuLineItem> GetRespondResultXuLineItem(this List<FreqInfo> lstInfo)
        {
            List<XuLineItem> lstXuLineItem = new List<XuLineItem>();

            float xuLineUpValue;
            float xuLineBottomValue;


            foreach (var info in lstInfo)
            {
                //获取上下限的响应结果数值
                xuLineUpValue = FreqRespondResultItem.GetRespondResult(1 + info.GetMagError() / 100);
                xuLineBottomValue = FreqRespondResultItem.GetRespondResult(1 - info.GetMagError() / 100);

                lstXuLineItem.Add(new XuLineItem()
                {
                    StartFreq = info.GetStartFreq(),
                    EndFreq = info.GetEndFreq(),
                    XuLineUpValue = xuLineUpValue,
                    XuLineBottomValue = xuLineBottomValue,
                });
            }

            return lstXuLineItem;
        }

        /// <summary>
        /// X is each result's input and Y its output, both converted through ToFloat.
        /// </summary>
        public static List<XYPointItem> GetInputOutput_XYPointItem(this List<LineResultItem> lst)
        {
            List<XYPointItem> lstXYPointItem = new List<XYPointItem>();

            XYPointItem item;
            foreach (LineResultItem result in lst)
            {
                item = new XYPointItem();
                item.XValue = ObdeVio.ExtFun.ToFloat(result.GetInput());
                item.YValue = ObdeVio.ExtFun.ToFloat(result.GetOutPut());

                lstXYPointItem.Add(item);
            }

            return lstXYPointItem;
        }
        public static List<XYPointItem> GetInputSensitivity_XYPointItem(this List<LineResultItem> lst)
        {
            List<XYPointItem> lstXYPointItem = new List<XYPointItem>();

            XYPointItem item;
            foreach (LineResultItem result in lst)
            {
                item = new XYPointItem();
                item.XValue = ObdeVio.ExtFun.ToFloat(result.GetInput());
                // Unlike the X value, the sensitivity is assigned as returned, without the ToFloat
                // conversion.
                item.YValue = result.GetSensitivity();

                lstXYPointItem.Add(item);
            }

            return lstXYPointItem;
        }
    }
}
