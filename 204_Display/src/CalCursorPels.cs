/*
 * Turns a cursor position into an X/Y point on a plotted line, and looks up a Y value for a given
 * X. GetCursorPosValue calls CalOffset to get a starting sample position, turns the absolute
 * cursor position into an index into the line data, and clamps that index to the data. It reads X
 * either from the uniform spacing m_dbDelta or from the stored X data. The m_bUseDelta and
 * m_bUseValrolorData flags set how both lookups work. The virtual hooks are empty or return false
 * in this class.
 */
using System;
using System.Runtime.CompilerServices;

namespace Display
{
    public class CalCursorPels
    {
        public Chat m_Chat;
        public CalXPels m_CalXPels;
        public CalYPels m_CalYPels;
        public LineCoordData m_LineCoordData;
        public PelsPosition m_PelsPosition;
        public Condition m_Condition;
        public SingleLineArea m_LineArea;
        public CURSOR m_Cursor;
        public bool m_bUseDelta;
        public bool m_bUseValrolorData;
        [MethodImpl(MethodImplOptions.NoInlining)]
public virtual void CalCursorPelsData()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
protected void FireCursorPosChange()
        {
            // Skips notification while no Chat is attached.
            if (m_Chat != null)
            {
                m_Chat.FireCursorPosChange();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
public virtual bool CalCursorPelsWhileSample(float[] aYData)
        {
            return false;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
public virtual bool ReceiveOperate(Command cmd)
        {
            return false;
        }

        /// <summary>
        /// 获取光标当前位置值
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
protected bool GetCursorPosValue(ref long nCheckPos, out Algorithm.DPOS pos)
        {
            // The return value reports whether the position was clamped, not whether a point was
            // found.
            bool bValidate = false;
            pos.x = 0.0f;
            pos.y = 0.0f;
            int nLength = m_LineCoordData.Length;   // 坐标数据的个数
            // With no coordinate data, pos stays (0, 0) and nCheckPos is unchanged.
            if (nLength <= 0)
            {
                return bValidate;
            }
            long nCheckedPos = nCheckPos;
            int nFirstPos = 0;
            double dbOffset = 0.0f;
            CalOffset(out nFirstPos, out dbOffset);                                 // 获取偏移值
            nCheckedPos -= nFirstPos;
            // Example: nFirstPos 10, Length 100, nCheckPos 5 gives index -5, clamped to 0;
            // nCheckPos is rewritten to 10 and true is returned.
            if (nCheckedPos < 0)  // 防止鼠标移出
            {
                nCheckedPos = 0;
                nCheckPos = nFirstPos;
                bValidate = true;
            }
            else if (nCheckedPos >= nLength)
            {
                nCheckedPos = nLength - 1;
                nCheckPos = nFirstPos + nLength - 1;
                bValidate = true;
            }

            if (m_bUseDelta)
            {
                pos.x = dbOffset + nCheckedPos * m_LineCoordData.m_dbDelta;
            }
            else
            {
                pos.x = m_LineCoordData.GetXData(nCheckedPos);
            }
            // Y comes from the same index in whichever array the Valrolor flag selects, so that array
            // must be at least Length long.
            if (m_bUseValrolorData)
            {
                pos.y = m_LineCoordData.m_aValrolorYLineCoordData[nCheckedPos];
            }
            else
            {
                pos.y = m_LineCoordData.m_aYLineCoordData[nCheckedPos];
            }
            return bValidate;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
protected void CalOffset(out int nOffsetPos, out double dbXMin)
        {
            nOffsetPos = 0;
            // Without delta spacing, the offset position stays 0 and the scale's minimum X is
            // returned.
            dbXMin = m_Condition.m_Scale.m_dbSingleMinX;
            if (m_bUseDelta)
            {
                // 校正最小值
                dbXMin = m_LineCoordData.m_dbXFirstData + m_LineCoordData.m_dbDataOffset;
                double dbMinX = m_LineCoordData.ProcessOffset(m_Condition.m_Scale.m_dbSingleMinX);
                // Example: data start 0, processed minimum X 5, delta 0.5 gives 10 samples. Abs
                // keeps the count positive on either side, and the cast truncates.
                nOffsetPos = (int)(Math.Abs(dbMinX - dbXMin)
                    / m_LineCoordData.m_dbDelta);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
public bool GetYValueFromX(double dbXValue, ref double dbYValue)
        {
            // 有DbDelta的情况下,可以大大加快计算速度
            bool bFound = false;
            long nFirstPos = 0L;
            // Without uniform spacing, the nearest stored X is searched for instead.
            if (!m_bUseDelta)
            {
                bFound = m_LineCoordData.GetNearXDataPos(dbXValue, out nFirstPos);
            }
            else
            {
                double nXFirstData = m_LineCoordData.m_dbXFirstData + m_LineCoordData.m_dbDataOffset;
                // Example: start 0, delta 0.5, X 1.2 gives index 2. The cast truncates toward
                // zero, so X slightly below the start, such as -0.3, still maps to index 0.
                int dbxpos = (int)((dbXValue - nXFirstData) / m_LineCoordData.m_dbDelta);
                if (dbxpos >= 0 && dbxpos < m_LineCoordData.Length)
                {
                    nFirstPos = dbxpos;
                    bFound = true;
                }
            }
            // When nothing is found, dbYValue keeps the caller's value.
            if (bFound)
            {
                if (this.m_bUseValrolorData)
                {
                    dbYValue = m_LineCoordData.m_aValrolorYLineCoordData[nFirstPos];
                }
                else
                {
                    dbYValue = m_LineCoordData.m_aYLineCoordData[nFirstPos];
                }
            }
            return bFound;
        }
    }
}
