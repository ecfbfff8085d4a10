/*
 * Computes a cross power spectrum between two linked channels, the reference at SourceSignals[0]
 * and the response at SourceSignals[1], and writes each scaled spectrum block into an HP output
 * signal and, when storing, into a data file. LinkSignal wires the channels, creates the output
 * and sets up both overlap buffers and the CPSD engine through PrepareAlgModule. PrepareSample
 * reconfigures the engine and clears the buffers, UpdateDataSource processes the synchronized
 * chunks, and StopSample finalizes the file. The parameter setters write each value into the
 * algorithm's settings and into every HP output's attribute and header, then reset the signal
 * files.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;

using TalveDor;
using FuntionLib;
using ObdeVio;


namespace Algorithm
{
	public class HPAlgorithm : DHAlgorithm
	{
		/// <summary>
		/// Average type, average count, overlap and window settings; InitAttriAndHeader clones it
		/// into each new output's attribute, and the setters below keep those copies in step.
		/// </summary>
		public FFTAlgParam m_FFTAlgParam;
		/// <summary>
		/// Holds the averaging flag and the analysis block size used for buffers, CPSD and file
		/// mapping.
		/// </summary>
		public HP_SEL m_HPSel;
		private CPSD m_CPSD;
		private AddWindow m_AddWindow;

		/// <summary>
		/// Two overlap buffers, the first fed from the reference channel and the second from the
		/// response channel; PrepareAlgModule configures them identically, so equal inputs give
		/// equal block counts, which UpdateDataSource checks.
		/// </summary>
		private OverlapBlockData m_Refhpwrap = new OverlapBlockData();
		private OverlapBlockData m_hpwrap = new OverlapBlockData();

		/// <summary>
		/// Scaled spectrum reused across blocks; it is only ever enlarged, when the block size
		/// exceeds its length, and StopSample empties it.
		/// </summary>
		private fcomplex[] m_aSpec = new fcomplex[0];
		/// <summary>
		/// Interleaved real/imaginary buffer reused by ConvertComplexToFloat to avoid a new
		/// allocation on every block.
		/// </summary>
		private float []fltComplex = new float[0];

        public HPAlgorithm()
		{
			m_AlgorithmType = AlgorithmType.ALG_SIGNALANA_HP;
			m_ExistSignalTypes.Add(AttriType.SIGNAL_HP);

			m_FFTAlgParam = new FFTAlgParam();
			m_HPSel = new HP_SEL();
			m_CPSD = new CPSD();
			m_AddWindow = new AddWindow();
			m_Refhpwrap = new OverlapBlockData();
			m_hpwrap = new OverlapBlockData();

			m_FileName = Guid.NewGuid().ToString();
			m_FileSuffix = ".hp";

			// SaveFileHeader writes the FileHeadInfo and then the first output's header inside
			// this 4096-byte head area.
			m_DataOperator.SetFileHeadSize(4096);
		}

		/// <summary>
		/// Needs at least two channels and returns null with fewer; channels past the second are
		/// ignored.
		/// </summary>
		public override List<Signal> LinkSignal(params Signal[] sourcesignals)
		{
			//HP算法需要两个通道的输入
			if (sourcesignals == null || sourcesignals.Length <= 1)
				return null;
			Signal signal1 = sourcesignals[0];
			Signal signal2 = sourcesignals[1];
			// Existing links are dropped first so the first added channel becomes the reference at
			// index 0.
			DelAlgorithm();
			AddSourceSignal(signal1);
			AddSourceSignal(signal2);
			CreateHPSignal(signal1, signal2);
			// Runs after the output exists because PrepareAlgModule reads the sample frequency
			// from the first output and falls back to 1000 without one.
			PrepareAlgModule(false, true);

			// 非在线才做文件操作，在线的话Sample时做文件操作
			if (m_IsOnLineStatus == false)
			{
				CreateOrOpenFile(m_AlgDir, true);
				SetAlgSignalStatus(SignalState.Preprocess);
			}
			return m_DesSignals;
		}

		/// <summary>
		/// The name is built from both channels, e.g. "A&amp;B_HP"; refsignal is only read when
		/// Sourcesignal is non-null, so CreateSignal can pass two nulls and keep default naming and
		/// scale.
		/// </summary>
		protected HPSignal CreateHPSignal(Signal refsignal, Signal Sourcesignal)
		{
			HPSignal hpSignal = new HPSignal();
			if (Sourcesignal != null)
			{
				//设置数据文件名
				string SignalName = refsignal.GetName() + "&" + Sourcesignal.GetName() + "_HP";
				hpSignal.ChangeSignalName(SignalName);
				hpSignal.InitSignal(Sourcesignal);
				SetDefaultCoordMaxMin(Sourcesignal, hpSignal, false);
			}

			InitAttriAndHeader(hpSignal);
			InitSignal(hpSignal);
			AddDesSignal(hpSignal);

			return hpSignal;
		}

		// 创建信号
		public override Signal CreateSignal(int signalType)
		{
			Signal signal = null;
			// Only the SIGNAL_HP type is handled; any other type returns null.
			switch (signalType)
			{
				case AttriType.SIGNAL_HP:
				{
					signal = CreateHPSignal(null, null);
					break;
				}
			}
			return signal;
		}

		protected override void InitAttriAndHeader(Signal signal)
		{
			base.InitAttriAndHeader(signal);

			HPAttri hpattri = null;
			HPHeader hpheader = null;
			HPSignal hpSignal = signal as HPSignal;
			if (hpSignal != null)
			{
				hpattri = hpSignal.GetHPAttri();
				hpheader = hpSignal.GetHPHeader();
			}

			if (hpattri != null)
			{
				// A clone, so each output owns its settings rather than sharing the algorithm's
				// object.
				hpattri.m_FFTAlgParam = m_FFTAlgParam.Clone();
			}
			if (hpheader != null)
			{
				hpheader.m_nAverageType = m_FFTAlgParam.m_nAverageType;
				hpheader.m_nAverageCount = m_FFTAlgParam.m_nAverageCount;
				hpheader.m_nOverlap = m_FFTAlgParam.m_nOverlap;
				hpheader.m_WindowParam.CopyData(m_FFTAlgParam.m_WindowParam);
			}
			signal.SetAnalysisBlockSize(GetAnalysisBlockSize());
		}

		/// <summary>
		/// When a source's coordinates change, rescales every HP output from that source; with
		/// bUpdate true, outputs not set to auto scale are skipped inside SetDefaultCoordMaxMin.
		/// </summary>
		protected override void signal_CoordinateChanged(object sender, SignalEventArgs e)
		{
			if (e.datachangesignal == null)
				return;
			for (int i = 0; i < m_DesSignals.Count; i++)
			{
				if (m_DesSignals[i].GetSignalType() != AttriType.SIGNAL_HP)
					continue;
				HPSignal hpSignal = m_DesSignals[i] as HPSignal;
				if (hpSignal == null)
					continue;
				SetDefaultCoordMaxMin(e.datachangesignal, m_DesSignals[i], true);
			}
		}

		/// <summary>
		/// The flag is stored even without sources; rescaling always uses the reference channel.
		/// </summary>
		public override void ChangeGetCoordStatus(Signal signal, bool bAutoGetScale)
		{
			if (!IsExistDesSignal(signal))
				return;
			SignalAttri attri = signal.GetAttri();
			attri.m_IsAutoGetScale = bAutoGetScale;

			if (SourceSignals.Count == 0)
				return;
			if (signal.GetSignalType() != AttriType.SIGNAL_HP)
				return;
			HPSignal hpSignal = signal as HPSignal;
			SetDefaultCoordMaxMin(SourceSignals[0], hpSignal, true);
		}

		public void SetCalAverage(bool bCalAverage)
		{
			// Output attributes change only when the flag actually changes, but the setting is
			// stored and the files reset in every case.
			if (bCalAverage != m_HPSel.m_bAverage)
			{
				for (int i = 0; i < DesSignals.Count; i++)
				{
					HPAttri attri = DesSignals[i].GetAttri() as HPAttri;
					if (attri == null)
						continue;
					attri.m_IsAverage = bCalAverage;
				}
			}
			m_HPSel.m_bAverage = bCalAverage;
			AllParamSignalFileReset();
		}

		public int GetAnalysisBlockSize()
		{
			return m_HPSel.m_nAnalysisBlockSize;
		}

		public void SetAnalysisBlockSize(int nBlockSize)
		{
			m_HPSel.m_nAnalysisBlockSize = nBlockSize;
			foreach (Signal signal in m_DesSignals)
			{
				HPSignal hpSignal = signal as HPSignal;
				if (hpSignal == null)
					continue;
				hpSignal.SetAnalysisBlockSize(nBlockSize);
			}
			AllParamSignalFileReset();
		}

		public void SetOverlap(int nOverlap)
		{
			m_FFTAlgParam.m_nOverlap = nOverlap;
			foreach (Signal signal in m_DesSignals)
			{
				HPSignal hpSignal = signal as HPSignal;
				if (hpSignal == null)
					continue;
				hpSignal.GetHPAttri().m_FFTAlgParam.m_nOverlap = nOverlap;
				hpSignal.GetHPHeader().m_nOverlap = nOverlap;
			}
			AllParamSignalFileReset();
		}

		public void SetAverageCount(int nAverageCount)
		{
			m_FFTAlgParam.m_nAverageCount = nAverageCount;
			foreach (Signal signal in m_DesSignals)
			{
				HPSignal hpSignal =  signal as HPSignal;
				if (hpSignal == null)
					continue;
				hpSignal.GetHPAttri().m_FFTAlgParam.m_nAverageCount = nAverageCount;
				hpSignal.GetHPHeader().m_nAverageCount = nAverageCount;
			}
			AllParamSignalFileReset();
		}

        public void SetWindowType(WIN_TYPE winType)
        {
            m_FFTAlgParam.m_WindowParam.m_nWinType = winType;
            foreach (Signal signal in m_DesSignals)
            {
                HPSignal hpSignal = signal as HPSignal;
				if (hpSignal == null)
					continue;
				hpSignal.GetHPHeader().m_WindowParam.m_nWinType = winType;
				hpSignal.GetHPAttri().m_FFTAlgParam.m_WindowParam.m_nWinType = winType;
            }
            AllParamSignalFileReset();
        }

		/// <summary>
		/// The maximum is the square of the source's maximum coordinate and the minimum is 0, e.g.
		/// a source max of 10 gives 0 to 100. With bUpdate false the range is forced regardless of
		/// the auto-scale flag.
		/// </summary>
		private void SetDefaultCoordMaxMin(Signal sourcesignal, Signal Dessignal, bool bUpdate)
		{
			double maxval = 0, minval = 0;

			if (sourcesignal == null)
				return;

			if (bUpdate && !Dessignal.IsAutoGetScale())
				return;

			maxval = sourcesignal.GetMaxCoordValue();
			maxval = maxval * maxval;

			if (bUpdate)
			{
				Dessignal.UpdateMaxMinCoordValue(maxval, minval);
				return;
			}

			Dessignal.ChangeMaxMinValue(maxval, minval);
		}

		/// <summary>
		/// Writes FileName, FileSuffix, HPSel and FFTAlgParam in that order before the base data;
		/// LoadDHAlgorithm reads the same element names.
		/// </summary>
		public override void SaveAlgorithm(XmlElement node)
		{
			XmlElement nodeTmp;

			nodeTmp = node.OwnerDocument.CreateElement("FileName");
			nodeTmp.InnerText = m_FileName;
			node.AppendChild(nodeTmp);

			nodeTmp = node.OwnerDocument.CreateElement("FileSuffix");
			nodeTmp.InnerText = m_FileSuffix;
			node.AppendChild(nodeTmp);

			nodeTmp = node.OwnerDocument.CreateElement("HPSel");
			m_HPSel.Save(nodeTmp);
			node.AppendChild(nodeTmp);

			nodeTmp = node.OwnerDocument.CreateElement("FFTAlgParam");
			m_FFTAlgParam.SaveAlgParam(nodeTmp);
			node.AppendChild(nodeTmp);

			base.SaveAlgorithm(node);
		}

		/// <summary>
		/// Missing elements leave the current values unchanged; own settings are read before the
		/// base load runs.
		/// </summary>
		public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
		{
			XmlNode nodeTmp;

			nodeTmp = node.SelectSingleNode("FileName");
			if (nodeTmp != null) m_FileName = nodeTmp.InnerText;
			 
			nodeTmp = node.SelectSingleNode("FileSuffix");
			if (nodeTmp != null) m_FileSuffix = nodeTmp.InnerText;

			nodeTmp = node.SelectSingleNode("HPSel");
			if (nodeTmp != null) m_HPSel.Load(nodeTmp);

			nodeTmp = node.SelectSingleNode("FFTAlgParam");
			if (nodeTmp != null) m_FFTAlgParam.ReadAlgParam(nodeTmp);

			base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
		}

		/// <summary>
		/// The clone gets its own copies of both settings objects but keeps the same file name and
		/// suffix, then prepares its buffers and opens the file in strDirectory.
		/// </summary>
		public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
		{
			HPAlgorithm alg = (HPAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
			alg.m_HPSel = m_HPSel.Clone();
			alg.m_FFTAlgParam = m_FFTAlgParam.Clone();
			alg.m_FileSuffix = m_FileSuffix;
			alg.m_FileName = m_FileName;
			alg.PrepareAlgModule(false, true);
			alg.CreateOrOpenFile(strDirectory, bNew);
			return alg;
		}

		public override void PrepareSample(Sample_Info sampleinfo)
		{
			base.PrepareSample(sampleinfo);

			// The algorithm that owns saved data may be a different instance; its data operator
			// gets the fast-save mapping.
			HPAlgorithm hpAlg = GetSaveDataAlgorithm(false) as HPAlgorithm;
			if (hpAlg != null)
			{
				hpAlg.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
			}

			WindowParam WinParam = m_FFTAlgParam.m_WindowParam;
            // With averaging off the engine is set to AVERAGE_TYPE_NONE, overriding the configured
            // type that PrepareAlgModule passes.
            if (m_HPSel.m_bAverage)
            {
                m_CPSD.SetParams(GetAnalysisBlockSize(), GetSampleFreq(), WinParam.m_nWinType, m_FFTAlgParam.m_nAverageType, WinParam.m_nWinType,
                                      WinParam.m_fltStartWinWidth, WinParam.m_fltEndWinWidth, -3f);
            }
            else
            {
                m_CPSD.SetParams(GetAnalysisBlockSize(), GetSampleFreq(), WinParam.m_nWinType, AVERAGE_TYPE.AVERAGE_TYPE_NONE, WinParam.m_nWinType,
                                          WinParam.m_fltStartWinWidth, WinParam.m_fltEndWinWidth, -3f);
            }

			// Buffers are cleared so overlap data from an earlier run is not mixed into the new
			// one.
			m_Refhpwrap.ReSet();
			m_hpwrap.ReSet();
		}

		public override void StopSample()
		{
			HPAlgorithm hpAlg = GetSaveDataAlgorithm(false) as HPAlgorithm;
			if (hpAlg != null)
			{
				// The header is rewritten with flag 1, where CreateOrOpenFile writes it with 0,
				// and the file length is then adjusted.
				hpAlg.SaveFileHeader(1);
				hpAlg.m_DataOperator.ModifyFileLength();
			}
			// Dropping the spectrum forces UpdateDataSource to allocate it again on the next run.
			m_aSpec = new fcomplex[0];
			base.StopSample();
		}

		public override void UpdateDataSource(object sender, DataChangedEventArgs args)
		{
			if (!IsExistSourceSignal() || !IsExistStatusOn())
				return;

			try
			{
				// Processing needs exactly two channels; any other count returns without work.
				if (SourceSignals.Count != 2)
	                return;

				int nBlockSize = GetAnalysisBlockSize();
				if (m_aSpec.Length < nBlockSize)
				{
					m_aSpec = new fcomplex[nBlockSize];
				}

				int index0 = 0;
				bool bAppend;
				// GetSyncPos returns chunk positions available in both channels and the instant
				// index used for reading.
				List<DATAPOS> ds = m_ProcessData.GetSyncPos(SourceSignals, out index0, out bAppend);
				if (ds.Count == 0)
					return;

				// Processed count is the end of the last chunk, e.g. position 2048 plus 1024
				// samples gives 3072.
				long nProcessSample = ds[ds.Count - 1].nTotalDataPos + ds[ds.Count - 1].nPerDataCount;
				m_ProcessData.SetPosCount(index0, nProcessSample);

				bool bDataChanged = false;
				for (int index = 0; index < ds.Count; ++index)
				{ 
					float[] buff = null;
					float[] buffOut = null;
					float[] buffImg = null;
					long nReadRef = SourceSignals[0].ReadSerialDataFromBuffer(index0, ds[index].nTotalDataPos,
						ds[index].nPerDataCount, ref buff, ref buffImg, false);
					long nReadOut = SourceSignals[1].ReadSerialDataFromBuffer(index0, ds[index].nTotalDataPos,
						ds[index].nPerDataCount, ref buffOut, ref buffImg, false);
					// A chunk is skipped unless both channels return the full requested count.
					if (nReadRef != nReadOut || nReadOut != ds[index].nPerDataCount)
						continue;

					int nStoreRef = m_Refhpwrap.FillData(ds[index].nTotalDataPos, buff, buff.Length, 0);
					int nStoreHP = m_hpwrap.FillData(ds[index].nTotalDataPos, buffOut, buff.Length, 0);
					// Reference and response blocks are paired by position, so a count mismatch
					// skips the chunk.
					if (nStoreRef != nStoreHP)
						continue;

					bDataChanged = true;
					// nBlockIndex starts at the first ready block and advances together with
					// iIndex.
					int nBlockIndex = m_Refhpwrap.GetStartBlockIndex();
					List<float[]> TimeARef = m_Refhpwrap.GetProcessBlockData();
					List<float[]> TimeAOut = m_hpwrap.GetProcessBlockData();

					for (int iIndex = 0; iIndex < nStoreHP; iIndex++, nBlockIndex++)
					{
						fcomplex[] hp = m_CPSD.CalcCPSD(TimeARef[iIndex], TimeAOut[iIndex]);
						if (hp == null)
							continue;

						// Scale is sample frequency over block size, e.g. 2048 Hz with 1024 points
						// gives 2.
						float fScale = GetSampleFreq() / GetAnalysisBlockSize();
						// Copies as many bins as m_aSpec holds, which is at least the block size.
						for (int i = 0; i < m_aSpec.Length; ++i)
						{
							m_aSpec[i].re = hp[i].re * fScale;
							m_aSpec[i].im = hp[i].im * fScale;
						}

						if (m_aSpec == null || m_aSpec.Length == 0)
							return;

						// Every block is placed in the output's buffer for display, averaged or
						// not; the returned index is the position used for the file.
						int nDataOffset = SaveHPDataToBuffer(index0, nBlockIndex, nBlockSize);

						// Without averaging, each block is saved at its own index.
						if (m_HPSel.m_bAverage == false)
						{
							if (IsStore())
							{
								SaveData(nDataOffset, m_aSpec, m_aSpec.Length);
							}
							continue;
						}

						// With a nonzero average count, only the block that completes a full group
						// is saved; a count of 0 saves the running average on every block.
						if (m_CPSD.GetAverageCount() != m_FFTAlgParam.m_nAverageCount
							&& m_FFTAlgParam.m_nAverageCount != 0)
						{
							continue;
						}

						if (IsStore())
						{
							if (m_FFTAlgParam.m_nAverageCount != 0)
							{
								// Converts the block index to a group index, e.g. block 12 with a
								// count of 4 is stored at 3.
								nDataOffset = nDataOffset / m_FFTAlgParam.m_nAverageCount;
							}
							SaveData(nDataOffset, m_aSpec, nBlockSize);
						}

						if (m_FFTAlgParam.m_nAverageCount != 0)
						{
							// Clearing after each full group makes the next group start from zero;
							// with a count of 0 it is never cleared.
							m_CPSD.ResetAverage();
						}
					}
				}

				// Listeners are notified once per call, after all chunks, and only if some chunk
				// was processed.
				if (bDataChanged)
				{
					for (int i = 0; i < m_DesSignals.Count; i++)
					{
						m_DesSignals[i].FireDataChangedEvent(false);
					}
				}
			}
			catch (Exception ex)
            {
				// Errors are logged and not rethrown, so one bad update does not stop later
				// updates.
				Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
        }

		#region 辅助函数

		/// <summary>
		/// Interleaves real and imaginary parts, e.g. (1,2),(3,4) becomes 1,2,3,4. The buffer is
		/// reallocated when its length is not twice the block size; input of the wrong length
		/// returns the buffer unfilled.
		/// </summary>
		private float[] ConvertComplexToFloat(fcomplex[] complexData)
		{
			int nBlockSize = GetAnalysisBlockSize();
			if (fltComplex == null
				|| fltComplex.Length != nBlockSize * 2)
			{
				fltComplex = null;
				fltComplex = new float[nBlockSize * 2];
			}
			if (complexData == null || complexData.Length != nBlockSize)
				return fltComplex;
			int iIndex = 0;
			fcomplex cplex;
			while (iIndex < nBlockSize)
			{
				cplex = complexData[iIndex];
				fltComplex[iIndex * 2] = cplex.re;
				fltComplex[iIndex * 2 + 1] = cplex.im;
				iIndex++;
			}
			return fltComplex;
		}

		protected override void PrepareAlgModule(bool isDelFileData, bool isResetSignal)
		{
			float sampleFreq = 1000;
			if (m_DesSignals.Count != 0)
			{
				sampleFreq = m_DesSignals[0].GetSampleFreq();
			}
			// With averaging the overlap setting is used, otherwise overlap is 0; the third
			// argument is 10 or 1 online and 0 offline.
			if (m_HPSel.m_bAverage)
			{
				if (m_IsOnLineStatus)
				{
					m_Refhpwrap.SetWrapInfo(GetAnalysisBlockSize(), m_FFTAlgParam.m_nOverlap, 10);
					m_hpwrap.SetWrapInfo(GetAnalysisBlockSize(), m_FFTAlgParam.m_nOverlap, 10);
				}
				else
				{
					m_Refhpwrap.SetWrapInfo(GetAnalysisBlockSize(), m_FFTAlgParam.m_nOverlap, 0);
					m_hpwrap.SetWrapInfo(GetAnalysisBlockSize(), m_FFTAlgParam.m_nOverlap, 0);
				}
			}
			else
			{
				if (m_IsOnLineStatus)
				{
					m_Refhpwrap.SetWrapInfo(GetAnalysisBlockSize(), 0, 1);
					m_hpwrap.SetWrapInfo(GetAnalysisBlockSize(), 0, 1);
				}
				else
				{
					m_Refhpwrap.SetWrapInfo(GetAnalysisBlockSize(), 0, 0);
					m_hpwrap.SetWrapInfo(GetAnalysisBlockSize(), 0, 0);
				}
			}
			m_AddWindow.SetAttribute(m_FFTAlgParam.m_WindowParam, GetAnalysisBlockSize(), sampleFreq);

			// Buffers are cleared after being reconfigured so no block of the old size remains.
			m_Refhpwrap.ReSet();
			m_hpwrap.ReSet();
			if (isDelFileData)
			{
				m_DataOperator.ClearData();
			}

			WindowParam WinParam = m_FFTAlgParam.m_WindowParam;
            // Always uses the configured average type; PrepareSample switches to none when
            // averaging is off.
            m_CPSD.SetParams(GetAnalysisBlockSize(), GetSampleFreq(), WinParam.m_nWinType, m_FFTAlgParam.m_nAverageType, WinParam.m_nWinType,
                              WinParam.m_fltStartWinWidth, WinParam.m_fltEndWinWidth, -3f);

			base.PrepareAlgModule(isDelFileData, isResetSignal);
		}

		/// <summary>
		/// True if any output has storing enabled.
		/// </summary>
		protected bool IsStore()
		{
			for (int i = 0; i < DesSignals.Count; ++i)
			{
				if (DesSignals[i].IsStoreData())
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Writes through the data-saving algorithm's operator; nothing is saved when there is
		/// none.
		/// </summary>
		public void SaveData(int nBlockIndex, fcomplex[] buffer, int count)
		{
			HPAlgorithm hpAlg = GetSaveDataAlgorithm(false) as HPAlgorithm;
			if (hpAlg == null)
				return;
			hpAlg.m_DataOperator.SaveBlockData(nBlockIndex, buffer, count, 0);
		}

		/// <summary>
		/// Computes the block's x axis, maps the block index through the first output and stores
		/// the interleaved spectrum there; if that output is not an HPSignal the index is returned
		/// unchanged and nothing is stored.
		/// </summary>
		private int SaveHPDataToBuffer(int instantIndex, int blockIndex, int analysisBlockSize)
		{
			int realBlockIndex = blockIndex;
			HPSignal signal = DesSignals[0] as HPSignal;
			float[] timeAxis = null;
			if (signal == null)
				return realBlockIndex;

			signal.CalXData(0L, analysisBlockSize, ref timeAxis);
			realBlockIndex = signal.GetCurrentIndexBaseBlockIndex(instantIndex, blockIndex);
			signal.SaveBlockDataToBuffer(realBlockIndex, analysisBlockSize, ConvertComplexToFloat(m_aSpec), timeAxis, false, false);
			return realBlockIndex;
		}

		public override void CloseFile()
		{
			base.CloseFile();
			if (m_DataOperator != null)
			{
				m_DataOperator.CloseFile();
			}
		}

		public override void DelAllFile()
		{
			if (m_DataOperator != null)
			{
				m_DataOperator.DelFile();
			}
			base.DelAllFile();
		}
		

		/// <summary>
		/// Online mode returns here. Every output gets the data operator, but the file is only
		/// opened when some output stores data.
		/// </summary>
		protected override void CreateOrOpenFile(string directory, bool isCreate)
		{
			if (m_IsOnLineStatus)
				return;

			if (DesSignals == null || DesSignals.Count == 0)
				return;

			for (int i = 0; i < DesSignals.Count; ++i)
			{
				DesSignals[i].SetDataOperator(m_DataOperator);
			}

			if (IsStore() == false)
				return;

			// Eight bytes per bin, one float pair, e.g. 1024 points map 8192 bytes.
			int mapsize = 8 * GetAnalysisBlockSize();
			m_DataOperator.SetParam(m_SampleDataCollect, mapsize, GetInstantBlockSize(), GetSampleFreq(), 1, 0);

			m_DataOperator.OpenFile(directory, m_FileName, m_FileSuffix, isCreate, false, true);

			// A new file gets a fresh header; an existing file has its header read back into the
			// outputs.
			if (isCreate)
			{
				SaveFileHeader(0);
			}
			else
			{
				ReadFileHeader();
			}
		}


		/// <summary>
		/// Layout is FileHeadInfo at offset 0, followed directly by the first output's header,
		/// whose size is recorded in FileHeadInfo.
		/// </summary>
		protected override void SaveFileHeader(int isCorectSaveFlag)
		{
			if (DesSignals == null || DesSignals.Count == 0)
				return;
			Signal signal0 = DesSignals[0];
			
			FileHeadInfo headinfo = new FileHeadInfo();
			headinfo.SetSignalHeaderSize(1, Marshal.SizeOf(signal0.GetHeaderType()), isCorectSaveFlag);

			byte[] head = ObjectBytesMutualConvert.ObjectToBytes(headinfo);
			m_DataOperator.WriteHeadData(0, head, 0, head.Length);

			byte []signalhead = ObjectBytesMutualConvert.ObjectToBytes(signal0.GetHeader());
			m_DataOperator.WriteHeadData(head.Length, signalhead, 0, signalhead.Length);
		}

		/// <summary>
		/// Gives up without change on a short read or a failed flag check; otherwise each output
		/// receives its own clone of the stored header.
		/// </summary>
		private void ReadFileHeader()
		{
			if (DesSignals == null || DesSignals.Count == 0)
				return;

			Signal signal = DesSignals[0];
			FileHeadInfo headinfo = new FileHeadInfo();
			int size = 0, len = 0;
			size = Marshal.SizeOf(typeof(FileHeadInfo));
			byte[] bheadinfo = new byte[size];

			len = m_DataOperator.ReadHeadData(bheadinfo, 0, bheadinfo.Length);
			if (len != size)
				return;
			headinfo = ObjectBytesMutualConvert.BytesToObject(bheadinfo, 0, bheadinfo.Length , headinfo.GetType()) as FileHeadInfo;

			if (headinfo == null || !headinfo.IsFlagCorrect())
				return;
			size = headinfo.GetSignalHeaderSize();
			byte[] bsignalhead = new byte[size];
			len = m_DataOperator.ReadHeadData(bsignalhead, headinfo.GetHeadInfoSize(), bsignalhead.Length);
			if (len != bsignalhead.Length)
				return;
			SignalHeader header = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(bsignalhead, 0, bsignalhead.Length,
					signal.GetHeaderType());
			for (int i = 0; i < DesSignals.Count; i++)
			{
				DesSignals[i].SetHeader(header.Clone());
			}
		}

		/// <summary>
		/// Copies the current average, overlap and window settings into every output header of type
		/// HPHeader.
		/// </summary>
		public void SetSignalHead()
		{
			for (int i = 0; i < DesSignals.Count; i++)
			{
				HPHeader hpheader = DesSignals[i].GetHeader() as HPHeader;
				if (hpheader != null)
				{
					hpheader.m_nAverageType = m_FFTAlgParam.m_nAverageType;
					hpheader.m_nAverageCount = m_FFTAlgParam.m_nAverageCount;
					hpheader.m_nOverlap = m_FFTAlgParam.m_nOverlap;
					hpheader.m_WindowParam.CopyData(m_FFTAlgParam.m_WindowParam);
				}
			}
		}

        /// <summary>
        /// Replaces the reference at index 0 and keeps the response; the first output is renamed
        /// only when it exists and a second channel is present.
        /// </summary>
        public void ChangeRefSourceSignal(Signal signal)
        {
            if (signal == null)
                return;
            if (SourceSignals.Count <= 0)
                return;
            //删除旧的参考信号
            DeleteSourceSignal(SourceSignals[0]);
            //插入新的参考信号
            m_SourceSignals.Insert(0, signal);
            if (DesSignals.Count > 0 && SourceSignals.Count > 1)
            {
                DesSignals[0].ChangeSignalName(signal.GetName() + "&" + SourceSignals[1].GetName() + "_hp");
            }
        }
		#endregion
	}
}
