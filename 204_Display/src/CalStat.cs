using System.Collections.Generic;
using Algorithm;

namespace Display
{
    /// <summary>
    /// 统计信息计算基类；子类按曲线类型计算统计值.
    /// </summary>
    public class CalStat
    {
        public LineCoordData m_LineCoordData;
        public Information m_Information;
        public Condition m_Condition;
        public MiddleData m_MiddleData;
        public PelsPosition m_PelsPosition;

        // 当前显示范围内的无数据段(相对显示起点)
        protected List<DATAPOS> m_lstNoDataInfo = new List<DATAPOS>();

        public virtual void GetStatInfo()
        {
        }

        /// <summary>
        /// 计算[nStart, nEnd]内的最大、最小、平均值并写入m_Information.
        /// </summary>
        /// <returns>true：已计算；false：数据为空或范围无效</returns>
        protected bool CalMaxMinAve(long nStart, long nEnd, float[] data)
        {
            if (data == null || m_Information == null) return false;
            if (nEnd >= data.Length) nEnd = data.Length - 1;
            if (nStart < 0 || nStart > nEnd) return false;

            double dbMax = data[nStart], dbMin = data[nStart], dbTotal = 0;
            for (long i = nStart; i <= nEnd; i++)
            {
                if (data[i] > dbMax) dbMax = data[i];
                if (data[i] < dbMin) dbMin = data[i];
                dbTotal += data[i];
            }
            m_Information.m_fltValueMax = dbMax;
            m_Information.m_fltValueMin = dbMin;
            m_Information.m_fltValueAve = dbTotal / (nEnd - nStart + 1);
            return true;
        }

        /// <summary>
        /// 把各统计值写入按统计项(STAT_ITEM)排列的数组m_fltStatValue.
        /// </summary>
        protected void ValueToArray()
        {
            if (m_Information == null || m_Information.m_fltStatValue == null) return;
            double[] a = m_Information.m_fltStatValue;
            SetItem(a, STAT_ITEM.STAT_ITEM_MAX, m_Information.m_fltValueMax);
            SetItem(a, STAT_ITEM.STAT_ITEM_MIN, m_Information.m_fltValueMin);
            SetItem(a, STAT_ITEM.STAT_ITEM_AVE, m_Information.m_fltValueAve);
            SetItem(a, STAT_ITEM.STAT_ITEM_VIR, m_Information.m_fltValueVir);
            SetItem(a, STAT_ITEM.STAT_ITEM_VIR1, m_Information.m_fltValueVir1);
            SetItem(a, STAT_ITEM.STAT_ITEM_CREST, m_Information.m_fltValueCrest);
            SetItem(a, STAT_ITEM.STAT_ITEM_FORM, m_Information.m_fltValueForm);
            SetItem(a, STAT_ITEM.STAT_ITEM_PULSE, m_Information.m_fltValuePulse);
            SetItem(a, STAT_ITEM.STAT_ITEM_CLF, m_Information.m_fltValueClf);
            SetItem(a, STAT_ITEM.STAT_ITEM_SKEWNESS, m_Information.m_fltValueSkewness);
            SetItem(a, STAT_ITEM.STAT_ITEM_KURTOSIS, m_Information.m_fltValueKurtosis);
            SetItem(a, STAT_ITEM.STAT_ITEM_SZE, m_Information.m_fltValueSze);
            SetItem(a, STAT_ITEM.STAT_ITEM_TOTAL_VALUE, m_Information.m_fltValueTotal);
            SetItem(a, STAT_ITEM.STAT_ITEM_SLOPE, m_Information.m_fltValueSlope);
        }

        private static void SetItem(double[] a, STAT_ITEM item, double value)
        {
            if ((int)item < a.Length) a[(int)item] = value;
        }

        /// <summary>
        /// 取显示范围[nStart, nStart + nCount]内的无数据段，位置相对显示起点.
        /// </summary>
        protected void GetRelativeNoDataInfoForLineDataCopy(long nStart, long nCount)
        {
            m_lstNoDataInfo.Clear();
            if (m_LineCoordData == null || m_LineCoordData.m_lstNoDataInfo == null) return;
            long posStart = nStart + (m_LineCoordData.m_Position == null ? 0 : m_LineCoordData.m_Position.ScreenStartPos);
            long posEnd = posStart + nCount;
            foreach (DATAPOS d in m_LineCoordData.m_lstNoDataInfo)
            {
                if (d.nTotalDataPos + d.nPerDataCount <= posStart || d.nTotalDataPos > posEnd)
                {
                    continue;
                }
                long nPos = d.nTotalDataPos > posStart ? d.nTotalDataPos - posStart : 0;
                long nLen = d.nTotalDataPos < posStart ? d.nPerDataCount - (posStart - d.nTotalDataPos) : d.nPerDataCount;
                if (nPos + nLen > posEnd - posStart)
                {
                    nLen = posEnd - posStart + 1 - nPos;
                }
                DATAPOS pos = new DATAPOS();
                pos.nTotalDataPos = nPos;
                pos.nPerDataCount = nLen;
                m_lstNoDataInfo.Add(pos);
            }
        }
    }
}
