/*
 * Base for the grids that show voltage value error. Results are compared with their standard as a
 * relative error after correcting for the zero reading; when a multimeter is used, the comparison
 * is against the applied values in the template. Per-signal maximum and minimum values are kept
 * separately for positive and negative passes. Each calibration round can be backed up from the
 * grid into an XML document and later written row by row to an Excel sheet. InitializeGrid and
 * ClearBackupData discard that backup.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Algorithm;
using DORVAREN.Demarcate;
using ObdeVio;
using OfficeReport.Excel;
using DH.Windows.Forms;
using DH.Xml;
using Trace = System.Diagnostics.Trace;

namespace DORVAREN.Demarcate.VoltageValueError
{
	/// <summary>
	/// 电压值误差的数据网格显示助手
	/// </summary>
	abstract class VoltageValueGridDisplayHelper : AGridDisplayHelper<int,float>
	{
		public bool IsBatchDemarcating
		{ get; set;}

		public VoltageValueGridDisplayHelper()
		{
			StandardDiffVisible = false;
			IsBatchDemarcating = false;
		}

		#region 填写统计值
		/// <summary>
		/// 填写统计值
		/// </summary>
		public abstract void FillStatResult();
		#endregion


		private bool _allowReversedDemarcating = true;
		/// <summary>
		/// 是否允许反向标定
		/// </summary>
		public bool AllowReversedDemarcating
		{
			get { return _allowReversedDemarcating; }
			set { _allowReversedDemarcating = value; }
		}

		/// <summary>
		/// 零点测量值
		/// </summary>
		protected float m_zeroResult;

		/// <summary>
		/// Has no documentation comment, unlike the buffers below.
		/// </summary>
		public List<KeyValuePair<int, int>> VlotageZeroMeasure = new List<KeyValuePair<int, int>>();

		/// <summary>
		/// 最大统计值
		/// </summary>
		protected Dictionary<string, DecmarcateStatPair> m_negativeBuffer =
			new Dictionary<string, DecmarcateStatPair>();

		protected Dictionary<string, DecmarcateStatPair> m_positiveBuffer =
			new Dictionary<string, DecmarcateStatPair>();

		protected string UnitName
		{
			get
			{
				// The header suffix is empty when the unit is hidden, otherwise "(mV)".
				if (!_unitNameVisible)
				{
					return string.Empty;
				}

				return "(mV)";
			}
		}

		private bool _unitNameVisible = true;

		/// <summary>
		/// 是否标记显示单位的表头
		/// </summary>
		public bool UnitNameVisible
		{
			get { return _unitNameVisible; }
			set { _unitNameVisible = value; }
		}

		/// <summary>
		/// 是否显示
		/// </summary>
		public bool StandardDiffVisible { get; set; }

		#region 结果精度

		private int _resultPrecision = 2;

		/// <summary>
		/// 结果精度
		/// </summary>
		public int ResultPrecision
		{
			get { return _resultPrecision; }
			set { _resultPrecision = value; }
		}
		#endregion

		#region 误差精度

		private int _errorPrecision = 3;

		/// <summary>
		/// 误差精度
		/// </summary>
		public int ErrorPrecision
		{
			get { return _errorPrecision; }
			set { _errorPrecision = value; }
		}

		#endregion

		private double m_Vir = 0;

		/// <summary>
		/// 静电标校电压
		/// </summary>
		public double Vir
		{
			get { return m_Vir; }
			set { m_Vir = value; }
		}

		/// <summary>
		/// 格式化字符串
		/// </summary>
		protected string ResultCellValueFormat
		{
			// Builds a composite format from the precision: precision 2 gives "{0:F2}", which
			// shows 3.14159 as 3.14.
			get { return "{0:F" + _resultPrecision + "}"; }
		}

		/// <summary>
		/// 格式化字符
		/// </summary>
		protected string ErrorCellValueFormat
		{
			get { return "{0:F" + _errorPrecision + "}"; }
		}

        #region 公有变量
        private int _standardCount;

        public int StandardCount
        {
            get { return _standardCount; }
            set { _standardCount = value; }
        }

        private int _standardIndex = -1;

        public int StandardIndex
        {
            get { return _standardIndex; }
            set { _standardIndex = value; }
        }
		#endregion

        public override void InitializeGrid()
        {
            // Re-initialising the grid also discards backed-up rounds, so an export afterwards
            // writes nothing.
            _backupContainer = null;
            base.InitializeGrid();
        }

        public void ClearBackupData()
        {
            _backupContainer = null;
        }
		#region 备份第一次标定的数据

		private XmlDocument _backupContainer;

		/// <summary>
		/// 备份第一次标定的数据

		/// </summary>
		public virtual void BackupDecmarcateResult(int demarcateBatch)
		{
			// The root element is created on the first backup; every later call appends a further
			// round under it.
			if (_backupContainer == null)
			{
				//首先建立一个备份容器

				_backupContainer = new XmlDocument();
				var element = _backupContainer.CreateElement("DemarcateResult");
				_backupContainer.AppendChild(element);
			}

			XmlNode resultNode = _backupContainer.ChildNodes[0];
			XmlElement loopNode = _backupContainer.CreateElement("DemarcateLoop");
			// Each round carries the batch number it was called with, in its Code value.
			loopNode.WriteValue("Code", demarcateBatch);

			for (int i = 0; i < DataGrid.Rows.Count; i++)
			{
				XmlElement rowNode = _backupContainer.CreateElement("Row");

				foreach (DataGridViewCell cell in DataGrid.Rows[i].Cells)
				{
					//是否显示
					if (DataGrid.Columns[cell.ColumnIndex].Visible)
					{
						XmlElement item = _backupContainer.CreateElement("Cell");

						string strText = cell.Value == null ? string.Empty : cell.Value.ToString();

						if (string.IsNullOrEmpty(strText))
						{
							strText = string.Empty;
						}

						// 内容带有括号时只保留括号内的部分
						if (strText.IndexOf("(", StringComparison.Ordinal) != -1)
						{
							int start = strText.IndexOf("(", StringComparison.Ordinal);
							int end = strText.IndexOf(")", StringComparison.Ordinal);
							strText = strText.Substring(start + 1, end - start - 1);
						}

						item.WriteValue("Value", strText);
						// The text colour is saved as an ARGB integer, so a red result stays red
						// in the export.
						item.WriteValue("Color", 
                          cell.Style.ForeColor.ToArgb());
						rowNode.AppendChild(item);
					}
				}
				loopNode.AppendChild(rowNode);
			}
			resultNode.AppendChild(loopNode);
		}

		/// <summary>
		/// 导出备份的结果

		/// </summary>
		/// <param name="excelFile"></param>
		/// <param name="sheetName"></param>
		/// <param name="nRowIndex"></param>
		/// <returns></returns>
		public virtual int ExportBackupDemarcateResult(DemarcateExport excelFile, string sheetName, int nRowIndex)
		{
			// With no backup the row index comes back unchanged, so the caller continues writing
			// at the same place.
			if (_backupContainer == null)
			{
				return nRowIndex;
			}

			XmlNodeList xnlLoops = _backupContainer.SelectNodes("descendant::DemarcateLoop");

			if (xnlLoops == null || xnlLoops.Count < 1)
			{
				return nRowIndex;
			}

			// Rows are written consecutively across all rounds: two rounds of three rows starting
			// at 5 fill rows 5 to 10 and return 11.
			int index = nRowIndex;
			foreach (XmlNode loopNode in xnlLoops)
			{
				foreach (XmlNode rowNode in loopNode.ChildNodes)
				{
					ExportRow(rowNode, excelFile, sheetName, index);
					index++;
				}
			}

			return index;
		}

		private void ExportRow(XmlNode rowNode, DemarcateExport excelFile, string sheetName, int rowIndex)
		{
			// Cells start at column 1, in the order they were backed up, each centred in size 11
			// font with its saved colour.
			int colIndex = 1;

			foreach (XmlNode cellNode in rowNode.ChildNodes)
			{
				string text = cellNode.ReadString("Value", "");
				int color = cellNode.ReadInt32("Color", 0);

				var clr = Color.FromArgb(color);

                excelFile.SetValue(rowIndex, colIndex, text);

                excelFile.SetFontStyle(rowIndex, colIndex, OfficeReport.Excel.HorizontalAlignment.Center,
                    VerAlignment.Center, -1, -1, clr.ToArgb(),
                    11, "", false, true);

				colIndex++;

			}
		}
		#endregion

		#region Overrides of AGridDisplayHelper

		/// <summary>
		/// 填写标定结果

		/// </summary>
		/// <param name="signal"></param>
		/// <param name="measureValue"></param>
		public override void FillGrid(Signal signal, float measureValue)
		{
			//处理显示统计结果
			if (ShowStat)
			{
				Trace.WriteLine("填写统计值");
				FillStatResult();
			}
		}

		protected void DecmarcateStat(int machineId, int channelId,string signalId,float measureValue)
		{
			// Positive and negative passes keep separate statistics, chosen by IsNegative.
			Dictionary<string, DecmarcateStatPair> buffer = IsNegative ? m_negativeBuffer : m_positiveBuffer;

			// The first value for a signal becomes both its maximum and its minimum.
			if (!buffer.ContainsKey(signalId))
			{
				DecmarcateStatPair pair = new DecmarcateStatPair();
				pair.ChannelId = channelId;
				pair.MachineId = machineId;
				pair.Max = measureValue;
				pair.Min = measureValue;

				buffer.Add(signalId, pair);
			}

			DecmarcateStatPair stat = buffer[signalId];

			// In absolute mode, magnitudes are compared. For readings -3 then 2, Max stays -3 and
			// Min becomes 2, whereas the plain comparison gives Max 2 and Min -3.
			if (DemarcateEnv.UsingAbsoluteValueStat)
			{
				if (Math.Abs(measureValue) >= Math.Abs(stat.Max))
				{
					stat.Max = measureValue;
				}
				if (Math.Abs(measureValue) < Math.Abs(stat.Min))
				{
					stat.Min = measureValue;
				}
			}
			else
			{
				if (measureValue >= stat.Max)
				{
					stat.Max = measureValue;
				}
				if (measureValue < stat.Min)
				{
					stat.Min = measureValue;
				}
			}
			// The pair is written back to the buffer, which keeps the update if DecmarcateStatPair
			// is a value type.
			buffer[signalId] = stat;
		}

		public virtual void ClearBuffer()
		{
			m_positiveBuffer.Clear();
			m_negativeBuffer.Clear();
		}

		#endregion

		#region Overrides of AGridDisplayHelper

		/// <summary>
		/// 清除网格内容

		/// </summary>
		public override void ClearGrid()
		{
			// Removes every row, unlike the nonlinear helper, which only blanks the cells.
			DataGrid.Rows.Clear();
		}

		#endregion

		#region 重载


		protected void CalcDecmarcateError(float measureValue, ref float fltError, ref bool IsLegal, ref float revisoryStandard)
		{
			// With a multimeter, the error is measured against the applied value for this
			// standard, read from the template entry whose Scope matches DemarcatingScope. If no
			// entry matches, the first entry is used.
			if (DemarcateEnv.Instance.HardWare.IsUseMultimeter()) //交流采样
			{

				//求出对应量值的调整值
				int scopeIndex = 0;
				int i = 0;
				for (i = 0; i < Template.Count; i++)
				{
					if (Template[i].Scope == DemarcatingScope)
					{
						scopeIndex = i;
						break;
					}
				}

				// RevisoryStandards holds the positive applied values followed by the negative
				// ones, so the zero offset is the first value, or the middle one for a negative
				// pass.
				float tolerance = Template[scopeIndex].RevisoryStandards[0];

				if (IsNegative)
				{
					tolerance = Template[scopeIndex].RevisoryStandards[Template[scopeIndex].RevisoryStandards.Count / 2];
				}

				revisoryStandard = DemarcatingStandard;
				int j, index;
				for (j = 0; j < Template.Count; j++)
				{
					if (Template[j].Scope == DemarcatingScope)
					{
						index = -1;
						// The position of the standard's magnitude, moved into the negative half
						// for a negative pass: with Standards {0, 500, 1000}, -500 uses index 1 +
						// 3 = 4. When that index is out of range, the nominal standard is kept.
						index = Template[j].Standards.IndexOf(Math.Abs(DemarcatingStandard));
						if (IsNegative)
						{
							index += Template[j].Standards.Count;
						}
						if (index >= 0 && index < Template[j].RevisoryStandards.Count)
						{
							revisoryStandard = Template[j].RevisoryStandards[index];
						}
					}
				}
				float measureValue_show = (float)Math.Round(measureValue, ResultPrecision);
				float m_zeroResult_show = (float)Math.Round(m_zeroResult, ResultPrecision);
				float m_revisoryValue_show = (float)Math.Round(revisoryStandard, ResultPrecision);

				float m_tolerance_show = (float)Math.Round(tolerance, ResultPrecision);
				if (!DemarcateEnv.Instance.HardWare.IsUseMultimeter())
				{
					m_tolerance_show = 0F;
				}
				// A formula configured for the item replaces the built-in error calculation and
				// receives the rounded values as named parameters.
				string strFormula = DemarcateFormula.Read(this.DemarcateItem.Name);
				if (strFormula.Trim().Length < 1)
				{
					// Built-in formula: with measure 1000.6, zero 0.2, applied 1000.3 and offset
					// 0.1, the error is (1000.4 - 1000.2) / 1000.2 ≈ 0.0002.
					float fltRevisoryDiff = m_revisoryValue_show - m_tolerance_show;
					float fltMeasureDiff = measureValue_show - m_zeroResult_show;

					fltError = (fltMeasureDiff - fltRevisoryDiff) / fltRevisoryDiff;
				}
				else
				{
					fltError = FormulaParser.Execute(strFormula, new FormulaParameter("@MeasureStandard", measureValue_show),
						new FormulaParameter("@MeasureZero", m_zeroResult_show),
						new FormulaParameter("@RevisoryStandard", m_revisoryValue_show),
						new FormulaParameter("@StandardZero", m_tolerance_show),
						new FormulaParameter("@DemarcatingScope", DemarcatingScope));
				}
				// The result is legal when the magnitude of the error is at most Precision; the
				// revisory standard is returned rounded for display.
				IsLegal = Math.Abs(fltError) <= Precision;
				revisoryStandard = (float)Math.Round(revisoryStandard, ResultPrecision);


			}
			else
			{
				// AC readings are compared with the standard directly, without a zero correction;
				// AC sources other than Agilent or internal leave the outputs unchanged.
				if (DemarcateItem.UseAC)
				{
					if (SignalSourceHelper.GetSignalSourceType() == SignalSourceType.Agilent)
					{
						float measureValue1 = (float)Math.Round(measureValue, ResultPrecision);
						float standardValue1 = (float)Math.Round(DemarcatingStandard, ResultPrecision);
						fltError = (measureValue1 - standardValue1) / standardValue1;
						IsLegal = (Math.Abs(fltError) > Precision ? 0 : 1) != 0;
					}
					else if (SignalSourceHelper.GetSignalSourceType() == SignalSourceType.Inside)
					{
						float measureValue1 = (float)Math.Round(measureValue, ResultPrecision);
						// For the internal source the standard is divided by √2 before comparing:
						// 1000 becomes about 707.1.
						float standardValue1 = (float)(Math.Round(DemarcatingStandard, ResultPrecision) / Math.Sqrt(2));
						fltError = (measureValue1 - standardValue1) / standardValue1;
						IsLegal = (Math.Abs(fltError) > Precision ? 0 : 1) != 0;
					}
				}
				else
				{
					// DC: the zero-corrected reading is compared with the standard, so a standard
					// of 500, a reading of 500.7 and a zero of 0.2 give (500.7 - 0.2 - 500) / 500
					// = 0.001.
					float measureValue1 = (float)Math.Round(measureValue, ResultPrecision);
					float zeroResult1 = (float)Math.Round(m_zeroResult, ResultPrecision);
					float standardValue1 = (float)Math.Round(DemarcatingStandard, ResultPrecision);
					fltError = (measureValue1 - zeroResult1 - standardValue1) / standardValue1;
					IsLegal = (Math.Abs(fltError) > Precision ? 0 : 1) != 0;
				}

			}
		}
        #endregion
    }

}
