/*
 * Builds the pixel points for the X-axis scale labels, one per scale value, below the single-line
 * graph. It reads the ratio stored in m_Information.m_dbSingleRatioX by the ratio classes, so that
 * ratio must be computed first.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Display
{
    public class CalXScalePels_Common : CalXScalePels
    {
        public CalXScalePels_Common()
        {

        }

        public override void CalXPels()
        {
            int i, nCount;
            int nYPels, nXPels, nLngtRange, nBottom;
            double dbXValue, dbStartValue, dbRatio;
            Point aPt;

            nCount = m_PelsPosition.m_aCoordScaleX.Count;

            // Old points are cleared before the empty check, so an empty scale leaves an empty
            // point list.
            m_PelsPosition.m_aCoordScalePelsX.Clear();

            if (nCount == 0)
            {
                return; 
            }

            // Labels sit 4 pixels below the graph bottom.
            nYPels = 4;
            nXPels = m_SingleLineArea.GetFGraphLeft();
            nLngtRange = m_SingleLineArea.GetFGraphRight();
            nBottom = m_SingleLineArea.GetFGraphBottom();
            dbRatio = m_Information.m_dbSingleRatioX;
            dbStartValue = m_PelsPosition.m_aCoordScaleX[0];
            
            for ( i = 0; true; i++)
            {
                if (i >= nCount)
                {
                    break;
                }
                
                dbXValue = m_PelsPosition.m_aCoordScaleX[i];

                aPt = Point.Empty;
                aPt.Y = nBottom + nYPels;
                // The last label is pinned to the graph's right edge; the others are placed from
                // their offset to the first value, the ratio and the left edge.
                aPt.X = (i == nCount - 1) ? nLngtRange : m_CalScaleMethod.GetCoordScalePels(dbXValue, dbStartValue, dbRatio, nXPels);
                aPt.X = aPt.X > nLngtRange ? nLngtRange : aPt.X;  // for only screen view, because of label's size have to shift...
                m_PelsPosition.m_aCoordScalePelsX.Add(aPt);
            }
        }
    }

}
