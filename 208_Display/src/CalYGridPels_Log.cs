/*
 * Builds horizontal grid lines for a base-10 logarithmic Y axis. Each decade boundary between the
 * lowest and highest values in m_aCoordScaleY becomes a major line, flagged true. The values 2 to
 * 9 times that decade become minor lines, flagged false. Positions are measured up from the graph
 * bottom, using m_Information.m_dbSingleRatioY as the number of pixels per decade.
 */
using System;
using System.Runtime.CompilerServices;
using System.Drawing;

namespace Display
{
    public class CalYGridPels_Log : CalYGridPels
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CalGridPels()
        {
            m_PelsPosition.m_aYGridPels.Clear();
            m_PelsPosition.m_vecYPSLine.Clear();

            int nYScaleLevel = m_PelsPosition.m_aCoordScaleY.Count;
            // With two or fewer scale values, no grid lines are produced.
            if (nYScaleLevel <= 2)
            {
                return;
            }

            int nGraphHeightTop = m_LineArea.GetFGraphTop();
            int nGraphLeft = m_LineArea.GetFGraphLeft();
            m_LineArea.GetFGraphRight();
            int nGraphHeightBottom = m_LineArea.GetFGraphBottom();

            double fLowYValue = m_PelsPosition.m_aCoordScaleY[0];
            double fHighValue = m_PelsPosition.m_aCoordScaleY[nYScaleLevel - 1];
            int nSL = DisplayCommon.GetScaleEntries(fLowYValue);
            int nEL = DisplayCommon.GetScaleEntries(fHighValue);
            // The lower bound is raised to the power of ten for nSL. The log distances below are
            // then measured from a decade boundary rather than from an arbitrary low value.
            double fScale = Math.Pow(10, nSL);
            if (fLowYValue < fScale)
            {
                fLowYValue = fScale;
            }
            double fPixelsPerDoubleLog = m_Information.m_dbSingleRatioY;

            for (int nEntries = nSL; nEntries <= nEL; nEntries++)
            {
                double fGridValue = Math.Pow(10, nEntries);
                Point GridPoint = Point.Empty;
                // Screen Y grows downward, so the offset is subtracted. For example, with a ratio
                // of 100 and a low value of 10, the line for 100 sits at bottom-100.
                int nPixelHeight = nGraphHeightBottom - (int)(fPixelsPerDoubleLog * Math.Log10(fGridValue / fLowYValue));
                // Lines lying on or beyond the top or bottom edge are skipped, so the graph frame
                // isn't drawn over.
                if (nPixelHeight > nGraphHeightTop && nPixelHeight < nGraphHeightBottom)
                {
                    GridPoint.X = nGraphLeft;
                    GridPoint.Y = nPixelHeight;
                    m_PelsPosition.m_aYGridPels.Add(GridPoint);
                    m_PelsPosition.m_vecYPSLine.Add(true);
                }

                // Here i+1 runs from 2 to 9, so the minor offsets are log10 of those multipliers.
                // Continuing the example, the line for 200 sits about 30 pixels above the line for
                // 100. These are computed even when the major line was skipped.
                for (int i = 1; i < 9; i++)
                {
                    int nLogPixel = nPixelHeight - (int)(fPixelsPerDoubleLog * Math.Log10(1 + i));

                    if (nLogPixel <= nGraphHeightTop || nLogPixel >= nGraphHeightBottom)
                        continue;

                    GridPoint = Point.Empty;
                    GridPoint.X = nGraphLeft;
                    GridPoint.Y = nLogPixel;
                    m_PelsPosition.m_aYGridPels.Add(GridPoint);
                    m_PelsPosition.m_vecYPSLine.Add(false);

                }
            }

        }
    }
}
