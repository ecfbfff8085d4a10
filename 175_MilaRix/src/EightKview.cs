/*
 * Feeds the chart base class with 8K peak acceleration data. For each position number, its results
 * become a list of their 8K maximum values for the histogram. It also reports the position string
 * of the first result whose 8K entry is flagged as the maximum.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;

namespace MilaRix
{
    /// <summary>
    /// 8K加速度
    /// </summary>
    class EightKView : BaseChartView
    {
        // 获得直方图数据
        protected override Dictionary<int, List<float>> GetHistogramData(Dictionary<int, List<ResultData>> dicPositionNumResult)
        {
            // Dictionary keys are unique, so each position gets exactly one list, and its values
            // keep the order of that position's results.
            var dicHistogram = new Dictionary<int, List<float>>();
            foreach (var positionNum in dicPositionNumResult.Keys)
            {
                if (!dicHistogram.ContainsKey(positionNum))
                {
                    dicHistogram.Add(positionNum, new List<float>());
                }
                foreach (var item in dicPositionNumResult[positionNum])
                {
                    dicHistogram[positionNum].Add(item.m_EightKMax.m_MaxValue);
                }
            }
            return dicHistogram;
        }

        // 找到最大的是哪一个
        protected override string GetMaxValuePosition(List<ResultData> lstResultData)
        {
            // Stays empty when no result carries the flag, so an empty string, not null, means no
            // marked maximum.
            string position = "";
            foreach (var item in lstResultData)
            {
                if (item.m_EightKMax.m_IsMaxValue)
                {
                    position = item.m_PositionInfo.m_Position;
                    break;
                }
            }
            return position;
        }
    }
}
