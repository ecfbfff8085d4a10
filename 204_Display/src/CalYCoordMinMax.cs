using System;

namespace Display
{
    /// <summary>
    /// Y轴坐标最大最小值计算基类.
    /// </summary>
    public class CalYCoordMinMax : GetCoordMinMax
    {
        public PelsPosition m_PelsPosition;

        /// <summary>
        /// 子类算出的Y轴范围只能通过该方法写入条件的刻度.
        /// </summary>
        protected void SetYCoordData(double dbMin, double dbMax)
        {
            if (null == m_Condition)
            {
                return;
            }
            m_Condition.m_Scale.m_dbSingleCoordMinY = dbMin;
            m_Condition.m_Scale.m_dbSingleCoordMaxY = dbMax;
        }

        /// <summary>
        /// 获取曲线Y数据最大最小值(跳点数据时取跳点的最大最小值)
        /// </summary>
        /// <returns>最大值与最小值之差的10%</returns>
        public double GetLineMaxMin(out double dbMax, out double dbMin)
        {
            if (m_PelsPosition != null && m_PelsPosition.m_bDirection)
            {
                GetDirectionMaxMin(out dbMax, out dbMin);
            }
            else
            {
                GetDataMaxMin(0, out dbMax, out dbMin);
            }
            return GetSpace(dbMax, dbMin);
        }

        /// <summary>
        /// 频谱曲线：不计直流分量(第0点)
        /// </summary>
        public double GetFFTLineMaxMin(out double dbMax, out double dbMin)
        {
            GetDataMaxMin(1, out dbMax, out dbMin);
            return GetSpace(dbMax, dbMin);
        }

        /// <summary>
        /// 跳点数据的最大最小值
        /// </summary>
        public void GetDirectionMaxMin(out double dbMax, out double dbMin)
        {
            dbMax = dbMin = 0;
            Algorithm.JUMPDATA[] aJump = m_LineCoordData == null ? null : m_LineCoordData.m_aLineCoordJumpData;
            if (aJump == null || aJump.Length == 0) return;
            dbMax = aJump[0].fltMax;
            dbMin = aJump[0].fltMin;
            for (int i = 1; i < aJump.Length; i++)
            {
                dbMax = Math.Max(dbMax, aJump[i].fltMax);
                dbMin = Math.Min(dbMin, aJump[i].fltMin);
            }
        }

        /// <summary>
        /// 双精度(时间)曲线数据的最大最小值
        /// </summary>
        public void GetDoubleLineCoordMaxMin(out double dbMax, out double dbMin)
        {
            dbMax = dbMin = 0;
            double[] aData = m_LineCoordData == null ? null : m_LineCoordData.m_aValrolorYLineCoordData;
            if (aData == null) return;
            int nLen = m_LineCoordData.m_bDataCount ? Math.Min(aData.Length, m_LineCoordData.m_nDataCount) : aData.Length;
            for (int i = 0; i < nLen; i++)
            {
                if (i == 0 || aData[i] > dbMax) dbMax = aData[i];
                if (i == 0 || aData[i] < dbMin) dbMin = aData[i];
            }
        }

        private void GetDataMaxMin(int nStart, out double dbMax, out double dbMin)
        {
            dbMax = dbMin = 0;
            float[] aData = m_LineCoordData == null ? null : m_LineCoordData.m_aYLineCoordData;
            if (aData == null) return;
            int nLen = Math.Min(aData.Length, m_LineCoordData.Length);
            if (nStart >= nLen) nStart = 0;
            for (int i = nStart; i < nLen; i++)
            {
                if (i == nStart || aData[i] > dbMax) dbMax = aData[i];
                if (i == nStart || aData[i] < dbMin) dbMin = aData[i];
            }
        }

        private static double GetSpace(double dbMax, double dbMin)
        {
            double space = Math.Abs(dbMax - dbMin) * 0.1;
            if (Math.Abs(dbMax - dbMin) < 0.0000000001)
            {
                space = Math.Abs(dbMax) < 0.0000000001 ? 0.1 : Math.Abs(dbMax) * 0.1;
            }
            return space;
        }
    }
}
