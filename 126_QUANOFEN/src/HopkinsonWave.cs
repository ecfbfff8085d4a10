/*
 * Represents a waveform that shows a fixed-length window of a longer sample array, with the
 * baseline subtracted from every sample at construction. The window start moves either as a sample
 * index through ChangeIndex or as a time offset through OffsetX, which converts the offset to an
 * index with the sample frequency and then calls ChangeIndex. Both reject windows that would run
 * past the data. ChangeIndex rewrites the inherited per-point data, and GetChartPoints maps those
 * points, or a reduced set from JumpPoints, into screen coordinates between two corners.
 */
using System.Windows;
using System.Windows.Media;

namespace QUANOFEN
{
  /// <summary>
  /// 卸载型波形
  /// </summary>
  public class HopkinsonWave : Wave
  {
    private double offsetX;
    /// <summary>
    /// X轴方向的偏移，相对于用户选择的起始点，该值偏移不会修改可取的X轴最大值
    /// </summary>
    public double OffsetX
    {
      get
      {
        return offsetX;
      }
      set
      {
        if (offsetX != value)
        {
          // The offset becomes a sample index by truncation; sampleFreq 1000 and value 0.25 give
          // index 250. Negative or out-of-range offsets are ignored and leave offsetX unchanged.
          // Passing false keeps ChangeIndex from overwriting offsetX with an index-derived value.
          long tmpIndex = (long)(sampleFreq * value);
          if (0 <= tmpIndex)
          {
            if (tmpIndex + this.length >= serialData.Length)
            {
              return;
            }
            offsetX = value;
            ChangeIndex(tmpIndex, false);
          }
        }        
      }
    }

    /// <summary>
    /// 在Y轴方向的偏移
    /// </summary>
    public double OffsetY { get; set; }

    private float[] serialData;
    public float Baseline { get; set; }

    private long startIndex;
    public long Start
    {
      get
      {
        return startIndex;
      }
    }
    private long endIndex;
    private float sampleFreq;

    public HopkinsonWave(int count, Pen pen, float[] data, float baseline, long start, double offsetY, float freq) : 
      base(count, pen)
    {
      OffsetY = offsetY;
      Baseline = baseline;
      serialData = new float[data.Length];
      for (int k = 0; k < data.Length; k++)
      {
        // Samples are stored already shifted by the baseline, so every later window and chart
        // point works on baseline-relative values.
        serialData[k] = data[k] - baseline;
      }
      startIndex = start;
      
      endIndex = start + count;

      sampleFreq = freq;

      // Number of points requested from JumpPoints when GetChartPoints draws a reduced set.
      numDrawingPoints = 512;
    }

    /// <summary>
    /// 对数据进行剪切
    /// </summary>
    /// <param name="offsetIndx">起始的索引，从这个索引处取值</param>
    /// <param name="updateOffsetX">是否更新X轴方向的偏移</param>
    public void ChangeIndex(long offsetIndx, bool updateOffsetX = true)
    {
      // The window must satisfy 0 ≤ offsetIndx and offsetIndx + length < data length; otherwise
      // the call returns with nothing changed.
      if (0 > offsetIndx ||
          offsetIndx + length >= serialData.Length)
      {
        return;
      }

      if (updateOffsetX)
      {
        offsetX = offsetIndx / sampleFreq;
      }
      
      startIndex = offsetIndx;
      endIndex = startIndex + length;

      // minY and maxY are reset to the extreme values before the new window is written through
      // SetData.
      minY = double.MaxValue;
      maxY = double.MinValue;
      int k, indx = 0;
      float xValue, yValue;
      for (k = 0; k < length; k++)
      {
        indx = (int)(startIndex + k);

        // X restarts at 0 for each window and is k / sampleFreq × 1000; with sampleFreq 1000,
        // sample 5 gets 5.
        xValue = k / sampleFreq * 1000;
        yValue = serialData[indx];

        SetData(k, xValue, yValue);
      }
    }

    public override Point[] GetChartPoints(Point originPoint, Point endPoint, double minYValue, double maxYValue)
    {
      //首先模拟绘图区域的大小
      double chartWidth = endPoint.X - originPoint.X;
      double chartHeigth = originPoint.Y - endPoint.Y;

      //再获取一下Y轴的跨度
      double dataValueInterval = maxYValue - minYValue;

      int intervalCount = (JumpDrawing ? numDrawingPoints - 1 : length - 1);
      // Points are spread evenly across the full width regardless of their X values.
      double itemWidth = chartWidth / intervalCount;
      Point[] pts = null;    

      if (JumpPoints(out xJumpData, out yJumpData, numDrawingPoints))
      {        
        pts = new Point[numDrawingPoints];
        for (int k = 0; k < numDrawingPoints; k++)
        {
          Point pts1 = new Point();
          pts1.X = originPoint.X + itemWidth * k + 0;
          // Y is scaled so that minYValue lands on the bottom and maxYValue on the top, and the
          // result is subtracted from the origin because screen Y grows downward. With range
          // 0..10, height 260 and value 5 (OffsetY 0), the point sits 130 above the origin.
          double tmpV = (yJumpData[k] + OffsetY - minYValue) / dataValueInterval * chartHeigth;
          pts1.Y = originPoint.Y - tmpV;

          pts[k] = pts1;
        }
      }
      else
      {
        pts = new Point[length];
        for (int k = 0; k < length; k++)
        {
          Point pts1 = new Point();
          pts1.X = originPoint.X + itemWidth * k;
          double tmpV = (yData[k] + OffsetY - minYValue) / dataValueInterval * chartHeigth;
          pts1.Y = originPoint.Y - tmpV;

          pts[k] = pts1;
        }
      }

      return pts;
    }
  }
}
