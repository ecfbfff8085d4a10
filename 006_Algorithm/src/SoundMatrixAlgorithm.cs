/*
 * Builds a sound-pressure-level matrix over a rectangular detection area from several source
 * signals. LinkSignal adds the sources, creates the single SoundMatrixSignal destination and, when
 * offline, creates its ".Mat" file; CreateOrOpenFile attaches the data operator and sizes its
 * blocks to one float per grid cell. Calature reads the shortest common length from all sources,
 * and CalData delays each input per cell according to the channel coordinates, computes one SPL
 * value per cell, and writes the row-major result to both the signal buffer and the file. The
 * MartixContent parameters are saved to and loaded from the same XML node as FileName, and any
 * parameter change resets the parameter signal files.
 */
using System.Linq;
using System.Xml;
using CommonInterface;
using System;
using System.Collections.Generic;
using ObdeVio;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Algorithm
{
	public class SoundMatrixAlgorithm : DHAlgorithm
	{
		/// <summary>
		/// Holds all matrix parameters and the channel list; the AlgoContent setter subscribes to
		/// its PropertyChanged.
		/// </summary>
		private MartixContent algoContent;
		private string sourceFileExt = ".Mat";
		public SoundMatrixAlgorithm()
		{
			m_AlgorithmType = AlgorithmType.AT_SoundMatrix;
			m_ExistSignalTypes.Add((int)SignalType.PostProcess_SoundMatrix);
			// A fresh GUID gives each new instance its own file name until LoadDHAlgorithm or
			// CloneParam overwrites it.
			m_FileName = Guid.NewGuid().ToString();
		}

		#region Public Method

		#region Implement of IAlgorithm

		public MartixContent AlgoContent
		{
			get { return algoContent; }
			set
			{
				// Removing the handler before adding it keeps a single subscription even if the
				// same content object was attached earlier. The final call with nulls forces one
				// reset for the new content.
				if (algoContent != value)
				{
					if (algoContent != null)
						algoContent.PropertyChanged -= AlgoPropertyChanged;
					algoContent = value;
					if (algoContent != null)
					{
						algoContent.PropertyChanged -= AlgoPropertyChanged;
						algoContent.PropertyChanged += AlgoPropertyChanged;
					}
					AlgoPropertyChanged(null, null);
				}
			}
		}
		/// <summary>
		/// Ignores sender and e, which is why the AlgoContent setter can call it with nulls.
		/// </summary>
		public void AlgoPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			AllParamSignalFileReset();
		}
		public void DeleteSignal(Signal signal)
		{
			DeleteSourceSignal(signal);
		}
		#endregion

		/// <summary>
		/// Requires algoContent to be set. The sample count is the shortest source length cut by
		/// the overlap percentage; for example, 10000 samples at Overlap 50 give 5000. Data is read
		/// from the last instant of the first source, starting at index 0.
		/// </summary>
		public void Calature()
		{
			if (SourceSignals == null || SourceSignals.Count == 0)
				return;
			long nCount = SourceSignals.Min(F => F.GetTotalDataCount());
			long nNewCount = (long)(nCount * (1d - algoContent.Overlap / 100d));
			float[][] sourceContent = GetData(SourceSignals[0].GetInstantCount() - 1, 0, nNewCount);
			CalData(sourceContent, (int)nNewCount);
		}

		#region Override of DHAlgorithm
		public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
		{
			base.ChangeSaveFileStatus(lstSignalSerialNumber, bSaveFile);
			// A storing destination gets its file created again with a fresh header; otherwise the
			// data file is deleted.
			if (DesSignals.Count != 0 && DesSignals[0].IsStoreData())
			{
				CreateOrOpenFile(m_AlgDir, true);
			}
			else
				m_DataOperator.DelFile();
		}
		public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
		{
			// The base produces the copy; CloneParam then gives it its own content copy and this
			// instance's file name.
			SoundMatrixAlgorithm algoMatrix = base.Clone(cloneParentGroup, passparam, strDirectory, bNew) as SoundMatrixAlgorithm;
			CloneParam(algoMatrix, strDirectory, bNew);
			return algoMatrix;
		}
		/// <summary>
		/// Order matters: the operator is attached to the signal and the file opened before
		/// parameters are set, and SetOperatorBlockSize then replaces the per-float block size with
		/// one sized to the grid. The header is written when creating and read back when opening.
		/// </summary>
		protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
		{
			if (DesSignals == null || DesSignals.Count() == 0)
				return;
			// 初始化数据流
			SoundMatrixSignal matrixSignal = DesSignals[0] as SoundMatrixSignal;
			matrixSignal.SetDataOperator(m_DataOperator);
			m_DataOperator.OpenFile(strDirectory, m_FileName, sourceFileExt, bCreate, false, true);
			// 设置数据流的参数
			m_DataOperator.SetParam(m_SampleDataCollect, sizeof(float), DesSignals[0].GetSampleBlockSize(), GetSampleFreq(), 1, 0);

			SetOperatorBlockSize();
			if (bCreate)
				SaveFileHeader(DesSignals[0], m_DataOperator, 0);
			else
				ReadFileHeader(DesSignals[0], m_DataOperator);
		}
		public override void CloseFile()
		{
			base.CloseFile();
			if (m_DataOperator != null)
				m_DataOperator.CloseFile();
		}
		public override Signal CreateSignal(int _type)
		{
			// Only the SoundMatrix post-process type is produced; any other type yields null.
			if (_type != (int)SignalType.PostProcess_SoundMatrix)
				return null;
			return CreateSignal();
		}
		public override List<Signal> LinkSignal(params Signal[] sourcesignals)
		{
			// With no sources, the current destinations are returned unchanged and DelAlgorithm is
			// not called.
			if (sourcesignals == null || sourcesignals.Length == 0)
				return DesSignals;
			DelAlgorithm();
			for (int i = 0; i < sourcesignals.Length; ++i)
				AddSourceSignal(sourcesignals[i]);
			// The destination signal is initialized from the first source only.
			CreateSignal(sourcesignals[0]);
			PrepareAlgModule(false, true);
			// Offline, the signal status is set to 1 and the data file is created immediately.
			if (!m_IsOnLineStatus)
			{
				SetAlgSignalStatus(1);
				CreateOrOpenFile(m_AlgDir, true);
			}
			return DesSignals;
		}
		public override void DelAllFile()
		{
			// The matrix data file is deleted before the base removes its own files.
			if (m_DataOperator != null)
				m_DataOperator.DelFile();
			base.DelAllFile();
		}
		public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
		{
			// FileName is read before the base load, which may open the file under that name.
			ExtFun.GetValue(node, "FileName", ref m_FileName);
			// The field is assigned directly, bypassing the AlgoContent setter, so no
			// PropertyChanged subscription or reset happens here.
			algoContent = new MartixContent();
			algoContent.algoritm = this;
			algoContent.Load(node);
			base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
		}
		public override bool RepalceSourceSignalAfterCloneOtherRun(ILookupSignal iFind, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
		{
			// Each channel entry is rebound to the first source whose serial number equals its
			// stored serial; entries with an empty serial keep their current InputSignal. The
			// method returns true whatever the base call did.
			base.RepalceSourceSignalAfterCloneOtherRun(iFind, sourceTimeAnalysis, desTimeAnalysis);
			if (SourceSignals != null && SourceSignals.Count > 0 && algoContent.ChannelInfoList != null && algoContent.ChannelInfoList.Count > 0)
			{
				// 处理通道的序列
				foreach (var item in algoContent.ChannelInfoList)
				{
					foreach (var signal in SourceSignals)
					{
						if (!string.IsNullOrEmpty(item.ChannaleSerial) && item.ChannaleSerial == signal.GetSerialNumber())
						{
							item.InputSignal = signal;
							break;
						}
					}
				}
			}
			return true;
		}
		public override bool RepalceSourceSignalAfterOpenRun(ILookupSignal ifind)
		{
			// Same rebinding as the clone variant, but the base result is passed back.
			bool rst = base.RepalceSourceSignalAfterOpenRun(ifind);
			if (SourceSignals != null && SourceSignals.Count > 0 && algoContent.ChannelInfoList != null && algoContent.ChannelInfoList.Count > 0)
			{
				// 处理通道的序列
				foreach (var item in algoContent.ChannelInfoList)
				{
					foreach (var signal in SourceSignals)
					{
						if (!string.IsNullOrEmpty(item.ChannaleSerial) && item.ChannaleSerial == signal.GetSerialNumber())
						{
							item.InputSignal = signal;
							break;
						}
					}
				}
			}
			return rst;
		}
		public override void ReplaceSourceSignalAfterClone(Dictionary<string, Signal> dictionary)
		{
			// Channel inputs are remapped by serial key before the base replaces the source
			// signals themselves.
			if (algoContent != null && algoContent.ChannelInfoList != null)
			{
				foreach (var item in algoContent.ChannelInfoList)
				{
					foreach (string key in dictionary.Keys)
					{
						if (item.ChannaleSerial == key)
						{
							item.InputSignal = dictionary[key];
							break;
						}
					}
				}
			}
			base.ReplaceSourceSignalAfterClone(dictionary);
		}
		public override void ReplaceSourceSignalAfterCloneOtherRun(List<string> sourceserials, List<Signal> signals, ILookupSignal look, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
		{
			base.ReplaceSourceSignalAfterCloneOtherRun(sourceserials, signals, look, sourceTimeAnalysis, desTimeAnalysis);
		}
		/// <summary>
		/// Writes FileName and the content into the same node that LoadDHAlgorithm reads them from.
		/// </summary>
		public override void SaveAlgorithm(XmlElement node)
		{
			base.SaveAlgorithm(node);
			ExtFun.AddChild(node, "FileName", m_FileName);
			algoContent.Save(node);
		}
		protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
		{
			// The file is deleted and the destination reset before the base preparation runs.
			if (bDelFileData && m_DataOperator != null)
				m_DataOperator.DelFile();
			if (bResetSignal && DesSignals != null && DesSignals.Count > 0)
				DesSignals[0].Reset();
			base.PrepareAlgModule(bDelFileData, bResetSignal);
		}
		public override void PrepareSample(Sample_Info sampleinfo)
		{
			base.PrepareSample(sampleinfo);
			// Only when the save-data algorithm is a SoundMatrixAlgorithm does its operator open
			// fast saving with the sample's mapped byte count.
			SoundMatrixAlgorithm algoMatrix = GetSaveDataAlgorithm(false) as SoundMatrixAlgorithm;
			if (algoMatrix != null)
			{
				algoMatrix.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
			}
		}
		#endregion 
		#endregion

		#region Private Method
		private void CloneParam(SoundMatrixAlgorithm algo, string strDirectory, bool bNew)
		{
			// The content copy is owned by the new algorithm, while the file name stays the same,
			// so the clone uses the same name inside strDirectory; bNew decides between creating
			// and opening.
			algo.algoContent = algoContent.Clone(algo);
			algo.m_FileName = m_FileName;
			algo.PrepareAlgModule(false, true);
			algo.CreateOrOpenFile(strDirectory, bNew);
		}
		/// <summary>
		/// Any existing first destination goes to DelDesSignal before the new signal is added. The
		/// name comes from text 8125, and the unit is dB.
		/// </summary>
		SoundMatrixSignal CreateSignal(Signal sourceSignal = null)
		{
			if (DesSignals != null && DesSignals.Count > 0)
			{
				DelDesSignal(DesSignals[0]);
			}
			SoundMatrixSignal signal = new SoundMatrixSignal();
			signal.ChangeSignalName(ObdeVio.MultiLanguage.GetText(8125));
			if (sourceSignal != null)
				signal.InitSignal(sourceSignal);
			InitAttriAndHeader(signal);
			InitSignal(signal);
			AddDesSignal(signal);
			signal.SetUnit("dB");
			return signal;
		}
		void SetOperatorBlockSize()
		{
			if (algoContent == null)
				return;
			int rows = 0;
			int cols = 0;
			// Rows and columns follow from the detection height and width at the calculation
			// accuracy; for example, 10 rows by 20 columns give 200 cells and a block of 800 bytes
			// at 4 bytes per float.
			AcousticsFunc.CalcRowsAndCols((float)algoContent.DetectiveHeight, (float)algoContent.DetectiveWidth, (float)algoContent.CalculationAccuracy, ref rows, ref cols);
			int count = rows * cols;
			int sampleBlockSize = 4 * count;
			// Reconfigures only when the byte size or the geometry differs, so a repeated call changes nothing.
			if (rows >= 0 && cols >= 0 && (m_DataOperator.GetDataByteSize() != sampleBlockSize || GeometryChanged(rows, cols)))
			{
				// The stored geometry is what GeometryChanged compares against on the next call.
				SoundMatrixSignal martixSignal = DesSignals[0] as SoundMatrixSignal;
				martixSignal.RowCount = rows;
				martixSignal.ColumnCount = cols;
				martixSignal.AreaHeight = (float)algoContent.DetectiveHeight;
				martixSignal.AreaWidth = (float)algoContent.DetectiveWidth;
				m_DataOperator.SetParam(m_SampleDataCollect, sampleBlockSize, martixSignal.GetSampleBlockSize(), GetSampleFreq(), 1, 0);
			}
		}
		/// <summary>
		/// Uses the same float casts as when the values were stored, so unchanged parameters
		/// compare equal.
		/// </summary>
		private bool GeometryChanged(int rows, int cols)
		{
			SoundMatrixSignal martixSignal = DesSignals[0] as SoundMatrixSignal;
			return martixSignal.RowCount != rows || martixSignal.ColumnCount != cols
				|| martixSignal.AreaHeight != (float)algoContent.DetectiveHeight || martixSignal.AreaWidth != (float)algoContent.DetectiveWidth;
		}
		/// <summary>
		/// Reads the layout that SaveFileHeader writes: a fixed-size FileHeadInfo at offset 0, then
		/// a signal header of the recorded size at GetHeadInfoSize. The signal header is applied
		/// only when the flag check passes. It does nothing while online, without an operator or
		/// signal, or when the signal does not store data.
		/// </summary>
		void ReadFileHeader(Signal signal, SourceDataOperator fileOperator)
		{
			if (m_IsOnLineStatus || fileOperator == null || signal == null || !signal.IsStoreData())
				return;
			FileHeadInfo headInfo = new FileHeadInfo();
			// 读取信号头文件信息
			int headSize = Marshal.SizeOf(typeof(FileHeadInfo));
			byte[] headInfoBytes = new byte[headSize];
			fileOperator.ReadHeadData(headInfoBytes, 0, headInfoBytes.Length);
			headInfo = ObjectBytesMutualConvert.BytesToObject(headInfoBytes, 0, headInfoBytes.Length, headInfo.GetType()) as FileHeadInfo;
			// 读取头文件
			if (headInfo != null && headInfo.IsFlagCorrect())
			{
				byte[] signalHeadInfoBytes = new byte[headInfo.GetSignalHeaderSize()];
				fileOperator.ReadHeadData(signalHeadInfoBytes, headInfo.GetHeadInfoSize(), signalHeadInfoBytes.Length);
				SignalHeader signalHeadInfo = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(signalHeadInfoBytes, 0, signalHeadInfoBytes.Length, signal.GetHeaderType());
				signal.SetHeader(signalHeadInfo);
			}
		}
		void SaveFileHeader(Signal signal, SourceDataOperator fileOperator, int bCorectSaveFlag)
		{
			if (m_IsOnLineStatus || signal == null || fileOperator == null || !signal.IsStoreData())
				return;
			// 保存文件头信息，方便以后使用
			FileHeadInfo info = new FileHeadInfo();
			// The third argument is stored as a save flag; CreateOrOpenFile passes 0.
			info.SetSignalHeaderSize(1, Marshal.SizeOf(signal.GetHeaderType()), bCorectSaveFlag);
			byte[] infoByte = ObjectBytesMutualConvert.ObjectToBytes(info);
			fileOperator.WriteHeadData(0, infoByte, 0, infoByte.Length);
			// 保存信号头文件信息并修改状态
			byte[] headerInfoBytes = ObjectBytesMutualConvert.ObjectToBytes(signal.GetHeader());
			// The signal header is written immediately after the info block.
			fileOperator.WriteHeadData(infoByte.Length, headerInfoBytes, 0, headerInfoBytes.Length);
		}

		/// <summary>
		/// Returns one array per configured input; inputs beyond the available source count stay
		/// null. The serial-number output is discarded.
		/// </summary>
		float[][] GetData(int nInstatntIndex, long startIndex, long count)
		{
			float[][] sourceContent = new float[algoContent.InputCount][];
			float[] serial = null;
			for (int i = 0; i < algoContent.InputCount && i < SourceSignals.Count; ++i)
			{
				SourceSignals[i].ReadSerialDataFromFile(nInstatntIndex, startIndex, count, ref sourceContent[i], ref serial, false);
			}
			serial = null;
			return sourceContent;
		}
		void CalData(float[][] sourceContent, int count)
		{
			SoundMatrixSignal signal = DesSignals[0] as SoundMatrixSignal;
			// Refreshing the block size first makes the rows and columns below match the current
			// content.
			SetOperatorBlockSize();
			// 重新获取行列
			int rows = signal.RowCount;
			int cols = signal.ColumnCount;
			// 计算延时
			int[][][] arrayDelay = InitArray(rows, cols, algoContent.InputCount);
			double[] xChannelData, yChannelData;
			GetCoordData(out xChannelData, out yChannelData);
			// GetCoordData always allocates arrays of InputCount length, so this returns only when
			// InputCount is 0.
			if (xChannelData == null || xChannelData.Length == 0 || yChannelData == null || yChannelData.Length == 0)
				return;
			float sampleFreq = SourceSignals[0].GetSampleFreq();
			int maxpoint = AcousticsFunc.CalcTimeDelay(arrayDelay, rows, cols, algoContent.InputCount, xChannelData, yChannelData,
				(float)algoContent.DetectiveHeight, (float)algoContent.DetectiveWidth, (float)algoContent.CalculationAccuracy, (float)algoContent.FaceDistance, SourceSignals[0].GetSampleFreq());
			// !判断判断延时后剩余数据量是否满足计算条件
			int newCount = 0;
			int realCalPoints = algoContent.AnalysisPoint;
			// maxpoint is the largest delay; JudgeTimeDelay decides whether enough samples remain
			// after it and reports the usable count in newCount.
			bool cal = AcousticsFunc.JudgeTimeDelay(maxpoint, count, realCalPoints, ref newCount);
			if (!cal)
				return;
			// 结果数组
			float[] resultArray = new float[rows * cols];
			// 判断倍频带
			int startIndex = AcousticsConst.GetOctaveIndex((int)algoContent.OctaveType, algoContent.StartFreq);
			int endIndex = AcousticsConst.GetOctaveIndex((int)algoContent.OctaveType, algoContent.EndFreq);
			// 暂存数据
			float[] timeData = new float[newCount];
			for (int i = 0; i < rows; ++i)
			{
				for (int j = 0; j < cols; ++j)
				{
					// Each cell's delay set shifts the inputs into one time series, and that
					// series is then turned into a single SPL value.
					AcousticsFunc.CalcTimeData(timeData, sourceContent, algoContent.InputCount, arrayDelay[i][j], newCount);
					// Stored row-major; for example, with 4 columns, cell (1, 2) goes to index 6.
					resultArray[i * cols + j] = AcousticsFunc.CalcSPL(timeData, sampleFreq, realCalPoints, algoContent.WinType, algoContent.AvgType,
						(int)algoContent.Overlap, algoContent.BasePress, algoContent.OctaveType, AcousticsParams.GetWeightType(algoContent.WeighingType), startIndex, endIndex);
				}
			}
			// 输出
			if (DesSignals.Count == 0)
				return;
			// 所有点
			int countAll = rows * cols;
			signal.GetDataBuffer().Clear();
			float[] serial = new float[countAll];
			for (int k = 0; k < countAll; k++)
			{
				// The serial values are the cell indices 0 to countAll - 1.
				serial[k] = k;
			}
			signal.SaveBlockDataToBuffer(0, countAll, resultArray, serial, false);
			// The whole matrix is written as one block at index 0, replacing the previous result.
			if (m_DataOperator != null)
				m_DataOperator.SaveBlockData(0, resultArray, resultArray.Length);
			// 触发属性变化
			signal.FireDataChangedEvent(false);
		}
		//计算延时数据
		int[][][] InitArray(int rows, int columns, int inputCount)
		{
			// Zero-filled delays indexed as [row][column][input], which CalcTimeDelay fills.
			int[][][] arrayDelay = new int[rows][][];
			for (int i = 0; i < rows; ++i)
			{
				arrayDelay[i] = new int[columns][];
				for (int j = 0; j < columns; ++j)
				{
					arrayDelay[i][j] = new int[inputCount];
				}
			}
			return arrayDelay;
		}
		void GetCoordData(out double[] xData, out double[] yData)
		{
			// Both arrays are sized to InputCount; inputs without a channel entry keep coordinate
			// 0.
			xData = new double[algoContent.InputCount];
			yData = new double[algoContent.InputCount];
			if (algoContent.ChannelInfoList == null || algoContent.ChannelInfoList.Count == 0)
				return;
			for (int nColIndex = 0; nColIndex < algoContent.ChannelInfoList.Count; nColIndex++)
			{
				// Channel entries map to inputs by list position.
				xData[nColIndex] = algoContent.ChannelInfoList[nColIndex].XCoordValue;
				yData[nColIndex] = algoContent.ChannelInfoList[nColIndex].YCoordValue;
			}
		}
		#endregion
	}
}
