/*
 * Runs a filter over the first source signal and writes the filtered samples into one destination
 * FilterSignal, which can also be stored in a file with the ".flt" suffix. Parameters live in
 * m_AlgParam and are copied into every destination header and attribute on each change.
 * DesignFilter turns them into coefficients held by m_FilterUser. Live data arrives through
 * UpdateDataSource and is filtered block by block, carrying filter state across contiguous blocks.
 * For design type 2, CalRange instead re-reads a time window from the source file and applies the
 * static averaging routine. Each path then goes to the signal buffer, jump-point detection and,
 * when storing, the file owned by GetSaveDataAlgorithm.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ObdeVio;
using System.Xml;

namespace Algorithm
{
	public class FilterAlgorithm : DHAlgorithm
	{
		/// <summary>
		/// Holds the designed coefficients (m_pUseFilter) and the running filter state;
		/// setFirstInputState(true) makes the next block start from a fresh state.
		/// </summary>
		public FilterUser m_FilterUser;
		/// <summary>
		/// Scratch output buffer shared by CalRange and UpdateDataSource; it is reallocated only
		/// when the needed length differs, and CalRange sets it to null when it finishes.
		/// </summary>
		private float[] m_TempData;
		/// <summary>
		/// Master copy of the filter parameters; the setters, DesignFilter, XML load/save and Clone
		/// all read or replace this object.
		/// </summary>
		public FilterAlgParam m_AlgParam;

		/// <summary>
		/// Every instance gets a new GUID as its data file name, so two algorithms never share a
		/// file unless Clone or LoadDHAlgorithm copies the name over.
		/// </summary>
		public FilterAlgorithm()
			: base()
		{
			m_AlgParam = new FilterAlgParam();
			m_AlgorithmType = ALGORITHM_TYPE.FILTER_ALGORITHM;
			m_ExistSignalTypes.AddRange(SupportSignalType);
			m_FilterUser = new FilterUser();
			m_FileName = System.Guid.NewGuid().ToString();
			m_FileSuffix = ".flt";
		}

		public override bool InitAlgorithm()
		{
			return base.InitAlgorithm();
		}

		public int GetDesignType()
		{
			return m_AlgParam.m_nDesignType;
		}
		/// <summary>
		/// Like the other setters, this updates m_AlgParam first and then pushes the value into
		/// each destination signal's header and attribute. Casts that fail are skipped, so
		/// non-filter signals are left untouched.
		/// </summary>
		public void SetDesignType(int nType)
		{
			m_AlgParam.m_nDesignType = nType;

			FilterAttri attri = null;
			FilterHeader header = null;

			for (int i = 0; i < m_DesSignals.Count; i++)
			{
				attri = m_DesSignals[i].GetAttri() as FilterAttri;
				header = m_DesSignals[i].GetHeader() as FilterHeader;

				if ( null != header )
					header.m_nDesignType = nType;

				if ( null != attri)
					attri.m_nDesignType = nType;
			}

			// Called after the copies are updated, so the reset sees the new value in both
			// m_AlgParam and the signal headers.
			AllParamSignalFileReset();
		}

		public int GetFilterMode()
		{
			return m_AlgParam.m_nFilterMode;
		}

		public void SetFilterMode(int nFilterMode)
		{
			m_AlgParam.m_nFilterMode = nFilterMode;

			FilterAttri attri = null;
			FilterHeader header = null;

			for (int i = 0; i < m_DesSignals.Count; i++)
			{
				attri = m_DesSignals[i].GetAttri() as FilterAttri;
				header = m_DesSignals[i].GetHeader() as FilterHeader;

				if (null != header )
					header.m_nFilterMode = nFilterMode;
				if (null != attri )
					attri.m_nFilterMode = nFilterMode;
			}

			AllParamSignalFileReset();
		}

		public int GetFilterType()
		{
			return m_AlgParam.m_nFilterType;
		}

		public void SetFilterType(int nFilterType)
		{
			m_AlgParam.m_nFilterType = nFilterType;

			FilterAttri attri = null;
			FilterHeader header = null;

			for (int i = 0; i < m_DesSignals.Count; i++)
			{
				attri = m_DesSignals[i].GetAttri() as FilterAttri;
				header = m_DesSignals[i].GetHeader() as FilterHeader;

				if (null != header )
					header.m_nFilterType = nFilterType;
				if ( null != attri)
					 attri.m_nFilterType = nFilterType;
			}

			AllParamSignalFileReset();
		}

		public int GetRank()
		{
			return m_AlgParam.m_nRank;
		}

		/// <summary>
		/// Rank, window type, the four frequencies, APass and AStop are copied into headers only,
		/// because FilterAttri receives just design type, filter mode and filter type.
		/// </summary>
		public void SetRank(int nRank)
		{
			m_AlgParam.m_nRank = nRank;

			FilterHeader header = null;

			for (int i = 0; i < m_DesSignals.Count; i++)
			{
				header = m_DesSignals[i].GetHeader() as FilterHeader;
				if (null != header)
					header.m_nRank = nRank;
			}

			AllParamSignalFileReset();
		}

		public WIN_TYPE GetWinType()
		{
			return m_AlgParam.m_nWinType;
		}

		public void SetWinType(WIN_TYPE nWinType)
		{
			m_AlgParam.m_nWinType = nWinType;

			FilterHeader header = null;

			for (int i = 0; i < m_DesSignals.Count; i++)
			{
				header = m_DesSignals[i].GetHeader() as FilterHeader;
				if (null != header)
					header.m_nWinType = nWinType;
			}

			AllParamSignalFileReset();
		}
		
		public float GetPssUpFreq()
		{
			return m_AlgParam.m_fltPassUpFreq;
		}

		public void SetPssUpFreq(float fltUpFreq)
		{
			m_AlgParam.m_fltPassUpFreq = fltUpFreq;

			FilterHeader header = null;

			for (int i = 0; i < m_DesSignals.Count; i++)
			{
				header = m_DesSignals[i].GetHeader() as FilterHeader;
				if (null != header)
					header.m_fltPassUpFreq = fltUpFreq;
			}

			AllParamSignalFileReset();
		}

		public float GetPssLowFreq()
		{
			return m_AlgParam.m_fltPassLowFreq;
		}

		public void SetPssLowFreq(float fltFreq)
		{
			m_AlgParam.m_fltPassLowFreq = fltFreq;

			FilterHeader header = null;

			for (int i = 0; i < m_DesSignals.Count; i++)
			{
				header = m_DesSignals[i].GetHeader() as FilterHeader;
				if (null != header)
					header.m_fltPassLowFreq = fltFreq;
			}

			AllParamSignalFileReset();
		}

		public float GetBandUpFreq()
		{
			return m_AlgParam.m_fltBandUpFreq;
		}

		public void SetBandUpFreq(float fltBandUpFreq)
		{
			m_AlgParam.m_fltBandUpFreq = fltBandUpFreq;

			FilterHeader header = null;

			for (int i = 0; i < m_DesSignals.Count; i++)
			{
				header = m_DesSignals[i].GetHeader() as FilterHeader;
				if (null != header)
					header.m_fltBandUpFreq = fltBandUpFreq;
			}

			AllParamSignalFileReset();
		}

		public float GetBandLowFreq()
		{
			return m_AlgParam.m_fltBandLowFreq;
		}

		public void SetBandLowFreq(float fltLowFreq)
		{
			m_AlgParam.m_fltBandLowFreq = fltLowFreq;

			FilterHeader header = null;

			for (int i = 0; i < m_DesSignals.Count; i++)
			{
				header = m_DesSignals[i].GetHeader() as FilterHeader;
				if (null != header)
					header.m_fltBandLowFreq = fltLowFreq;
			}

			AllParamSignalFileReset();
		}

		public float GetAPass()
		{
			return m_AlgParam.m_fltApass;
		}

		public void SetAPass(float fltAPss)
		{
			m_AlgParam.m_fltApass = fltAPss;

			FilterHeader header = null;

			for (int i = 0; i < m_DesSignals.Count; i++)
			{
				header = m_DesSignals[i].GetHeader() as FilterHeader;
				if (null != header)
					header.m_fltApass = fltAPss;
			}

			AllParamSignalFileReset();
		}

		public float GetAstop()
		{
			return m_AlgParam.m_fltAstop;
		}

		public void SetAStop(float fltStop)
		{
			m_AlgParam.m_fltAstop = fltStop;

			FilterHeader header = null;

			for (int i = 0; i < m_DesSignals.Count; i++)
			{
				header = m_DesSignals[i].GetHeader() as FilterHeader;
				if (null != header)
					header.m_fltAstop = fltStop;
			}

			AllParamSignalFileReset();
		}

		/// <summary>
		/// The copy keeps this instance's file name and suffix rather than its own new GUID.
		/// m_AlgParam is cloned before PrepareAlgModule, because that call redesigns the filter
		/// from m_AlgParam. The file is opened only after the redesign.
		/// </summary>
		public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
		{
			FilterAlgorithm algCopy = null;
			algCopy = base.Clone(cloneParentGroup, passparam, strDirectory, bNew) as FilterAlgorithm;
			m_FilterUser.InitDes(algCopy.m_FilterUser);
			algCopy.m_AlgParam = m_AlgParam.Clone();
			algCopy.m_FileName = m_FileName;
			algCopy.m_FileSuffix = m_FileSuffix;
			algCopy.PrepareAlgModule(false, true);
			algCopy.CreateOrOpenFile(strDirectory, bNew);
			return algCopy;
		}

		/// <summary>
		/// The owning data algorithm rewrites its file header with flag 1 and fixes the file length
		/// before the base class finishes stopping.
		/// </summary>
		public override void StopSample()
		{
			FilterAlgorithm alg = null;
			alg = GetSaveDataAlgorithm(false) as FilterAlgorithm;
			if (alg != null)
			{
				alg.SaveFileHeader(1);
				alg.m_DataOperator.ModifyFileLength();
			}
			base.StopSample();
		}

		/// <summary>
		/// Only one data file is kept, no matter how many destination signals exist.
		/// </summary>
		public override int GetFileOperatorCount()
		{
			return 1;
		}

		/// <summary>
		/// Writes only when the first destination signal stores data. FileHeadInfo goes at offset 0
		/// and the serialized signal header follows it at offset arrMark.Length. ReadFileHeader
		/// reads the file back in this same layout.
		/// </summary>
		protected override void SaveFileHeader(int bCorectSaveFlag)
		{
			FilterSignal filterSignal = null;
			if (null != m_DataOperator)
			{
				int signalHeaderSize;

				if (m_DesSignals.Count > 0)
				{
					filterSignal = m_DesSignals[0] as FilterSignal;
				}

				if (null != filterSignal)
				{
					if (filterSignal.IsStoreData())
					{
						FileHeadInfo fileHeadInfo = new FileHeadInfo();
						signalHeaderSize = Marshal.SizeOf(filterSignal.GetHeaderType());
						fileHeadInfo.SetSignalHeaderSize(1, signalHeaderSize, bCorectSaveFlag);
						byte[] arrMark = ObjectBytesMutualConvert.ObjectToBytes(fileHeadInfo);
						m_DataOperator.WriteHeadData(0, arrMark, 0, arrMark.Length);
						byte[] arrSignalHeader = ObjectBytesMutualConvert.ObjectToBytes(filterSignal.GetHeader());
						m_DataOperator.WriteHeadData(arrMark.Length, arrSignalHeader, 0, arrSignalHeader.Length);
					}
				}
			}
		}

		/// <summary>
		/// Mirrors SaveFileHeader. It reads a FileHeadInfo-sized block at offset 0 and, only if its
		/// flag checks out, reads GetSignalHeaderSize bytes at GetHeadInfoSize(). Those bytes
		/// replace the first destination signal's header; a failed flag check leaves the header as
		/// it was.
		/// </summary>
		private void ReadFileHeader()
		{
			FileHeadInfo fileHeadInfo = null;

			int nHeadSize = Marshal.SizeOf(typeof(FileHeadInfo));
			byte[] headData = new byte[nHeadSize];
			byte[] arrSignalHeader = null;
			SignalHeader tempsignalheader;

			if (null == m_DataOperator)
				return;

			FilterSignal filterSignal = null;

			if (m_DesSignals.Count != 0)
			{
				filterSignal = m_DesSignals[0] as FilterSignal;
			}

			if (null == filterSignal)
			{
				return;
			}

			if (!filterSignal.IsStoreData())
			{
				return;
			}

			fileHeadInfo = new FileHeadInfo();
			m_DataOperator.ReadHeadData(headData, 0, headData.Length);
			fileHeadInfo = ObjectBytesMutualConvert.BytesToObject(headData, 0, headData.Length, fileHeadInfo.GetType()) as FileHeadInfo;
			if (fileHeadInfo != null)
			{
 				if (fileHeadInfo.IsFlagCorrect())
				{
					arrSignalHeader = new byte[fileHeadInfo.GetSignalHeaderSize()];
					m_DataOperator.ReadHeadData(arrSignalHeader, fileHeadInfo.GetHeadInfoSize(), arrSignalHeader.Length);
					tempsignalheader = ObjectBytesMutualConvert.BytesToObject(arrSignalHeader, 0, arrSignalHeader.Length, filterSignal.GetHeaderType()) as SignalHeader;
					filterSignal.SetHeader(tempsignalheader);
				}

			}
		}

		/// <summary>
		/// 创建数据文件
		/// </summary>
		protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
		{
			// No file is touched while online, or when the first destination signal is absent or
			// not storing.
			if (m_IsOnLineStatus == true)
			{
				return;
			}

			FilterSignal filterSignal = null;
			if (m_DesSignals.Count != 0)
			{
				filterSignal = m_DesSignals[0] as FilterSignal;
			}

			if (null == filterSignal || !filterSignal.IsStoreData())
			{
				return;
			}

			// The operator must be configured before OpenFile. The signal is given the operator so
			// it can read its own stored data. A new file gets a header written with flag 0, while
			// an existing file has its header read back.
			m_DataOperator.SetParam(m_SampleDataCollect, 4, GetInstantBlockSize(), GetSampleFreq(), 1, 0);
			m_DataOperator.OpenFile(strDirectory, m_FileName, m_FileSuffix, bCreate, true, true);
			filterSignal.SetDataOperator(m_DataOperator);

			if (bCreate)
			{
				SaveFileHeader(0);
			}
			else
			{
				ReadFileHeader();
			}
		}

		/// <summary>
		/// The type argument is not used; a filter signal is always created with no source, so it
		/// is not renamed or initialised from one.
		/// </summary>
		public override Signal CreateSignal(int _type)
		{
			Signal signal = null;
			signal = CreateFilterSignal(null);
			return signal;
		}

		/// <summary>
		/// Returns 0 when there is no owning data algorithm; otherwise returns whatever
		/// SaveSerialData reports, which callers pass to SetCount when online.
		/// </summary>
		public long SaveData(int nTrigBlockIndex, long nDataPos, int nPerChnCount, float[] buffer)
		{
			FilterAlgorithm algorithm = GetSaveDataAlgorithm(false) as FilterAlgorithm;
			if (null == algorithm)
				return 0;
			return algorithm.m_DataOperator.SaveSerialData(nTrigBlockIndex, nDataPos, nPerChnCount, buffer, 0);
			
		}

		/// <summary>
		/// Used only for design type 2. It re-filters the window from dbStart to dbEnd, in seconds,
		/// of the first source signal's stored data. Example: at 1000 Hz with a window from 0.5 to
		/// 1.5, pos = 500 and count = 1001.
		/// </summary>
		public override void CalRange(int nInstantIndex,double dbStart, double dbEnd, double dbPos)
		{
			FilterSignal filterSignal = null;
			Signal signal = null;

			if (m_AlgParam.m_nDesignType != 2)
			{
				return;
			}
			
			if(m_SourceSignals.Count <= 0 )
				return;

			if (m_DesSignals.Count <= 0)
				return;

			filterSignal = m_DesSignals[0] as FilterSignal;
			signal = m_SourceSignals[0];

			if ( null == filterSignal)
			{
				return;
			}

			// Stops early when no filter has been designed, even though this path uses the static
			// averaging routine instead of those coefficients.
			if (null == m_FilterUser.m_pUseFilter || null == m_FilterUser.m_pUseFilter.GetNumerator())
			{
				return;
			}
			
			long pos = (long)(signal.GetSampleFreq() * dbStart);
			int count = (int)(signal.GetSampleFreq() * (dbEnd - dbStart) + 1);

			if (signal.IsContinueSampleMode())
			{
				// In continuous mode a single read is capped at 1048576 samples.
				if (count > 1048576)
				{
					count = 1048576;
				}
			}
			else
			{
				// In block mode, a window equal to one block length (within 1e-05 s) is read as
				// the whole block from position 0. Example: block 1024 at 1024 Hz gives a ratio of
				// 1.0, so a window from 2.0 to 3.0 reads positions 0 to 1023.
				int nBlockSize = signal.GetSampleBlockSize();
				double dbBlockRatio = (double)nBlockSize / signal.GetSampleFreq();
				if (Math.Abs(dbEnd - dbStart - dbBlockRatio) < 1e-05)
				{
					pos = 0;
					count = nBlockSize;
				}
			}

			float[] pLstBuffer1 = null;
			float[] pLstBuffer = null;
			// count becomes the number of samples actually read, which can be fewer than
			// requested.
			count = (int)signal.ReadSerialDataFromFile(nInstantIndex, pos, count, ref pLstBuffer1, ref pLstBuffer, false);

			if (count <= 0)
			{
				return;
			}

			if (m_TempData == null || m_TempData.Length != count)
			{
				m_TempData = new float[count];
			}

			FilterUser.PingJunFilter(pLstBuffer1, signal.GetSampleFreq(), m_AlgParam.m_fltPassLowFreq, m_TempData);

			// When the signal is not storing, the reported end position is simply pos + count.
			long result = pos + count;
			if (filterSignal.IsStoreData())
			{
				result = SaveData(nInstantIndex, pos, count, m_TempData);
			}

			if (m_IsOnLineStatus)
			{
				SetCount(result);
			}

			DealJumpData(filterSignal, nInstantIndex, pos, count, m_TempData);

			// Output is handed to the signal buffer in chunks of the query buffer size minus 1024,
			// clamped to between 1024 and 20480. Example: a buffer count of 5000 gives 3976. For
			// count 10000 that makes three chunks: 3976, 3976 and the remainder 2048.
			int chnOffset = m_Query.GetSerialBufferCount();
			chnOffset -= 1024;
			if (chnOffset < 1024)
			{
				chnOffset = 1024;
			}
			else if (chnOffset > 20480)
			{
				chnOffset = 20480;
			}

			int count1 = count / chnOffset;//所有的块数
			if (count % chnOffset != 0)
			{
				count1++;
			}

			int k = 0;
			for (int i = 0; i < count1; i++)
			{
				// On the last chunk chnOffset is shrunk to the remainder. pos and k advance
				// together, so file position and buffer offset stay aligned.
				if (i == count1 - 1 && count % chnOffset != 0)
				{
					chnOffset = count % chnOffset;
				}

				filterSignal.SaveSerialDataToBuffer(nInstantIndex, pos, chnOffset, m_TempData, k, false);
				pos += chnOffset;
				k += chnOffset;

				for (int n = 0; n < m_DesSignals.Count; n++)
				{
					m_DesSignals[n].FireDataChangedEvent(false);
				}
			}

			// Dropped so the next call allocates a fresh buffer.
			m_TempData = null;
		}

		/// <summary>
		/// Handles live source data for design types other than 2. Any exception is logged and
		/// swallowed so the event source keeps running.
		/// </summary>
		public override void UpdateDataSource(object sender, DataChangedEventArgs args)
		{

			try
			{
				if (!IsExistSourceSignal() || !IsExistStatusOn() || m_AlgParam.m_nDesignType == 2)
				{
					return;
				}

				FilterSignal filterSignal = null;
				Signal signal = null;

				filterSignal = m_DesSignals[0] as FilterSignal;
				signal = m_SourceSignals[0];

				if (null == filterSignal)
				{
					return;
				}
				
				if (null == m_FilterUser.m_pUseFilter)
				{
					return;
				}

				if (null == m_FilterUser.m_pUseFilter.GetNumerator())
				{
					return;
				}
				
				float[] bufferData = null;
				long beginpos = 0;
				int count = 0;
				int instanceIndex = 0;
				long lastEndPos = 0;
				List<DATAPOS> list = null;
				bool bReadSpace = false;

				// bufferData holds all segments back to back, and list describes each segment's
				// absolute position and length. The end of the last segment is recorded through
				// SetPosCount before any filtering.
				if (!m_ProcessData.GetProcessData(signal, ref bufferData, 0, out instanceIndex, out list, out bReadSpace, false))
				{
					return;
				}

				lastEndPos = list[list.Count - 1].nTotalDataPos + list[list.Count - 1].nPerDataCount;
				m_ProcessData.SetPosCount(instanceIndex, lastEndPos);

				// When bReadSpace is false, the filter state is reset before the first segment.
				if (!bReadSpace)
				{
					m_FilterUser.setFirstInputState(true);
				}

				int nOffset = 0;
				for (int i = 0; i < list.Count; i++)
				{
					beginpos = list[i].nTotalDataPos;
					count = (int)list[i].nPerDataCount;

					// A segment that does not start where the previous one ended breaks
					// continuity, so the filter restarts from a fresh state. Example: segments
					// (0,100) then (100,50) carry state over, but (0,100) then (150,50) reset it.
					if (i != 0 && beginpos != lastEndPos)
					{
						m_FilterUser.setFirstInputState(true);
					}
					lastEndPos = beginpos + count;

					if (m_TempData == null || m_TempData.Length != count)
					{
						m_TempData = new float[count];
					}

					// Reads count samples from bufferData at nOffset. nOffset then advances by
					// count, so the next segment reads the next slice.
					m_FilterUser.FilterData(m_FilterUser.m_pUseFilter.GetNumerator(), m_FilterUser.m_pUseFilter.GetDenominator(), bufferData, nOffset, ref m_TempData, count);
					filterSignal.SaveSerialDataToBuffer(instanceIndex, beginpos, count, m_TempData, 0, false);

					long result = beginpos + count;
					if (filterSignal.IsStoreData())
					{
						result = SaveData(instanceIndex, beginpos, count, m_TempData);
					}
					
					if (m_IsOnLineStatus)
					{
						SetCount(result);
					}

					DealJumpData(filterSignal,instanceIndex, beginpos, count, m_TempData);

					nOffset += count;
				}

				// Listeners are notified once, after all segments have been written.
				for (int i = 0; i < m_DesSignals.Count; i++)
				{
					m_DesSignals[i].FireDataChangedEvent(false);
				}
			}
			catch (System.Exception exp)
			{
				ObdeVio.Utility.WriteLog(exp.Message + exp.StackTrace, ObdeVio.Utility.LogLevel.Error);
			}
		}

		// 处理跳点数据
		protected void DealJumpData(Signal signal,int nInstantIndex, long nPos, int nDataCount, float[] lstBuffer)
		{
			JUMPDATA[] lstJumpData = null;
			
			lstJumpData = signal.GetJumpData().PickJumpData(nInstantIndex,nPos, nDataCount, lstBuffer, 0, signal.GetSampleFreq());
			
			if (lstJumpData == null)
				return;

			if (lstJumpData.Length == 0)
				return;

			signal.SaveJumpDataToBuffer(lstJumpData);
			if (signal.IsStoreData())
			{
				SaveJumpData(lstJumpData);
			}

		}
		// 保存跳点文件
		protected void SaveJumpData(JUMPDATA[] lstJumpData)
		{
			FilterAlgorithm detectAlgorithm = null;
			detectAlgorithm = GetSaveDataAlgorithm(false) as FilterAlgorithm;
			
			if (detectAlgorithm != null)
			{
				detectAlgorithm.m_DataOperator.SaveJumpData(lstJumpData, 0);
			}
		}

		/// <summary>
		/// This file is deleted before the base class deletes its own files.
		/// </summary>
		public override void DelAllFile()
		{
			if (m_DataOperator != null)
			{
				m_DataOperator.DelFile();
			}
			base.DelAllFile();
		}

		/// <summary>
		/// The base class closes first, then this instance's data operator.
		/// </summary>
		public override void CloseFile()
		{
			base.CloseFile();

			if (m_DataOperator != null)
			{
				m_DataOperator.CloseFile();
			}
		}

		/// <summary>
		/// The file name, suffix and parameters are read before the base load runs. If the
		/// FilterAlgParam node is missing, m_AlgParam keeps its current values.
		/// </summary>
		public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
		{
			ExtFun.GetValue(node, "FileSuffix", ref m_FileSuffix);
			ExtFun.GetValue(node, "FileName", ref m_FileName);
			XmlNode xmlNode = node.SelectSingleNode("FilterAlgParam");
			if (xmlNode != null)
			{
				m_AlgParam.ReadGroupEx(xmlNode);
			}
			base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
		}

		/// <summary>
		/// Uses the same element names that LoadDHAlgorithm reads back.
		/// </summary>
		public override void SaveAlgorithm(XmlElement node)
		{
			ExtFun.AddChild(node, "FileSuffix", m_FileSuffix);
			ExtFun.AddChild(node, "FileName", m_FileName);
			XmlElement algnode = node.OwnerDocument.CreateElement("FilterAlgParam");
			m_AlgParam.SaveGroupEx(algnode);
			node.AppendChild(algnode);
			
			base.SaveAlgorithm(node);
		}

		/// <summary>
		/// After the base setup, the attribute gets design type, mode and type, and the header gets
		/// all eleven parameters from m_AlgParam.
		/// </summary>
		protected override void InitAttriAndHeader(Signal signal)
		{
			if (signal == null)
				return;

			base.InitAttriAndHeader(signal);

			FilterSignal signal1 = signal as FilterSignal;
			if (signal1 != null)
			{
				FilterAttri attri = signal1.GetFilterAttri();

				if (attri != null)
				{
					attri.m_nDesignType = m_AlgParam.m_nDesignType;
					attri.m_nFilterMode = m_AlgParam.m_nFilterMode;
					attri.m_nFilterType = m_AlgParam.m_nFilterType;
				}

				FilterHeader header = signal1.GetFilterHeader();

				if (header != null)
				{
					header.m_nDesignType = m_AlgParam.m_nDesignType;
					header.m_nFilterType = m_AlgParam.m_nFilterType;
					header.m_nFilterMode = m_AlgParam.m_nFilterMode;
					header.m_nWinType = m_AlgParam.m_nWinType;
					header.m_fltPassUpFreq = m_AlgParam.m_fltPassUpFreq;
					header.m_fltPassLowFreq = m_AlgParam.m_fltPassLowFreq;
					header.m_fltBandUpFreq = m_AlgParam.m_fltBandUpFreq;
					header.m_fltBandLowFreq = m_AlgParam.m_fltBandLowFreq;
					header.m_nRank = m_AlgParam.m_nRank;
					header.m_fltApass = m_AlgParam.m_fltApass;
					header.m_fltAstop = m_AlgParam.m_fltAstop;
				}
			}
		}

		/// <summary>
		/// With a source, the name is the source name plus a suffix chosen by design type: 0 gives
		/// "_FIR_Filter", 1 "_IIR_Filter", 2 "_AVE_Filter", and any other value an empty name.
		/// Without a source, naming and InitSignal(signalSource) are skipped. In both cases the
		/// signal is initialised and added to the destination list.
		/// </summary>
		public Signal CreateFilterSignal(Signal signalSource)
		{

			FilterSignal signal = new FilterSignal();
			signal.GetAttri();

			if (null != signalSource)
			{
				string strSignalName = string.Empty;

				if (m_AlgParam.m_nDesignType == 0)
				{
					strSignalName = signalSource.GetName() + "_FIR_Filter";
				}
				else if (m_AlgParam.m_nDesignType == 1)
				{
					strSignalName = signalSource.GetName() + "_IIR_Filter";
				}
				else if (m_AlgParam.m_nDesignType == 2)
				{
					strSignalName = signalSource.GetName() + "_AVE_Filter";
				}

				signal.ChangeSignalName(strSignalName);
				signal.InitSignal(signalSource);
			}

			InitAttriAndHeader(signal);
			InitSignal(signal);
			AddDesSignal(signal);
			return signal;
		}

		/// <summary>
		/// Acts only on this algorithm's own destination signals. Turning auto-scale on copies the
		/// first source signal's max and min coordinates; turning it off only clears the flag.
		/// </summary>
		public override void ChangeGetCoordStatus(Signal signal, bool bAutoGetScale)
		{
			if (m_DesSignals.Count == 0)
				return;

			if (!IsExistDesSignal(signal))
			{
				return;
			}

			signal.GetAttri().m_IsAutoGetScale = bAutoGetScale;

			if (bAutoGetScale)
			{
				if (null == m_SourceSignals || m_SourceSignals.Count == 0)
				{
					return;
				}
				signal.ChangeMaxMinValue(m_SourceSignals[0].GetMaxCoordValue(), m_SourceSignals[0].GetMinCoordValue());
			}
		}

		/// <summary>
		/// The serial-number list is not used. Enabling storage creates a new file in m_AlgDir, and
		/// disabling it deletes the file.
		/// </summary>
		public override void ChangeSaveFileStatus(System.Collections.Generic.List<string> lstSignalSerialNumber, bool bSaveFile)
		{
			if (bSaveFile)
			{
				CreateOrOpenFile(m_AlgDir, true);
			}
			else
			{
				m_DataOperator.DelFile();
			}
		}

		/// <summary>
		/// Builds coefficients from m_AlgParam. The sample rate comes from the first destination
		/// signal, or 1000 when there is none.
		/// </summary>
		public void DesignFilter()
		{
			double fltBandLowFreq = 0;
			double fltBandUpFreq = 0;
			double fltPassUpFreq = 0;
			double fltPassLowFreq = 0;
			float fltSampleRate = 0;
			int nDesignMode = 0;
			int nFilterType = 0;

			fltPassLowFreq = GetPssLowFreq();
			fltBandLowFreq = GetBandLowFreq();
			fltBandUpFreq = GetBandUpFreq();
			fltPassUpFreq = GetPssUpFreq();
			
			if (m_DesSignals.Count > 0)
			{
				fltSampleRate = m_DesSignals[0].GetSampleFreq();
			}
			else
			{
				fltSampleRate = 1000;
			}

			nDesignMode = GetFilterMode();

			nFilterType = GetFilterType();

			// Design type 0 passes filter mode + 1 and type 3. Type 1 passes mode + 1 with the
			// stored filter type. Type 2 passes mode 1 and type 5. Other design types pass the raw
			// mode and type. Example: design type 0 with filter mode 1 sends mode 2.
			switch (m_AlgParam.m_nDesignType)
			{
				case 0:
					nDesignMode = GetFilterMode() + 1;
					nFilterType = 3;
					break;
				case 1:
					nDesignMode = GetFilterMode() + 1;
					break;
				case 2:
					nDesignMode = 1;
					nFilterType = 5;
					break;
			}

			if (m_AlgParam.m_nDesignType == 2)
			{
				// For the averaging design, a segment count replaces the rank and is clamped to
				// between 10 and 500. Example: pass-low 50 Hz at 1000 Hz gives a bandwidth of 0.1,
				// 0.889892578125 / 0.1 = 8.9, which truncates to 8 and is raised to 10.
				double dbBandWidth = fltPassLowFreq * 2 / fltSampleRate;
				int nSegc = (int)(0.889892578125 / dbBandWidth);
				if (nSegc < 10)
				{
					nSegc = 10;
				}
				else if (nSegc > 500)
				{
					nSegc = 500;
				}
				m_FilterUser.setFilterParameter(nDesignMode, nFilterType, fltPassLowFreq, fltBandLowFreq, fltBandUpFreq, fltPassUpFreq, fltSampleRate, nSegc, GetAPass(), GetAstop(), 30.0);
			}
			else
			{
				m_FilterUser.setFilterParameter(nDesignMode, nFilterType, fltPassLowFreq, fltBandLowFreq, fltBandUpFreq, fltPassUpFreq, fltSampleRate, GetRank(), GetAPass(), GetAstop(), 30.0);
			}

			m_FilterUser.setWindowType((int)GetWinType());
			m_FilterUser.DesignFilter();

			// The max/min calculation runs only when the design reports itself stable.
			if (m_FilterUser.m_bStability)
			{
				m_FilterUser.GetMaxMin();
			}

			// For design type 1, the section count chosen by the design is written back as the
			// rank. This updates m_AlgParam only, not the signal headers.
			if (m_AlgParam.m_nDesignType == 1)
			{
				m_AlgParam.m_nRank = m_FilterUser.m_nKsection;
			}
		}

		/// <summary>
		/// The getter calls here discard their results. Source events are removed before the
		/// redesign and re-added after it, and the filter state is reset. File data is cleared only
		/// on request, before the base preparation.
		/// </summary>
		protected override void PrepareAlgModule(bool bClearFileData,bool bResetSignal)
		{
			GetPssLowFreq();
			GetPssUpFreq();
			if (GetFilterMode() == 3)
			{
				GetBandLowFreq();
				GetBandUpFreq();
			}
			GetAPass();
			GetAstop();
			DelEvents();
			DesignFilter();

			m_FilterUser.setFirstInputState(true);

			AddEvents();

			if (bClearFileData)
			{
				m_DataOperator.ClearData();
			}

			base.PrepareAlgModule(bClearFileData, bResetSignal);
		}

		/// <summary>
		/// The owning data algorithm opens fast saving with the mapped byte count from sampleinfo,
		/// and the filter restarts from a fresh state for the new run.
		/// </summary>
		public override void PrepareSample(Sample_Info sampleinfo)
		{
			base.PrepareSample(sampleinfo);
			FilterAlgorithm algorithm = GetSaveDataAlgorithm(false) as FilterAlgorithm;
			if (null != algorithm)
			{
				algorithm.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
			}
			m_FilterUser.setFirstInputState(true);
		}

		/// <summary>
		/// With no sources, the current destination list is returned unchanged. Otherwise the
		/// algorithm is torn down and rebuilt around the first source only. When offline, the
		/// signals are switched on and a new data file is created.
		/// </summary>
		public override List<Signal> LinkSignal(params Signal[] sourcesignals)
		{
			if (null == sourcesignals || sourcesignals.Length == 0)
			{
				return m_DesSignals;
			}

			DelAlgorithm();
			AddSourceSignal(sourcesignals[0]);
			CreateFilterSignal(sourcesignals[0]);
			PrepareAlgModule(false,true);
			if (false == m_IsOnLineStatus)
			{
				SetAlgSignalStatus((int)SignalStatus.On);
				CreateOrOpenFile(m_AlgDir, true);
			}
			return m_DesSignals;
		}

		private void DelEvents()
		{
			for (int i = 0; i < m_SourceSignals.Count; i++)
			{
				ClearSourceSignalEvent(m_SourceSignals[i]);
			}
		}

		private void AddEvents()
		{
			for (int i = 0; i < m_SourceSignals.Count; i++)
			{
				AddSourceSignalEvent(m_SourceSignals[i]);
			}
		}
		
		/// <summary>
		/// One supported signal type; the constructor copies it into m_ExistSignalTypes.
		/// </summary>
		public static int[] SupportSignalType = new int[1]{ SignalType.FORCE_SIGNAL };
	}
}
