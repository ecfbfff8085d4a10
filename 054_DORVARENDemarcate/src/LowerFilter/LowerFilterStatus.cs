  /*
   * Tracks which input frequencies of one low-pass range are still to be applied, handing them out
   * front first until none remain.
   */
  using System;
  using System.Collections.Generic;
  using System.Linq;

  namespace DORVAREN.Demarcate.LowerFilter
  {
    /// <summary>
    /// 低通滤波状态
    /// </summary>
    class LowerFilterStatus
    {
      /// <summary>
      /// Pending frequencies, front first; zero standards are dropped when the list is built.
      /// </summary>
      List<int> m_inputFreqs = new List<int>();
      public string UpperFrequence;
      /// <summary>
      /// 初始化
      /// </summary>
      /// <param name="range"></param>
      public LowerFilterStatus(MeasureRange<string, int> range)
      {
        UpperFrequence = range.Scope;
        foreach (int fltStandard in range.Standards)
        {
          if (fltStandard != 0)
          {
            m_inputFreqs.Add(fltStandard);
          }
        }
      }
      /// <summary>
      /// 操作是否已经完成
      /// </summary>
      public bool Completed
      {
        get
        {
          if (m_inputFreqs.Count < 1)
          {
            return true;
          }
          return false;
        }
      }
      /// <summary>
      /// 读取下一输入频率
      /// </summary>
      /// <returns></returns>
      public int ReadInputFrequence()
      {
        // Throws on an empty list, so check Completed first; standards {0, 10, 20} yield 10, then
        // 20, after which Completed is true.
        int inputFreq = m_inputFreqs[0];
        m_inputFreqs.RemoveAt(0);
        return inputFreq;
      }
    }
  }
