/*
 * Fills m_LineCoordData for one screen of data. GetCoordData takes the time window from
 * m_OriginDataCondition.m_Position and asks the X and Y coordinate calculators for their arrays
 * over it. It then loads cut-point indexes through GetCutDataIndex and picks the draw-data info
 * list. It also writes the screen start position and data count back into Position.
 * GetCutDataIndex works only through GetParamValue lookups on the Y axis condition, turning the
 * window's times into positions and then into a string key.
 */
using Algorithm;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Display
{
    /// <summary>
    /// VA,VA,XY
    /// </summary>
    public class CoordDataOffer_VA_XY : CoordDataOffer
    {
        /// <summary> 
        /// Chat对象
        /// </summary>
        public Chat m_Chat;

        /// <summary>
        /// 获取坐标数据
        /// 坐标数据的来源是：screen time，这里仅根据这几个条件来计算提供的坐标的时间数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void GetCoordData()
        {
            // 1. 设置Delta值
            m_LineCoordData.m_dbDelta = m_CalDelta.GetDelta();
            // ScreenStartPos is zeroed before the calculators run and replaced by the X
            // calculator's count afterwards.
            m_OriginDataCondition.m_Position.ScreenStartPos = 0L;

            // 2. 计算绘制数据
            float[] aTimeX;
            double dbScreenStartTime = m_OriginDataCondition.m_Position.ScreenStartTime;
            double dbScreenEndTime = dbScreenStartTime + m_OriginDataCondition.m_Position.ScreenTime;
            int nDataWidth = m_OriginDataCondition.m_Position.BlockIndex;
            long dbDataCount;
            m_CalCoordDataX.GetData(nDataWidth, dbScreenStartTime, dbScreenEndTime, out dbDataCount, out m_LineCoordData.m_aXLineCoordData, out aTimeX);
            long dbDataCountY;
            // The Y calculator fills both the Y and Z arrays; the screen data count below comes
            // from the Y array's length.
            m_CalCoordDataY.GetData(nDataWidth, dbScreenStartTime, dbScreenEndTime, out dbDataCountY, out m_LineCoordData.m_aYLineCoordData, out m_LineCoordData.m_aZLineCoordData);

            // 3. 设置CutIndex数据
            GetCutDataIndex(0, dbScreenStartTime, dbScreenEndTime);

            // 4. 设置屏幕起始位置和数据个数
            m_OriginDataCondition.m_Position.ScreenStartPos = dbDataCount;
            m_OriginDataCondition.m_Position.ScreenDataCount = m_LineCoordData.m_aYLineCoordData.Length;

            // 5. 设置绘制数据信息：优先使用X轴的数据，其次使用Y轴的数据
            List<DATAPOS> ddX = m_OriginDataCondition.m_XAxisDataCondition.GetDrawDataInfo();
            List<DATAPOS> ddY = m_OriginDataCondition.m_YAxisDataCondition.GetDrawDataInfo();
            List<DATAPOS> dd = null;
            // The X list wins when non-empty, then the Y list; if both are null or empty a new
            // empty list is used, so m_DrawDataInfo is never null after this method.
            if (ddX != null && ddX.Count > 0)
            {
                dd = ddX;
            }
            else if (ddY != null && ddY.Count > 0)
            {
                dd = ddY;
            }

            if (dd == null)
            {
                dd = new List<DATAPOS>();
            }

            m_LineCoordData.m_DrawDataInfo = dd;
        }

        /// <summary>
        /// 设置cutpoint的index数据
        /// </summary>
        /// <param name="nInstantIndex"></param>
        /// <param name="dbStartTime"></param>
        /// <param name="dbEndStartTime"></param>
        public void GetCutDataIndex(int nInstantIndex, double dbStartTime, double dbEndStartTime)
        {
            // 查看反序列化后的数据是否为null
            // 如果是反序列化的数据为null ==》 说明数据不存在，赋值为空数组返回
            if (m_OriginDataCondition.m_YAxisDataCondition.GetParamValue("IsExistCutIndex", "", out object obj1) == false)
            {
                // A missing IsExistCutIndex parameter and a false value both mean no cut points
                // and give an empty array rather than null.
                m_LineCoordData.m_CutPointIndex = new int[0];
                return;
            }

            if ((bool)obj1 == false)
            {
                m_LineCoordData.m_CutPointIndex = new int[0];
                return;
            }

            long dbStartPos = 0;
            long dbEndStartPos = 0;

            if (m_OriginDataCondition.m_YAxisDataCondition.GetParamValue("Pos", dbStartTime, out object objStartPos) == false)
            {
                // If either time cannot be turned into a position, or no CutIndex entry exists for
                // the key, the method returns without touching m_CutPointIndex, which keeps its
                // earlier value.
                return;
            }

            if (m_OriginDataCondition.m_YAxisDataCondition.GetParamValue("Pos", dbEndStartTime, out object objEndPos) == false)
            {
                return;
            }

            dbStartPos = (long)objStartPos;
            dbEndStartPos = (long)objEndPos;

            // The lookup key joins the two positions with a comma, e.g. positions 100 and 250 give
            // "100,250".
            string dataKey = dbStartPos.ToString() + "," + dbEndStartPos.ToString();

            if (m_OriginDataCondition.m_YAxisDataCondition.GetParamValue("CutIndex", dataKey, out object obj) == false)
            {
                return;
            }

            // The entry must be an int[]; any other type throws InvalidCastException here.
            m_LineCoordData.m_CutPointIndex = (int[])obj;
        }
    }
}
