using System.Collections.Generic;
using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// Hammer-hit test algorithm of a HammerGroup: the X, Y and Z responses and the P (force)
    /// signal are cut into blocks of the analysis block size (with the overlap), and DHMath's
    /// HammerTest turns each block set into the frequency response |X,Y,Z| / P, kept in one
    /// spectrum signal (the lines up to fs/2.56, x in Hz).
    /// </summary>
    public class HammerAlgorithm : DHAlgorithm
    {
        public HammerParam m_HammerParam = new HammerParam();
        private HammerTest m_HammerTest = new HammerTest();
        private OverlapBlockData[] m_OverlapBlockDatas = new OverlapBlockData[4];

        public HammerAlgorithm()
        {
            m_AlgorithmType = 0;
            m_ExistSignalTypes.Add(SIGNAL_TYPE.SIGNAL_TYPE_FFT);
            for (int i = 0; i < m_OverlapBlockDatas.Length; i++)
            {
                m_OverlapBlockDatas[i] = new OverlapBlockData();
            }
        }

        /// <summary>
        /// Links the four inputs (in the order X, Y, Z, P) and creates the response signal named
        /// after X. All four are needed; any null gives null and links nothing.
        /// </summary>
        public List<Signal> LinkSourceSignal(Signal signalX, Signal signalY, Signal signalZ, Signal signalP)
        {
            if (signalX == null || signalY == null || signalZ == null || signalP == null)
            {
                return null;
            }
            DelAlgorithm();
            AddSourceSignal(signalX);
            AddSourceSignal(signalY);
            AddSourceSignal(signalZ);
            AddSourceSignal(signalP);
            CreateHammerSignal(signalX);
            PrepareAlgModule(false, true);
            return m_DesSignals;
        }

        protected Signal CreateHammerSignal(Signal sourceSignal)
        {
            Signal signal = new Signal();
            signal.SetDataBuffer(new DataBuffer(DataBuffer.BLOCK_DATA));
            signal.SetSignalType(SIGNAL_TYPE.SIGNAL_TYPE_FFT);
            if (sourceSignal != null)
            {
                signal.ChangeSignalName(sourceSignal.GetName() + "_Hammer");
                signal.InitSignal(sourceSignal);
            }
            InitAttriAndHeader(signal);
            InitSignal(signal);
            AddDesSignal(signal);
            return signal;
        }

        public override Signal CreateSignal(int signalType)
        {
            if (signalType == SIGNAL_TYPE.SIGNAL_TYPE_FFT)
            {
                return CreateHammerSignal(null);
            }
            return null;
        }

        protected override void InitAttriAndHeader(Signal signal)
        {
            base.InitAttriAndHeader(signal);
            signal.SetAnalysisBlockSize(m_HammerParam.m_nAnalysisBlockSize);
        }

        #region set param
        public void SetWindowType(WIN_TYPE winType)
        {
            m_HammerParam.m_WinType = winType;
            AllParamSignalFileReset();
        }

        public void SetAnalysisBlockSize(int blockSize)
        {
            m_HammerParam.m_nAnalysisBlockSize = blockSize;
            AllParamSignalFileReset();
        }

        public void SetAverageTyp(AVERAGE_TYPE averageType)
        {
            m_HammerParam.m_AverageType = averageType;
            AllParamSignalFileReset();
        }

        public void SetAverageCount(int averageCount)
        {
            m_HammerParam.m_AverageCount = averageCount;
            AllParamSignalFileReset();
        }

        public void SetOverlap(int overlap)
        {
            m_HammerParam.m_Overlap = overlap;
            AllParamSignalFileReset();
        }

        public void SetSeparateCount(float separateCount)
        {
            m_HammerParam.m_SeparateCount = separateCount;
        }

        public void SetSpectrumType(int spectrumType)
        {
            m_HammerParam.m_SpectrumType = spectrumType;
            AllParamSignalFileReset();
        }

        public void SetExpvalue(float expValue)
        {
            m_HammerParam.m_Expvalue = expValue;
            AllParamSignalFileReset();
        }
        #endregion

        /// <summary>
        /// Sets the block cutting and HammerTest from the parameters; the sample rate is the first
        /// source's (1000 Hz without one).
        /// </summary>
        protected override void PrepareAlgModule(bool isDelFileData, bool isResetSignal)
        {
            int blockSize = m_HammerParam.m_nAnalysisBlockSize;
            for (int i = 0; i < m_OverlapBlockDatas.Length; i++)
            {
                m_OverlapBlockDatas[i].SetWrapInfo(blockSize, m_HammerParam.m_Overlap, m_IsOnLineStatus ? 1 : 0);
            }
            float sampleFreq = m_SourceSignals.Count > 0 ? m_SourceSignals[0].GetSampleFreq() : 1000f;
            WIN_TYPE winType = m_HammerParam.m_WinType;
            m_HammerTest.SetParams(blockSize, sampleFreq, winType, winType, winType, winType,
                m_HammerParam.m_AverageType, m_HammerParam.m_Expvalue, m_HammerParam.m_AverageCount, m_HammerParam.m_SpectrumType);
            m_ProcessData.Reset();
            base.PrepareAlgModule(isDelFileData, isResetSignal);
        }

        public override void PrepareSample(Sample_Info sampleInfo)
        {
            base.PrepareSample(sampleInfo);
            PrepareAlgModule(false, true);
        }

        /// <summary>
        /// Takes the data the four sources hold in common after the last processed position and
        /// keeps one response per completed block.
        /// </summary>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            if (m_SourceSignals.Count < 4 || !IsExistStatusOn())
            {
                return;
            }
            int instantIndex;
            bool isContinue;
            List<DATAPOS> lstPos = m_ProcessData.GetSyncPos(m_SourceSignals, out instantIndex, out isContinue);
            if (lstPos.Count == 0)
            {
                return;
            }
            DATAPOS lastPos = lstPos[lstPos.Count - 1];
            m_ProcessData.SetPosCount(instantIndex, lastPos.nTotalDataPos + lastPos.nPerDataCount);

            bool hasNewSpec = false;
            foreach (DATAPOS pos in lstPos)
            {
                int blockCount = 0;
                for (int i = 0; i < 4; i++)
                {
                    float[] yData = null, xData = null;
                    long readCount = m_SourceSignals[i].ReadSerialDataFromBuffer(instantIndex, pos.nTotalDataPos, pos.nPerDataCount, ref yData, ref xData, false);
                    blockCount = m_OverlapBlockDatas[i].FillData(pos.nTotalDataPos, yData, readCount);
                }
                int startBlockIndex = m_OverlapBlockDatas[0].GetStartBlockIndex();
                for (int block = 0; block < blockCount; block++)
                {
                    float[] response = m_HammerTest.CalcInertance(m_OverlapBlockDatas[0].GetProcessBlockData()[block],
                        m_OverlapBlockDatas[1].GetProcessBlockData()[block],
                        m_OverlapBlockDatas[2].GetProcessBlockData()[block],
                        m_OverlapBlockDatas[3].GetProcessBlockData()[block]);
                    if (response != null)
                    {
                        SaveResponseToBuffer(instantIndex, startBlockIndex + block, response);
                        hasNewSpec = true;
                    }
                }
            }
            if (hasNewSpec)
            {
                for (int i = 0; i < m_DesSignals.Count; i++)
                {
                    m_DesSignals[i].FireDataChangedEvent(false);
                }
            }
        }

        private void SaveResponseToBuffer(int instantIndex, int blockIndex, float[] response)
        {
            if (m_DesSignals.Count == 0)
            {
                return;
            }
            Signal desSignal = m_DesSignals[0];
            int blockSize = m_HammerParam.m_nAnalysisBlockSize;
            int lineCount = blockSize * 100 / 256 + 1;
            float deltaFreq = m_SourceSignals[0].GetSampleFreq() / blockSize;
            float[] yData = new float[lineCount];
            float[] xData = new float[lineCount];
            for (int i = 0; i < lineCount; i++)
            {
                yData[i] = response[i];
                xData[i] = i * deltaFreq;
            }
            int saveIndex = desSignal.GetCurrentIndexBaseBlockIndex(instantIndex, blockIndex);
            desSignal.SaveBlockDataToBuffer(saveIndex, lineCount, yData, xData, false, false);
        }

        public override void SaveAlgorithm(XmlElement node)
        {
            XmlElement element = node.OwnerDocument.CreateElement(HammerParam.HammerALGPARAM);
            m_HammerParam.SaveAlgParam(element);
            node.AppendChild(element);
            base.SaveAlgorithm(node);
        }

        public override void LoadDHAlgorithm(XmlNode node, string directory, bool isNew, bool isOnLine)
        {
            XmlNode childNode = node.SelectSingleNode(HammerParam.HammerALGPARAM);
            if (childNode != null)
            {
                m_HammerParam.LoadAlgParam(childNode);
            }
            base.LoadDHAlgorithm(node, directory, isNew, isOnLine);
        }
    }
}
