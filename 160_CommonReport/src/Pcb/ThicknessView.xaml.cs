/*
 * Edits PCB thickness values through a data grid and a line-count box, keeping the grid rows, the
 * report parameter and the thickness chart's data in step. SetParam rebuilds the rows from the
 * chart's data. Editing a row writes that value into the chart, and changing the line count
 * resizes the chart's data and rebuilds the rows from it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FenbeVel;
using ObdeVio;

namespace CommonReport.Pcb
{
	/// <summary>
	/// Interaction logic for ThicknessView.xaml
	/// </summary>
	public partial class ThicknessView : UserControl,IPcbView
	{
		ReportParam m_ReportParam;
		PcbThicknessChart m_PcbThicknessChart;
		public ThicknessView()
		{
			this.InitializeComponent();
			ValidBinding();
		}

		private void ValidBinding()
		{
			WpfExtFun.ValidateBinding(this.txtLineCount, "StandardCount");
		}

		/// <summary>
		/// The ValueChanged handler is detached while the count box is set from the report
		/// parameter, so loading does not trigger a chart resize.
		/// </summary>
		public void SetParam(ReportParam reportParam, PcbCommonChart pcbCommonChart)
		{
			RemoveEvent();
			m_ReportParam = reportParam;
			m_PcbThicknessChart = pcbCommonChart as PcbThicknessChart;

			this.lineCountDataGrid.ItemsSource = reportParam.lstWPFReport;

			InitLineCountDataGrid(m_PcbThicknessChart.GetData());
			txtLineCount.Value = m_ReportParam.LineCount;

			AddEvent();
		}

		private void RemoveEvent()
		{
			this.txtLineCount.ValueChanged -= txtLineCount_ValueChanged;
		}

		private void AddEvent()
		{
			this.txtLineCount.ValueChanged += txtLineCount_ValueChanged;
		}

		/// <summary>
		/// Row indices are 1-based for display, with one row per chart value. On null or empty
		/// input the rows are cleared and LineCount is left unchanged.
		/// </summary>
		private void InitLineCountDataGrid(float[] fltValues)
		{
			m_ReportParam.lstWPFReport.Clear();

			if (fltValues == null || fltValues.Length <= 0)
			{
				return;
			}
			m_ReportParam.LineCount = fltValues.Length;

			for (int i = 0; i < m_ReportParam.LineCount; i++)
			{
				WPFReport wpfReport = new WPFReport();
				wpfReport.Index = i + 1;
				wpfReport.fltThickness = fltValues[i];
				m_ReportParam.lstWPFReport.Add(wpfReport);
			}
		}

		//thickness value
		private void nbThicknessLostFocus(object sender, RoutedEventArgs e)
		{
			NumericBox txtValue = sender as NumericBox;
			if (txtValue == null)
			{
				return;
			}

			WPFReport wpfReport = txtValue.DataContext as WPFReport;
			if (wpfReport == null)
			{
				return;
			}

			float fltValue = (float)txtValue.Value;
			if (wpfReport.fltThickness != fltValue)
			{
				wpfReport.fltThickness = fltValue;

				// The 1-based row index is converted back to the chart's 0-based position.
				m_PcbThicknessChart.ChangeData(wpfReport.Index - 1, fltValue);
			}
		}

		private void txtLineCount_ValueChanged(object sender, RoutedEventArgs e)
		{
			if (Validation.GetErrors(txtLineCount).Count > 0)
			{
				return;
			}

			int lineCount = ExtFun.ToInt(txtLineCount.Text);

			if (m_ReportParam.LineCount == lineCount)
			{
				return;
			}
			m_ReportParam.LineCount = lineCount;

			m_PcbThicknessChart.ResizeData(lineCount);

			var data = m_PcbThicknessChart.GetData();

			this.InitLineCountDataGrid(data);
		}

		public UserControl GetUserControl()
		{
			return this;
		}

		public void Dispose()
		{
			RemoveEvent();
		}
	}
}
