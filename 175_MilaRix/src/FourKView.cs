/*
 * Fills the base chart view's two hooks with 4K data: each result's 4K maximum goes into the
 * histogram under its direction key, and the first result flagged as the 4K maximum gives the
 * position that is pre-checked.
 */
using System.Collections.Generic;

namespace MilaRix
{
    /// <summary>
    /// 绘制4K值图形
    /// </summary>
    internal class FourKView : BaseChartView
    {

        protected override Dictionary<int, List<float>> GetHistogramData(Dictionary<int, List<ResultData>> dicPositionNumResult)
        {
            var directionDataList = new Dictionary<int, List<float>>();
            // Key order follows the input dictionary. Each result adds one float, so a key with 3
            // results gets a list of 3 values.
            foreach (var key in dicPositionNumResult.Keys)
            {
                if (!directionDataList.ContainsKey(key))
                {
                    directionDataList.Add(key, new List<float>());
                }
                foreach (var item in dicPositionNumResult[key])
                {
                    directionDataList[key].Add(item.m_FourKMax.m_MaxValue);
                }
            }
            return directionDataList;
        }

        protected override string GetMaxValuePosition(List<ResultData> lstResultData)
        {
            var position = "";
            foreach (var item in lstResultData)
            {
                // Only the first flagged result counts; with none flagged the empty string is
                // returned and no line is pre-checked.
                if (item.m_FourKMax.m_IsMaxValue)
                {
                    position = item.m_PositionInfo.m_Position;
                    break;
                }
            }
            return position;
        }

        #region 构造函数
        public FourKView()
        {
        }
        #endregion
    }
}
