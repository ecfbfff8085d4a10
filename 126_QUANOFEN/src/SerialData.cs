/*
 * Holds one x/y series with its value ranges and builds a reduced copy for plotting. The
 * constructor copies the inputs through SetData, which updates the four extremes as it goes. It
 * then chooses between a straight copy and min/max decimation. When the series is more than twice
 * drawingLength long, it is cut into drawingLength/2 segments, each contributing its lowest and
 * highest sample in x order. GetDrawingData reads the reduced points, while GetData reads the full
 * data.
 */
using System;
using System.Windows;

namespace QUANOFEN
{
    public class SerialData
    {
        protected int count;
        protected double[] xData;
        protected double[] yData;

        protected int drawingCount;
        protected double drawingBatchLength;//每批数据长度
        protected double[] xDrawingData;
        protected double[] yDrawingData;

        protected double maxYValue;
        protected double minYValue;
        protected double maxXValue;
        protected double minXValue;

        protected bool isDrawingJump = false;

        public int Count
        {
            get { return count; }
        }

        public int DrawingCount
        {
            get { return drawingCount; }
        }

        public double MaxYValue
        {
            get { return maxYValue; }
        }

        public double MinYValue
        {
            get { return minYValue; }
        }

        public double MaxXValue
        {
            get { return maxXValue; }
        }

        public double MinXValue
        {
            get { return minXValue; }
        }

        public SerialData(double[] x, double[] y, int drawingLength = 1024)
        {
            // An even drawingLength gives a whole number of min/max pairs when it is halved below.
            if (x == null || y == null || x.Length != y.Length || 0 != drawingLength % 2 || drawingLength < 128)
            {
                throw new ArgumentException();
            }
            count = x.Length;
            xData = new double[count];
            yData = new double[count];
            // Starting at the opposite extremes lets the first sample set every bound; an empty
            // input leaves these sentinels in place.
            maxYValue = Double.MinValue;
            minYValue = Double.MaxValue;
            maxXValue = Double.MinValue;
            minXValue = Double.MaxValue;
            for (int i = 0; i < count; ++i)
            {
                SetData(i, x[i], y[i]);
            }
            drawingCount = drawingLength;
            // 10000 samples with drawingLength 1024 gives 2048 < 10000, so 512 segments of 19.53
            // samples reduce to 1024 points; 2000 samples would be copied as is, and a series up
            // to 2048 long is drawn in full.
            isDrawingJump = (drawingCount << 1) < count;
            if (isDrawingJump)
            {
                drawingBatchLength = JumpData(drawingCount >> 1);
            }
            else
            {
                drawingCount = count;
                xDrawingData = new double[drawingCount];
                yDrawingData = new double[drawingCount];
                Array.Copy(xData, xDrawingData, drawingCount);
                Array.Copy(yData, yDrawingData, drawingCount);
            }
        }

        private void SetData(int index, double x, double y)
        {
            xData[index] = x;
            yData[index] = y;
            maxYValue = y > maxYValue ? y : maxYValue;
            minYValue = y < minYValue ? y : minYValue;
            maxXValue = x > maxXValue ? x : maxXValue;
            minXValue = x < minXValue ? x : minXValue;
        }

        private double JumpData(int segmentsCount = 512)
        {
            double batchLength = (double)count / segmentsCount;
            xDrawingData = new double[segmentsCount << 1];
            yDrawingData = new double[segmentsCount << 1];
            for (int i = 0; i < segmentsCount; ++i)
            {
                SetDrawingData(i, batchLength);
            }
            return batchLength;
        }

        private void SetDrawingData(int segmentsIndex, double batchLength)
        {
            // Convert.ToInt32 rounds to nearest: with batch length 19.53, segment 3 starts at 59
            // (58.59 rounded) and stops before 79 (59 + 19.53 rounded).
            int start = Convert.ToInt32(segmentsIndex * batchLength);
            int end = Convert.ToInt32(start + batchLength);
            int maxIndex = start;
            int minIndex = start;
            for (int i = start; i < end && i < count; ++i)
            {
                maxIndex = yData[i] > yData[maxIndex] ? i : maxIndex;
                minIndex = yData[i] < yData[minIndex] ? i : minIndex;
            }
            // Writing the earlier index first keeps each pair in x order so the polyline does not
            // run backwards; in a flat segment both slots hold the same sample.
            int first = maxIndex < minIndex ? maxIndex : minIndex;
            int next = maxIndex > minIndex ? maxIndex : minIndex;
            xDrawingData[segmentsIndex << 1] = xData[first];
            yDrawingData[segmentsIndex << 1] = yData[first];
            int indexNext = (segmentsIndex << 1) + 1;
            if (indexNext < drawingCount)
            {
                xDrawingData[indexNext] = xData[next];
                yDrawingData[indexNext] = yData[next];
            }
        }

        private int GetDataIndex(int drawingIndex)
        {
            // Maps a reduced point back to the first raw index of its segment, not to the exact
            // min or max sample: drawing index 7 is in segment 3, giving 59 for a 19.53 batch
            // length.
            return isDrawingJump ? Convert.ToInt32(drawingBatchLength * (drawingIndex >> 1)) : drawingIndex;
        }

        public void GetData(int index, ref double x, ref double y)
        {
            // index is a raw sample index and is not range-checked here.
            x = xData[index];
            y = yData[index];
        }

        public void GetData(int drawingIndx, ref double x, ref double y, ref int index)
        {
            index = isDrawingJump ? GetDataIndex(drawingIndx) : drawingIndx;
            GetData(index, ref x, ref y);
        }

        public void GetDrawingData(int index, ref double x, ref double y)
        {
            x = xDrawingData[index];
            y = yDrawingData[index];
        }
    }
}
