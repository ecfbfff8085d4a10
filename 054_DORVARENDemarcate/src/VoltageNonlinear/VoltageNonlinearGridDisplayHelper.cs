/*
 * Base for the grids that show nonlinear voltage error, keyed by signal serial number. FillGrid
 * stores the averaged readings for each standard and the zero reading. PrepareAbstractValues draws
 * a straight line from the zero point to the full-scale point using the applied source values in
 * RevisoryValues. UpdateMaxError compares each reading with that line and keeps the largest error
 * per channel, which ShowError formats. The calibration handler drives the public fields directly:
 * the status, the completed-channel count and the switch flag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Algorithm;
using DORVAREN.Demarcate;
using ObdeVio;
using DH.Windows.Forms;

namespace DORVAREN.Demarcate.VoltageNonlinear
{
	/// <summary>
	/// 电压非线性误差的网格助手
	/// </summary>
	abstract class VoltageNonlinearGridDisplayHelper : AGridDisplayHelper<int, int>
	{
        /// <summary>
        /// Null until a run starts and again after Reset; the handler creates it from Standards.
        /// </summary>
        public NonlinearDecmarcateStatus m_decmarcateStatus;

        /// <summary>
        /// Number of channels that have finished the current standard; the handler moves to the
        /// next standard once this reaches the selected channel count.
        /// </summary>
        public int m_completedChnCount;

		#region 视图显示内容

		/// <summary>
		/// 保存标定数据
		/// </summary>
		protected List<int> m_Standards = new List<int>();

		public List<int> Standards
		{
			get { return m_Standards; }
			set
			{
				m_Standards = value;
			    // m_maxStandard becomes the largest value in the list, for example 1000 for {0,
			    // 200, 500, 1000}; an empty list leaves it unchanged.
			    if (value.Count > 0)
			    {
			        m_maxStandard = value[0];
			        for (int i = 1; i < value.Count; i++)
			        {
			            if (value[i] > m_maxStandard)
			            {
			                m_maxStandard = value[i];
			            }
			        }
			    }
			}
		}
        public int m_maxStandard;

		/// <summary>
		/// Applied source value for each nominal standard, filled by the handler on every source
		/// switch; PrepareAbstractValues needs an entry for each standard of the pass.
		/// </summary>
		private Dictionary<int, float> m_RevisoryValues = new Dictionary<int, float>();

		/// <summary>
		/// 调整系数
		/// </summary>
		public Dictionary<int, float> RevisoryValues
		{
			get { return m_RevisoryValues; }
		}
		#endregion

		public bool m_switchStandard = true;
		/// <summary>
		/// Per-serial zero reading, plus two maps from standard to value: the straight-line values
		/// and the raw averaged readings.
		/// </summary>
		public Dictionary<string, float> m_zeroResult = new Dictionary<string, float>();
		public Dictionary<string, Dictionary<int, float>> m_abstractBuffer = new Dictionary<string, Dictionary<int, float>>();
		public Dictionary<string, Dictionary<int, float>> m_measureBuffer = new Dictionary<string, Dictionary<int, float>>();

        public void Reset()
        {
            // Clears the run state only; RevisoryValues and m_maxError are kept, and m_maxError is
            // cleared by ClearGrid.
            m_decmarcateStatus = null;
            m_measureBuffer.Clear();
            m_abstractBuffer.Clear();
            m_zeroResult.Clear();
        }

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


		/// <summary>
		/// 背景色为空

		/// </summary>
		/// <param name="rowIndex"></param>
		protected void SetBackgroundEmpty(int rowIndex)
		{
			for (int j = 0; j < DataGrid.Columns.Count; j++)
			{
				DataGrid.Rows[rowIndex].Cells[j].Style.BackColor = Color.White;
			}
		}

		public override void FillGrid(Signal signal, float measureValue)
		{
			string serial = signal.GetSerialNumber();

			// The reading at the zero standard is kept separately, because the later standards are
			// corrected by it.
			if (DemarcatingStandard == 0)
			{
				if (m_zeroResult.ContainsKey(serial))
				{
					m_zeroResult[serial] = measureValue;
				}
				else
				{
					m_zeroResult.Add(serial, measureValue);
				}
			}


			if (!m_measureBuffer.ContainsKey(serial))
			{
				m_measureBuffer.Add(serial, new Dictionary<int, float>());
			}

			Dictionary<int, float> buffer = m_measureBuffer[serial];
			if (buffer.ContainsKey(DemarcatingStandard))
			{
				buffer[DemarcatingStandard] = measureValue;
			}
			else
			{
				buffer.Add(DemarcatingStandard, measureValue);
			}

			m_measureBuffer[serial] = buffer;

            // Without a zero row, finishing the zero standard counts the channel as completed
            // here.
            if (!DemarcateItem.ShowZeroStandard && DemarcatingStandard == 0)
		    {
                m_completedChnCount++;
		    }
		}

		protected Dictionary<int, float> PrepareAbstractValues(Signal signal, float measureValue)
		{
			var serial = signal.GetSerialNumber();

			// Zero-corrected result, with both values rounded first: for example, 1000.456 and
			// 0.204 at precision 2 give 1000.46 - 0.20 = 1000.26.
			float result = (float)(Math.Round(measureValue, ResultPrecision) - Math.Round(m_zeroResult[serial], ResultPrecision));
			if (!m_abstractBuffer.ContainsKey(serial))
			{
				m_abstractBuffer.Add(serial, new Dictionary<int, float>());
			}


			Dictionary<int, float> buffer = m_abstractBuffer[serial];
			if (buffer.ContainsKey(DemarcatingStandard))
			{
				buffer[DemarcatingStandard] = result;
			}
			else
			{
				buffer.Add(DemarcatingStandard, result);
			}

			m_abstractBuffer[serial] = buffer;

			//更新被标定通道的零点和满度

			float zeroValue = 0f;
			float max = 0f;

			//右零点

			float maxStandard = 0f;
			// Finds two applied values: the one at the zero standard (stored in max) and the one
			// at the largest standard of the pass in its direction (stored in zeroValue). Negative
			// passes use negated standards.
			for (int i = 0; i < m_Standards.Count; i++)
			{
				int srd = m_Standards[i];
				if (m_decmarcateStatus.IsNegative)
					srd *= -1;
				if (srd == 0)
				{
					max = RevisoryValues[srd];
				}
				else if (m_decmarcateStatus.IsNegative)
				{
					if (srd < maxStandard)
					{
						maxStandard = srd;
						zeroValue = RevisoryValues[srd];
					}
				}
				else
				{
					if (srd > maxStandard)
					{
						maxStandard = srd;
						zeroValue = RevisoryValues[srd];
					}
				}
			}

			for (int i = 0; i < m_Standards.Count; i++)
			{
				int srd = m_Standards[i];
				if (m_decmarcateStatus.IsNegative)
					srd *= -1;

				float rv = RevisoryValues[srd];
				// Scales the line so it is 0 at zero and equals result at full scale: with result
				// 1000, applied 0.5 at zero and 1000.5 at full, a standard applied as 500.5 gives
				// 1000 × 500 / 1000 = 500.
				float ar = result * (rv - max) / (zeroValue - max);

				if (buffer.ContainsKey(srd))
				{
					buffer[srd] = ar;
				}
				else
				{
					buffer.Add(srd, ar);
				}
			}

			return buffer;
		}

		/// <summary>
		/// The largest nonlinear error of each channel (by serial number), shown in the grid's error cells.
		/// </summary>
		protected readonly Dictionary<string, float> m_maxError = new Dictionary<string, float>();

		/// <summary>
		/// Keeps in m_maxError the largest nonlinear error of the pass (positive or negative) that the current
		/// standard ends: for each non-zero standard measured, the zero-corrected reading less the straight line
		/// through the zero and full-standard readings (PrepareAbstractValues), as a fraction of the
		/// full-standard result. Nothing until the current standard is the pass's full standard.
		/// </summary>
		protected void UpdateMaxError(Signal signal, float measureValue)
		{
			string serial = signal.GetSerialNumber();
			// Runs only at the pass's full standard, when the zero and the measured readings for
			// this channel exist.
			if (m_decmarcateStatus == null || m_maxStandard == 0 || Math.Abs(DemarcatingStandard) != m_maxStandard
				|| !m_zeroResult.ContainsKey(serial) || !m_measureBuffer.ContainsKey(serial))
			{
				return;
			}
			Dictionary<int, float> line = PrepareAbstractValues(signal, measureValue);
			float full = line[DemarcatingStandard];
			Dictionary<int, float> measured = m_measureBuffer[serial];
			foreach (int standard in m_Standards)
			{
				int srd = m_decmarcateStatus.IsNegative ? -standard : standard;
				if (srd == 0 || !measured.ContainsKey(srd) || !line.ContainsKey(srd))
				{
					continue;
				}
				float reading = (float)(Math.Round(measured[srd], ResultPrecision) - Math.Round(m_zeroResult[serial], ResultPrecision));
				// Relative error against the full-scale result: a corrected reading of 500.5
				// against a line value of 500, with full 1000, gives 0.0005; a zero full value
				// gives 0.
				float err = full == 0 ? 0f : (reading - line[srd]) / full;
				// Keeps the error with the largest magnitude, along with its sign.
				if (!m_maxError.ContainsKey(serial) || Math.Abs(err) > Math.Abs(m_maxError[serial]))
				{
					m_maxError[serial] = err;
				}
			}
		}

		public override void ClearGrid()
		{
			m_maxError.Clear();
			// Column 0 is left untouched; the other cells are blanked and set back to black text.
			for (int i = 0; i < DataGrid.Rows.Count; i++)
			{
				for (int j = 1; j < DataGrid.Columns.Count; j++)
				{
					DataGrid.Rows[i].Cells[j].Value = String.Empty;
					DataGrid.Rows[i].Cells[j].Style.ForeColor = Color.Black;
				}
			}
		}

		/// <summary>
		/// Shows a nonlinear error (a fraction) in percent with ErrorPrecision decimals, red when it
		/// exceeds Precision (a fraction, as the voltage value error compares it).
		/// </summary>
		protected void ShowError(DataGridViewCell cell, float err)
		{
			// A fraction is shown in percent: with ErrorPrecision 3, an error of 0.0005 appears as
			// 0.05, and it turns red when 0.0005 exceeds Precision.
			cell.Value = Math.Round(err * 100, ErrorPrecision).ToString();
			cell.Style.ForeColor = Math.Abs(err) > Precision ? Color.Red : Color.Black;
		}
	}
}
