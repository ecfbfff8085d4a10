/*
 * Turns signal samples into FFT results for every signal in m_lstChatSignal. Live updates go from
 * UpdateDataSource to CalRealData, which takes the processed samples, keeps only the newest
 * segment long enough for one analysis block and stores them as a CalInfo. Outside analysis mode
 * it then raises m_Event; in analysis mode it runs CalRealDataEx at once and writes the result
 * into the signal's DataBuffer. CalFFTData replays a time range from file in 10240-point chunks
 * through the same CalInfo, CalRealDataEx and AddDataBufferBlock steps. lstResultData and lstXData
 * are cleared after each copy, and m_bExistData is set.
 */
using System;
using System.Collections.Generic;

using Display;
using Algorithm;
using System.Windows;

namespace ViewControl
{
	partial class FFTControl : BaseControl, ISignalInfoQuery
	{
		/// <summary>
		/// Returns true when there are no signals or every signal already has buffered data.
		/// Otherwise it asks the chat with query 104 and returns the inverse of the returned flag,
		/// or false if the query fails.
		/// </summary>
		public bool IsDataEnough()
		{
			if (m_lstChatSignal.Count == 0)
			{
				return true;
			}

			bool bdata = true;
			for (int i = 0; i < m_lstChatSignal.Count; ++i)
			{
				if (!HasDataBuffer(m_lstChatSignal[i].m_DataBuffer))
				{
					bdata = false;
					break;
				}
			}
			if (bdata)
			{
				return true;
			}

			QueryCommand qc = new QueryCommand(104);
			if (!m_Chat.Query(qc))
			{
				return false;
			}
			bool bFind = (bool)qc.m_wParam;
			return !bFind;
		}

		/// <summary>
		/// Passes the new serial on as command 566, then queues a delayed command 141.
		/// </summary>
		void _y_EventSignalSerialChanged(object sender, SignalInfoChangeEventArgs e)
		{
			string str = e.strData;
			Command cmd = new Command(566, 0, e.datachangesignal.GetSerialNumber(), str);
			ReceiveOperateId(m_Chat, cmd);

			DelayChatCommand(m_Chat, 141);
		}

		protected void BaseParamChanged(object sender, SignalEventArgs e)
		{
			DelayChatCommand(m_Chat, 141);
		}

