/*
 * Turns a time-domain source signal into an amplitude-spectrum destination signal.
 * LinkSourceSignal builds the destination and prepares the window, the overlap buffer and, when
 * offline, the data file. During sampling, UpdateDataSource pulls new samples into
 * m_OverlapBlockData and runs each finished block through DC removal, windowing and FFT. The
 * amplitude goes into the destination's buffer, and the complex spectrum is written to file
 * through the shared save algorithm when any destination stores data. PrepareSample and StopSample
 * open and finalize that file, and the parameters are kept in XML.
 */
namespace Algorithm
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using System.Xml;

    public class FFTDemoAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Block size and window settings. GetAnalysisBlockSize reads this, and it is saved and
        /// loaded as the FFTAlgParam element.
        /// </summary>
        public FFTParam m_FFTParam = new FFTParam();			 
        /// <summary>
        /// Keeps the result of its last fft call: CalFFT reads it with GetSpec, and
        /// SaveFFTDataToBuffer later reads the same result with GetAmple.
        /// </summary>
        private FFT m_FFT = new FFT();
        private AddWindow m_AddWindow = new AddWindow();
        /// <summary>
        /// Buffers samples across UpdateDataSource calls until whole analysis blocks are ready. It
        /// is configured in PrepareAlgModule and emptied at PrepareSample.
        /// </summary>
        private OverlapBlockData m_OverlapBlockData = new OverlapBlockData();
            
        /// <summary>
        /// Returns null for a null source. CreateFFTSignal must run before PrepareAlgModule, which
        /// takes the window frequency from m_DesSignals[0], and before CreateOrOpenFile, which
        /// returns early when there are no destinations.
        /// </summary>
        public List<Signal> LinkSourceSignal(Signal sourceSignal)
        {
            if (sourceSignal == null)
                return null;

            DelAlgorithm();
            AddSourceSignal(sourceSignal);
            CreateFFTSignal(sourceSignal);
            PrepareAlgModule(false, true);
            if (!m_IsOnLineStatus)
            {
                CreateOrOpenFile(m_AlgDir, true);
                SetAlgSignalStatus(SIGNAL_STATUS.SIGNAL_OFF_ALG);
            }
            return m_DesSignals;
        }
        /// <summary>
        /// With a source "Acc1", the destination is named "Acc1_Amp" and given a value range of 0
        /// to the source's maximum. A null source (from CreateSignal) skips naming and range, but
        /// the destination still gets its attributes and header and is added to the list.
        /// </summary>
        protected FFTDemoSignal CreateFFTSignal(Signal sourceSignal)
        {
            FFTDemoSignal FFTSignal = new FFTDemoSignal();
            if (sourceSignal != null)
            {
                string strSignalName = sourceSignal.GetName() + "_Amp";
                FFTSignal.ChangeSignalName(strSignalName);
                FFTSignal.InitSignal(sourceSignal);

                FFTSignal.ChangeMaxMinValue(0.0, sourceSignal.GetMaxCoordValue());
            }

            InitAttriAndHeader(FFTSignal);       			
            InitSignal(FFTSignal);
            AddDesSignal(FFTSignal);			
			
            return FFTSignal;
        }
        /// <summary>
        /// Only type 1001 produces a signal; every other type returns null.
        /// </summary>
        public override Signal CreateSignal(int signalType)
        {
            Signal signal;

            switch (signalType)
            {
                case 1001:
                    {
                        signal = CreateFFTSignal(null);
                    }
                    break;
                default:
                    signal = null;
                    break;
            }

            return signal;
        }       
        /// <summary>
        /// Only an FFTDemoSignal gets the current parameters in its attribute, the window settings
        /// in its header and the analysis block size. Other signals get just the base
        /// initialization.
        /// </summary>
        protected override void InitAttriAndHeader(Signal signal)
        {
            base.InitAttriAndHeader(signal);
            FFTDemoSignal FFTSignal = signal as FFTDemoSignal;
            if (FFTSignal != null)
            {
                FFTDemoAttri FFTSignalAttri = FFTSignal.GetFFTAttri();
                FFTDemoHeader FFTSignalHeader = (FFTDemoHeader)FFTSignal.GetFFTHeader();

                if (FFTSignalAttri != null)
                {
                    FFTSignalAttri.m_FFTAlgParam = m_FFTParam.Clone();
                }

                if (FFTSignalHeader != null)
                {
                    FFTSignalHeader.m_WindowParam.CopyData(m_FFTParam.m_WindowParam); 
                }

                signal.SetAnalysisBlockSize(GetAnalysisBlockSize());
            }
        }     
        public int GetAnalysisBlockSize() 
		{
		    return m_FFTParam.m_nAnalysisBlockSize;
		}
        /// <summary>
        /// The block size also sets the window length, the overlap block length and the file header
        /// length, so each change goes through AllParamSignalFileReset.
        /// </summary>
        public void SetAnalysisBlockSize(int blockSize)
        {
            m_FFTParam.m_nAnalysisBlockSize = blockSize;
            AllParamSignalFileReset();
        }
        public void SetWindowType(WIN_TYPE winType)
        {
            m_FFTParam.m_WindowParam.m_nWinType = winType;
            AllParamSignalFileReset();
        }
        /// <summary>
        /// Writes the elements FileName, FileSuffix and FFTAlgParam, which LoadDHAlgorithm looks up
        /// by the same names.
        /// </summary>
        public override void SaveAlgorithm(XmlElement node)
        {
            XmlElement element = node.OwnerDocument.CreateElement("FileName");
            element.InnerText = m_FileName;
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement("FileSuffix");
            element.InnerText = m_FileSuffix;
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement("FFTAlgParam");
            m_FFTParam.SaveAlgParam(element);
            node.AppendChild(element);

            base.SaveAlgorithm(node);
        }
        /// <summary>
        /// A missing element leaves the current value unchanged. The parameters are loaded before
        /// the base load runs.
        /// </summary>
        public override void LoadDHAlgorithm(XmlNode node, string directory,bool isNew,bool isOnLine)
        {
            XmlNode childNode = node.SelectSingleNode("FFTAlgParam");
            if (childNode != null)
            {           
                m_FFTParam.LoadAlgParam(childNode);               
            }

            childNode = node.SelectSingleNode("FileSuffix");
            if (childNode != null)
                m_FileSuffix = childNode.InnerText;
            childNode = node.SelectSingleNode("FileName");
            if (childNode != null)
            {
                m_FileName = childNode.InnerText;
            }

            base.LoadDHAlgorithm(node, directory, isNew, isOnLine);
        }
        /// <summary>
        /// Parameters and file naming are copied onto the clone before its PrepareAlgModule,
        /// because that call reads the block size and window settings. The clone then creates or
        /// opens its own file in the given directory.
        /// </summary>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passParam, string directory, bool isNew)
        {
            FFTDemoAlgorithm FFTAlg = (FFTDemoAlgorithm)base.Clone(cloneParentGroup,passParam,directory,isNew);
            FFTAlg.m_FFTParam = m_FFTParam.Clone(); 
            FFTAlg.m_FileName = m_FileName; 
            FFTAlg.m_FileSuffix = m_FileSuffix;
            FFTAlg.PrepareAlgModule(false, true);
            FFTAlg.CreateOrOpenFile(directory, isNew);
            return FFTAlg;
        }

        /// <summary>
        /// The fast-save file is opened on the shared save algorithm, which may be another
        /// instance. The overlap buffer is emptied so no samples from an earlier run go into the
        /// first block.
        /// </summary>
        public override void PrepareSample(Sample_Info sampleInfo)
        {
            base.PrepareSample(sampleInfo);

            FFTDemoAlgorithm fftAlgorithmShare;
            fftAlgorithmShare = GetSaveDataAlgorithm(false) as FFTDemoAlgorithm;	    	

	        if (fftAlgorithmShare != null)
	        {
	            fftAlgorithmShare.m_DataOperator.OpenFastSaveData(sampleInfo.m_NumberOfBytesToMap);
	        }			
		    m_OverlapBlockData.ReSet();
        }
        /// <summary>
        /// The header is rewritten with flag 1 (creation writes 0) and the file length is fixed
        /// before the base stop.
        /// </summary>
        public override void StopSample()
        {
            FFTDemoAlgorithm fftAlgorithmShare;

            fftAlgorithmShare = GetSaveDataAlgorithm(false) as FFTDemoAlgorithm;	        

            if (fftAlgorithmShare != null)
            {		
                fftAlgorithmShare.SaveFileHeader(1);
                fftAlgorithmShare.m_DataOperator.ModifyFileLength();
            }

            base.StopSample();
        }

        public override void UpdateDataSource(Object sender, DataChangedEventArgs args)
        {
            int analysisBlockSize, blockIndex, pos32;
            List<DATAPOS> dataPos32;
            try
            {
                // No work is done unless a source signal exists and a status is on.
                if (!IsExistSourceSignal() || !IsExistStatusOn())
                {				
			        return;
                }

                Signal sourceSignal = SourceSignals[0];
                analysisBlockSize = GetAnalysisBlockSize();
			
                float[] tmpOrigData = null;
                bool outFlag;
                // tmpOrigData receives the new samples back to back, and dataPos32 gets one entry
                // per segment with its total position and count.
                bool isTimeValid = m_ProcessData.GetProcessData(sourceSignal, ref tmpOrigData, 0, out pos32, out dataPos32, out outFlag, false);
                if (!isTimeValid)
                {
                    return;
                }

                // The next read position is the end of the last segment. For example,
                // nTotalDataPos 4096 with nPerDataCount 1024 gives 5120.
                long startPosCount = dataPos32[dataPos32.Count - 1].nTotalDataPos + dataPos32[dataPos32.Count - 1].nPerDataCount;
                m_ProcessData.SetPosCount(pos32, startPosCount);

                // CalFFT rejects any block whose length differs from this array, so instant blocks
                // must match the analysis block size.
                fcomplex[] complexArray = new fcomplex[analysisBlockSize];
                bool hasNewSpec = false;
                int processDataCount = 0;
                int offset = 0;
                for (int i = 0; i < dataPos32.Count; i++)
                {
                    // offset walks through tmpOrigData segment by segment. FillData returns the
                    // number of complete blocks now ready, and 0 means it keeps accumulating.
                    processDataCount = m_OverlapBlockData.FillData(dataPos32[i].nTotalDataPos, tmpOrigData, dataPos32[i].nPerDataCount, offset);
                    offset += (int)dataPos32[i].nPerDataCount;
                    if (processDataCount == 0)
                        continue;

                    hasNewSpec = true; 
                    int startBlockIndex = m_OverlapBlockData.GetStartBlockIndex();
                    List<float[]> instantDataList = m_OverlapBlockData.GetProcessBlockData();  	  	
                    blockIndex = 0;
                    // startBlockIndex advances even when CalFFT fails, so later blocks keep their
                    // positions.
                    while (blockIndex < processDataCount)
                    {        				
                        float[] instantData = instantDataList[blockIndex];
                        // CalFFT changes instantData in place, and SaveFFTDataToBuffer then
                        // overwrites it with the scaled amplitude.
                        if (CalFFT(instantData, complexArray))
                        {
                            int saveBlockIndex1D = SaveFFTDataToBuffer(pos32, startBlockIndex, analysisBlockSize, instantData);
                            if (IsStore())
                            {
                                SaveData(saveBlockIndex1D, complexArray, complexArray.Length);   
                            }
                        }
                        startBlockIndex++;
                        blockIndex++;
                    }
                }

                // Change events fire once per call, after all blocks, and only if at least one
                // block was ready.
                if(hasNewSpec)
                {
                    for (int i = 0; i < m_DesSignals.Count; i++)
                    {
                        m_DesSignals[i].FireDataChangedEvent(false);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is traced and swallowed, so that batch of samples yields no
                // spectrum update.
                Trace.WriteLine(ex.Message);
            }

            return;
        }

        /// <summary>
        /// byteData is reused if it holds dataCount × 8 bytes and is replaced otherwise. For
        /// example, 512 values need 4096 bytes. A null array or zero count returns the buffer
        /// without copying.
        /// </summary>
        public byte[] ConvertComplexTobyte(fcomplex[] complexArray, int dataCount, ref byte[] byteData)
        {
            if (byteData == null || byteData.Length < dataCount * 4 * 2)
            {
                byteData = new byte[dataCount * 4 * 2];
            }

            if (complexArray == null || dataCount == 0)
            {
                return byteData;
            }

            int complexSize = 8;
            IntPtr buffer = Marshal.AllocHGlobal(complexSize);
            // Each element is marshaled into one 8-byte unmanaged scratch buffer and copied to
            // offset i × 8.
            for (int i = 0; i < dataCount; i++)
            {
                Marshal.StructureToPtr(complexArray[i], buffer, false);
                Marshal.Copy(buffer, byteData, i * complexSize, complexSize);
            }
            Marshal.FreeHGlobal(buffer);

            return byteData;
        }

        /// <summary>
        /// Steps run in order: DC removal, window, FFT, then reading the spectrum. The first
        /// failing step returns false before complexArray is written, and data is changed in place.
        /// </summary>
        private bool CalFFT(float[] data,fcomplex[] complexArray)
        {
			if (data == null || complexArray == null)
			{
				return false;
			}
			if (complexArray.Length != data.Length)
			{
				return false;				
			}			
            if (!CommonFunc.MoveDC(data, data.Length))
            {
				return false;
            }
                
            if (!m_AddWindow.window(data,data.Length))
			{
				return false;				
			}
			
			if (!m_FFT.fft(data.Length,data))
			{
				return false;				
			}
			
            m_FFT.GetSpec(complexArray);
			
            return true;
        }

        /// <summary>
        /// True as soon as any destination stores data.
        /// </summary>
        private bool IsStore()
        {
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i].IsStoreData())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes go through the shared save algorithm's data operator, which may belong to another
        /// instance. If there is none, nothing is written.
        /// </summary>
        private void SaveData(int blockIndex, fcomplex[] complexArray, int count)
        {
            FFTDemoAlgorithm fftAlgorithmShare;
            fftAlgorithmShare = GetSaveDataAlgorithm(false) as FFTDemoAlgorithm;
            if (fftAlgorithmShare != null)
            {        
                fftAlgorithmShare.m_DataOperator.SaveBlockData(blockIndex, complexArray, count, 0);
            }		
        }
        /// <summary>
        /// Uses only the first destination and returns 0 when it is missing or not an
        /// FFTDemoSignal. It fills orgData with the x-axis values and replaces tmpData with the
        /// last FFT's amplitude. CalSpectrum then scales that amplitude by the sample rate and
        /// window type, and the result is stored at the slot mapped from instantIndex and
        /// blockIndex, which is returned.
        /// </summary>
        private int SaveFFTDataToBuffer(int instantIndex, int blockIndex, int analysisBlockSize, float[] tmpData)
        {            
            FFTDemoSignal FFTDesSignal;            
            int saveIndex;

            float[] orgData;
            if (DesSignals.Count == 0)
            {
                return 0;
            }          

            FFTDesSignal = DesSignals[0] as FFTDemoSignal;
            if (FFTDesSignal != null)
            {
                orgData = null;
                FFTDesSignal.CalXData(0, analysisBlockSize, ref orgData);
                m_FFT.GetAmple(tmpData);
                Spectrum.CalSpectrum(0, tmpData, analysisBlockSize, 0, FFTDesSignal.GetSampleFreq(), (int)m_FFTParam.m_WindowParam.m_nWinType);
                saveIndex = FFTDesSignal.GetCurrentIndexBaseBlockIndex(instantIndex, blockIndex);
                FFTDesSignal.SaveBlockDataToBuffer(saveIndex, analysisBlockSize, tmpData, orgData, false, false);

                return saveIndex;
            }
            else
            {
                return 0;
            }

        }
		#region File Operation
		/// <summary>
		/// The base close runs first, then this algorithm's data operator closes if there is one.
		/// </summary>
		public override void CloseFile()
		{
            base.CloseFile();

            if (m_DataOperator == null)
            {
                return;
            }

            m_DataOperator.CloseFile();	
		}
		/// <summary>
		/// This algorithm's data operator deletes its file before the base deletes the rest.
		/// </summary>
		public override void DelAllFile()
		{
			if (m_DataOperator != null)
			{
				m_DataOperator.DelFile();
			}		
            
            base.DelAllFile();
		}

        protected override void PrepareAlgModule(bool isDelFileData, bool isResetSignal)
        {
            // The overlap buffer gets the block size, with a third argument of 1 online and 0
            // offline, and is emptied.
            if (m_IsOnLineStatus)
            {
                m_OverlapBlockData.SetWrapInfo(GetAnalysisBlockSize(), 0, 1);
            }
            else
            {
                m_OverlapBlockData.SetWrapInfo(GetAnalysisBlockSize(), 0, 0);
            }
            m_OverlapBlockData.ReSet();        

            // Used as the window's sample frequency when there is no destination yet; otherwise
            // the first destination's frequency replaces it.
            float masterSignalFreq = 1000f;
            if (m_DesSignals.Count != 0)
            {
                masterSignalFreq = m_DesSignals[0].GetSampleFreq();
            }

            m_AddWindow.SetAttribute(m_FFTParam.m_WindowParam, GetAnalysisBlockSize(), masterSignalFreq);    

            // Stored data is cleared only on request, and before the base preparation.
            if (isDelFileData)
            {
                m_DataOperator.ClearData();
            }

            base.PrepareAlgModule(isDelFileData, isResetSignal);
		}

        /// <summary>
        /// Online there is no file. Every destination shares this data operator, but a file is
        /// opened only if some destination stores data. A new file gets a header with flag 0, and
        /// an existing one has its header read back.
        /// </summary>
        protected override void CreateOrOpenFile(string directory, bool isCreate)
        {
            int fileHeadLength;
            if (m_IsOnLineStatus)
            {
                return;
            }

			if (DesSignals == null || DesSignals.Count == 0)
			{
				return;
			}

            for (int i = 0; i < DesSignals.Count; i++)
            {
                DesSignals[i].SetDataOperator(m_DataOperator);
            }

            if (!IsStore())
            {
                return;
            }

            // The file header length is 8 × block size; a block size of 1024 gives 8192.
            fileHeadLength = 8 * GetAnalysisBlockSize(); 
            m_DataOperator.SetParam(m_SampleDataCollect,fileHeadLength,GetInstantBlockSize(),GetSampleFreq(),1,0);             

            m_DataOperator.OpenFile(directory, m_FileName, m_FileSuffix, isCreate, false, true);
                        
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
        /// The file header is written at offset 0, with the first destination's header directly
        /// after it. Nothing is written without a destination.
        /// </summary>
        protected override void SaveFileHeader(int isCorectSaveFlag)
        {     
            FileHeadInfo fileHeader;

            Signal designal;
            if (DesSignals != null && DesSignals.Count != 0)
            {
                designal = DesSignals[0];
            }
            else
            {
                return;
            }
                
            byte[] byteHead;
            byte[] byteUserHead;		
            fileHeader = new FileHeadInfo();

            fileHeader.SetSignalHeaderSize(1, Marshal.SizeOf(designal.GetHeaderType()), isCorectSaveFlag);            

            byteHead = ObjectBytesMutualConvert.ObjectToBytes(fileHeader);
            m_DataOperator.WriteHeadData(0, byteHead, 0, byteHead.Length); 
       
            byteUserHead = ObjectBytesMutualConvert.ObjectToBytes(designal.GetHeader());
            m_DataOperator.WriteHeadData(byteHead.Length, byteUserHead, 0, byteUserHead.Length);            
		}

        /// <summary>
        /// Reverses SaveFileHeader. A short read or a failed flag check returns without changing
        /// any header. The signal header is read at GetHeadInfoSize with the size recorded in the
        /// file header.
        /// </summary>
        private void ReadFileHeader()
        {
            Signal designal;

            byte[] byteHead;
            byte[] byteUserHead;
            FileHeadInfo fileHeader;
            SignalHeader userHeader;

            int dataCountRead;
            int askReadDataCount;
            if (DesSignals != null && DesSignals.Count != 0)
            {
                designal = DesSignals[0];
            }
            else
            {
                return;
            }

            fileHeader = new FileHeadInfo();

            askReadDataCount = Marshal.SizeOf(typeof(FileHeadInfo));
            byteHead = new byte[askReadDataCount];
            dataCountRead = m_DataOperator.ReadHeadData(byteHead, 0, byteHead.Length);
            if (dataCountRead != askReadDataCount)
            {
                return;
            }
            fileHeader = ObjectBytesMutualConvert.BytesToObject(byteHead, 0, byteHead.Length, fileHeader.GetType()) as FileHeadInfo;
            if (fileHeader == null || (fileHeader.IsFlagCorrect() == false))
            {
                return;
            }

            byteUserHead = new byte[fileHeader.GetSignalHeaderSize()];
            dataCountRead = m_DataOperator.ReadHeadData(byteUserHead, fileHeader.GetHeadInfoSize(), byteUserHead.Length);
            if (dataCountRead != byteUserHead.Length)
            {
                return;
            }

            userHeader = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(byteUserHead, 0, byteUserHead.Length, designal.GetHeaderType());

            // Each destination gets its own clone of the header read from the file.
            for (int i = 0; i < DesSignals.Count; i++)
            {
                DesSignals[i].SetHeader(userHeader.Clone());
            }		
		}
        #endregion   

    }
}
