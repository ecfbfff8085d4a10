/*
 * Builds the X-axis tick values for a logarithmic axis and writes them into
 * m_PelsPosition.m_aCoordScaleX, which is cleared first so each call starts from an empty list.
 * The range comes from m_Scale and the lowest allowed exponent from m_Information. The list gets
 * the clamped minimum, then each power of ten strictly inside the range, then the maximum.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Algorithm;

namespace Display
{
    public class PickupX_Log : PickupX
    {
        /**
          * @ingroup PickAxis
          * @brief 拾取绘图的X坐标的CoordScale间隔
          * @param none
          * @return none
          *
          */
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void PickX()
        {
            double coordx;//X轴最小值
            double coordMax;//X轴最大值
            int logMax;
            int scaleEntries;//以10为底数的对数
            double scalex;

            ClearScaleList(m_PelsPosition.m_aCoordScaleX);

            coordx = m_Scale.m_dbSingleMinX;
            coordMax = m_Scale.m_dbSingleMaxX;
            logMax = m_Information.m_nSinglePrecisionLogX;
            scaleEntries = GetScaleEntries(coordMax);
            double scaleLimit = Power(10, logMax);

            // Raise the minimum to 10^logMax, so the first tick is never below the lowest allowed
            // power of ten.
            coordx = coordx < scaleLimit ? scaleLimit : coordx;
            scalex = coordx;
            m_PelsPosition.m_aCoordScaleX.Add(scalex);

            // Example: min 0.5, max 2000, logMax -1, and GetScaleEntries returning 3. The loop
            // tries 0.1, 1, 10, 100 and 1000. It keeps only values strictly between 0.5 and 2000,
            // giving the list [0.5, 1, 10, 100, 1000, 2000]. The strict comparisons keep the
            // endpoints from being added twice.
            for (int scaleStart = logMax; scaleStart <= scaleEntries; scaleStart++)
            {
                scalex = Power(10, scaleStart);
                if (scalex > coordx && scalex < coordMax)
                    m_PelsPosition.m_aCoordScaleX.Add(scalex);
            }

            scalex = coordMax;
            m_PelsPosition.m_aCoordScaleX.Add(scalex);
        }
        /// <summary>
        /// Casts its argument to List&lt;double&gt;, so passing any other type throws
        /// InvalidCastException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void ClearScaleList(object e)
        {
            ((List<double>)e).Clear();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetScaleEntries(double e)
        {
            return DisplayCommon.GetScaleEntries(e);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static double Power(double e, double g)
        {
            return Math.Pow(e, g);
        }
    }
}
