/*
 * Surface proxy whose test surfaces come from a user-edited table. Row 0 holds each column's area
 * and row 1 its measure-point count, and column 0 is skipped. Editing row 1 saves the table and
 * rebuilds the input items from the point counts; editing row 0 only saves it. The table is loaded
 * from the group on initialization and on selection updates, and replaced by a new one when
 * SurfaceCount changes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using ObdeVio;

namespace Algorithm
{
	public class SurfaceCustomProxy: BaseSurfaceProxy
	{
		private DataTable settupTable;

		public SurfaceCustomProxy()
		{
			IsJoinCalculate = true;
			IsCorrectionNoiseDisplayed = false;
			IsCorrectionVolumnDisplayed = false;
		}
		public override void OnInitialization()
		{
			base.OnInitialization();
			SettupTable = Group.LoadSurfaceTable(IsScan);
			InternalUpdatePoints();
		}
		public override bool IsLdVisible
		{
			get
			{
				return true;
			}
		}

		private bool IsScan
		{
			get
			{
				// The scan-surface ID selects the scan variant of the table.
				return ID == Results.CustomScanSurface;
			}
		}

		public override void UpdateSelectedStatus()
		{
			base.UpdateSelectedStatus();
			SettupTable = Group.LoadSurfaceTable(IsScan);
			InternalUpdatePoints();
		}

		public DataTable SettupTable
		{
			get
			{
				return settupTable;
			}
			set
			{
				if (settupTable != value)
				{
					settupTable = value;
					if (settupTable != null)
					{
						// Removed before adding, so the handler is attached once to the new table.
						settupTable.RowChanged -= settupTable_RowChanged;
						settupTable.RowChanged += settupTable_RowChanged;
					}
					OnPropertyChanged("SettupTable");
				}
			}
		}

		protected void settupTable_RowChanged(object sender, DataRowChangeEventArgs e)
		{
			try
			{
				DataTable table = sender as DataTable;
				if (table.Rows.IndexOf(e.Row) == 1)
				{
					UpdatePoints();
				}
				else if(table.Rows.IndexOf(e.Row) == 0)
				{
					SaveTable();
				}
			}
			catch
			{
				// Any exception while handling an edit shows a localized message instead of
				// propagating.
				MessageBox.Show(MultiLanguage.GetText(18501));
			}
		}

		public int SurfaceCount
		{
			get
			{
				return Group.Parameters.SurfaceHostCount;
			}
			set
			{
				if (Group.Parameters.SurfaceHostCount != value)
				{
					Group.Parameters.SurfaceHostCount = value;
					// A new count replaces the current table with a newly created one of that
					// size.
					SettupTable = CustomSurfaceUtil.CreateDataTable(value,IsScan);
					OnPropertyChanged("SurfaceCount");
				}
			}
		}

		public override void CheckConditions()
		{
			base.CheckConditions();
			// Volume and noise corrections are switched off after every base check.
			CanCorrectionVolumn = false;
			CanCorrectionNoise = false;
		}

		private void UpdatePoints()
		{
			if (settupTable != null)
			{
				SaveTable();
				List<Tuple<int, int>> values = GetPoints();
				ResetInputItems(values);
			}
		}

		private void SaveTable()
		{
			Group.WriteSurfaceTable(SettupTable);
		}

		/// <summary>
		/// Unlike UpdatePoints, this does not write the table back; it runs right after the table
		/// is loaded.
		/// </summary>
		private void InternalUpdatePoints()
		{
			if (settupTable != null)
			{
				List<Tuple<int, int>> values = GetPoints();
				InternalResetInputItems(values);
			}
		}

		private List<Tuple<int, int>> GetPoints()
		{
			List<Tuple<int, int>> list = new List<Tuple<int, int>>();

			if (settupTable != null)
			{
				// Pairs each column index with its row-1 count and skips non-integer cells; counts
				// "3", "x", "5" in columns 1 to 3 give (1,3) and (3,5).
				for (int i = 1; i < settupTable.Columns.Count; i++)
				{
					int result = 0;
					if (int.TryParse(settupTable.Rows[1][i].ToString(), out result))
					{
						list.Add(new Tuple<int, int>(i, result));
					}
				}
			}
			return list;
		}

		protected List<Tuple<int,double,int>> GetAreaAndPointCount()
		{
			List<Tuple<int, double, int>> list = new List<Tuple<int, double, int>>();
			if (settupTable != null)
			{
				for (int i = 1; i < settupTable.Columns.Count; i++)
				{
					string areaValue = settupTable.Rows[0][i].ToString();
					string pointValue = settupTable.Rows[1][i].ToString();
					int ci = i;
					double area;
					int point;
					// A column is included only when both its area and its point count parse.
					if (!string.IsNullOrEmpty(areaValue) && !string.IsNullOrEmpty(pointValue)
						&& double.TryParse(areaValue, out area) && int.TryParse(pointValue, out point))
					{
						list.Add(new Tuple<int, double, int>(ci, area, point));
					}
				}
			}
			return list;
		}
	}
}
