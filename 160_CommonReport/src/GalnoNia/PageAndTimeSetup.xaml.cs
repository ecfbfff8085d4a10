/*
 * Wraps an inner page-setup control, forwarding signal setup, chart sizing, signal selection,
 * bitmap filling and disposal to it, and adds a start/end time entry that is checked against the
 * preview's signal range. SetParam must run before FillTime, because FillTime reads the signal
 * start and end times from the preview stored there.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Drawing;
using PreviewControl; 
using Algorithm;
using FenbeVel;
using ObdeVio;

namespace CommonReport.GalnoNia
{
	/// <summary>
	/// PageAndTimeSetup.xaml 的交互逻辑
	/// </summary>
	public partial class PageAndTimeSetup : UserControl ,IPage
	{
		DataPreview m_DataPreview;
		public PageAndTimeSetup()
		{
			this.InitializeComponent();
		}

		public void SetParam(List<Signal> lstSignal, CommonChart commonChart, DataPreview dataPreview, string rootFolder)
		{
			m_DataPreview = dataPreview;

			this.pageSetup1.SetParam(lstSignal, commonChart, dataPreview, rootFolder);
		}

		public void SetCommonChartSize(int pageIndex, float width, float height)
		{
			this.pageSetup1.SetCommonChartSize(pageIndex, width, height);
		}

		public List<Signal> GetSelectSignals()
		{
			return this.pageSetup1.GetSelectSignals();
		}

		/// <summary>
		/// Succeeds only if both boxes parse to non-negative floats, start is strictly below end,
		/// and the range lies inside the preview's signal times. Each failure shows its own warning
		/// and leaves both outputs at 0. Example: start 5, end 5 fails the ordering check before
		/// the signal range is consulted.
		/// </summary>
		public bool FillTime(out float startTime, out float endTime)
		{
			startTime = 0;
			endTime = 0;

			float start = 0;
			if (GetTime(txtStart, out start) == false)
			{
				WpfUtil.WinMsgBox(30868, DHMsgBoxIcon.Warning);//启始时间格式错误
				return false;
			}

			float end = 0;
			if (GetTime(txtEnd, out end) == false)
			{
				WpfUtil.WinMsgBox(30869, DHMsgBoxIcon.Warning);//结束时间格式错误
				return false;
			}

			if (start >= end)
			{
				WpfUtil.WinMsgBox(30870, DHMsgBoxIcon.Warning);//结束时间应大于启始时间
				return false;
			}

			double signalStartTime = m_DataPreview.GetSignalStartTime();
			if (start < signalStartTime)
			{
				WpfUtil.WinMsgBox(string.Format(MultiLanguage.GetText(30871), signalStartTime), DHMsgBoxIcon.Warning);
				return false;
			}

			double signalEndTime = m_DataPreview.GetSignalEndTime();
			if (end > signalEndTime)
			{
				WpfUtil.WinMsgBox(string.Format(MultiLanguage.GetText(30872), signalEndTime), DHMsgBoxIcon.Warning);
				return false;
			}

			startTime = start;
			endTime = end;

			return true;
		}

		/// <summary>
		/// Returns true only for non-empty text that parses as a float of at least 0, so 0 is
		/// accepted and -1 is rejected.
		/// </summary>
		private bool GetTime(TextBox tb, out float time)
		{
			time = 0;
			bool bExist = false;

			string strText = tb.Text;
			if (!string.IsNullOrEmpty(strText) && float.TryParse(strText, out time) && time >= 0)
			{
				bExist = true;
			}

			return bExist;
		}

		public void Dispose()
		{
			this.pageSetup1.Dispose();
		}

		public void FillBitmaps(ref List<Bitmap> lstBitmap, PreviewInfo info, double min, double max, List<int> lstInfo)
		{
			this.pageSetup1.FillBitmaps(ref lstBitmap,info, min, max, lstInfo);

		}
	}
}
