/*
 * Holds one histogram slot for RotateView: its centre as fractions of the panel width and height,
 * a zero-based index, an anchor, the marker brush and pens, and its list of bars. RotateView
 * creates each slot once and later refills its bars through FillData. While drawing, it reads the
 * bars back through GetData.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace MilaRix
{
  internal class HistogramData
  {
    public const double SmallRectHeight = 10;
    public const double SmallRectWidth = 10;
    public const double DrawingStringToRect = 3;
    public const double HisgogramToRect = 8;
    public const double BlueRectWidth = 12;
    public const double BlueRectMaxHeight = 40;
    public const double RectBottomStringToRectBottomLength = 1;

    // x,y分别表示小矩形中心点的x，y坐标与大矩形边长的比值
    public double m_XScale;
    public double m_YScale;

    /// <summary>
    /// Changed only by FillData; GetData returns this same list object, so a holder of it sees
    /// later refills.
    /// </summary>
    private List<RectData> m_lstData;
    private int m_HistogramIndex;

    private Anchor m_Anchor;
    // 小矩形相关

    public Brush m_BlueSmallRectBrush;
    public Pen m_BlueSmallRectPen;
    public Pen m_histogramBorderPen;

    public HistogramData(double xScale, double yScale, int histogramIndex, Anchor direction,
      Brush blueSmallRectBrush,
      Pen blueSmallRectPen,
      Pen histogramBorderPen
      )
    {
      m_XScale = xScale;
      m_YScale = yScale;
      m_HistogramIndex = histogramIndex;
      m_Anchor = direction;

      m_lstData = new List<RectData>();

      m_BlueSmallRectBrush = blueSmallRectBrush;
      m_BlueSmallRectPen = blueSmallRectPen;

      m_histogramBorderPen = histogramBorderPen;

    }

    /// <summary>
    /// Clears first, so null or an empty list leaves the slot with no bars. Otherwise it copies the
    /// items into the kept list rather than holding on to the caller's list.
    /// </summary>
    public  void FillData(List<RectData> data)
    {
      m_lstData.Clear();

      if (data == null || data.Count == 0)
      {
        return;
      }
      for (int i = 0; i < data.Count; i++)
      {
        m_lstData.Add(data[i]);
      }
    }

    public string GetDrawString()
    {// +1是因为编程时有索引+1开始
      // Index 0 produces the label "1#", index 7 produces "8#".
      return System.Convert.ToString(m_HistogramIndex + 1) + "#";
    }


    public Anchor GetAnchor()
    {
      return m_Anchor;
    }

    public List<RectData> GetData()
    {
      return m_lstData;
    }

    public int GetHistogramIndex()
    {
      return m_HistogramIndex;
    }

  }

}
