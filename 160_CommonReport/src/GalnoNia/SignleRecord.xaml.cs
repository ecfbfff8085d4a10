/*
 * Builds a single-record report from two page-setup controls, one offered the active run's
 * full-cycle signals and the other its order signals. FillData first gathers per-channel feature
 * results from the signals selected on both pages. It then renders each page's bitmaps over the
 * preview's user time range into the export parameter. SetParam must be called first, since both
 * the stored preview and the pages' signal lists come from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Drawing;
using PreviewControl;
using Algorithm;
using ExportDataPlugin;
using ObdeVio;
using FenbeVel;
using ZalneBex;

namespace CommonReport.GalnoNia
{
	/// <summary>
	/// SignleRecord.xaml 的交互逻辑
	/// </summary>
	public partial class SignleRecord : UserControl,IReport
	{
		/// <summary>
		/// Signal type codes used to query the project for active run signals and to pick source or
		/// destination signals by type.
		/// </summary>
		private const int RenneliaSignalType = 1;
		private const int FullCycleSignalType = 38;
		private const int OrderSignalType = 39;
		private const int BodeSignalType = 40;

		DataPreview m_DataPreview;
		public SignleRecord()
		{
			this.InitializeComponent();
		}

		public void SetParam(IProject _IProject, CommonChart commonChart, DataPreview dataPreview)
		{
			m_DataPreview = dataPreview;

			//全周期

			List<int> lstSignalDesType = new List<int>(){FullCycleSignalType};
			List<Signal> lstSignal = new List<Signal>();
			_IProject.FindActiveRunSignal(lstSignalDesType, ref lstSignal);
			this.fullCyclePageSetup.SetParam(lstSignal , commonChart, dataPreview, GalnoNiaDefine.SignleRecordFullCycleRootFolder);

			//阶次

			lstSignalDesType.Clear();
			lstSignalDesType.Add(OrderSignalType);
			// The type list and the result list are both cleared and reused for the order query,
			// so only the order type is requested this time.
			lstSignal.Clear();
			_IProject.FindActiveRunSignal(lstSignalDesType, ref lstSignal);
			this.orderPageSetup.SetParam(lstSignal, commonChart, dataPreview, GalnoNiaDefine.SignleRecordOrderRootFolder);
		}

		public bool FillData(ExportUserSelTmpParam param)
		{
			FillFeatureResult(param);

			// The preview info carries the instant index, the user time range and the yellow-line
			// position. Its start and end times are also passed separately as the min and max for
			// both pages.
			PreviewInfo previewInfo = new PreviewInfo();
			previewInfo.InstantIndex = m_DataPreview.GetIntantIndex();
			previewInfo.StartTime = m_DataPreview.UserStartTime;
			previewInfo.EndTime = m_DataPreview.UserEndTime;
			previewInfo.YellowLinePos = m_DataPreview.GetYellowLinePos();

			// The same three-value list is passed unchanged to both pages.
			List<int> lstInfo = new List<int>();
			lstInfo.Add(2);
			lstInfo.Add(0);
			lstInfo.Add(1);
			param.m_lstFullCycleImage = new List<Bitmap>();
			this.fullCyclePageSetup.FillBitmaps(ref param.m_lstFullCycleImage, previewInfo, previewInfo.StartTime, previewInfo.EndTime, lstInfo);

			param.m_lstOrderImage = new List<Bitmap>();
			this.orderPageSetup.FillBitmaps(ref param.m_lstOrderImage, previewInfo, previewInfo.StartTime, previewInfo.EndTime, lstInfo);

			return true;
		}

		/// <summary>
		/// Pairs each selected signal with its rennelia source and with a full-cycle-type and a
		/// Bode-type destination, keeping the three lists index-aligned. It then computes one name,
		/// unit, full-cycle result and Bode result per pair at the preview's instant index and
		/// yellow-line position, and overwrites the matching lists on param.
		/// </summary>
		private void FillFeatureResult(ExportUserSelTmpParam param)
		{
			List<Signal> lstFullCycleSelSig = fullCyclePageSetup.GetSelectSignals();
			List<Signal> lstOrderSelSig = orderPageSetup.GetSelectSignals();
			List<Signal> lstSelSignal = new List<Signal>();
			lstSelSignal.AddRange(lstFullCycleSelSig);
			lstSelSignal.AddRange(lstOrderSelSig);

			List<Signal> lstRenneliaSignal = new List<Signal>();

			List<Signal> lstPolarSignal = new List<Signal>();

			List<Signal> lstOrderSignal = new List<Signal>();
			// One entry per rennelia signal: a rennelia already taken by an earlier selected signal is
			// skipped, so the first match wins.
			foreach (Signal sig in lstSelSignal)
			{
				List<Signal> lstSource = sig.GetSourceSignals();

				if (lstSource == null || lstSource.Count == 0)
				{
					continue;
				}

				//通过源信号获取鉴相信号
				Signal renneliaSignal = GetSignal(lstSource, RenneliaSignalType);

				// The duplicate check runs before the destination checks, so a signal that fails
				// later still leaves its rennelia free for the next one.
				if (renneliaSignal == null || lstRenneliaSignal.Contains(renneliaSignal) == true)
				{
					continue;
				}

				List<Signal> lstDesSignal = sig.GetDesSignals();

				if (lstDesSignal == null || lstDesSignal.Count == 0)
				{
					continue;
				}

				Signal orderSignal = GetSignal(lstDesSignal, FullCycleSignalType);

				Signal polarSignal = GetSignal(lstDesSignal, BodeSignalType);

				// A pair is recorded only when both destinations exist, so the three lists grow
				// together and can share the index i below.
				if (orderSignal != null && polarSignal != null)
				{
					lstRenneliaSignal.Add(renneliaSignal);
					lstOrderSignal.Add(orderSignal);
					lstPolarSignal.Add(polarSignal);
				}
			}

			List<String> lstName = new List<string>();
			List<String> lstUnit = new List<string>();
			List<FullCycleResult> lstFullCycleResult = new List<FullCycleResult>();
			List<BodeResult> lstBodeResult = new List<BodeResult>();
			int InstantIndex = m_DataPreview.GetIntantIndex();
			double YellowLinePos = m_DataPreview.GetYellowLinePos();
			for (int i = 0; i < lstRenneliaSignal.Count; i++)
			{
				Signal orderSig = lstOrderSignal[i];
				Signal polarSig = lstPolarSignal[i];
				// Name and unit come from the rennelia signal, not from the selected signal.
				lstName.Add(lstRenneliaSignal[i].GetName());
				lstUnit.Add(lstRenneliaSignal[i].GetUnit());
				//全周期
				bool bOp;
				double dbDelay;
				float[] fltData;
				bool bFlag;
				FullCycleResult fullCycleResult;
				// If the rennelia signal's hardware parameters cannot be read, a default
				// FullCycleResult still fills the slot, so names, units and results stay aligned.
				// The Bode result is computed either way.
				if (HardWareParamHelper.GetHardWareParam(lstRenneliaSignal[i], out bOp, out dbDelay, out fltData, out bFlag) == false)
				{
					fullCycleResult = new FullCycleResult();
				}
				else
				{
					fullCycleResult = OrderHelper.GetFullCycleResult(orderSig, InstantIndex, YellowLinePos, bOp, dbDelay, fltData, bFlag);
				}

				lstFullCycleResult.Add(fullCycleResult);
				//bode
				BodeResult bodeResult = OrderHelper.GetBodeResult(polarSig, InstantIndex, YellowLinePos);
				lstBodeResult.Add(bodeResult);
			}

			param.m_lstUnit = lstUnit;
			param.m_lstChannelName = lstName;
			param.m_lstFullCycleResult = lstFullCycleResult;
			param.m_lstBodeResult = lstBodeResult;
		}

		/// <summary>
		/// Returns the first signal of the given type in list order, or null when none matches.
		/// </summary>
		private Signal GetSignal(List<Signal> lstSignal, int signalType)
		{
			return lstSignal.Where(s => s.GetSignalType() == signalType).FirstOrDefault();
		}

		public void Dispose()
		{
			this.fullCyclePageSetup.Dispose();
			this.orderPageSetup.Dispose();
		}

		public UserControl GetUserControl()
		{
			return this;
		}
	}
}
