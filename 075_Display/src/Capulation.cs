/*
 * Computes the tick values for an automatically scaled axis. GetAutoCoordScale_VAList first calls
 * GetUnit, which stores a spacing in m_dbUnit by scaling the candidates 2, 5 and 10 by powers of
 * ten until the range gives a tick count within the axis limits. It then steps from dbMin to dbMax
 * by that spacing. The spacing and limit fields are instance state that every GetUnit call
 * rewrites.
 */
using System;
using System.Collections.Generic;

namespace Display
{
    public class Capulation
    {
        /// <summary>
        /// 当前最大数量(不能超过）
        /// </summary>
        private int m_nMaxCount;//Max number of grid in current
        /// <summary>
        /// 当前最小数量(不能少于)
        /// </summary>
        private int m_nMinCount;//Min number of grid in current

        /// <summary>
        /// 当前计算出来的刻度使用的格子
        /// </summary>
        private double m_dbUnit; //real unit
        /// <summary>
        /// 当前数值范围最大刻度、中间刻度、最小刻度
        /// </summary>
        private double dbUnitMax; //Range spacing max
        /// <summary>
        /// The three candidates always keep the ratio 2:5:10, scaled by the same power of ten.
        /// </summary>
        private double dbUnitMid;   //Range spacing mid
        private double dbUnitMin;     //Range spacing min
        /// <summary>
        /// Appends dbMin, the grid multiples of the spacing after it, and dbMax to listCoordData; 0
        /// to 100 on an X axis gives spacing 10 and the values 0, 10, ..., 100.
        /// </summary>
        public bool GetAutoCoordScale_VAList(bool isInt, double dbMin, double dbMax, bool bXSacle,
            bool isTime, ref List<double> listCoordData)
        {
            //Obtain spacing
            if (GetUnit(dbMin, dbMax, bXSacle) == false) return false;

            double temp = 0;
            // temp becomes the first grid multiple: for dbMin = -25 and spacing 10, num = 2 and
            // temp = -20; for dbMin = 20 it is 30, strictly above dbMin.
            int num = (int)(System.Math.Abs(dbMin) / m_dbUnit);
            if (dbMin < 0)
            {
                temp -= num * m_dbUnit;
            }
            else
            {
                temp += (num + 1) * m_dbUnit;
            }

            listCoordData.Add(dbMin);

            // The start tick is skipped when it equals dbMin, e.g. dbMin = -20 with spacing 10;
            // isTime compares within IsEqual's tolerance instead of exactly.
            if (isTime)
            {
                if (!IsEqual(dbMin, temp)) listCoordData.Add(temp);
            }
            else
            {
                if (temp != dbMin) listCoordData.Add(temp);
            }

            // Whole steps left before dbMax; with temp = 10, dbMax = 100 and spacing 10 this is 9,
            // ending on 100.
            int nMaxCount = (int)((dbMax - temp) / m_dbUnit);

            for (int i = 0; i < nMaxCount; i++)
            {
                listCoordData.Add(temp + m_dbUnit);
                temp = temp + m_dbUnit;
            }

            if (!isTime)
            {
                if (temp != dbMax) listCoordData.Add(dbMax);
            }
            else
            {
                if (!IsEqual(dbMax, temp)) listCoordData.Add(dbMax);
            }

            // Inner ticks are truncated to integers and deduplicated in first-seen order while
            // both ends stay unchanged, so 0.5, 1, 1.5 become 0, 1.
            if (isInt && listCoordData.Count > 2)
            {
                double tmp1 = listCoordData[0];
                double tmp2 = listCoordData[listCoordData.Count - 1];
                List<int> lstTemp = new List<int>();
                for (int j = 1; j < listCoordData.Count - 1; j++)
                {
                    int val = (int)listCoordData[j];
                    if (lstTemp.Contains(val))
                        continue;
                    lstTemp.Add(val);
                }

                listCoordData.Clear();
                listCoordData.Add(tmp1);
                foreach (int value in lstTemp)
                {
                    listCoordData.Add(value);
                }
                listCoordData.Add(tmp2);
            }
            return true;
        }

        private static bool IsEqual(double val, double temp)
        {
            if (Math.Abs(temp - val) < 0.000002)
                return true;
            return false;
        }
        /// <summary>
        /// 找到最小单元的数值坐标刻度的间隔
        /// </summary>
        private bool GetUnit(double dbMin, double dbMax, bool bXUint)
        {
            double dbE = dbMax - dbMin;

            // All candidates and limits are reset here, so values left by the constructor or an
            // earlier call never carry over.
            dbUnitMax = 10;
            dbUnitMid = 5;
            dbUnitMin = 2;

            if (bXUint)
            {
                m_nMaxCount = 12;
                m_nMinCount = 6;
            }
            else
            {
                m_nMaxCount = 22;
                m_nMinCount = 10;
            }

            //enlarge the spacing while the range is too wide
            while (dbE / dbUnitMax >= m_nMaxCount || dbE / (dbUnitMin * 10) >= m_nMinCount)
            {
                dbUnitMin = dbUnitMin * 10;
                dbUnitMid = dbUnitMid * 10;
                dbUnitMax = dbUnitMax * 10;
            }

            //reduce the spacing while the range is too narrow
            while (dbE / (dbUnitMax / 10) < m_nMaxCount || dbE / dbUnitMin < m_nMinCount)
            {
                double UnitTemp = dbUnitMin / 10;
                double UnitTempMid = dbUnitMid / 10;
                double dummy = dbUnitMax / 10;

                // Stops once a tenth underflows to zero, which is what ends this loop for a zero
                // range.
                if (UnitTemp == 0 || UnitTempMid == 0 || dummy == 0)
                    break;

                dbUnitMin = UnitTemp;
                dbUnitMid = UnitTempMid;
                dbUnitMax = dummy;
            }

            // Takes the first of min, mid and max whose tick count is within the limits; for a
            // range of 100 on an X axis, 50 and 20 ticks are too many and 10 fits.
            if (dbE / dbUnitMin <= m_nMaxCount && dbE / dbUnitMin >= m_nMinCount)
            {
                m_dbUnit = dbUnitMin;
                return true;
            }

            if (dbE / dbUnitMid <= m_nMaxCount && dbE / dbUnitMid >= m_nMinCount)
            {
                m_dbUnit = dbUnitMid;
                return true;
            }

            if (dbE / dbUnitMax <= m_nMaxCount && dbE / dbUnitMax >= m_nMinCount)
            {
                m_dbUnit = dbUnitMax;
                return true;
            }

            // If none fits, an X axis falls back to the smallest spacing and other axes to the
            // middle one.
            if (bXUint)
            {
                m_dbUnit = dbUnitMin;
                return true;
            }

            m_dbUnit = dbUnitMid;
            return true;
        }
        public Capulation()
        {
            m_nMaxCount = 12;
            m_nMinCount = 8;

            double dummy = 2;
            dbUnitMin = dummy;

            dummy = 10;
            dbUnitMax = dummy;

            dummy = 5;
            dbUnitMid = dummy;
        }
    }
}