		/// <summary>
		/// Only the first signal's averaging count is reported.
		/// </summary>
		public int GetAverageCount()
		{
			if (m_lstChatSignal.Count == 0)
			{
				return 0;
			}

			return m_lstChatSignal[0].m_average.GetAverageCount();
		}
		public DataBuffer GetDataBuffer(int SignalType, string strSignalSerial)
		{
			FFTChatParam chartParam = FindChatParam(strSignalSerial);
			if (chartParam != null)
			{
				return chartParam.m_DataBuffer;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Ignores its arguments and returns 0.
		/// </summary>
		public int GetBlockDataIndex(string strSignalSerial, int nInstantIndex, double dbPos)
		{
			return 0;
		}

		public FFTChatParam FindChatParam(string singalSerial)
		{
			return m_lstChatSignal.Find(t => t.m_Signal.GetSerialNumber() == singalSerial);
		}

		public void UpdateDataSource(object sender, DataChangedEventArgs args)
		{
			// Nothing is calculated while the chart is frozen or while update processing is
			// switched off.
			if (m_Chat.m_bFreeze)
			{
				return;
			}
			if (!m_Chat.m_bProcessUpdate)
			{
				return;
			}
			CalRealData(args.datachangesignal);
		}

		public void CalRealData(Signal sourcesignal)
		{
			FFTChatParam chartParam = FindChatParam(sourcesignal.GetSerialNumber());
			if (chartParam == null)
			{
				return;
			}
			if (!m_IsAnalysis)
			{
				CreateDealDataThread();
				// While the previous CalInfo is still flagged Calculated, the new samples are not
				// read.
				if (chartParam.Calculated)
				{
					return;
				}
				// A pending result is written at nCalResultBlockIndex only when it holds exactly
				// one analysis block, and it is cleared afterwards so it is not written twice.
				if (chartParam.lstResultData != null && chartParam.lstResultData.Length == m_nAnalysisBlockSize)
				{
					AddDataBufferBlock(chartParam.m_DataBuffer, chartParam.nCalResultBlockIndex, m_nAnalysisBlockSize, chartParam.lstResultData, chartParam.lstXData, false);
					chartParam.lstResultData = null;
					chartParam.lstXData = null;
					m_bExistData = true;
				}
			}

			float[] fData = null;
			int nInstantIndex;
			List<DATAPOS> pPos;
			bool bAmpSrc;
			bool bContinue = chartParam.m_ProcessData.GetProcessData(sourcesignal, ref fData, 0, out nInstantIndex, out pPos, out bAmpSrc, false);
			if (!bContinue)
			{
				return;
			}

			// By default the processed position ends at the end of the last segment.
			long lTotalDataPos = pPos[pPos.Count - 1].nTotalDataPos + pPos[pPos.Count - 1].nPerDataCount;
			// With several segments, keeps the last one holding at least one analysis block; temp
			// is that segment's offset in fData, the sum of the earlier counts. For counts 500,
			// 2048 and 300 with a block of 1024, segment 1 is chosen and 2048 floats are copied
			// from index 500. If no segment is long enough, all of them are kept.
			if (pPos.Count > 1)
			{
				int nIndex = -1;
				for (int i = pPos.Count - 1; i >= 0; i--)
				{
					if (pPos[i].nPerDataCount < m_nAnalysisBlockSize)
					{
						continue;
					}
					nIndex = i;
					break;
				}

				if (nIndex >= 0)
				{
					int temp = 0;
					for (int j = 0; j < nIndex; ++j)
					{
						temp += (int)pPos[j].nPerDataCount;
					}

					lTotalDataPos = pPos[nIndex].nTotalDataPos + pPos[nIndex].nPerDataCount;

					DATAPOS dataPos = new DATAPOS();
					dataPos.nTotalDataPos = pPos[nIndex].nTotalDataPos;
					dataPos.nPerDataCount = pPos[nIndex].nPerDataCount;

					pPos.Clear();
					pPos.Add(dataPos);

					float[] fltTmp = new float[dataPos.nPerDataCount];
					Buffer.BlockCopy(fData, temp * sizeof(float), fltTmp, 0, (int)dataPos.nPerDataCount * sizeof(float));
					fData = fltTmp;
				}
			}

			SetProcessPosCount(chartParam.m_ProcessData, nInstantIndex, lTotalDataPos);

			CalInfo info = new CalInfo();
			info.Data = fData;
			info.DataPoses = pPos;
			info.InstantIndex = nInstantIndex;
			chartParam.m_CalInfo = info;
			chartParam.Calculated = true;

			if (!m_IsAnalysis)
			{
				SignalEventHandle(m_Event);
				return;
			}
			CalRealDataEx(chartParam);
			if (chartParam.lstResultData == null)
			{
				return;
			}
			// The buffer is reset first, so only the latest block result stays at block 0.
			chartParam.m_DataBuffer.Reset();
			AddDataBufferBlock(chartParam.m_DataBuffer, 0, m_nAnalysisBlockSize, chartParam.lstResultData, chartParam.lstXData, false);
			chartParam.lstResultData = null;
			chartParam.lstXData = null;
			m_bExistData = true;
		}


		/// <summary>
		/// Calculates every signal over the time window, then sends command 138 once.
		/// </summary>
		public void CalFFTData(int instantIndex, double startTime, double endTime)
		{
			PrepareAlgorithm();
			for (int i = 0; i < m_lstChatSignal.Count; ++i)
			{
				FFTChatParam chartParam = m_lstChatSignal[i];
				CalFFTData(chartParam, instantIndex, startTime, endTime);
			}

			SendChatCommand(base.GetChat(), 138, null, null);
		}

		private void CalFFTData(FFTChatParam chartParam, int instantIndex, double startTime, double endTime)
		{
			Signal signal = chartParam.m_Signal;

			// 将起始时间转换为数据位置
			long lStartPos = (long)(signal.GetSampleFreq() * startTime);

			// 将终止时间转换为数据位置
			long lEndPos = (long)(signal.GetSampleFreq() * endTime);

			// 得到存在数据
			List<DATAPOS> pExistPos;
			// The length includes both end positions, hence the +1.
			signal.GetExistDatSection(instantIndex, lStartPos, lEndPos - lStartPos + 1, out pExistPos);

			if (pExistPos.Count == 0)
			{
				return;
			}

			// 每次只读取10240个点的数据
			for (int j = 0; j < pExistPos.Count; ++j)
			{
				DATAPOS pos = pExistPos[j];
				long totalcount = pos.nPerDataCount;

				// Rounds the chunk count up: 25000 points give 3 chunks, and the last reads 25000
				// - 20480 = 4520.
				long totalgetcount = totalcount / 10240;
				if (totalcount % 10240 != 0)
				{
					totalgetcount++;
				}

				long lReadPos = pos.nTotalDataPos;
				for (long count = 0; count < totalgetcount; ++count)
				{
					long iReadCount;
					if (count != totalgetcount - 1)
					{
						iReadCount = 10240;
					}
					else
					{
						iReadCount = totalcount - count * 10240;
					}

					float[] fData = null;
					float[] fCacaData = null;
					long lReadCount = signal.ReadSerialDataFromFile(instantIndex, lReadPos, iReadCount, ref fData, ref fCacaData, false);

					DATAPOS readPos = new DATAPOS();
					readPos.nTotalDataPos = lReadPos;
					readPos.nPerDataCount = lReadCount;
					// Advances by the requested count, not the count actually read, so a short
					// read does not shift later chunks.
					lReadPos += iReadCount;

					if (lReadCount == 0)
					{
						continue;
					}

					CalInfo info = new CalInfo();
					info.Data = fData;
					info.DataPoses = new List<DATAPOS> { readPos };
					info.InstantIndex = instantIndex;
					chartParam.m_CalInfo = info;
					chartParam.Calculated = true;

					CalRealDataEx(chartParam);
					if (chartParam.lstResultData == null)
					{
						continue;
					}
					// Each chunk resets the buffer, so only the last chunk that produced a result
					// remains.
					chartParam.m_DataBuffer.Reset();
					AddDataBufferBlock(chartParam.m_DataBuffer, 0, m_nAnalysisBlockSize, chartParam.lstResultData, chartParam.lstXData, false);
					chartParam.lstResultData = null;
					chartParam.lstXData = null;
					m_bExistData = true;
				}
			}
		}

		/// <summary>
		/// Raises the caller's block size to at least one analysis block and never lowers it.
		/// </summary>
		public override void GetMinContinueDataCount(ref int blockSize)
		{
			if (blockSize < m_nAnalysisBlockSize)
			{
				blockSize = m_nAnalysisBlockSize;
			}
		}

		/// <summary>
		/// In continuous mode the index is returned as is. Otherwise each instant holds maxIndex
		/// blocks: len 4096, block 1024 and 50% overlap give a step of 512, (4096-1024)/512+1 = 7,
		/// so instant 2, block 3 maps to 17. Without averaging the step is the whole block.
		/// </summary>
		private int GetCurrentIndexBaseBlockIndex(Signal signal, int nInstantIndex, int nBlockIndex)
		{
			int scale;
			if (m_bAverage)
			{
				scale = m_FFTAlgParam.m_nOverlap;
			}
			else
			{
				scale = 0;
			}
			int AnalysisBlockSize = GetAnalysisBlockSize();
			int len = GetSignalSampleBlockSize(signal);
			int space = AnalysisBlockSize * (100 - scale) / 100;
			if (signal.IsContinueSampleMode())
			{
				return nBlockIndex;
			}
			int maxIndex = (len - AnalysisBlockSize) / space;
			if (maxIndex < 0)
			{
				maxIndex = 0;
			}
			maxIndex++;

			return nBlockIndex + maxIndex * nInstantIndex;
		}

		protected void GetXData(float fltSampleFreq, int nAnalysisBlockSize, out float[] fltXData)
		{
			fltXData = new float[nAnalysisBlockSize];
			for (int i = 0; i < nAnalysisBlockSize; ++i)
			{
				// Frequency of each bin is i*fs/N; for example, at 1000 Hz with 1024 points, bin 1
				// is about 0.977 Hz.
				fltXData[i] = i * fltSampleFreq / nAnalysisBlockSize;
			}
		}

		public override void SetTimeArea(PreviewInfo info)
		{
			SetControlAnchorPoint(this, info.InstantIndex, GetPreviewYellowLinePos(info));
		}

		public override void SetAnchorPoint(int nInstantIndex, double dbPoint)
		{
			bool bCal = false;
			m_nInstantIndex = nInstantIndex;
			m_dbPoint = dbPoint;

			// Recalculates every signal at the new anchor, and sends command 151 only if at least
			// one calculation succeeded.
			foreach (FFTChatParam chartParam in m_lstChatSignal)
			{
				if (CalData(chartParam) == false)
				{
					continue;
				}
				bCal = true;
			}
			if (bCal)
			{
				SendChatCommand(m_Chat, 151, 0, null);
			}
		}
	}
}
