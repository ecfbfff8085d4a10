/*
 * Builds the set of detection signals for the current analysis settings, the table rows for the
 * selected ones and the preview records taken from them. The caller stores the origin signals with
 * SetAllSignal and then calls InitAllValidSignal. That method filters the origin signals by
 * AirParam.DetectFuncID into DetectSignal wrappers, can keep the earlier selection, and rebuilds
 * TableContent. AddLine and RemoveLine change the selected subset and rebuild the rows. The
 * Respond and Calc methods pass each request on to every wrapper. AddPreviewRecord stores each
 * wrapper's total value in a list that PreviewResult shows, deletes from and reorders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Algorithm;
using ObdeVio;
using DisplayCommon;
using ViewControl.Views;
using System.Collections.ObjectModel;
using PreviewControl;

namespace ViewControl
{
  public class DetectManage
  {
    public bool m_bIsAnalysis;
    private AirconditionParam m_airParam;
    private List<DetectSignal> m_lstSelectedSignal;
    /// <summary>
    /// Null until SetAllSignal runs. It holds the caller's list reference, not a copy.
    /// </summary>
    private List<Signal> m_lstAllOriginSignal;
    /// <summary>
    /// Keeps the origin list's order after filtering. AddPreviewRecord, GetPreviewChnName and
    /// GetPreviewChnUnit all index it the same way, so total i, name i and unit i belong to the
    /// same channel.
    /// </summary>
    private List<DetectSignal> m_lstAllSignal;
    private ObservableCollection<TableContent> m_TableContent;
    private List<PreviewRecord> m_lstPreviewRecord;

    public AirconditionParam AirParam
    {
      get { return m_airParam; }
      set { }
    }

    public List<DetectSignal> LstSelectedSignal
    {
      get { return m_lstSelectedSignal; }
      set { }
    }

    public List<DetectSignal> LstAllSignal
    {
      get { return m_lstAllSignal; }
      set { }
    }

    public ObservableCollection<TableContent> TableContent
    {
      get { return m_TableContent; }
      set { }
    }

    public List<PreviewRecord> LstPreviewRecord
    {
      get { return m_lstPreviewRecord; }
      set { m_lstPreviewRecord = value; }
    }

    public DetectManage()
    {
      m_airParam = new AirconditionParam();
      m_airParam.m_SetupParam = new SetupParam();
      m_airParam.m_CtrlAttri = new DetectCtrlAttri();
      // The six flags pair by index with the six column numbers on the next line; only the first
      // flag starts on.
      m_airParam.m_CtrlAttri.m_bStat = new bool[] { true, false, false, false, false, false };
      m_airParam.m_CtrlAttri.m_nStatCol = new int[] { 2, 3, 4, 5, 6, 7 };
      m_airParam.m_CtrlAttri.m_nTotalStatSel = 3;

      m_lstSelectedSignal = new List<DetectSignal>();
      m_lstAllSignal = new List<DetectSignal>();
      m_TableContent = new ObservableCollection<TableContent>();
      m_lstPreviewRecord = new List<PreviewRecord>();

      this.m_bIsAnalysis = false;
    }

    /// <summary>
    /// Reports a change when no list is stored yet, when the counts differ, or when any position
    /// holds a different item under the != operator. For example, the same two signals in swapped
    /// order count as changed. It stores nothing; call SetAllSignal to keep the new list.
    /// </summary>
    public bool IsOriginSignalChanged(List<Signal> lstAllSignal)
    {
      bool bIsChanged = true;
      if (m_lstAllOriginSignal != null && lstAllSignal.Count == m_lstAllOriginSignal.Count)
      {
        bIsChanged = false;
        {
          for (int i = 0; i < lstAllSignal.Count; i++)
          {
            if (lstAllSignal[i] != m_lstAllOriginSignal[i])
            {
              bIsChanged = true;
              break;
            }
          }
        }
      }
      return bIsChanged;
    }

    public void SetAllSignal(List<Signal> lstAllSignal)
    {
      m_lstAllOriginSignal = lstAllSignal;
    }
    public void SetIsAnalysis(bool bIsAnalysis)
    {
      this.m_bIsAnalysis = bIsAnalysis;
    }

    /// <summary>
    /// The selection is copied first because CreateAllUseSignal clears m_lstSelectedSignal and
    /// disposes the wrappers it pointed to.
    /// </summary>
    public void InitAllValidSignal(bool bKeepSelectedSignal = false)
    {
      List<DetectSignal> lstSelectedSignal = new List<DetectSignal>();
      if (bKeepSelectedSignal)
      {
        foreach (DetectSignal ds in m_lstSelectedSignal)
        {
          lstSelectedSignal.Add(ds);
        }
      }

      CreateAllUseSignal();

      // Each kept entry is mapped to the new wrapper with the same OSignal. Entries with no match
      // in the rebuilt set are dropped.
      if (lstSelectedSignal.Count > 0)
      {
        m_lstSelectedSignal.Clear();
        foreach (DetectSignal ds1 in lstSelectedSignal)
        {
          foreach (DetectSignal ds2 in m_lstAllSignal)
          {
            if (ds1.OSignal == ds2.OSignal)
            {
              m_lstSelectedSignal.Add(ds2);
              break;
            }
          }
        }
      }

      InitStatTableRows();
    }

    /// <summary>
    /// SetAllSignal must have run first, because the origin list is read without a null check. The
    /// early returns leave both lists as they were.
    /// </summary>
    private void CreateAllUseSignal()
    {
      if (m_airParam.DetectFuncID == 0)
      {
        return;
      }

      if (m_lstAllOriginSignal.Count == 0)
      {
        return;
      }

      // The old wrappers are disposed before they are dropped. The selection is cleared too, since
      // it referenced them.
      foreach (DetectSignal ds in m_lstAllSignal)
        ds.Dispose();
      m_lstAllSignal.Clear();
      m_lstSelectedSignal.Clear();

      // Any ID other than 1 to 4 leaves both lists empty, because they were cleared above.
      switch (m_airParam.DetectFuncID)
      {
        case 1:     //压缩机： 裂纹文件
          {
            for (int i = 0; i < m_lstAllOriginSignal.Count; i++)
            {
              Signal os = m_lstAllOriginSignal[i];
              // Keeps signals with measure type 2 and signal type 1 or 3.
              if (os.GetMeasureType() == 2)
              {
                if (os.GetSignalType() == 1 || os.GetSignalType() == 3)
                {
                  DetectSignal ds = DetectSignal.CreateDetectSignal(os, this.AirParam);
                  m_lstAllSignal.Add(ds);
                }
              }
            }
          } break;

        case 2:     //变频器： 传递函数文件
          {
            for (int i = 0; i < m_lstAllOriginSignal.Count; i++)
            {
              Signal os = m_lstAllOriginSignal[i];
              if (os.GetMeasureType() == 0 && os.GetSignalType() == 1)
              {
                DetectSignal ds = DetectSignal.CreateDetectSignal(os, this.AirParam);
                m_lstAllSignal.Add(ds);
              }
            }
          }
          break;

        case 3:     //积分1： 积分文件
          {
            for (int i = 0; i < m_lstAllOriginSignal.Count; i++)
            {
              Signal os = m_lstAllOriginSignal[i];
              object args = null;
              object obj;
              // Cases 3 and 4 keep a signal only when the named parameter can be read and is true.
              // Signals without the parameter are skipped.
              if (os.GetParamValue("IsIntegral1", args, out obj))
              {
                bool bIsIntegral = (bool)obj;
                if (bIsIntegral)
                {
                  DetectSignal ds = DetectSignal.CreateDetectSignal(os, this.AirParam);
                  m_lstAllSignal.Add(ds);
                }
              }
            }
          }
          break;

        case 4:
          {
            for (int i = 0; i < m_lstAllOriginSignal.Count; i++)
            {
              Signal os = m_lstAllOriginSignal[i];
              object args = null;
              object obj;
              if (os.GetParamValue("IsIntegral2", args, out obj))
              {
                bool bIsIntegral = (bool)obj;
                if (bIsIntegral)
                {
                  DetectSignal ds = DetectSignal.CreateDetectSignal(os, this.AirParam);
                  m_lstAllSignal.Add(ds);
                }
              }
            }
          }
          break;
      }
    }

    public void PrepareSample()
    {
      foreach (DetectSignal ds in m_lstAllSignal)
      {
        ds.PrepareSample();
      }
    }

    public void RemoveAllLines()
    {
      m_lstSelectedSignal.Clear();
    }

    /// <summary>
    /// Finds the wrapper whose OSignal equals the signal and sets the run serial on it before
    /// selecting it. If nothing matches, nothing is added, but the rows are still rebuilt.
    /// </summary>
    public void AddLine(Signal signal, string runSerial)
    {
      foreach (DetectSignal ds in m_lstAllSignal)
      {
        if (signal == ds.OSignal)
        {
          ds.OSignalInfo.RunSerialNumber = runSerial;
          m_lstSelectedSignal.Add(ds);
          break;
        }
      }

      InitStatTableRows();
    }

    public void RemoveLine(Signal signal)
    {
      if (signal == null)
      {
        return;
      }

      // Matches by serial number, not by reference, and removes only the first match.
      DetectSignal removeSignalObj = m_lstSelectedSignal.Where(s => s.OSignalInfo.SerialNumber == signal.GetSerialNumber()).FirstOrDefault();
      if (removeSignalObj != null)
      {
        m_lstSelectedSignal.Remove(removeSignalObj);
      }

      InitStatTableRows();
    }

    /// <summary>
    /// Rows follow the order of m_lstAllSignal, not the order of selection. For example, with all
    /// signals [A,B,C] and selection [C,A], A gets Index 1 and C gets Index 2. Because of the
    /// break, a signal selected twice still gets one row. A wrapper with no TableContent gets no
    /// row.
    /// </summary>
    private void InitStatTableRows()
    {
      m_TableContent.Clear();
      int nRow = 0;
      foreach (DetectSignal ds1 in m_lstAllSignal)
      {
        foreach (DetectSignal ds2 in m_lstSelectedSignal)
        {
          if (ds1 == ds2 && ds1.TableContent != null)
          {
            ds1.TableContent.Index = nRow + 1;
            m_TableContent.Add(ds1.TableContent);
            nRow++;
            break;
          }
        }
      }
    }

    /// <summary>
    /// Stores one total for every wrapper in m_lstAllSignal, not only the selected ones. Each
    /// wrapper must therefore have a TableContent. m_strTotal[i] matches GetPreviewChnName()[i].
    /// </summary>
    public void AddPreviewRecord(string strWorkCondition, string strWorkCount)
    {
      int nChnCount = m_lstAllSignal.Count;
      if (nChnCount <= 0)
        return;
      PreviewRecord record = new PreviewRecord();
      record.m_strWorkCondition = strWorkCondition;
      record.m_strWorkCount = strWorkCount;
      record.m_strTotal = new string[nChnCount];
      for (int i = 0; i < nChnCount; i++)
      {
        record.m_strTotal[i] = m_lstAllSignal[i].TableContent.TotalValue;
      }
      m_lstPreviewRecord.Add(record);
    }

    public void ClearPreviewRecord()
    {
      m_lstPreviewRecord.Clear();
    }
    public void DelRecord(int nIndex)
    {
      m_lstPreviewRecord.RemoveAt(nIndex);
    }

    /// <summary>
    /// nNewIndex is read after the removal. For example, Move(0,2) on [r0,r1,r2] gives [r1,r2,r0].
    /// </summary>
    public void MoveRecord(int nOldIndex, int nNewIndex)
    {
      PreviewRecord record = m_lstPreviewRecord[nOldIndex];
      m_lstPreviewRecord.RemoveAt(nOldIndex);
      m_lstPreviewRecord.Insert(nNewIndex, record);
    }

    public List<string> GetPreviewChnName()
    {
      List<string> lstChnName = new List<string>();
      foreach (DetectSignal ds in m_lstAllSignal)
      {
        lstChnName.Add(ds.OSignal.GetName());
      }

      return lstChnName;
    }

    public List<string> GetPreviewChnUnit()
    {
      List<string> lstChnUnit = new List<string>();
      foreach (DetectSignal ds in m_lstAllSignal)
      {
        lstChnUnit.Add(ds.OSignal.GetUnit());
      }

      return lstChnUnit;
    }

    public void RespondChangeFilterParam()
    {
      foreach (DetectSignal ds in m_lstAllSignal)
      {
        ds.UpdateParam();
      }
    }

    public void RespondChangeAnalysisBlockSize()
    {
      foreach (DetectSignal ds in m_lstAllSignal)
      {
        // Each wrapper is given the current analysis point count from SetupParam before it
        // refreshes its parameters.
        ds.ChangeAnalysisBlockSize(m_airParam.m_SetupParam.m_nAnalysisPoints);
        ds.UpdateParam();
      }
    }


    public void RespondChangeDetectDataType()
    {
      foreach (DetectSignal ds in m_lstAllSignal)
      {
        ds.ChangeSignalSuffixName();
      }
    }

    /// <summary>
    /// Returns the first origin signal, or null when the list is empty.
    /// </summary>
    public Signal GetSignal()
    {
      Signal signal = null;
      if (m_lstAllOriginSignal.Count == 0)
      {
        return signal;
      }
      else
      {
        signal = m_lstAllOriginSignal[0];
        return signal;
      }
    }

    public void CalcAllSignalDataInAnalysis(int instantIndex, long start, long count)
    {
      foreach (DetectSignal ds in m_lstAllSignal)
      {
        ds.CalcSignalDataFromFile(instantIndex, start, count);
      }
    }

    public void CalcAllSignalTimeStat(int instantIndex, long start, long count)
    {
      foreach (DetectSignal ds in m_lstAllSignal)
      {
        ds.CalcTimeStat(instantIndex, start, count);
      }
    }

    public void ChangeTotalValue()
    {
      foreach (DetectSignal ds in m_lstAllSignal)
      {
        ds.ChangeTotalValue();
      }
    }
  }
}
