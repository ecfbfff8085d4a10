/*
 * Holds one line's X and Y samples as parallel float arrays, along with its brush and the X and Y
 * bounds of the data. SetData replaces all samples and recomputes the bounds point by point.
 * ChangeXAxesMaxMin and ChangeYAxesMaxMin overwrite the bounds until the next SetData.
 */
using System.Windows.Media;
using System.Windows;

namespace QUANOFEN
{
    class XYRecordData
    {
        private int _Length;
        private float _MinX;
        private float _MaxX;
        private float _MinY;
        private float _MaxY;
        private Brush _LineBrush;

        public int Length
        {
            get
            {
                return _Length;
            }
        }

        public float MinX
        {
            get
            {
                return _MinX;
            }
        }

        public float MaxX
        {
            get
            {
                return _MaxX;
            }
        }

        public float MinY
        {
            get
            {
                return _MinY;
            }
        }

        public float MaxY
        {
            get
            {
                return _MaxY;
            }
        }

        public Brush LineBrush
        {
            get
            {
                return _LineBrush;
            }
            set
            {
                _LineBrush = value;
            }
        }

        private float[] m_XData;
        private float[] m_YData;

        public XYRecordData()
        {
            Reset(0);
            _LineBrush = Brushes.WhiteSmoke;
        }

        /// <summary>
        /// Only the arrays' own bounds check applies; index must be below Length.
        /// </summary>
        public void GetData(int index, ref float x, ref float y)
        {
            x = m_XData[index];
            y = m_YData[index];
        }

        public void SetData(float[] xData, float[] yData, Brush lineBrush)
        {
            // Reset restores the bounds and reuses the arrays when their length already matches.
            // yData needs at least xData.Length entries or the indexing below fails.
            Reset(xData.Length);
            _LineBrush = lineBrush;
            for (int i = 0; i < xData.Length; i++)
            {
                SetData(i, xData[i], yData[i]);
            }
        }

        private void SetData(int index, float x, float y)
        {
            m_XData[index] = x;
            m_YData[index] = y;

            if (x < MinX)
            {
                _MinX = x;
            }
            if (x > MaxX)
            {
                _MaxX = x;
            }
            if (y < MinY)
            {
                _MinY = y;
            }
            if (y > MaxY)
            {
                _MaxY = y;
            }
        }

        private void Reset(int dataCount)
        {
            _Length = dataCount;
            if (null == m_XData || m_XData.Length != dataCount)
            {
                m_XData = new float[dataCount];
            }

            if (null == m_YData || m_YData.Length != dataCount)
            {
                m_YData = new float[dataCount];
            }

            // Starting min at float.MaxValue and max at float.MinValue lets the first point
            // replace both. With zero points the bounds stay at these extremes.
            _MinX = float.MaxValue;
            _MinY = float.MaxValue;
            _MaxX = float.MinValue;
            _MaxY = float.MinValue;
        }

        public void ChangeXAxesMaxMin(float minX, float maxX)
        {
            _MinX = minX;
            _MaxX = maxX;
        }

        public void ChangeYAxesMaxMin(float minY, float maxY)
        {
            _MinY = minY;
            _MaxY = maxY;
        }
    }
}
