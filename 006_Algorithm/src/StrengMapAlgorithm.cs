/*
 * Computes a sound-intensity map. Each configured channel pairs two source signals at one grid
 * cell, and AcousticsSI.SIAnalysis derives a single level value per channel. The values are laid
 * out row by row into one ThirdStrengthMapSignal result, which is also written to a result file
 * when it stores data. LinkSignal creates the result signal and, offline, its file; Calature then
 * fills it. Source signals are tracked by serial number, and closing, cloning or reopening a run
 * rebinds or clears channel sides through a close handler that is kept registered once per signal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdeVio;
using System.Xml;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Algorithm
{
	public class StrengMapAlgorithm : DHAlgorithm
	{
		#region 名称属性及文件头变量
		/// <summary>
		/// Parameters for the map; most methods read it without a null check, and LoadDHAlgorithm
		/// creates it when absent.
		/// </summary>
		private StrengMapParams dataContent;
		/// <summary>
		/// 声强测量结果地形图文件名
		/// </summary>
		private string thridStrengFileName = Guid.NewGuid().ToString();
		/// <summary>
		/// 声强测量结果地形图文件扩展名
		/// </summary>
		private string thridStengFileExt = ".TSE";
		/// <summary>
		/// Reads and writes the result file; its header area is fixed at 4096 bytes in the
		/// constructor.
		/// </summary>
		public SourceDataOperator thridStrengOperator = new SourceDataOperator();
		
		#endregion

		#region 重写基类属性 方法

		public StrengMapAlgorithm()
		{
			m_AlgorithmType = (int)EnumAlgorithmClassify.EA_FirstStengMap;
			m_ExistSignalTypes.Add((int)EnumSignalType.ST_ThirdAcousticsStrengthMap);
			m_FileName = System.Guid.NewGuid().ToString();
			thridStrengOperator.SetFileHeadSize(4096);
		}

		/// <summary>
		/// 算法的相关参数对象
		/// </summary>
		public StrengMapParams DataContent
		{
			get
			{
				return dataContent;
			}
			set
			{
				if (dataContent != value)
				{
					dataContent = value;
					// A non-null parameter object rewrites the result header with its grid size
					// and distance.
					AlgoPropertyChanged(null, value != null ? new PropertyChangedEventArgs("DataContent") : null);
				}
			}
		}

		/// <summary>
		/// 属性变化事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void AlgoPropertyChanged(Object sender, PropertyChangedEventArgs e)
		{
			// Header and attributes are refreshed only when exactly one result signal exists and
			// an event argument is given.
			if (DesSignals != null && DesSignals.Count == 1 && e != null)
			{
				InitAttriAndHeader(DesSignals[0]);//修改保存信号头和属性
			}
		}

		/// <summary>
		/// 移除结果信号
		/// </summary>
		/// <param name="signal"></param>
		public void DeleteSignal(Signal signal)
		{
			base.DeleteSourceSignal(signal);
		}

		/// <summary>
		/// 计算
		/// </summary>
		public void Calature()
		{
			// With no channels nothing is computed, and the result keeps its previous data.
			if (dataContent.ChannelInfoList != null && dataContent.ChannelInfoList.Count > 0)
			{
				// Every channel is cut to the shortest completed signal, so each pair is analysed
				// over the same number of samples.
				long count = GetMinLength();
				// One slot per grid cell; cells with no channel stay 0.
				float[] xData = new float[dataContent.RowCount * dataContent.ColumnCount];
				float[] yData = new float[xData.Length];
				foreach (var channel in dataContent.ChannelInfoList)
				{
					// An incomplete channel yields 0, so its cell shows 0 in the map.
					float data = CalData(channel, count);
					CombinData(yData, xData, channel, data);
				}
				FullSignal(yData, xData);
			}
		}

		#endregion

		#region 创建结果信号操作

		/// <summary>
		/// 创建结果信号
		/// </summary>
		/// <param name="_type"></param>
		/// <returns></returns>
		public override Signal CreateSignal(int _type)
		{
			Signal signal = null;
			object signalType = _type;
			// Only the strength-map type produces a signal; any other type returns null.
			switch ((int)signalType)
			{
				case (int)EnumSignalType.ST_ThirdAcousticsStrengthMap:

					signal = CreateThridSignal(null);
					break;
			}
			return signal;
		}

		/// <summary>
		/// 算法的关联信号
		/// </summary>
		/// <param name="sourcesignals"></param>
		/// <returns></returns>
		public override List<Signal> LinkSignal(params Signal[] sourcesignals)
		{
			// With no source signals, the current result signals are returned unchanged.
			if (null == sourcesignals || 0 == sourcesignals.Length)
			{
				return DesSignals;
			}
			Signal sourceSignal = sourcesignals[0];//参数为数组且只取第一个
			//不存在结果信号创建结果信号
			if (null == DesSignals || 0 == DesSignals.Count)
			{
				// Created only when no result signal exists, so repeated links reuse the same
				// result signal and file.
				CreateThridSignal(sourceSignal);

				//在线状态下，参数设置界面用的算法，在点击确定关联信号按钮后会调用相应的算法迁入处理，关联完后
				//相关的跳转界面需要用到结果信号的名称，如果在新创建几个结果信号的地方创建文件，由于重新创建名称
				//会改变，这样就多了一个算法了，且跳转界面会有问题。
				if (!m_IsOnLineStatus)
				{
					SetAlgSignalStatus((int)EnumAlgoraithmStatus.ES_Complete);//将算法是否计算完成的状态设为完成
					CreateOrOpenFile(m_AlgDir, true);//生成结果文件
				}
			}
			// A source is added only if no existing source has the same serial number, so linking
			// the same signal twice keeps one entry. The close handler is registered either way,
			// and registration removes any earlier subscription first.
			if (null != sourceSignal && !SourceSignals.Exists(s => s.GetSerialNumber() == sourceSignal.GetSerialNumber()))
			{
				AddSourceSignal(sourceSignal);
			}
			ReigsterCloseHandler(sourceSignal);
			return DesSignals;
		}
		protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
		{
			// Runs only offline and with at least one result signal; all result signals share the
			// one operator.
			if (false == m_IsOnLineStatus && DesSignals.Count > 0)
			{
				foreach (var signal in DesSignals)
				{
					signal.SetDataOperator(thridStrengOperator);
				}
				Signal tempSignal = DesSignals[0];
				//创建或打开结果数据操作的文件，m_SampleDataCollect结果信号采样量为缓冲区的大小，和信号的相关
				thridStrengOperator.OpenFile(strDirectory,
					thridStrengFileName, thridStengFileExt, bCreate,
					false, true);
				// The second argument is four bytes per float times the cell count, the size of
				// one grid as FullSignal writes it; for example, a 3 by 4 grid gives 48.
				thridStrengOperator.SetParam(m_SampleDataCollect,
					4 * dataContent.RowCount * dataContent.ColumnCount,
					tempSignal.GetSampleBlockSize(), GetSampleFreq(), 1, 0);
				//创建结果文件时生成文件头
				if (bCreate)
				{
					SaveFileHeader(tempSignal, thridStrengOperator, 0);
				}
				else
				{
					// Reopening an existing file reads its stored header back into the first
					// result signal.
					ReadFileHeader(tempSignal, thridStrengOperator);
				}
			}
		}

		#endregion

		#region 重写基类相关方法
		public override void ReplaceSourceSignalAfterClone(Dictionary<string, Signal> dictionary)
		{
			// Keys are old serial numbers mapped to the cloned signals; for each key only the
			// first channel naming it on either side is updated.
			string[] keys = dictionary.Keys.ToArray<string>();
			foreach (string key in keys)
			{
				StrengMapChannel channel = dataContent.ChannelInfoList.FirstOrDefault(F => F.FirstSignalSerial.Equals(key)||F.SecondSignalSerial.Equals(key));
				if (channel != null)
				{
					// The matching side's old signal loses its close handler before the new
					// signal, display name and serial replace it; the new signal then gets the
					// handler.
					if (channel.FirstSignalSerial == key)
					{
						UnRegisterCloseHandler(channel.FirstSignal.CurrentSignal);
						channel.FirstSignal.CurrentSignal = dictionary[key];
						channel.FirstSignal.DisplayName = dictionary[key].GetName();
						channel.FirstSignalName = dictionary[key].GetName();
						channel.FirstSignalSerial = dictionary[key].GetSerialNumber();
					}
					else
					{
						UnRegisterCloseHandler(channel.SecondSignal.CurrentSignal);
						channel.SecondSignal.CurrentSignal = dictionary[key];
						channel.SecondSignal.DisplayName = dictionary[key].GetName();
						channel.SecondSignalName = dictionary[key].GetName();
						channel.SecondSignalSerial = dictionary[key].GetSerialNumber();
					}
					ReigsterCloseHandler(dictionary[key]);
				}
			}
			// Channels are rebound before the base replaces its own source list.
			base.ReplaceSourceSignalAfterClone(dictionary);
		}

		public override void ReplaceSourceSignalAfterCloneOtherRun(List<string> sourceserials, List<Signal> signals, ILookupSignal look, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
		{
			base.ReplaceSourceSignalAfterCloneOtherRun(sourceserials, signals, look, sourceTimeAnalysis, desTimeAnalysis);
		}
		/// <summary>
		/// After the base rebinds SourceSignals for the other run, each source signal is attached
		/// to the first channel side whose stored serial matches it. A channel counts as complete
		/// only when both sides hold a signal. Returns true whatever the base call did.
		/// </summary>
		public override bool RepalceSourceSignalAfterCloneOtherRun(ILookupSignal iFind, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
		{
			base.RepalceSourceSignalAfterCloneOtherRun(iFind, sourceTimeAnalysis, desTimeAnalysis);
			if (SourceSignals != null && SourceSignals.Count > 0)
			{
				if (null != dataContent.ChannelInfoList && dataContent.ChannelInfoList.Count > 0)
				{
					foreach (Signal signal in SourceSignals)
					{
						foreach (StrengMapChannel channel in dataContent.ChannelInfoList)
						{
							if (!string.IsNullOrEmpty(channel.FirstSignalSerial) && channel.FirstSignalSerial == signal.GetSerialNumber())
							{
								channel.FirstSignal.CurrentSignal = signal;
								ReigsterCloseHandler(signal);
								channel.IsCompleted = (channel.FirstSignal.CurrentSignal != null && channel.SecondSignal.CurrentSignal != null);
								break;
							}
							else if (!string.IsNullOrEmpty(channel.SecondSignalSerial) && channel.SecondSignalSerial == signal.GetSerialNumber())
							{
								channel.SecondSignal.CurrentSignal = signal;
								ReigsterCloseHandler(signal);
								channel.IsCompleted = (channel.FirstSignal.CurrentSignal != null && channel.SecondSignal.CurrentSignal != null);
								break;
							}
						}
					}
				}

			}
			return true;
		}
		/// <summary>
		/// Same rebinding as for a cloned run, but returns the base result.
		/// </summary>
		public override bool RepalceSourceSignalAfterOpenRun(ILookupSignal ifind)
		{
			bool bValue = base.RepalceSourceSignalAfterOpenRun(ifind);
			if (SourceSignals != null && SourceSignals.Count > 0)
			{
				if (null != dataContent.ChannelInfoList && dataContent.ChannelInfoList.Count > 0)
				{
					foreach (Signal signal in SourceSignals)
					{
						foreach (StrengMapChannel channel in dataContent.ChannelInfoList)
						{
							if (!string.IsNullOrEmpty(channel.FirstSignalSerial) && channel.FirstSignalSerial == signal.GetSerialNumber())
							{
								channel.FirstSignal.CurrentSignal = signal;
								ReigsterCloseHandler(signal);
								channel.IsCompleted = (channel.FirstSignal.CurrentSignal != null && channel.SecondSignal.CurrentSignal != null);
								break;
							}
							else if (!string.IsNullOrEmpty(channel.SecondSignalSerial) && channel.SecondSignalSerial == signal.GetSerialNumber())
							{
								channel.SecondSignal.CurrentSignal = signal;
								ReigsterCloseHandler(signal);
								channel.IsCompleted = (channel.FirstSignal.CurrentSignal != null && channel.SecondSignal.CurrentSignal != null);
								break;
							}
						}
					}
				}

			}
			return bValue;
		}
		#endregion

		#region 新加载保存相关方法

		/// <summary>
		/// 算法的加载
		/// </summary>
		/// <param name="node"></param>
		public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
		{
			// Restores the result file name from the FileName node that SaveAlgorithm writes;
			// without that node, the random name from construction stays.
			XmlNode nodefilename = node.SelectSingleNode("FileName");
			if (null != nodefilename)
			{
				thridStrengFileName = nodefilename.InnerText;
			}
			if (null == dataContent)
			{
				dataContent = new StrengMapParams();
			}
			// The parameters get a back-reference to this algorithm and are loaded before the base
			// load runs.
			dataContent.Algoritm = this;
			dataContent.Load(node);
			base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);

		}

		/// <summary>
		/// 算法目标算法配置文件保存
		/// </summary>
		/// <param name="node"></param>
		public override void SaveAlgorithm(XmlElement node)
		{
			XmlElement fileName = node.OwnerDocument.CreateElement("FileName");
			fileName.InnerText = thridStrengFileName;
			node.AppendChild(fileName);

			if (null != dataContent)
			{
				dataContent.Save(node);
			}

			base.SaveAlgorithm(node);
		}

		/// <summary>
		/// 删除与此算法相关联的所有文件
		/// </summary>
		public override void DelAllFile()
		{
			// Only the result file is deleted.
			thridStrengOperator.DelFile();
		}

		#endregion

		#region 私有方法

		/// <summary>
		/// Removing before adding keeps exactly one subscription per signal, however often this is
		/// called.
		/// </summary>
		private void ReigsterCloseHandler(Signal sourceSignal)
		{
			if (sourceSignal != null)
			{
				sourceSignal.EventSignalClosed -= new EventHandler<SignalEventArgs>(SignalClose);
				sourceSignal.EventSignalClosed += new EventHandler<SignalEventArgs>(SignalClose);
			}
		}

		/// <summary>
		/// Besides dropping the close handler, removes the first entry with the same serial from
		/// the static InputSignals list, or, if none is there, from removeSignals.
		/// </summary>
		private void UnRegisterCloseHandler(Signal sourceSignal)
		{
			if (sourceSignal != null)
			{
				sourceSignal.EventSignalClosed -= new EventHandler<SignalEventArgs>(SignalClose);
				string serial = sourceSignal.GetSerialNumber();
				List<MuliRunChannel> removeChannel = StrengMapParams.InputSignals != null && StrengMapParams.InputSignals.Count > 0
					? StrengMapParams.InputSignals.Where(F => F.CurrentSignal != null && F.CurrentSignal.GetSerialNumber() == serial).ToList()
					: null;
				if (removeChannel != null && removeChannel.Count() > 0)
				{//直接移除输入的内容，删除差值内容
					StrengMapParams.InputSignals.Remove(removeChannel[0]);
				}
				else//差值的信号进行移除操作
				{
					removeChannel = StrengMapParams.removeSignals != null && StrengMapParams.removeSignals.Count > 0
					? StrengMapParams.removeSignals.Where(F => F.CurrentSignal != null && F.CurrentSignal.GetSerialNumber() == serial).ToList()
					: null;
					if (removeChannel != null && removeChannel.Count() > 0)
					{//直接移除输入的内容，删除差值内容
						StrengMapParams.removeSignals.Remove(removeChannel[0]);
					}
				}
			}
		}

		private void SignalClose(Object sender, SignalEventArgs e)
		{
			// The closed signal's handler is dropped. The first channel side holding its serial is
			// then cleared, marked incomplete and removed from the sources; other channels are
			// untouched.
			if (e.datachangesignal != null)
			{
				UnRegisterCloseHandler(e.datachangesignal);
				if (null != dataContent && null != dataContent.ChannelInfoList && dataContent.ChannelInfoList.Count > 0)
				{
					string serial = e.datachangesignal.GetSerialNumber();
					for (int i = 0; i < dataContent.ChannelInfoList.Count; i++)
					{
						if (serial.Equals(dataContent.ChannelInfoList[i].FirstSignalSerial))
						{
							dataContent.ChannelInfoList[i].FirstSignal = null;
							dataContent.ChannelInfoList[i].IsCompleted = false;
							DeleteSourceSignal(e.datachangesignal);
							break;
						}
						else if (serial.Equals(dataContent.ChannelInfoList[i].SecondSignalSerial))
						{
							dataContent.ChannelInfoList[i].SecondSignal = null;
							dataContent.ChannelInfoList[i].IsCompleted = false;
							DeleteSourceSignal(e.datachangesignal);
							break;
						}
					}
				}
			}
		}
		/// <summary>
		/// 计算
		/// </summary>
		private float CalData(StrengMapChannel channel, long minCount)
		{
			// A channel that is missing or lacks either signal gives 0.
			if (channel == null || !channel.IsCompleted)
			{
				return 0;
			}

			float[] firstData = GetCalData(channel.FirstSignal.CurrentSignal, minCount);
			float[] secondData = GetCalData(channel.SecondSignal.CurrentSignal, minCount);
			bool[] simple;
			double[] vLevel, leq, sel, spl;
			double totalValue, resultValue;
			int startFreq = 0, endFreq = 0;
			// Finds the positions of the configured start and end frequencies in the band tables.
			// StartFreqs is read with the same index, so it must be at least as long as EndFreqs;
			// a value that is not found leaves position 0.
			for (int index = 0; index < dataContent.EndFreqs.Length; index++)
			{
				if (dataContent.StartFreqs[index] == dataContent.StartFreq)
				{
					startFreq = index;
				}
				if (dataContent.EndFreqs[index] == dataContent.EndFreq)
				{
					endFreq = index;
				}
			}
			// Uses the first signal's sampling frequency for both signals; only the total result
			// value is returned, and the band outputs are discarded.
			AcousticsSI.SIAnalysis(channel.FirstSignal.CurrentSignal.GetSampleFreq(),dataContent.AnalysisPoint, dataContent.WinType, dataContent.AvgType, (int)dataContent.Overlap,
				 dataContent.FaceDistance, dataContent.OctaveType, AcousticsParams.GetWeightType(dataContent.WeighingType), startFreq, endFreq, dataContent.SoundIntensity, dataContent.BasePress,
				dataContent.IsCalculate, firstData, secondData, out simple, out vLevel, out leq, out sel, out spl, out totalValue,
				out resultValue);
			return Convert.ToSingle(resultValue);
		}

		private void CombinData(float[] xData, float[] yData, StrengMapChannel channel, float data)
		{
			// Row-major cell position: with 4 columns, row 2 column 1 gives 4*2+1 = 9. A position
			// past the array end is ignored.
			int index = dataContent.ColumnCount * channel.RowIndex + channel.ColumnIndex;
			if (null != yData && yData.Length > index)
			{
				// The array passed first receives the cell position and the array passed second
				// receives the level.
				xData[index] = index;
				yData[index] = data;
			}
		}

		/// <summary>
		/// As Calature's argument order delivers them, yData here holds the level values and xData
		/// the cell positions.
		/// </summary>
		private void FullSignal(float[] xData, float[] yData)
		{
			if (null != yData && null != xData && yData.Length > 0 && xData.Length == yData.Length)
			{
				// Clears the buffer and writes the whole grid as one block from position 0,
				// replacing the previous map. When the signal stores data, the levels are
				// converted to bytes and written as block 0 of the file; listeners are notified
				// last.
				DesSignals[0].ClearBufferData();
				DesSignals[0].SaveBlockDataToBuffer(0, yData.Length,
					yData, xData, false, false);
				if (DesSignals[0].IsStoreData())
				{
					byte[] bdata = ConvertfloatTobyte(yData, yData.Length, 0);
					thridStrengOperator.SaveBlockData(0, bdata, 0);
				}
				DesSignals[0].FireDataChangedEvent(false);
			}
		}

		private float[] GetCalData(Signal tSignal, long count)
		{
			float[] bValue = null;
			float[] xData = null;
			if (null != tSignal)
			{
				// Reads count samples of the latest instant; the x values are discarded.
				tSignal.ReadSerialDataFromFile(tSignal.GetInstantCount() - 1, 0,
					count, ref bValue, ref xData, false);
				xData = null;
			}
			return bValue;
		}


		/// <summary>
		/// Returns the smallest total data count over both signals of every completed channel, or 0
		/// if no channel is complete. For example, channels with 1000/800 and 900/1200 samples give
		/// 800.
		/// </summary>
		private long GetMinLength()
		{
			long minLenth = 0;
			if (dataContent != null && dataContent.ChannelInfoList != null && dataContent.ChannelInfoList.Count > 0)
			{
				foreach (var channel in dataContent.ChannelInfoList)
				{
					//避免无关通道处理
					if (!channel.IsCompleted)
					{
						continue;
					}
					if (0 == minLenth)//先赋初始值
					{
						minLenth = channel.FirstSignal.CurrentSignal.GetTotalDataCount();
					}
					minLenth = Math.Min(minLenth, Math.Min(channel.FirstSignal.CurrentSignal.GetTotalDataCount(), channel.SecondSignal.CurrentSignal.GetTotalDataCount()));
				}
			}
			return minLenth;
		}

		/// <summary>
		/// 根据信号创建结果信号
		/// </summary>
		/// <param name="sourceSignal"></param>
		/// <returns></returns>
		private ThirdStrengthMapSignal CreateThridSignal(Signal sourceSignal)
		{
			// The result copies the source's setup when a source is given, takes the grid
			// attributes, is added to the result signals, and is then named and given units.
			ThirdStrengthMapSignal bValue = new ThirdStrengthMapSignal();
			if (null != sourceSignal)
			{
				bValue.InitSignal(sourceSignal);
			}
			InitAttriAndHeader(bValue);
			base.InitSignal(bValue);
			AddDesSignal(bValue);
			bValue.ChangeSignalName(MultiLanguage.GetText(8160));
			bValue.SetXUnit(MultiLanguage.GetText(8194));
			bValue.SetUnit("dB");
			return bValue;
		}

		protected override void InitAttriAndHeader(Signal signal)
		{
			base.InitAttriAndHeader(signal);
			// Grid size, test distance and overlap are copied only onto a ThirdStrengthMapSignal;
			// any other signal gets just the base attributes.
			if (!(signal is ThirdStrengthMapSignal))
			{
				return;
			}
			ThirdStrengthMapSignal tstrengMapSignal = signal as ThirdStrengthMapSignal;
			tstrengMapSignal.RowCount = dataContent.RowCount;
			tstrengMapSignal.ColumnCount = dataContent.ColumnCount;
			tstrengMapSignal.TestDistance = dataContent.TestDistance;
			tstrengMapSignal.SetOverlap((int)dataContent.Overlap);
		}

		/// <summary>
		/// Returns early when online, without a signal that stores data, or when the header flag
		/// does not check out. Otherwise reads the fixed info block at offset 0, then a signal
		/// header of the size that block records, starting right after it.
		/// </summary>
		private void ReadFileHeader(Signal signal, SourceDataOperator fileOperator)
		{
			if (m_IsOnLineStatus)
			{
				return;
			}
			if (null == fileOperator || null == signal)
			{
				return;
			}
			if (!signal.IsStoreData())
			{
				return;
			}
			FileHeadInfo headInfo = new FileHeadInfo();
			int len = Marshal.SizeOf(typeof(FileHeadInfo));
			Byte[] data = new Byte[len];
			fileOperator.ReadHeadData(data, 0, data.Length);
			headInfo = ObjectBytesMutualConvert.BytesToObject(data, 0, data.Length, headInfo.GetType()) as FileHeadInfo;
			if (null == headInfo || false == headInfo.IsFlagCorrect())
			{
				return;
			}
			Byte[] headDataTemp = new Byte[headInfo.GetSignalHeaderSize()];
			fileOperator.ReadHeadData(headDataTemp, headInfo.GetHeadInfoSize(), headDataTemp.Length);
			SignalHeader sgHeader = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(
				headDataTemp, 0, headDataTemp.Length, signal.GetHeaderType());
			signal.SetHeader(sgHeader);
		}

		/// <summary>
		/// Writes the layout ReadFileHeader expects: the info block at offset 0, recording one
		/// signal header of the header type's marshalled size, then the header itself directly
		/// after it.
		/// </summary>
		private void SaveFileHeader(Signal signal, SourceDataOperator fileOperator, int bCorectSaveFlag)
		{
			if (m_IsOnLineStatus || signal == null || fileOperator == null || !signal.IsStoreData())
			{
				return;
			}
			FileHeadInfo headInfo = new FileHeadInfo();
			headInfo.SetSignalHeaderSize(1, Marshal.SizeOf(signal.GetHeaderType()), bCorectSaveFlag);
			Byte[] data = ObjectBytesMutualConvert.ObjectToBytes(headInfo);
			fileOperator.WriteHeadData(0, data, 0, data.Length);

			Byte[] data3 = ObjectBytesMutualConvert.ObjectToBytes(signal.GetHeader());
			fileOperator.WriteHeadData(data.Length, data3, 0, data3.Length);
		}
		#endregion

	}

}
