/*
 * Manages the storage files and result signals of the FFT algorithm. CreateOrOpenFile binds every
 * destination signal to the main or zoom FFT data operator, opens the files, and then either
 * writes the headers (on create) or reads them back (on open). Each file holds a FileHeadInfo
 * block at offset 0, followed by one serialized signal header shared by all destination signals;
 * on reading, each signal gets its own clone. AddFFTSignal and AddAveFFTSignal create the missing
 * result signals for the selected components and then create their file. MoveFFTSignal and
 * MoveAveFFTSignal remove those result signals again.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
namespace Algorithm
{
	public partial class FFTAlgorithm : DHAlgorithm
	{
		#region 实现了基类的方法
		//====================================================================
		//文件处理相关函数
		//====================================================================
		/// <summary>
		/// 读文件头标识
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ReadFileHeader()
		{
			// Without a destination signal there is no header type to deserialize into, so nothing
			// is read.
			if (DesSignals == null || DesSignals.Count == 0)
				return;
			Signal sourceSignal = DesSignals[0];
			byte[] bHeadInfo = new byte[System.Runtime.InteropServices.Marshal.SizeOf(typeof(FileHeadInfo))];
			int nRealCount = m_DataOperator.ReadHeadData(bHeadInfo, 0, bHeadInfo.Length);
			// A short read means the file has no complete head block yet; the method returns and
			// leaves the existing signal headers untouched.
			if (nRealCount != bHeadInfo.Length)
				return;
			FileHeadInfo fileHeadInfo = ObjectBytesMutualConvert.BytesToObject(bHeadInfo, 0, bHeadInfo.Length, typeof(FileHeadInfo)) as FileHeadInfo;
			// A mismatched flag is treated like a missing header: nothing is read.
			if (fileHeadInfo != null && fileHeadInfo.IsFlagCorrect())
			{
				byte[] bSignalHeaderInfo = new byte[fileHeadInfo.GetSignalHeaderSize()];
				// The signal header starts right after the head block, at GetHeadInfoSize(). Its
				// length comes from the size stored in the file, not from the current header type.
				nRealCount = m_DataOperator.ReadHeadData(bSignalHeaderInfo, fileHeadInfo.GetHeadInfoSize(), bSignalHeaderInfo.Length);
				if (nRealCount != bSignalHeaderInfo.Length)
					return;
				// The header type of the first signal is used for all signals, so all destination
				// signals must share one header type.
				SignalHeader sigHeader = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(bSignalHeaderInfo, 0, bSignalHeaderInfo.Length, sourceSignal.GetHeaderType());
				for (int i = 0; i < DesSignals.Count; i++)
				{
					// Each signal gets a separate clone, so changing one signal's header does not
					// affect the others.
					DesSignals[i].SetHeader(sigHeader.Clone());
				}
			}
		}
		/// <summary>
		/// 生成文件头标识
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SaveZoomFFTFileHeader(int bCorectSaveFlag)
		{
			if (DesSignals == null || DesSignals.Count == 0)
				return;
			Signal sourceSignal = DesSignals[0];

			//FFT头信息不区分信号
			FileHeadInfo headInfo = new FileHeadInfo();
			// One signal header is recorded, sized by the marshalled size of the first signal's
			// header type. The flag argument is stored as given; CreateOrOpenFile passes 0.
			headInfo.SetSignalHeaderSize(1, Marshal.SizeOf(sourceSignal.GetHeaderType()), bCorectSaveFlag);
			byte[] bHeadInfo = ObjectBytesMutualConvert.ObjectToBytes(headInfo);

			// The head block goes only to the zoom FFT file, at offset 0.
			m_ZoomFFTDataOperator.WriteHeadData(0, bHeadInfo, 0, bHeadInfo.Length);

			// The first signal's header stands for every signal. It is written after the head
			// block, at offset bHeadInfo.Length.
			byte[] bSignalHeaderInfo = ObjectBytesMutualConvert.ObjectToBytes(sourceSignal.GetHeader());

			m_DataOperator.WriteHeadData(bHeadInfo.Length, bSignalHeaderInfo, 0, bSignalHeaderInfo.Length);
			m_ZoomFFTDataOperator.WriteHeadData(bHeadInfo.Length, bSignalHeaderInfo, 0, bSignalHeaderInfo.Length);
		}
		/// <summary>
		/// 读文件头标识
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ReadZoomFFTFileHeader()
		{
			if (DesSignals == null || DesSignals.Count == 0)
				return;
			Signal sourceSignal = DesSignals[0];

			byte[] bHeadInfo = new byte[Marshal.SizeOf(typeof(FileHeadInfo))];
			// Same reading scheme as ReadFileHeader, but from the zoom FFT file.
			int nRealCount = m_ZoomFFTDataOperator.ReadHeadData(bHeadInfo, 0, bHeadInfo.Length);
			if (nRealCount != bHeadInfo.Length)
				return;
			FileHeadInfo fileHeadInfo = ObjectBytesMutualConvert.BytesToObject(bHeadInfo, 0, bHeadInfo.Length, typeof(FileHeadInfo)) as FileHeadInfo;

			if (fileHeadInfo != null && fileHeadInfo.IsFlagCorrect())
			{
				byte[] bSignalHeaderInfo = new byte[fileHeadInfo.GetSignalHeaderSize()];
				nRealCount = m_ZoomFFTDataOperator.ReadHeadData(bSignalHeaderInfo, fileHeadInfo.GetHeadInfoSize(), bSignalHeaderInfo.Length);
				if (nRealCount != bSignalHeaderInfo.Length)
					return;
				SignalHeader sigHeader = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(bSignalHeaderInfo, 0, bSignalHeaderInfo.Length, sourceSignal.GetHeaderType());
				for (int i = 0; i < DesSignals.Count; i++)
				{
					// In CreateOrOpenFile this runs after ReadFileHeader, so when the zoom file's
					// header is valid it replaces the headers read from the main file.
					DesSignals[i].SetHeader(sigHeader.Clone());
				}
			}
		}
		/// <summary>
		/// 创建数据存储文件并打开
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void CreateOrOpenFile(string strDir, bool bCreate)
		{
			// In online status no files are created or opened.
			if (m_IsOnLineStatus)
				return;
			if (DesSignals == null || DesSignals.Count == 0)
				return;
			// Operators are assigned before the IsExistDataFile check, so signals keep a data
			// operator even when no file is opened.
			for (int i = 0; i < DesSignals.Count; i++)
			{
				if (DesSignals[i].GetSignalType() == SignalType.SIGNAL_ZOOM_FFT)
				{
					DesSignals[i].SetDataOperator(m_ZoomFFTDataOperator);
				}
				else
				{
					DesSignals[i].SetDataOperator(m_DataOperator);
				}
			}

			if (IsExistDataFile() == false)
				return;

			// The first size argument is eight times the analysis block size. The zoom operator
			// below uses the zoom FFT length of the first signal instead.
			m_DataOperator.SetParam(m_SampleDataCollect, 8 * GetAnalysisBlockSize(), GetInstantBlockSize(), GetSampleFreq(), 1, 0);
			m_DataOperator.OpenFile(strDir, m_FileName, m_FileSuffix, bCreate, false, true);
			// The zoom FFT file is opened only when zoom FFT is selected. The header steps below
			// are gated the same way, so they never touch an unopened zoom file.
			if (m_FFTSel.m_IsZoomFFT)
			{
				m_ZoomFFTDataOperator.SetParam(m_SampleDataCollect, 8 * GetZoomFFTLen(DesSignals[0]), GetInstantBlockSize(), GetSampleFreq(), 1, 0);
				m_ZoomFFTDataOperator.OpenFile(strDir, m_ZoomFFTFileName, m_FileSuffix, bCreate, false, true);
			}

			// A new file gets fresh headers from the current signals. An existing file instead
			// supplies the headers to the signals.
			if (bCreate)
			{
				SaveFileHeader(0);
				if (m_FFTSel.m_IsZoomFFT)
					SaveZoomFFTFileHeader(0);
			}
			else
			{

				ReadFileHeader();
				if (m_FFTSel.m_IsZoomFFT)
					ReadZoomFFTFileHeader();

			}
		}
		#endregion

		#region 私有方法
		/// <summary>
		/// 搬移FFT信号
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void MoveFFTSignal()
		{
			Signal sourceSignal = null;

			// Five result components are checked in turn: real, imaginary, amplitude, phase and
			// complex. Only those that exist are removed.
			sourceSignal = GetFFTSignal(FFT_SEL.REAL_POS);
			if (sourceSignal != null)
			{
				DelDesSignal(sourceSignal);
			}

			sourceSignal = GetFFTSignal(FFT_SEL.IMG_POS);
			if (sourceSignal != null)
			{
				DelDesSignal(sourceSignal);
			}

			sourceSignal = GetFFTSignal(FFT_SEL.AMP_POS);
			if (sourceSignal != null)
			{
				// The amplitude signal is removed through base.DelDesSignal, which bypasses any
				// override of DelDesSignal in this class.
				base.DelDesSignal(sourceSignal);
			}

			sourceSignal = GetFFTSignal(FFT_SEL.PHASE_POS);
			if (sourceSignal != null)
			{
				DelDesSignal(sourceSignal);
			}

			sourceSignal = GetFFTSignal(FFT_SEL.COMPLEX_POS);
			if (sourceSignal != null)
			{
				DelDesSignal(sourceSignal);
			}
		}
		/// <summary>
		/// 搬移FFT信号
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void MoveAveFFTSignal()
		{
			Signal sourceSignal = null;

			// Same removal sequence as MoveFFTSignal, applied to the averaged FFT signals.
			sourceSignal = GetAveFFTSignal(FFT_SEL.REAL_POS);
			if (sourceSignal != null)
			{
				DelDesSignal(sourceSignal);
			}

			sourceSignal = GetAveFFTSignal(FFT_SEL.IMG_POS);
			if (sourceSignal != null)
			{
				DelDesSignal(sourceSignal);
			}

			sourceSignal = GetAveFFTSignal(FFT_SEL.AMP_POS);
			if (sourceSignal != null)
			{
				// As in MoveFFTSignal, the amplitude signal goes through the base implementation.
				base.DelDesSignal(sourceSignal);
			}

			sourceSignal = GetAveFFTSignal(FFT_SEL.PHASE_POS);
			if (sourceSignal != null)
			{
				DelDesSignal(sourceSignal);
			}

			sourceSignal = GetAveFFTSignal(FFT_SEL.COMPLEX_POS);
			if (sourceSignal != null)
			{
				DelDesSignal(sourceSignal);
			}
		}
		/// <summary>
		/// 添加FFT计算的结果信号
		/// </summary>
		/// <param name="soucesignal">原始信号</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddFFTSignal(Signal soucesignal)
		{
			FFTSignal fftSignal = null;

			// A component is created only when it is selected and not already present, so repeated
			// calls add no duplicates. Components that are deselected here are not removed.
			if (m_FFTSel.m_bReal && GetFFTSignal(FFT_SEL.REAL_POS) == null)
			{
				fftSignal = CreateFFTSignal(soucesignal, FFT_SEL.REAL_POS);
				// The colour is set only when dictColor has an entry for the component; otherwise
				// the signal keeps whatever colour CreateFFTSignal gave it.
				if (dictColor.ContainsKey(FFT_SEL.REAL_POS))
				{
					fftSignal.SetColor(this.dictColor[FFT_SEL.REAL_POS]);
				}
			}
			if (m_FFTSel.m_bImg && GetFFTSignal(FFT_SEL.IMG_POS) == null)
			{
				fftSignal = CreateFFTSignal(soucesignal, FFT_SEL.IMG_POS);
                if (dictColor.ContainsKey(FFT_SEL.IMG_POS))
                {
                    fftSignal.SetColor(this.dictColor[FFT_SEL.IMG_POS]);
                }
			}

			if (m_FFTSel.m_bAmp && GetFFTSignal(FFT_SEL.AMP_POS) == null)
			{
				fftSignal = CreateFFTSignal(soucesignal, FFT_SEL.AMP_POS);
				if (dictColor.ContainsKey(FFT_SEL.AMP_POS))
				{
					fftSignal.SetColor(this.dictColor[FFT_SEL.AMP_POS]);
				}
			}

			if (m_FFTSel.m_bComplex && GetFFTSignal(FFT_SEL.COMPLEX_POS) == null)
			{
				fftSignal = CreateFFTSignal(soucesignal, FFT_SEL.COMPLEX_POS);
				if (this.dictColor.ContainsKey(FFT_SEL.COMPLEX_POS))
				{
					fftSignal.SetColor(this.dictColor[FFT_SEL.COMPLEX_POS]);
				}
			}

			if (m_FFTSel.m_bPhase && GetFFTSignal(FFT_SEL.PHASE_POS) == null)
			{
				fftSignal = CreateFFTSignal(soucesignal, FFT_SEL.PHASE_POS);
                if (dictColor.ContainsKey(FFT_SEL.PHASE_POS))
                {
                    fftSignal.SetColor(this.dictColor[FFT_SEL.PHASE_POS]);
                }
			}

			// The file is created anew (bCreate is true) even if no signal was added, so headers
			// are rewritten from the current signals.
			CreateOrOpenFile(m_AlgDir, true);
		}
		/// <summary>
		/// 添加平均FFT计算的结果信号
		/// </summary>
		/// <param name="soucesignal">原始信号</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddAveFFTSignal(Signal soucesignal)
		{
			AverageFFTSignal fftSignal = null;

			// Same selection rule as AddFFTSignal, applied to the averaged signals.
			if (m_FFTSel.m_bReal && GetAveFFTSignal(FFT_SEL.REAL_POS) == null)
			{
				fftSignal = CreateAveFFTSignal(soucesignal, FFT_SEL.REAL_POS);
				if (dictColor.ContainsKey(FFT_SEL.REAL_POS))
				{
					fftSignal.SetColor(this.dictColor[FFT_SEL.REAL_POS]);
				}
			}
			if (m_FFTSel.m_bImg && GetAveFFTSignal(FFT_SEL.IMG_POS) == null)
			{
				fftSignal = CreateAveFFTSignal(soucesignal, FFT_SEL.IMG_POS);
				if (dictColor.ContainsKey(FFT_SEL.IMG_POS))
				{
					fftSignal.SetColor(this.dictColor[FFT_SEL.IMG_POS]);
				}
			}

			if (m_FFTSel.m_bAmp && GetAveFFTSignal(FFT_SEL.AMP_POS) == null)
			{
				fftSignal = CreateAveFFTSignal(soucesignal, FFT_SEL.AMP_POS);
				if (dictColor.ContainsKey(FFT_SEL.AMP_POS))
				{
					fftSignal.SetColor(this.dictColor[FFT_SEL.AMP_POS]);
				}
			}

			if (m_FFTSel.m_bComplex && GetAveFFTSignal(FFT_SEL.COMPLEX_POS) == null)
			{
				fftSignal = CreateAveFFTSignal(soucesignal, FFT_SEL.COMPLEX_POS);
				if (this.dictColor.ContainsKey(FFT_SEL.COMPLEX_POS))
				{
					fftSignal.SetColor(this.dictColor[FFT_SEL.COMPLEX_POS]);
				}
			}

			if (m_FFTSel.m_bPhase && GetAveFFTSignal(FFT_SEL.PHASE_POS) == null)
			{
				fftSignal = CreateAveFFTSignal(soucesignal, FFT_SEL.PHASE_POS);
				if (dictColor.ContainsKey(FFT_SEL.PHASE_POS))
				{
					fftSignal.SetColor(this.dictColor[FFT_SEL.PHASE_POS]);
				}
			}

			// The averaged results use their own file routine, again in create mode.
			CreateOrOpenAveFile(m_AlgDir, true);
		}
		#endregion
	}
}
