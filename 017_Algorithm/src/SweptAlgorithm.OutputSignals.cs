/*
 * Creates the frequency-axis and swept-measurement output signals of a swept-frequency algorithm
 * and keeps their coordinate ranges, units and headers in step with the sweep parameters and the
 * source signals. New outputs pass through InitAttriAndHeader, InitSignal and AddDesSignal before
 * they join m_DesSignals. Coordinate, unit and sample-rate events then walk that list and refresh
 * each output by its signal type. The destination file operators held in m_DesOperators are
 * deleted and reset under m_lock when the module is prepared, and their file lengths are settled
 * when sampling stops.
 */
using System.Collections.Generic;
using System.Linq;

namespace Algorithm
{
    public partial class SweptAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// With a null input, which is how CreateSignal calls it, the name, the HZ unit and the
        /// default range are skipped, and only the header, initialisation and registration steps
        /// run.
        /// </summary>
        public SweptFreqSignal CreateSweptFreq(Signal inputSignal)
        {
            SweptFreqSignal sweptFreqsignal = new SweptFreqSignal();
            if (inputSignal != null)
            {
                sweptFreqsignal.ChangeSignalName("Swept_Freq");
                sweptFreqsignal.InitSignal(inputSignal);
                sweptFreqsignal.SetUnit("HZ");
                sweptFreqsignal.SetAutoGetScale(true);
                // bUpdate is false here, so the sweep range is applied whatever the auto-scale
                // flag is.
                SetDefaultFreqSignalCoordMaxMin(sweptFreqsignal, false);
            }
            InitAttriAndHeader(sweptFreqsignal);
            InitSignal(sweptFreqsignal);
            AddDesSignal(sweptFreqsignal);
            return sweptFreqsignal;
        }
        /// <summary>
        /// Copies the changed signal's unit to every output except frequency-axis outputs, which
        /// keep the HZ unit they were given at creation.
        /// </summary>
        protected override void signal_EventUnitChanged(object sender, SignalInfoChangeEventArgs e)
        {
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                if (m_DesSignals[i].GetSignalType() == EnumTypeOfSignal.TypeOfSignalFreq)
                    continue;

                m_DesSignals[i].SetUnit(e.datachangesignal.GetUnit());

            }
        }
        /// <summary>
        /// EndFreq goes in as the first argument of UpdateMaxMinCoordValue and StartFreq as the
        /// second. During an update, an output whose auto-scale is off keeps its current range.
        /// </summary>
        private void SetDefaultFreqSignalCoordMaxMin(Signal Dessignal, bool bUpdate)
        {
            float yMaxValue, xMaxValue;
            if (bUpdate && Dessignal.IsAutoGetScale() == false)
                return;

            yMaxValue = m_SweptAlgParam.StartFreq;
            xMaxValue = m_SweptAlgParam.EndFreq;
            Dessignal.UpdateMaxMinCoordValue(xMaxValue, yMaxValue);

        }
        protected SweptSignal CreateSweptSignal(Signal inputSignal,int nCalType)
        {
            SweptSignal sweptSignal = new SweptSignal();
            string strCalType=null;
            // The calculation method is stored in the signal's attributes even when there is no
            // input signal to name it after.
            sweptSignal.GetSweptAttri().m_SweptAlgParam.m_CalMethod = (SaoPinCalMethod)nCalType;
            if (inputSignal != null)
            {
                // For example, an input named A1 with the RMS method gives the output name A1_rms.
                strCalType = inputSignal.GetName() + GetCalTypeName(nCalType);
                sweptSignal.ChangeSignalName(strCalType);
                sweptSignal.InitSignal(inputSignal);
                SetDefaultCoordMaxMin(inputSignal, sweptSignal,false);
            }
            InitAttriAndHeader(sweptSignal);
            InitSignal(sweptSignal);
            AddDesSignal(sweptSignal);
            return sweptSignal;
        }
        /// <summary>
        /// Any value that is not one of the five listed methods gives an empty suffix, so the
        /// output simply takes the input's name.
        /// </summary>
        protected string GetCalTypeName(int nCalType)
        {
            string strCalType;
            SaoPinCalMethod eCaltype = (SaoPinCalMethod)nCalType;
            switch (eCaltype)
            {
                case SaoPinCalMethod.SaoPinCalMethodPeak:
                    strCalType = "_peak";
                    break;
                case SaoPinCalMethod.SaoPinCalMethodRMS:
                    strCalType = "_rms";
                    break;
                case SaoPinCalMethod.SaoPinCalMethodAVERAGE:
                    strCalType = "_ave";
                    break;
                case SaoPinCalMethod.SaoPinCalMethodHarmonic:
                    strCalType = "_Harmonic";
                    break;
                case SaoPinCalMethod.SaoPinCalMethodFILTER:
                    strCalType = "_filter";
                    break;
                default:
                    strCalType = "";
                    break;
            }

            return strCalType;
          
        }

        private void SetDefaultCoordMaxMin(Signal sourcesignal, Signal Dessignal, bool bUpdate)
        {
            double yMaxValue, xMaxValue;
            // With no source there is nothing to take a maximum from, so the range stays as it is.
            if (sourcesignal == null)
                return;

            if (bUpdate && Dessignal.IsAutoGetScale() == false)
                return;

            yMaxValue = 0;
            // The range runs from 0 up to the source signal's maximum coordinate value.
            xMaxValue = sourcesignal.GetMaxCoordValue();
            Dessignal.UpdateMaxMinCoordValue(xMaxValue, yMaxValue);

        }
        /// <summary>
        /// Ignores signals this algorithm cannot process. Otherwise it rescales every output to the
        /// new sample rate and caps the sweep at a tenth of it.
        /// </summary>
        protected override void processSampleFreqChangedEvent(object sender, SignalEventArgs arg)
        {
            float changesFreq;
            if (CanAlg(arg.datachangesignal) == false)
                return;
            changesFreq = arg.datachangesignal.GetSampleFreq();

            for (int i = 0; i < m_DesSignals.Count; i++)
                m_DesSignals[i].UpdateMaxMinCoordValue(changesFreq, 1);

            // For example, with a 1000 Hz sample rate and EndFreq 200, EndFreq becomes 100. If
            // StartFreq is 150, it is then at or above EndFreq and is reset to 1.
            if (m_SweptAlgParam.EndFreq > changesFreq / 10)
            {
                SetSweptEndFreq(changesFreq/10);
                if (m_SweptAlgParam.StartFreq >= m_SweptAlgParam.EndFreq)
                    SetSweptStartFreq(1);
                // Keeps the parent parameter set in step with the adjusted sweep limits.
                if (m_ParentSweptAlgParam != null)
                {
                    m_ParentSweptAlgParam.StartFreq = m_SweptAlgParam.StartFreq;
                    m_ParentSweptAlgParam.EndFreq = m_SweptAlgParam.EndFreq;
                }
            }
            // Rebuilds the operators for the new rate without deleting file data, then drops the
            // buffered results.
            PrepareAlgModule(false, true);
            ClearData();
         
        }
        protected override void signal_CoordinateChanged(object sender, SignalEventArgs e)
        {
            if (e.datachangesignal == null)
                return;

         
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                // Outputs other than swept ones get the sweep frequency range. Swept outputs take
                // their range from the signal that changed.
                if (m_DesSignals[i].GetSignalType() != EnumTypeOfSignal.TypeOfSignalSweptSignal)
                {
                    SetDefaultFreqSignalCoordMaxMin(m_DesSignals[i], true);
                    continue;
                }
                SetDefaultCoordMaxMin(e.datachangesignal, m_DesSignals[i], true);
            }
        }
        public override void ChangeGetCoordStatus(Signal signal, bool bAutoGetScale)
        {
            if (this.CanAlg(signal) == false)
                return;
            // The flag has to be set first, because both range helpers skip an update when
            // auto-scale is off. Switching auto-scale off therefore leaves the current range in
            // place.
            signal.SetAutoGetScale(bAutoGetScale);
            if (signal.GetSignalType() != EnumTypeOfSignal.TypeOfSignalSweptSignal)
            {
                SetDefaultFreqSignalCoordMaxMin(signal, true);
                return;
            }
            List<Signal> lstSignal;
            // Swept outputs take their range from the first valid measured source signal; with none,
            // the range is left unchanged.
            lstSignal = (from s in SourceSignals where IsSourceSignal(s) && s.IsSignalValid() select s).ToList();
            if ((lstSignal==null ) || (lstSignal.Count == 0 ))
                return;
            SetDefaultCoordMaxMin(lstSignal[0], signal, true);

        }
        /// <summary>
        /// Signal types other than the two handled here give null. A swept signal made here uses
        /// calculation method 0 and has no source.
        /// </summary>
        public override Signal CreateSignal(int signalType)
        {
            Signal newSignal=null;
            switch (signalType)
            {
                case EnumTypeOfSignal.TypeOfSignalFreq:
                    newSignal = CreateSweptFreq(null);
                break;
                case EnumTypeOfSignal.TypeOfSignalSweptSignal:
                    newSignal = CreateSweptSignal(null, 0);
                break;
            }
             return newSignal;
        }
        /// <summary>
        /// Each destination file operator has its length settled before the base stop runs, but
        /// only when GetSaveDataAlgorithm returns a SweptAlgorithm.
        /// </summary>
        public override void StopSample()
        {
            SweptAlgorithm pAlg=null;
            pAlg = GetSaveDataAlgorithm(false) as SweptAlgorithm;
            if (pAlg != null)
            {
                foreach (KeyValuePair<string, SweptDesInfo> pair in m_DesOperators)
                {
                    SweptDesInfo pDes = pair.Value;
                    foreach (DesFile des in pDes.m_DesOperator)
                    {
                        des.m_TargetOperator.ModifyFileLength();
                    }
                }
            }
            base.StopSample();
        }
        /// <summary>
        /// Counts every DesFile under every entry in m_DesOperators.
        /// </summary>
        public override int GetFileOperatorCount()
        {
            int nOperatorCount = 0;
            foreach (KeyValuePair<string, SweptDesInfo> pair in m_DesOperators)
            {
                SweptDesInfo pDes = pair.Value;
                foreach (DesFile des in pDes.m_DesOperator)
                {
                    nOperatorCount++;
                }
            }
            return nOperatorCount;
        }
        /// <summary>
        /// Only swept signals carry a header, which gets the sweep start and end frequencies and
        /// the spectrum line count. Every signal gets the output data count as its screen size.
        /// </summary>
        protected override void InitAttriAndHeader(Signal signal)
        {
           
            SweptHeader pSaope = null;
            SweptSignal Attri = null;
            AddFreqSignalAttri(signal);
            if (signal.GetSignalType() == EnumTypeOfSignal.TypeOfSignalSweptSignal)
            {
                Attri = signal as SweptSignal;
                if (Attri != null)
                {
                    pSaope = Attri.GetSweptHeader();
                }
            }
            if (pSaope != null)
            {
                pSaope.m_fltStartFreq = m_SweptAlgParam.StartFreq;
                pSaope.m_fltEndFreq = m_SweptAlgParam.EndFreq;
                pSaope.m_nSpectrumLines = m_SweptAlgParam.SpectrumLines;
            }
            signal.SetMaxScreenSize(m_SweptAlgParam.m_OutDataCount);
            

        }
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
         
            // The lock keeps file deletion and operator reset from overlapping with other users of
            // m_lock. The base preparation runs after the lock is released.
            lock (m_lock)
            {
                // When there is no source signal, the operators are reset with a 1000 Hz sample
                // rate.
                float sampleFreq = 1000;
                if (SourceSignals.Count > 0)
                    sampleFreq = SourceSignals[0].GetSampleFreq();
                // Files are deleted before any reset, so a reset never works on data that is about
                // to be removed.
                if (bDelFileData)
                {
                    foreach (KeyValuePair<string, SweptDesInfo> pair in m_DesOperators)
                    {
                       SweptDesInfo pDes = pair.Value;
                       foreach (DesFile des in pDes.m_DesOperator)
                       {
                           des.m_TargetOperator.DelFile();
                       }

                    }
                }
                foreach (KeyValuePair<string, SweptDesInfo> pair in m_DesOperators)
                {
                    SweptDesInfo pDes = pair.Value;
                    ResetAlg(sampleFreq, pDes);
                }
            }
            base.PrepareAlgModule(bDelFileData, bResetSignal);
        }
    
    }
}
