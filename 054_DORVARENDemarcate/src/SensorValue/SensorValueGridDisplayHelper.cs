  /*
   * Lays out and fills a WinForms grid for sensor calibration, with one row per standard value of
   * each template frequency. Its columns hold the frequency, the standard, the reference reading,
   * this system's reading and the sensor ratio. InitializeGrid builds the columns and rows and
   * hides the two reading columns, and ClearGrid blanks the computed cells. The list form of
   * FillGrid writes results into the row matched to the frequency and standard being calibrated,
   * using decimal counts from ExtendParameter, which must be set first. The single-value FillGrid
   * and MarkDecmarcating do nothing.
   */
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows.Forms;

  using ObdeVio;
  using DORVAREN.Demarcate;
  using DORVAREN.Demarcate.Properties;
  using Algorithm;

  namespace DORVAREN.Demarcate.SensorValue
  {
    /// <summary>
    /// 表格显示
    /// </summary>
    sealed class SensorValueGridDisplayHelper : AGridDisplayHelper<int, float>
    {
      #region 列头
      /// <summary>
      /// Column indices; they must follow the order in which InitializeGrid adds the columns.
      /// </summary>
      public const int COL_REF_FREQUENCY = 0; //参考点的频率
      public const int COL_REF_STANDARD = 1; //参考点值
      public const int COL_REF_VALUE = 2; //参考标定仪当前值
      public const int COL_CAL_VALUE = 3; //本系统当前值
      public const int COL_CAL_SENSOR = 4; //传感器值
      #endregion 列头

      /// <summary>
      /// Supplies MeasurePrecision and ResultPrecision for FillGrid, so it must be set before
      /// results are filled.
      /// </summary>
      SensorValueTemplateExtendParameter m_extendParameter;
      /// <summary>
      /// 当前扩展参数
      /// </summary>
      public SensorValueTemplateExtendParameter ExtendParameter
      {
        set { m_extendParameter = value; }
        get { return m_extendParameter; }
      }
      public SensorValueGridDisplayHelper()
      {
      }

      #region 重载函数
      /// <summary>
      /// 初始化表格
      /// </summary>
      public override void InitializeGrid()
      {
        #region 新增
        // Rows, spanned-row entries and columns are all cleared, so a second call rebuilds the
        // grid from scratch.
        this.DataGrid.Rows.Clear();
        this.DataGrid.DictorySpanRows.Clear();
        this.DataGrid.Columns.Clear();
        this.DataGrid.Columns.Add(CreateTextBoxColumn("ColRefFreq",//频率
                                                      MultiLanguage.GetText(35527)));
        this.DataGrid.Columns.Add(CreateTextBoxColumn("ColRefAcceleration", //标准值
                                                      MultiLanguage.GetText(35528)));
        this.DataGrid.Columns.Add(CreateTextBoxColumn("ColReferenceValue", //参考值
                                                      MultiLanguage.GetText(35529)));
        this.DataGrid.Columns.Add(CreateTextBoxColumn("ColCalibrateValue", //标定值
                                                      MultiLanguage.GetText(35530)));
        this.DataGrid.Columns.Add(CreateTextBoxColumn("ColCalSensor",//传感器
                                                      MultiLanguage.GetText(35531)));
        for (int i = 0; i < this.DataGrid.Columns.Count; i++)
        {
          this.DataGrid.AddAutoWidthColumn(i);
        }
        #endregion

        #region 标定频点
        // With no template, the grid keeps only its columns.
        if (Template != null && Template.Count > 0)
        {
          List<Channel.HardChannel> ranges = DemarcateEnv.Instance.UsefullChannels();
          int count = this.DataGrid.Rows.Count;
          string str;
          float value;
          foreach (MeasureRange<int, float> item in this.Template)
          {
            count = this.DataGrid.Rows.Count;
            foreach (float standard in item.Standards)
            {
              value = (float)standard;
              str = value.ToString();
              // Only frequency and standard are filled; the other three cells stay empty until
              // FillGrid. For example, frequency 160 with standards 1 and 10 gives two rows, both
              // showing 160.
              this.DataGrid.Rows.Add(new object[]{item.Scope, str});
              //在Tag中保存准确值
              this.DataGrid.Rows[this.DataGrid.RowCount - 1].Tag = str;
            }
          }
        }
        #endregion 标定频点
        //隐藏需要计算的列
        DataGrid.Columns[COL_REF_VALUE].Visible = false;
        // Of the computed columns, only the sensor ratio stays visible.
        DataGrid.Columns[COL_CAL_VALUE].Visible = false;
        this.DataGrid.ResizeColumn();
        this.DataGrid.ClearSelection();
      }
      /// <summary>
      /// 清空表格
      /// </summary>
      public override void ClearGrid()
      {
        //清空内容，避免没有重新计算直接输出默认值
        for (int i = 0; i < this.DataGrid.Rows.Count; i++)
        {
          this.DataGrid.Rows[i].Cells[COL_REF_VALUE].Value = string.Empty;
          this.DataGrid.Rows[i].Cells[COL_CAL_VALUE].Value = string.Empty;
          this.DataGrid.Rows[i].Cells[COL_CAL_SENSOR].Value = string.Empty;
        }
      }
      /// <summary>
      /// 填充单个测量值
      /// </summary>
      /// <param name="signal">信号</param>
      /// <param name="measureValue">测量值</param>
      public override void FillGrid(Signal signal, float measureValue)
      {
        //不需要，单个还是多个都按数组
      }
      /// <summary>
      /// 标记成正在标定(会自动刷新)
      /// </summary>
      /// <param name="machineId">测点</param>
      /// <param name="channelId">通道</param>
      public override void MarkDecmarcating(int machineId, int channelId)
      {
        //暂时不需要，有批量的。
      }
      /// <summary>
      /// 填充测量值
      /// </summary>
      /// <param name="signal">信号</param>
      /// <param name="measureValue">多个测量值，第1个为参考值 第2个为测试值</param>
      public override void FillGrid(Signal signal, List<float> measureValue)
      {
        // Needs both the reference reading at index 0 and the test reading at index 1.
        if (measureValue.Count < 2)
        {
          return;
        }
        // The row is found by the frequency and standard now being calibrated. If no row matches,
        // nothing is written.
        int rowIndex = FindRowIndex(DemarcatingStandard);
        if (rowIndex < 0 || rowIndex > DataGrid.Rows.Count - 1)
        {
          return;
        }
        DataGridViewRow row = this.DataGrid.Rows[rowIndex];
        double factor = 1.0;
        TimeSignal tSignal = signal as TimeSignal;
        object value;
        // A TransFactor parameter on a time signal scales the reference reading; any other signal
        // uses 1.
        if (tSignal != null && tSignal.GetParamValue("TransFactor", null, out value))
        {
          factor = (double)value;
        }
        // Builds a format such as {0:F3} for precision 3, so 1.23456 shows as 1.235.
        string strPrecision = "{0:F" + m_extendParameter.MeasurePrecision + "}";
        float valueRef = (float)(measureValue[0] * factor);
        row.Cells[COL_REF_VALUE].Value = string.Format(strPrecision, valueRef);
        float valueTest = measureValue[1];
        row.Cells[COL_CAL_VALUE].Value = string.Format(strPrecision, valueTest);
        float sensor = 0;
        // With a reference at or near zero the ratio stays 0 instead of being divided.
        if (Math.Abs(valueRef) > 1e-9)
        {
          // The ratio uses the unscaled reference: with reference 2, factor 10 and test 4, the
          // grid shows 20 as reference and 2 as ratio.
          sensor = (float)(valueTest / measureValue[0]);
        }
        string strResultPrecision = "{0:F" + m_extendParameter.ResultPrecision + "}";
        row.Cells[COL_CAL_SENSOR].Value = string.Format(strResultPrecision, sensor);
      }
      #endregion 重载函数

      #region 查找行号
      /// <summary>
      /// Returns the first row of the frequency being calibrated (DemarcatingScope) whose Tag text
      /// equals the standard's ToString() and whose column 1 parses to the same value, or -1 if
      /// there is none.
      /// </summary>
      private int FindRowIndex(float fltStandard)
      {
        int findIndex = -1;
        for (int i = 0; i < DataGrid.Rows.Count; i++)
        {
          string tag = (string)DataGrid.Rows[i].Tag;
          // Tag holds the standard's text from InitializeGrid, so the same ToString formatting
          // must match, and the frequency cell must equal DemarcatingScope.
          if (tag == fltStandard.ToString() && DemarcatingScope.Equals(DataGrid.Rows[i].Cells[COL_REF_FREQUENCY].Value))
          {
            float tmps = 0;
            try
            {
              object val = DataGrid.Rows[i].Cells[1].Value;
              // A standard cell that cannot be converted skips the row.
              tmps = Convert.ToSingle(val);
            }
            catch (Exception)
            {
              continue;
            }
            // The difference must be below 1e-19, which for standards of ordinary size means equal
            // values; 10 and 10.000001 do not match.
            if (Math.Abs(tmps - fltStandard) < 1e-19)
            {
              findIndex = i;
              break;
            }
          }
        }
        return findIndex; //没有找到
      }
      #endregion 查找行号
    }
  }
