using System.Windows.Media;
using System.Windows;

namespace QUANOFEN
{
    /// <summary>
    /// A fixed-length sampled waveform with float x and y arrays. It can thin itself to a drawable
    /// number of points for rendering.
    /// </summary>
    public class Wave
    {
        /// <summary>
        /// number of data
        /// </summary>
        protected int length;
        /// <summary>
        /// value of y
        /// </summary>
        protected double maxY, minY;
        /// <summary>
        /// value of x, y
        /// </summary>
        protected float[] xData, yData;
        /// <summary>
        /// jump data, when this is set, 
        /// SpesificCoordinate will return Data in this
        /// </summary>
        protected float[] xJumpData, yJumpData;
        /// <summary>
        /// num of data to be draw
        /// </summary>
        public int numDrawingPoints = 512;
        /// <summary>
        /// id of this wave
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// num of data
        /// </summary>
        public int Length { get { return length; } }
        /// <summary>
        /// unit of x
        /// </summary>
        public string UnitX { set; get; }
        /// <summary>
        /// unit of y
        /// </summary>
        public string UnitY { set; get; }
        /// <summary>
        /// pen for drawing
        /// </summary>
        protected Pen drawingPen;
        public Pen DrawingPen
        {
            get
            {
                return drawingPen;
            }
            set
            {
                if (value != drawingPen)
                    drawingPen = value;
            }
        }
        /// <summary>
        /// if drawing always scan all the points
        /// when num of points is too big, stack of due to too many drawing instructions
        /// this will indicate the draw to scan later
        /// </summary>
        public bool JumpDrawing
        {
            get
            {
                // With the default of 512 drawing points, thinning starts at 1025 samples.
                return length > numDrawingPoints * 2;
            }
        }
        /// <summary>
        /// the max value of all points 
        /// </summary>
        public double MaxValue { get { return maxY; } }
        /// <summary>
        /// the min value of all points
        /// </summary>
        public double MinValue { get { return minY; } }
        /// <summary>
        /// constructor for wave
        /// </summary>
        /// <param name="pen"></param>
        public Wave(int count, Pen pen = null)
        {
            length      = count;
            drawingPen  = pen;
            // Until the first SetData call, MaxValue reports double.MinValue and MinValue reports
            // double.MaxValue.
            maxY        = double.MinValue;
            minY        = double.MaxValue;
            xData       = new float[count];
            yData       = new float[count];
        }
        /// <summary>
        /// get x y by index
        /// </summary>
        /// <param name="index"></param>
        public void GetData(int index, ref double x, ref double y)
        {
            // An index past the end leaves x and y unchanged, so the caller's values pass through.
            if (xData.Length > index)
            {
                x = xData[index];
                y = yData[index];
            }
        }
        /// <summary>
        /// set data
        /// </summary>
        /// <param name="index"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void SetData(int index, float x, float y)
        {
            xData[index] = x;
            yData[index] = y;
            // maxY and minY only widen. Overwriting a sample with a smaller value does not shrink
            // the recorded range.
            maxY = y > maxY ? y : maxY;
            minY = y < minY ? y : minY;
        }
        /// <summary>
        /// get jump points, if the jump is not enabled, return origine data
        /// </summary>
        /// <param name="pos">position(0~1)</param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void GetJumpData(double pos, ref double x, ref double y)
        {
            int i = 0;
            // While JumpDrawing is true, GetChartPoints must already have run, because the jump
            // arrays are filled only there.
            if (JumpDrawing)
            {
                // pos runs from 0 to 1. A pos of 1 would land one past the end, so it is clamped
                // to the last entry.
                i = (int)(pos * yJumpData.Length);
                if (i >= yJumpData.Length)
                    i = yJumpData.Length - 1;
                x = xJumpData[i];
                y = yJumpData[i];
            }
            else
            {
                i = (int)(pos * length);
                if (i >= length)
                    i = length - 1;
                x = xData[i];
                y = yData[i];
            }
        }
        /// <summary>
        /// get real points beased on the geometry
        /// </summary>
        /// <param name="originPoint">leftbottom of geometry</param>
        /// <param name="endPoint">rigthtop of geometry</param>
        /// <param name="minYValue">min value in y of the geometry</param>
        /// <param name="maxYValue">max value in y of the geometry</param>
        /// <returns>points for drawing</returns>
        public virtual Point[] GetChartPoints(
            Point originPoint,
            Point endPoint,
            double minYValue,
            double maxYValue)
        {
            //calculate geo data of chart
            double width = endPoint.X - originPoint.X;
            double height = originPoint.Y - endPoint.Y;
            double DValue = maxYValue - minYValue;
            int i;
            // Thinned or not, the points are spread evenly across the width. An unthinned wave
            // therefore needs at least two samples, or interval is not finite.
            int numPoints = JumpDrawing ? numDrawingPoints - 1 : length - 1;
            // For example, a width of 511 pixels with 512 drawing points gives one point per
            // pixel.
            double interval = width / numPoints;
            Point[] points = null;
            // This call overwrites the xJumpData and yJumpData fields, and GetJumpData reads those
            // fields afterwards.
            if (JumpPoints(out xJumpData, out yJumpData, numDrawingPoints))
            {
                points = new Point[numDrawingPoints];
                for (i = 0; i < numDrawingPoints; i++)
                {
                    points[i].X = originPoint.X + interval * i;
                    // maxYValue must differ from minYValue, because DValue is the divisor here.
                    double dy = (yJumpData[i] - minYValue) / DValue * height;
                    // Screen y grows downward, so originPoint is the bottom-left corner and values
                    // are subtracted from its Y.
                    points[i].Y = originPoint.Y - dy;
                }
            }
            else
            {
                points = new Point[length];
                for (i = 0; i < length; i++)
                {
                    points[i].X = originPoint.X + interval * i;
                    double dy = (yData[i] - minYValue) / DValue * height;
                    points[i].Y = originPoint.Y - dy;
                }
            }
            return points;
        }
        /// <summary>
        /// get jump points: when num of data exceed the num of drawing points,
        /// scan sereval datas and pic the strongest, do this util reach the max drawing points
        /// </summary>
        /// <param name="numDrawingPoints">num of points to draw</param>
        /// <returns>if the data is beyond max num supported by scan</returns>
        protected bool JumpPoints(
            out float[] xJumpData,
            out float[] yJumpData,
            int numDrawingPoints = 256)
        {
            // Thinning applies only when length is more than twice numDrawingPoints. Otherwise
            // both arrays are set to null and the caller uses the raw samples.
            if (!JumpDrawing)
            {
                xJumpData = yJumpData = null;
                return false;
            }
            int i, k;
            //because one step will include two datas
            //new num of jumppoints is half of numDrawingPoints
            //actual num of data to draw
            int numPo = numDrawingPoints / 2;
            //num of steps
            int numSteps = length / numPo;
            // The arrays hold exactly numDrawingPoints entries, two per block, so numDrawingPoints
            // is taken to be even.
            xJumpData = new float[numDrawingPoints];
            yJumpData = new float[numDrawingPoints];
            float minYofStep, maxYofStep;
            int index1, index2, index3;
            float ay;
            // Each pass i turns one block of numSteps samples, starting at numSteps * i, into two
            // output points: the block's minimum and maximum. With length 10000 and 512 drawing
            // points there are 256 blocks of 39 samples, and the last block also takes the
            // remaining samples up to index 9999.
            for (i = 0; i < numPo; i++)
            {
                //initialize
                minYofStep = float.MaxValue;
                maxYofStep = float.MinValue;
                // If every sample in the block is equal, both indices stay 0 and the later
                // comparison picks the maximum first.
                index1 = index2 = 0;
                for (k = 0; k < (i == numPo - 1 ? length - numSteps * i : numSteps); k++)
                {
                    // The highest index read is length - 1, reached in the last block.
                    index3 = numSteps * i + k;
                    ay = yData[index3];
                    //compare to get the max ans min of the step
                    if (ay < minYofStep)
                    {
                        minYofStep = ay;
                        index1 = index3;
                    }
                    if (ay > maxYofStep)
                    {
                        maxYofStep = ay;
                        index2 = index3;
                    }
                }
                //compare in index and index2 to get whitch value did't change in the jump search
                xJumpData[i * 2] = xData[i * numSteps];
                // The two extremes are written in the order they occur in the block, so a rise
                // stays a rise and a fall stays a fall in the thinned curve.
                yJumpData[i * 2] = (index1 < index2) ? minYofStep : maxYofStep;
                // The second point takes the x of the block's middle sample, not the x of the
                // sample where the extreme was found.
                xJumpData[i * 2 + 1] = xData[i * numSteps + numSteps / 2];
                yJumpData[i * 2 + 1] = (index1 < index2) ? maxYofStep : minYofStep;
            }
            return true;
        }
    }
}
