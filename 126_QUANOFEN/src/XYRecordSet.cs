/*
 * Collects XYRecordData lines that share X and Y unit texts and a line type. It reports the
 * combined X and Y bounds across all lines, and an empty set reports 0 for both bounds.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace QUANOFEN
{
    class XYRecordSet
    {
        private List<XYRecordData> m_lstXYRecordData;

        public string UnitX { get; set; }
        public string UnitY { get; set; }

        public XYLineType XYLineType { get; set; }

        public XYRecordSet()
        {
            m_lstXYRecordData = new List<XYRecordData>();
            XYLineType = XYLineType.Line;
        }

        public int LineCount
        {
            get
            {
                return m_lstXYRecordData.Count;
            }
        }

        /// <summary>
        /// Returns the internal list itself, so a caller's changes to it change the set.
        /// </summary>
        public List<XYRecordData> GetLines()
        {
            return m_lstXYRecordData;
        }

        public void ClearLines()
        {
            m_lstXYRecordData.Clear();
        }

        public void AddLine(float[] xData, float[] yData, Brush lineBrush)
        {
            XYRecordData xyRecordData = new XYRecordData();
            xyRecordData.SetData(xData, yData,lineBrush);
            m_lstXYRecordData.Add(xyRecordData);
        }

        public void GetMinMaxX(out float minX, out float maxX)
        {
            minX = 0;
            maxX = 0;
            if (m_lstXYRecordData.Count == 0)
            {
                return;
            }
          
            // Seeding from the first line and comparing the rest yields the smallest MinX and
            // largest MaxX; lines spanning 0..5 and -2..3 give -2..5.
            minX = m_lstXYRecordData[0].MinX;
            maxX = m_lstXYRecordData[0].MaxX;

            for (int i = 1; i < m_lstXYRecordData.Count; i++)
            {
                if (m_lstXYRecordData[i].MinX < minX)
                {
                    minX = m_lstXYRecordData[i].MinX;
                }
                if (m_lstXYRecordData[i].MaxX > maxX)
                {
                    maxX = m_lstXYRecordData[i].MaxX;
                }
            }
        }

        /// <summary>
        /// Same folding as GetMinMaxX, applied to MinY and MaxY.
        /// </summary>
        public void GetMinMaxY(out float minY, out float maxY)
        {
            minY = 0;
            maxY = 0;
            if (m_lstXYRecordData.Count == 0)
            {
                return;
            }

            minY = m_lstXYRecordData[0].MinY;
            maxY = m_lstXYRecordData[0].MaxY;

            for (int i = 1; i < m_lstXYRecordData.Count; i++)
            {
                if (m_lstXYRecordData[i].MinY < minY)
                {
                    minY = m_lstXYRecordData[i].MinY;
                }
                if (m_lstXYRecordData[i].MaxY > maxY)
                {
                    maxY = m_lstXYRecordData[i].MaxY;
                }
            }
        }
    }
}
