/*
 * Feeds the chart base class with the time-domain peak. Each position number's results become a
 * list of their m_TimeMax values for the histogram, and it reports the position string of the
 * first result whose time peak is flagged as the maximum.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
namespace MilaRix
{
    /// <summary>
    /// 最大加速度
    /// </summary>
    class TimeView : BaseChartView
    {

        // 获得直方图数据
        protected override Dictionary<int, List<float>> GetHistogramData(Dictionary<int, List<ResultData>> dicPositionNumResult)
        {
            // Keys from the input are unique, so each position gets one list, filled in the order
            // of that position's results.
            var dicHistogram = new Dictionary<int, List<float>>();
            foreach (var positionNum in dicPositionNumResult.Keys)
            {
                if (!dicHistogram.ContainsKey(positionNum))
                {
                    dicHistogram.Add(positionNum, new List<float>());
                }
                foreach (var item in dicPositionNumResult[positionNum])
                {
                    dicHistogram[positionNum].Add(item.m_TimeMax.m_MaxValue);
                }
            }
            return dicHistogram;
        }

        // 找到最大的是哪一个
        protected override string GetMaxValuePosition(List<ResultData> lstResultData)
        {
            // Remains empty if no result is flagged, so the caller receives an empty string rather
            // than null.
            string position = "";
            foreach (var item in lstResultData)
            {
                if (item.m_TimeMax.m_IsMaxValue)
                {
                    position = item.m_PositionInfo.m_Position;
                    break;
                }
            }
            return position;
        }
    }
}
