/*
 * Serial time model whose y values are shown as timestamps. GetYData turns each raw value into a
 * DateTime and prints it to the millisecond, followed by a six-digit sub-millisecond suffix. File
 * reads and buffer reads both fill the x and y arrays from the signal, pass them through
 * ProtectDeal, and then round every x value to the signal's x digit count. Each read returns the
 * count reported by the signal read.
 */
using ObdeVio;
using Algorithm;

namespace ViewControl
{
  /// <summary>
  /// 串行模式
  /// </summary>
  class NtpMeasureTypeModel : TimeSerialModel
  {
    /// <summary>
    /// Samples are shown as timestamps with milliseconds and a further six digits, the
    /// nanoseconds within the millisecond.
    /// </summary>
    private const string NtpTimeFormat = "yyyy-MM-dd HH:mm:ss.fff.";

    public NtpMeasureTypeModel(Signal signal, string runSerial, int digitalCount,
       PreviewInfo previewInfo, bool isRelative, bool isSFM, int onlineReadCount, bool isStoreData, bool isValrolorCFileSignal, bool isBalance)
       : base(signal, runSerial, digitalCount, previewInfo, isRelative, isSFM, onlineReadCount, isStoreData, isValrolorCFileSignal, isBalance)
    {
    }

    protected override string GetYData(double val)
    {
      //yData时间格式
      System.DateTime date = Algorithm.Signal.ConvertToValrolorTime(val);
      // Ticks are 100 ns units, so the remainder within a millisecond is 0 to 9999, and
      // multiplying by 100 gives nanoseconds. For example, a remainder of 1234 becomes 123400, so
      // the text ends in ".fff.123400".
      return date.ToString(NtpTimeFormat) + (date.Ticks % System.TimeSpan.TicksPerMillisecond * 100).ToString("000000");
    }

    #region 数据读取

    /// <summary>
    /// 获取删除抽样频率的数据
    /// </summary>
    /// <param name="xData">数组，距最近一次时间信号采样时间的差值的数据</param>
    /// <param name="signal"></param>
    protected static void GetDataBySampleFreq(ref double[] xData, Signal signal)
    {
      // A null or empty array is left as it is.
      if (xData == null || xData.Length == 0)
      {
        return;
      }

      // Every x value is rounded in place to the signal's x digit count, so the caller's array
      // itself is changed.
      int digitalCount = Signal.GetXDigitalCount(signal);
      int l = xData.Length;
      for (int i = 0; i < l; i++)
      {
        xData[i] = xData[i].Round(digitalCount);
      }
    }

    protected override long ReadSignalFileData(int InstantIndex, long startPos, long readCount,
        out double[] xDoubleData, out double[] yDoubleData)
    {
      xDoubleData = null;
      yDoubleData = null;

      //特殊时刻取对应的原始数据
      long readOriCount = m_Signal.ReadSerialDataFromFile(InstantIndex, startPos, readCount, ref yDoubleData, ref xDoubleData, true);

      ProtectDeal(ref xDoubleData, ref yDoubleData);
      GetDataBySampleFreq(ref xDoubleData, m_Signal);

      return readOriCount;
    }

    protected override long ReadSignalBufferData(int InstantIndex, long startPos, long readCount, out double[] xDoubleData, out double[] yDoubleData)
    {
      long readOriCount = -1;

      xDoubleData = null;
      yDoubleData = null;

      readOriCount = m_Signal.ReadSerialDataFromBuffer(InstantIndex, startPos, readCount, ref yDoubleData, ref xDoubleData, true);

      ProtectDeal(ref xDoubleData, ref yDoubleData);

      GetDataBySampleFreq(ref xDoubleData, m_Signal);

      return readOriCount;
    }
    #endregion
  }
}
