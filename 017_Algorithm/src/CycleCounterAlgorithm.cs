/*
 * Wraps a cycle counter as an algorithm that reads samples from one source signal, feeds them to
 * the counter and publishes the running count on one CycleCounterSignal output. Setup goes through
 * LinkSourceSignal or Clone. Both call PrepareAlgModule, which loads the stored threshold into the
 * counter and resets it. UpdateDataSource then runs on each data change. It writes the count and a
 * time value into the output buffer and copies the count onto an associated algorithm's output.
 * The parameters are saved and loaded as a CycleCounterAlgParam child element in XML.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Collections.Generic;
using ObdeVio;



namespace Algorithm
{
    public class CycleCounterAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Holds the running count between UpdateDataSource calls. It is reset when the threshold
        /// is applied and when a new sample starts.
        /// </summary>
        private CycleCounter m_CycleCounter = new CycleCounter();

        public CycleCounterAlgParam m_CycleCountParam = new CycleCounterAlgParam();

        public CycleCounterAlgorithm()
        {
            m_AlgorithmType = AlgorithmType.Alg_CycleCounter;
            m_ExistSignalTypes.Add(SignalType.SIGNAL_CycleCounter);
        }

        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, String strDirectory, bool bNew)
        {
            CycleCounterAlgorithm clone = (CycleCounterAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);

            // The parameters are copied before PrepareAlgModule runs, so the clone's counter gets
            // this instance's threshold.
            clone.m_CycleCountParam = m_CycleCountParam.Clone();
            
            clone.m_CycleCounter.Reset();

            clone.m_FileName = m_FileName;
            clone.m_FileSuffix = m_FileSuffix;

            clone.PrepareAlgModule(false, true);
            clone.CreateOrOpenFile(strDirectory, bNew);

            return clone;
        }

        protected override void PrepareAlgModule(bool isDelFileData, bool isResetSignal)
        {
            base.PrepareAlgModule(isDelFileData, isResetSignal);

            // The threshold is set before Reset, so counting starts from zero under the new value.
            m_CycleCounter.SetKeyValue(m_CycleCountParam.m_fltValveValue);

            m_CycleCounter.Reset();
        }

        public override void PrepareSample(Sample_Info sampleInfo)
        {
            base.PrepareSample(sampleInfo);
            // Starting a sample clears the counter and sets every output's statistic to zero, so
            // counts do not carry over from the previous sample.
            m_CycleCounter.Reset();
            ResetKeyValue();
        }

        public override void LoadDHAlgorithm(XmlNode node, string directory, bool isNew, bool isOnLine)
        {
            base.LoadDHAlgorithm(node, directory, isNew, isOnLine);

            // If the element is absent, the default parameters from the field initializer stay in
            // place.
            XmlNode paranode = node.SelectSingleNode("CycleCounterAlgParam");
            if (paranode != null)
            {
                m_CycleCountParam.LoadAlgParam(paranode);
            }
        }


        public override void SaveAlgorithm(XmlElement node)
        {
            base.SaveAlgorithm(node);

            XmlElement paranode = node.OwnerDocument.CreateElement("CycleCounterAlgParam");
            m_CycleCountParam.SaveAlgParam(paranode);
            node.AppendChild(paranode);
        }



        public List<Signal> LinkSourceSignal(Signal sourceSignal)
        {
            // With a null source, the current outputs come back unchanged and nothing is relinked.
            if (sourceSignal == null)
            {
                return m_DesSignals;
            }
            // Clears earlier state, attaches the source and resets the counter. It then builds an
            // output named after the source plus "_CycleCounter".
            DelAlgorithm();
            AddSourceSignal(sourceSignal);
            PrepareAlgModule(false, true);

            CreateCycleCounterSignal(sourceSignal);

            // Files are created and signals set to Free only when the algorithm is not in online
            // mode.
            if (!m_IsOnLineStatus)
            {
                CreateOrOpenFile(m_AlgDir, true);
                SetAlgSignalStatus((int)SignalStatus.Free);
            }

            return m_DesSignals;
        }


        private Signal CreateCycleCounterSignal(Signal inputSignal,int index = 0)
        {
            CycleCounterSignal signal = new CycleCounterSignal();

            // On the CreateSignal path the input is null, so the output keeps its default name and
            // takes nothing from a source.
            if (inputSignal != null)
            {
                signal.ChangeSignalName(inputSignal.GetName() + "_CycleCounter");
                signal.InitSignal(inputSignal);
            }

            InitAttriAndHeader(signal);

            InitSignal(signal);

            AddDesSignal(signal);

            return signal;
        }

        public override Signal CreateSignal(int signalType)
        {
            Signal signal = null;
            // Only SIGNAL_CycleCounter produces a signal; any other type returns null.
            switch (signalType)
            {
                case SignalType.SIGNAL_CycleCounter:
                    signal = CreateCycleCounterSignal(null);
                    break;
            }
            return signal;
        }

        protected override void InitAttriAndHeader(Signal signal)
        {
            base.InitAttriAndHeader(signal);
        }

        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            try
            {
                if (!IsExistSourceSignal() || !IsExistStatusOn())
                {
                    return;
                }
                #region 
                CycleCounterSignal cycleCounterSignal = DesSignals[0] as CycleCounterSignal;
                Signal sourceSignal = m_SourceSignals[0];

                if (cycleCounterSignal == null)
                {
                    return;
                }
					float[] floatinputdata = null;
					int nBufferID = 0;

					List<DATAPOS> datapos;
					bool isUpdate;
					// If this returns false, the method leaves without counting or moving the
					// buffer position.
					bool bIsGetAll = m_ProcessData.GetProcessData(sourceSignal, ref floatinputdata, 0, out nBufferID, out datapos, out isUpdate, false);
					if (!bIsGetAll)
					{
						return;
					}

					// The end position is the last block's start plus its sample count, so a block
					// starting at 2000 with 500 samples gives 2500. That value becomes the
					// buffer's consumed position.
					long nPerNumber = datapos[datapos.Count - 1].nTotalDataPos + datapos[datapos.Count - 1].nPerDataCount;
					m_ProcessData.SetPosCount(nBufferID, nPerNumber);

					m_CycleCounter.CycleCounterData(floatinputdata);

					long count = m_CycleCounter.GetCycleCount();


					// The time value is that end position divided by the sample frequency.
					cycleCounterSignal.SaveStatDataToBuffer(nBufferID, 0, count, nPerNumber / GetSampleFreq(), null, false);
					#endregion

					#region 输出端信号保持一致
					// The associated algorithm's first output gets the same count, so both ends
					// show one value.
					if (m_AssicateAlgorithm != null)
					{
						CycleCounterAlgorithm associateAlgorithm = m_AssicateAlgorithm as CycleCounterAlgorithm;
						if (associateAlgorithm.DesSignals.Count > 0)
						{
							CycleCounterSignal associateSignal = associateAlgorithm.DesSignals[0] as CycleCounterSignal;
							associateSignal.SetStatValue(count);
						}
					}
					#endregion

					cycleCounterSignal.SetStatValue(count);
					SetCount(1);

					foreach (Signal desSignal in m_DesSignals)
					{
						desSignal.FireDataChangedEvent(false);
					}
            }
            catch (Exception ex)
            {
                // Exceptions are logged here and not passed back to whatever raised the
                // data-change event.
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }

            return;
        }

        public void SetKeyValue(float count)
        {
            // Stores the float as the threshold, sets the outputs to zero and resets the signal
            // files.
            m_CycleCountParam.m_fltValveValue = count;
            ResetKeyValue();

            AllParamSignalFileReset();
        }

        private void ResetKeyValue()
        {
            foreach (CycleCounterSignal signal in DesSignals)
            {
                signal.SetStatValue(0);
            }
        }
    }

}
