/*
 * Drives frequency-domain modal identification for one data file. Selecting channels in the
 * measurement grid loads their data and hands signals to the frequency control. Start packs the
 * selected range into the recognize method's ResourceData, asks for the orders, runs CalData and
 * lists each mode's frequency and damping. The fit button then normalizes shapes and fills the
 * fit, vector and SAC dictionaries plus the per-point detail list, and save writes the parameter
 * file. SetBtnEnable keeps the order Start, then fit, then save, and ModelEvent carries the
 * calculation-status and file events the view fires.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Algorithm;
using ZalneBex;
using ObdeVio;
using FenbeVel;
using Math = System.Math;

namespace ModalAnalysis
{
	public partial class ModalFDView : UserControl, IStyleParamter, IDisposable
	{
		private ModelParamFileInfo modelParam = default(ModelParamFileInfo);
		private DestinationData desData = default(DestinationData);
		/// <summary>
		/// Per-point amplitude/phase rows built by the fit step, laid out key by key, then mode by
		/// mode; null until the fit runs, which blocks the double-click view.
		/// </summary>
		private List<ModeScfcPhase> detailInfo = null;
		/// <summary>
		/// Range captured at Start and reused by the fit step to cut the shape x range and to read
		/// the measured data for SAC.
		/// </summary>
		private DataPosition tempPosition;
		/// <summary>
		/// Full-block x and y data read for the PeakFD and NyquistFD methods; only set on that
		/// path.
		/// </summary>
		private Double[] tempXData = null;
		private dcomplex[] tempYData = null;
		private DataFileInfo currentFile;


		/// <summary>
		/// Opens with save and fit disabled and fires status false, so listeners start in the "not
		/// calculated" state.
		/// </summary>
		public ModalFDView()
		{
			InitializeComponent();
			freqControl.InitControl(true, true);
			SetBtnEnable();
			ModelEvent.ST.FireCalStatusChangedEvent(false);
			dgMeasureInfo.AddSelectionEvent(TestNoSelectionChanged);
			this.Loaded += ModalFDView_Loaded;
		}

		public DataFileInfo CurrentFile
		{
			get { return currentFile; }
			// Setting the file reloads the grid and frequency control at once; the Loaded handler
			// repeats this for a file assigned before the control was shown.
			set
			{
				currentFile = value;
				LoadData();
			}
		}

		public void ParamChange(Display.StyleParamter styleParam)
		{
			freqControl.ParamChange(styleParam);
		}

		public void RefreshParam()
		{
			freqControl.RefreshParam();
		}

		private void ModalFDView_Loaded(object sender, RoutedEventArgs e)
		{
			if (this.CurrentFile != null)
			{
				LoadData();
			}
		}

		//测点选中发生变化
		private void TestNoSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			Signal[] signals = null;
			if (this.dgMeasureInfo.SelectItems != null && this.dgMeasureInfo.SelectItems.Count > 0)
			{
				signals = new Signal[this.dgMeasureInfo.SelectItems.Count];
				for (int i = 0; i < this.dgMeasureInfo.SelectItems.Count; i++)
				{
					Tunnel temp = this.dgMeasureInfo.SelectItems[i] as Tunnel;
					if (temp != null)
					{
						if (!temp.IsDataLoaded)
						{
							DataFile.LoadData(this.CurrentFile.Path, temp);
						}
						signals[i] = temp.ToSignal();
					}
				}
			}
			freqControl.AddSignal(signals);
		}

		//计算频响函数
		private void btnStartCal_Click(object sender, RoutedEventArgs e)
		{
			if (ModelData.ST.PeakInfo == null)
			{
				DHMsgBox.ShowDialog(19510, DHMsgBoxIcon.Error, false);
				return;
			}
			//重新获取选中的数据
			ControlHelper.GetSelectRangeData(CurrentFile);
			double[] tempXdata = ModelData.ST.SourceXData;
			dcomplex[] tempYdata = ModelData.ST.SourceYData;
			detailInfo = null;
			//把选择的数据组装成计算需要的数据
			SetDataToSourceData();
			// The order dialog runs first; if it is cancelled the calculation is skipped and the
			// grid is cleared.
			if (ShowCalView() && ExcuteCalData())
			{
				ConvertToModeData();
				SetBtnEnable(btnStart);
				ModelData.ST.CalDataPosition = default(DataPosition);
				ModelData.ST.SourceXDataShap = null;
				SetBtnEnable(btnStart);
			}
			else
			{
				this.dgModelParam.ItemsSource = null;
				SetBtnEnable();
			}
			ModelEvent.ST.FireCalStatusChangedEvent(false);
			ModelData.ST.SourceXData = tempXdata;
			ModelData.ST.SourceYData = tempYdata;
		}

		//频响函数拟合计算,带权叠加
		private void btnFDCal_Click(object sender, RoutedEventArgs e1)
		{
			var modeWin = new ShapeNormedControl(); modeWin.ShowInTaskbar = false; modeWin.Owner = Application.Current.MainWindow;
			modeWin.ShowDialog();
			if (!modeWin.IsConfirm) return;
			// desData is replaced by the shape-normalized result, and ConvertFillData reads from
			// this new value.
			desData = ModelData.ST.ModelST.SelectedRecognizeMethod.ShapeNormed();
			ConvertFillData();
			detailInfo = ControlHelper.ConvertDetail(currentFile, ModelData.ST.VecData, ModelData.ST.SourceOutputData.Keys.ToArray());
			modelParam.ModeScfcPhase = detailInfo;
			ModelData.ST.CalDataPosition = tempPosition;
			// For PeakFD and NyquistFD the shape x axis is cut from the full-block x data. With
			// StartIndex 10 and EndIndex 4 the length is 7 and copying starts at index 4; the
			// other methods reuse SourceXData whole.
			if (ModelData.ST.ModelST.SelectedRecognizeMethod.Method == ModalID.PeakFD || ModelData.ST.ModelST.SelectedRecognizeMethod.Method == ModalID.NyquistFD)
			{
				int length = (int)(Math.Abs(tempPosition.EndIndex - tempPosition.StartIndex) + 1);
				ModelData.ST.SourceXDataShap = new double[length];
				Array.Copy(tempXData, (int)Math.Min(tempPosition.StartIndex, tempPosition.EndIndex), ModelData.ST.SourceXDataShap, 0, length);
			}
			else { ModelData.ST.SourceXDataShap = ModelData.ST.SourceXData; ; }
			ModelEvent.ST.FireCalStatusChangedEvent(true);
			SetBtnEnable(btnFDCal);
		}

		//模态参数列表双击 显示那个表格,选择点数个数
		private void dgModelParam_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (dgModelParam.SelectedIndex < 0 || detailInfo == null)
			{
				return;
			}
			List<ModeScfcPhase> phaseList = new List<ModeScfcPhase>();
			int sourceOutputCount0 = ModelData.ST.ModelST.SelectedRecognizeMethod.ResourceData.FitNum / ModelData.ST.SourceOutputData.Keys.Count;
			for (int i = 0; i < ModelData.ST.SourceOutputData.Keys.Count; i++)
			{
				int startIndex = i * ModelData.ST.ModelST.SelectedRecognizeMethod.ResourceData.OrderCount * sourceOutputCount0 + dgModelParam.SelectedIndex * sourceOutputCount0;
				phaseList.AddRange(detailInfo.GetRange(startIndex, sourceOutputCount0));
			}
			AmplitudePhaseView view = new AmplitudePhaseView(phaseList, currentFile.ModelExperimentMethod);
			view.ShowDialog(); view = null;
		}

		//保存参数
		private void btnParamSave_Click(object sender, RoutedEventArgs e)
		{
			if (modelParam != null)
			{
				String fileName = null;
				var success = WpfUtil.SaveFile(4814, Path.Combine(MAGlobal.ST.ProjectPath, MultiLanguage.GetText(4438)), ref fileName);
				if (!String.IsNullOrEmpty(fileName))
				{
					if (ModelData.ST.ModelST.SelectedRecognizeMethod.Method == ModalID.PeakFD || ModelData.ST.ModelST.SelectedRecognizeMethod.Method == ModalID.NyquistFD)
					{
						ModelParamFileInfo paramFile = CalOtherInfo(!success, fileName);
						if (!success && paramFile != null)
						{
							ControlHelper.CombinData(paramFile, modelParam);
							ModelParamFile.Write(fileName, paramFile);
						}
						else
						{
							ModelParamFile.Write(fileName, modelParam);
						}
						DHMsgBox.Show(7002);
					}
					else
					{
						ModelParamFileInfo paramFile=  CalOtherInfo(!success, fileName);
						if (!success && paramFile != null)
						{
							ControlHelper.CombinData(paramFile, modelParam);
							ModelParamFile.Write(fileName, paramFile);
						}
						else
						{
							ModelParamFile.Write(fileName, modelParam);
						}
						DHMsgBox.Show(7002);
					}
				}
			}
		}
		/// <summary>
		/// Does nothing without a file; otherwise points the frequency control and the channel grid
		/// at it.
		/// </summary>
		private void LoadData()
		{
			if (currentFile == null)
			{
				return;
			}
			freqControl.DataFileChanged(currentFile);
			dgMeasureInfo.ItemsSource = this.CurrentFile.Tunnels;

		}

		/// <summary>
		/// Fills ResourceData from the current selection: count, range, chosen peaks and reference
		/// row. For PeakFD/NyquistFD, DataCount becomes BlockSize/2.56+1 (1024 gives 401) and the
		/// whole block is read from index 0 instead of the selected range.
		/// </summary>
		private void SetDataToSourceData()
		{
			ResourceData resData = ModelData.ST.ModelST.SelectedRecognizeMethod.ResourceData;
			resData.Reset();
			resData.DataCount = ModelData.ST.SourceXData.Length;
			resData.FitNum = ModelData.ST.ModelST.RecognizeModel.Tunnels.Count;
			resData.AddMode = 4;  //基底向量的添加方式 没有用
			resData.ChooseFreq = ModelData.ST.PeakInfo;
			resData.StartFreq = ModelData.ST.SourceXData[0];
			resData.EndFreq = ModelData.ST.SourceXData[ModelData.ST.SourceXData.Length - 1];
			resData.FactCount = ModelData.ST.SourceXData.Length;
			tempPosition = ModelData.ST.Dataposition;
			//峰值,nyp辨识
			ModalID id = ModelData.ST.ModelST.SelectedRecognizeMethod.Method;
			if (id == ModalID.PeakFD || id == ModalID.NyquistFD)
			{
				double[] xData = null;
				dcomplex[] yData = null;
				resData.DataCount = (int)(ModelData.ST.BlockSize / 2.56f + 1);
				ControlHelper.GetCurrentTunnelData(CurrentFile, CurrentFile.Tunnels, ModelData.ST.Dataposition.BlockIndex,
									0, resData.DataCount, out xData, out yData);
				ModelData.ST.SourceXData = xData;
				ModelData.ST.SourceYData = yData;
				tempXData = xData;
				tempYData = yData;
			}
			// Step between the first two x values; needs at least two points.
			resData.FreqResolution = Math.Abs(ModelData.ST.SourceXData[1] - ModelData.ST.SourceXData[0]);
			resData.OrderCount = ModelData.ST.PeakInfo.Length;
			resData.RefNo = this.dgMeasureInfo.SelectedIndex;
			resData.Xdata = ModelData.ST.SourceXData;
			resData.ChooseFreqIndex = freqControl.SelectedFreqIndex;
			// GetSelectYData reads FitNum and DataCount back from the method's ResourceData, so
			// the values set above are stored first. The object is stored again once FRFim and
			// FRFre are filled.
			ModelData.ST.ModelST.SelectedRecognizeMethod.ResourceData = resData;
			resData.FRFim = GetSelectYData(false);
			resData.FRFre = GetSelectYData(true);
			ModelData.ST.ModelST.SelectedRecognizeMethod.ResourceData = resData;
		}

		//选择计算的阶数
		private bool ShowCalView()
		{
			var view = new FDCalView(); view.Owner = Application.Current.MainWindow;
			view.ShowDialog();
			return view.IsOKed;
		}

		//计算频响函数
		private bool ExcuteCalData()
		{
			ResourceData resDate = ModelData.ST.ModelST.SelectedRecognizeMethod.ResourceData;
			if (resDate.FitNum != this.dgMeasureInfo.Items.Count)
			{
				resDate.FRFim = GetSelectYData(false);
				resDate.FRFre = GetSelectYData(true);
				ModelData.ST.ModelST.SelectedRecognizeMethod.ResourceData = resDate;
			}
			desData = ModelData.ST.ModelST.SelectedRecognizeMethod.CalData();
			bool success = desData != default(DestinationData);
			if (!success)
			{
				DHMsgBox.ShowDialog(19511, DHMsgBoxIcon.Error, false);
			}
			return success;
		}
		//频响函数模型辨识需要的数据
		private void GetCalNeedData()
		{
			//峰值辨识
			if (ModelData.ST.ModelST.SelectedRecognizeMethod.Method == ModalID.PeakFD || ModelData.ST.ModelST.SelectedRecognizeMethod.Method == ModalID.NyquistFD)
			{
				ResourceData resourceData = ModelData.ST.ModelST.SelectedRecognizeMethod.ResourceData;
				resourceData.DataCount = (int)(ModelData.ST.BlockSize / 256f) + 1; //需要由块大小决定
				dcomplex[] imgData = null;
				//获取计算需要的数据
				CurrentFile.GetBlockData(String.Empty, ModelData.ST.Dataposition.BlockIndex,
										0, resourceData.DataCount - 1, false, out resourceData.Xdata, out imgData);
			}
		}

		//在界面上显示
		private void ConvertToModeData()
		{
			if (desData != default(DestinationData))
			{
				dgModelParam.ItemsSource = ConvertData();
			}
		}

		/// <summary>
		/// One row per chosen frequency, taking damping and frequency at the same index; ModeIndex
		/// is 1-based because i is pre-incremented.
		/// </summary>
		private List<ModeEntity> ConvertData()
		{
			List<ModeEntity> modeEntityList = new List<ModeEntity>();
			for (int i = 0; i < desData.ChooseFreq.Length; )
			{
				ModeEntity entity = new ModeEntity();
				entity.ModeDump = desData.Damp[i];
				entity.ModeFreq = desData.Freq[i];
				entity.ModeIndex = ++i;
				modeEntityList.Add(entity);
			}
			return modeEntityList;
		}


		//副位向量的修正
		private void ConvertFillData()
		{
			modelParam = new ModelParamFileInfo();
			if (ModelData.ST.FitData != null)
			{
				ModelData.ST.FitData.Clear();
				ModelData.ST.VecData.Clear();
				ModelData.ST.SAC.Clear();
			}
			else
			{
				ModelData.ST.FitData = new Dictionary<String, dcomplex[]>();
				ModelData.ST.VecData = new Dictionary<String, dcomplex[]>();
				ModelData.ST.SAC = new Dictionary<String, Double[]>();
			}
			modelParam.Vec = new List<ItemKeyValue>();
			modelParam.FitData = new List<String>();
			modelParam.Coord = new List<Int32>();
			string[] keys = ModelData.ST.SourceOutputData.Keys.ToArray();
			FillData(desData.FitFRFre, desData.FitFRFim, keys, (String key, dcomplex[] value) =>
			{
				ModelData.ST.FitData.Add(key, value);
			});

			FillData(desData.NormVibRe, desData.NormVibIm, keys, (String key, dcomplex[] value) =>
			{
				ModelData.ST.VecData.Add(key, value);
				modelParam.Vec.Add(new ItemKeyValue() { Key = key, Value = value });
			});
			Double[] xData, sac;
			dcomplex[] frf, yData;
			// Measured data for the captured range is read again so DH_FRFSAC can compare it with
			// the whole fitted FRF. The single resulting SAC array is stored under every key.
			dcomplex[] yFitFrf = ConvertToComplex(desData.FitFRFre, desData.FitFRFim, 0, desData.FitFRFre.Length);
			long startIndex = Math.Min(tempPosition.StartIndex, tempPosition.EndIndex);
			long length = Math.Abs(tempPosition.StartIndex - tempPosition.EndIndex) + 1;
			ControlHelper.GetCurrentTunnelData(CurrentFile, CurrentFile.Tunnels, tempPosition.BlockIndex,
											   startIndex, length, out xData, out yData);
			Algorithm.Polylscf.DH_FRFSAC(ModelData.ST.ModelST.SelectedRecognizeMethod.ResourceData.FitNum, ModelData.ST.ModelST.SelectedRecognizeMethod.ResourceData.FactCount, yData, yFitFrf, out sac);
			foreach (String key in keys)
			{
				ModelData.ST.SAC.Add(key, sac);
			}
			xData = null;
			yData = null;
			bool isSweep = ControlHelper.IsSweep(currentFile.ModelExperimentMethod, currentFile.InputTestNodeCount, currentFile.OutputTestNodeCount);
			// Records each output serial name for the parameter file, and a coordinate only when a
			// matching channel exists. FitData and Coord can therefore differ in length.
			foreach (String key in ModelData.ST.OutputSerial.Keys)
			{
				String[] strs = ModelData.ST.OutputSerial[key];
				//某一作为参考点的数据
				if (strs != null)
				{
					foreach (String str in strs)
					{
						Tunnel tunnel = GetFirstTunnel(str, isSweep);
						modelParam.FitData.Add(str);
						if (tunnel != null)
						{
							modelParam.Coord.Add((int)tunnel.Coordinate);

						}
					}
				}
			}

		}

		//获取哪一个通道
		private Tunnel GetFirstTunnel(string key, bool isSweep)
		{
			if (currentFile == null)
			{
				return null;
			}
			Tunnel temp = null;
			foreach (Tunnel tunnel in currentFile.Tunnels)
			{
				if (isSweep)
				{
					if ((tunnel.InputTestNumber + tunnel.DisplayInputDirection) == key)
					{
						temp = tunnel;
						continue;
					}
				}
				if (!isSweep)
				{
					if ((tunnel.OutputTestNumber + tunnel.DisplayOutputDirection) == key)
					{
						temp = tunnel;
						continue;
					}
				}
			}
			return temp;
		}

		//将二维数据到放到相应的路里
		private void FillData(Double[] real, Double[] img, String[] keys, Action<string, dcomplex[]> action)
		{
			dcomplex[] FRFComplex = null;
			int count = real.Length / keys.Length;
			for (int i = 0; i < keys.Length; i++)
			{
				FRFComplex = ConvertToComplex(real, img, i * count, count);
				if ((action != null) && (FRFComplex != null))
				{
					action(keys[i], FRFComplex);
				}
			}
		}

		//文章关系 频响函数
		private ModelParamFileInfo CalOtherInfo(bool isOverwrite, string fileName)
		{
			bool isSweep = ControlHelper.IsSweep(currentFile.ModelExperimentMethod, currentFile.InputTestNodeCount, currentFile.OutputTestNodeCount); //是否是扫频
			int no = isSweep ? ModelData.ST.InputTestNodeCount : ModelData.ST.OutputTestNodeCount;
			int[] dimension = new int[] { isSweep ? ModelData.ST.OutputTestNodeCount : ModelData.ST.InputTestNodeCount, ModelData.ST.SourceXData.Length, 0 };
			ModelParamFileInfo temp = null;
			int nm = ModelData.ST.ModelST.SelectedRecognizeMethod.ResourceData.OrderCount;
			if (isOverwrite)
			{
				temp = ModelParamFile.Load(fileName);
				nm = nm + temp.Params.Count;
			}
			dimension[2] = nm;
			Double[] p = new Double[nm], dp = new Double[nm];
			List<ModeEntity> dataSource = dgModelParam.ItemsSource as List<ModeEntity>;
			if (temp != null)
			{
				for (int i = 0; i < temp.Params.Count; i++)
				{
					p[i] = temp.Params[i].Frequency;
					dp[i] = temp.Params[i].DampingRatio;
				}

				for (int i = temp.Params.Count, index = 0; dataSource != null && i < dp.Length && index < dataSource.Count; i++, index++)
				{
					p[i] = dataSource[index].ModeFreq;
					dp[i] = dataSource[index].ModeDump;
					temp.Params.Add(new ModelParam() { DampingRatio = dp[i], Frequency = p[i] });
				}
			}
			else
			{
				for (int j = 0; dataSource != null && j < dp.Length; j++)
				{
					p[j] = dataSource[j].ModeFreq;
					dp[j] = dataSource[j].ModeDump;
				}
			}
			dcomplex[][] paramVec = temp != null && temp.Vec != null ? temp.Vec.Select(i => i.Value).ToArray() : null;
			CombinVec(paramVec, ModelData.ST.VecData.Values.ToArray(), dimension[2], dimension[0]);
			// Passes only the first key's vector as vec.
			dcomplex[] vec = modelParam.Vec[0].Value;
			MAGlobal.ST.IdentifyByPOLYLSCF2(modelParam, no, dimension, vec, p, dp);
			return temp;
		}

		//转换成复数
		private dcomplex[] ConvertToComplex(double[] real, double[] img, int startIndex, int length)
		{
			if (real == null || img == null || real.Length != img.Length || startIndex < 0 || startIndex >= real.Length || length <= 0)
			{
				return null;
			}
			int count = startIndex + length > real.Length ? real.Length - startIndex : length;
			dcomplex[] FRFComplex = new dcomplex[count];
			for (int j = 0; j < count; j++)
			{
				FRFComplex[j].re = real[startIndex + j];
				FRFComplex[j].im = img[startIndex + j];
			}
			return FRFComplex;
		}

		/// <summary>
		/// Output is sized FitNum*DataCount and filled up to the shorter of it and SourceYData. Any
		/// shortfall stays zero, and zero FitNum or DataCount returns null.
		/// </summary>
		private Double[] GetSelectYData(bool isRealData)
		{
			ResourceData resoureData = ModelData.ST.ModelST.SelectedRecognizeMethod.ResourceData;
			Double[] yData = null;
			if (resoureData.FitNum == 0 || resoureData.DataCount == 0 || ModelData.ST.SourceYData.Length == 0)
			{
				return yData;
			}
			yData = new Double[resoureData.FitNum * resoureData.DataCount];
			if (isRealData)
			{
				for (int i = 0; i < yData.Length && i < ModelData.ST.SourceYData.Length; i++)
				{
					yData[i] = ModelData.ST.SourceYData[i].re;
				}
			}
			else
			{
				for (int i = 0; i < yData.Length && i < ModelData.ST.SourceYData.Length; i++)
				{
					yData[i] = ModelData.ST.SourceYData[i].im;
				}
			}
			return yData;
		}

		//按钮是否能用
		private void SetBtnEnable(Button trigBtn = null)
		{
			if (trigBtn == null)
			{
				btnParamSave.IsEnabled = false;
				btnFDCal.IsEnabled = false;
			}
			else if (trigBtn == btnFDCal)
			{
				btnParamSave.IsEnabled = true;
			}
			else if (trigBtn == btnStart)
			{
				btnParamSave.IsEnabled = false;
				btnFDCal.IsEnabled = true;
			}
		}

		/// <summary>
		/// Builds an nm*noo array with existing vectors first, then new mode vectors, stopping when
		/// full.
		/// </summary>
		private dcomplex[] CombinVec(dcomplex[][] paramVec, dcomplex[][] modeVec, int nm, int noo)
		{
			int count = nm * noo;
			dcomplex[] vec = new dcomplex[count];
			if (vec.Length > 0)
			{
				int index = CombinArray(paramVec, vec, 0, count);
				if (index < count)
				{
					CombinArray(modeVec, vec, index, count);
				}
			}
			return vec;

		}

		//组织数据到 d(y轴数据)
		private int CombinArray(dcomplex[][] data, dcomplex[] desData, int startIndex, int count)
		{
			if (data == null || desData == null)
			{
				return startIndex;
			}
			foreach (dcomplex[] item in data)
			{
				if (startIndex >= count)
				{
					break;
				}
				if (startIndex <= count - item.Length)
				{
					Array.Copy(item, 0, desData, startIndex, item.Length);
					startIndex += item.Length;
				}
				else if (startIndex > count - item.Length)
				{
					Array.Copy(item, 0, desData, startIndex, count - startIndex);
					startIndex = count;
				}
			}
			return startIndex;
		}

		/// <summary>
		/// Disposes the frequency control and drops the reference, so the view is not used
		/// afterwards.
		/// </summary>
		public void Dispose()
		{
			freqControl.Dispose();
			freqControl = null;
		}
	}

	public class ModelEvent
	{
		/// <summary>
		/// Created lazily by ST on first access; shared by every caller.
		/// </summary>
		private static ModelEvent singleton;

		public static ModelEvent ST
		{
			get
			{
				if (singleton == null)
				{
					singleton = new ModelEvent();
				}
				return singleton;
			}

		}
		/// <summary>
		/// Unsubscribes every handler of both events through their invocation lists, acting on the
		/// shared instance.
		/// </summary>
		public void Clear()
		{
			if (singleton.FileChanged != null)
			{
				foreach (var item in singleton.FileChanged.GetInvocationList())
				{
					singleton.FileChanged -= item as Action<FileAction>;
				}
			}
			if (singleton.CalStatusChanged != null)
			{
				foreach (var item in singleton.CalStatusChanged.GetInvocationList())
				{
					singleton.CalStatusChanged -= item as Action<bool>;
				}

			}
		}

		public void FireFileChangedEvent(FileAction action)
		{
			if (FileChanged != null)
			{
				FileChanged(action);
			}
		}


		public event Action<FileAction> FileChanged;

		public void FireCalStatusChangedEvent(bool action)
		{
			if (CalStatusChanged != null)
			{
				CalStatusChanged(action);
			}
		}


		public event Action<bool> CalStatusChanged;
	}
}
