/*
 * Runs a trigger-based capture over four source signals and produces two display outputs, red for
 * type 0 and blue for type 1. LinkSignal accepts exactly four sources, creates both outputs from
 * the first one and prepares the module. ResetCal turns the delay and sample times in
 * ShearWaveSingleParam into sample counts for the TrigProcessor. During sampling, CalData passes
 * data from the first source to the processor, and its EventTrig handler stores the triggered
 * block, its position and the m_bCal flag. In analysis, CalAnalysisData reads the same four blocks
 * back from file at a stored m_TrigPos instead.
 */
using System.Collections.Generic;
using Algorithm;

namespace ViewControl
{
    public class ShearWaveSingleAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// LinkSignal ignores any call whose source count differs from this.
        /// </summary>
        private const int SourceSignalCount = 4;
        public const int ShearWaveSingle_ALGORITHM = 1;
        public ShearWaveSingleParam m_ShearWaveSpeedAlgParam;
        private TrigProcessor m_TrigProcessor;
        public Signal m_TrigSignal;
        public bool m_bCal;
        /// <summary>
        /// The triggered block per source in source order; only element 0's length is checked
        /// against the analysis block size.
        /// </summary>
        public List<float[]> lstResultTrigData;
        public float[] lstXData;
        /// <summary>
        /// The sample position where the trigger fired; CalAnalysisData reads file data from here.
        /// </summary>
        public long m_TrigPos;

        public ShearWaveSingleAlgorithm()
        {
            m_AlgorithmType = ShearWaveSingle_ALGORITHM;
            m_ShearWaveSpeedAlgParam = new ShearWaveSingleParam();

            m_TrigProcessor = new TrigProcessor();
            // Subscribed for the lifetime of the object; this handler is the only place where live
            // results and m_bCal are set.
            m_TrigProcessor.EventTrig   += m_TrigProcessor_EventTrig;
        }

        /// <summary>
        /// The trigger signal's type and serial number are copied into the parameters so they are
        /// saved with them by SaveAlgParam.
        /// </summary>
        public void SetTrigSignal(Signal signal)
        {
            m_TrigSignal = signal;
            m_ShearWaveSpeedAlgParam.m_nSourceSignalType = m_TrigSignal.GetSignalType();
            m_ShearWaveSpeedAlgParam.m_strSourceSignalSerialNumber = m_TrigSignal.GetSerialNumber();
            AllParamSignalFileReset();
        }
        public void SetTrigValue(int val)
        {
            m_ShearWaveSpeedAlgParam.m_nTrigValue = val;
            AllParamSignalFileReset();
        }
        public void SetDelayTime(float val)
        {
            m_ShearWaveSpeedAlgParam.m_fltDelayTime = val;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// The sample time sets the analysis block size, so the trigger processor and output block
        /// sizes are rebuilt here in addition to the parameter reset.
        /// </summary>
        public void SetSampleTime(float val)
        {
            m_ShearWaveSpeedAlgParam.m_fltSampleTime = val;
            ResetCal();
            AllParamSignalFileReset();
        }

        public void SetDepth(int val)
        {
            m_ShearWaveSpeedAlgParam.m_nDepth = val;
            AllParamSignalFileReset();
        }

        public void SetDistance(float val)
        {
            m_ShearWaveSpeedAlgParam.m_fltDistance = val;
            AllParamSignalFileReset();
        }

        public void SetCalValue(float val)
        {
            m_ShearWaveSpeedAlgParam.m_fltCalValue = val;
            AllParamSignalFileReset();
        }

        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            ShearWaveSingleAlgorithm clone = (ShearWaveSingleAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            // The base clone would share the parameter object, so it is replaced with a copy
            // before the clone prepares its module.
            clone.m_ShearWaveSpeedAlgParam = m_ShearWaveSpeedAlgParam.Clone();

            clone.PrepareAlgModule(false, true);
            return clone;
        }
        /// <summary>
        /// 组件加载时的初始化表
        /// </summary>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            base.PrepareAlgModule(bDelFileData,bResetSignal);
        }

        public void ResetCal()
        {
            // 1000 Hz is used when there are no output signals; otherwise the first source's rate
            // is used.
            float sampleFreq = 1000;
            if (m_DesSignals.Count != 0)
            {
                sampleFreq = m_SourceSignals[0].GetSampleFreq();
            }
            // Seconds become sample counts by truncation: the defaults 0.1 s and 0.6 s at 1000 Hz
            // give a 100-sample delay and a 600-sample block.
            int delayCount = (int)(m_ShearWaveSpeedAlgParam.m_fltDelayTime * sampleFreq);
            int sampleCount = (int)(m_ShearWaveSpeedAlgParam.m_fltSampleTime * sampleFreq);
            m_TrigProcessor.SetDealAllData(true);
            m_TrigProcessor.SetParam(m_TrigSignal, m_SourceSignals, sampleCount,delayCount, m_ShearWaveSpeedAlgParam.m_nTrigValue);
            m_TrigProcessor.Reset();
            // Clears the result flag so that only a trigger after this reset counts as a new
            // result.
            m_bCal = false;
            foreach (var signal in m_DesSignals)
            {
                signal.SetAnalysisBlockSize(sampleCount);
            }
        }

        public override void PrepareSample(Sample_Info sampleinfo)
        {
            // The trigger state is reset before the base sample preparation, so every new
            // acquisition starts without an old trigger.
            ResetCal();
            base.PrepareSample(sampleinfo);
        }

        public override Signal CreateSignal(int _type)
        {
            // With a null source, the new signal gets no attributes, colour or block size; it is
            // only added to the output list.
            Signal ret = CreateShearWaveSpeedSignal(null, _type);
            return ret;
        }

        protected ShearWaveSingleSignal CreateShearWaveSpeedSignal(Signal sourcesignal, int nType)
        {
            ShearWaveSingleSignal ret = new ShearWaveSingleSignal();
            if (sourcesignal != null)
            {
                ret.GetShearWaveSingleAttri().m_nDataType = nType;
                InitAttriAndHeader(ret);
                ret.InitSignal(sourcesignal);
                // Type 0 (first output) is drawn red and any other type blue, matching the text
                // colours in ShearWaveChart.
                if (nType == 0)
                {
                    ret.SetColor(System.Drawing.Color.Red.ToArgb());
                }
                else
                {
                    ret.SetColor(System.Drawing.Color.Blue.ToArgb());
                }

                ret.ChangeSignalName("");
                ret.SetUnit("");
                // The block size comes from the source rate, e.g. 0.6 s at 2000 Hz gives 1200
                // samples.
                ret.SetAnalysisBlockSize((int)(m_ShearWaveSpeedAlgParam.m_fltSampleTime * sourcesignal.GetSampleFreq()));
            }
            AddDesSignal(ret);
            return ret;
        }

        public override List<Signal> LinkSignal(params Signal[] sourcesignals)
        {
            if (sourcesignals == null || sourcesignals.Length != SourceSignalCount)
            {
                return m_DesSignals;
            }
            // Any earlier links are removed first, so relinking does not add sources or outputs
            // twice.
            DelAlgorithm();
            for (int i = 0; i < sourcesignals.Length; i++)
            {
                AddSourceSignal(sourcesignals[i]);
            }

            // Both outputs copy their setup from the first source; they differ only in type and
            // colour.
            AddShearWaveSpeedSignal(sourcesignals[0], 0);
            AddShearWaveSpeedSignal(sourcesignals[0], 1);

            PrepareAlgModule(false,true);
            return m_DesSignals;

        }

        private void AddShearWaveSpeedSignal(Signal soucesignal, int ntype)
        {
            CreateShearWaveSpeedSignal(soucesignal, ntype);
        }

        /// <summary>
        /// Only raises the requested size: 256 becomes 600 at the default block, and 1000 stays
        /// 1000.
        /// </summary>
        public override void GetMinContinueDataCount(ref int nBlockSize)
        {
            if (nBlockSize < GetAnalysisBlockSize())
            {
                nBlockSize = GetAnalysisBlockSize();
            }
        }


        public int GetAnalysisBlockSize()
        {
            // The number of samples per result block is sample frequency × sample time, truncated
            // to an int.
            return (int)(GetSampleFreq() * m_ShearWaveSpeedAlgParam.m_fltSampleTime);
        }
        #region 触发处理
        void m_TrigProcessor_EventTrig(object sender, TrigEventArgs e)
        {
            var lstResultData = e.m_TrigData;
            var nBlockIndex = e.m_BlockIndex;
            if (lstResultData != null && lstResultData.Count > 0)
            {
                var fltYData1 = lstResultData[0];
                // A block is stored only when it has full length; shorter results leave the
                // earlier data and position in place.
                if (fltYData1 != null && fltYData1.Length == GetAnalysisBlockSize())
                {
                    m_TrigPos = e.m_TrigPos;
                    lstResultTrigData = lstResultData;
                }
                // Set for any non-empty result, even a short one, so callers must still check the
                // stored list.
                m_bCal = true;
            }
        }


        public void CalData(Signal sourcesignal)
        {
            if (m_TrigSignal == null)
            {
                return;
            }

            // Only updates from the first source drive the trigger processor, so the other three
            // sources do not trigger processing a second time.
            if (!sourcesignal.GetSerialNumber().Equals(m_SourceSignals[0].GetSerialNumber()))
            {
                return;
            }

            // The processor works on its own data; any trigger it finds comes back through
            // m_TrigProcessor_EventTrig.
            m_TrigProcessor.DelData(true);
        }

        public void CalAnalysisData()
        {
            if (m_SourceSignals.Count == 0)
            {
                return;
            }

            // Starts a new list so that the four blocks are added in source order 0 to 3, the same
            // layout a live trigger produces.
            lstResultTrigData = new List<float[]>();
            float[] fltYData1 = null;
            m_SourceSignals[0].ReadSerialDataFromFile(0, m_TrigPos, GetAnalysisBlockSize(), ref fltYData1, ref lstXData);
            lstResultTrigData.Add(fltYData1);
            m_SourceSignals[1].ReadSerialDataFromFile(0, m_TrigPos, GetAnalysisBlockSize(), ref fltYData1, ref lstXData);
            lstResultTrigData.Add(fltYData1);
            m_SourceSignals[2].ReadSerialDataFromFile(0, m_TrigPos, GetAnalysisBlockSize(), ref fltYData1, ref lstXData);
            lstResultTrigData.Add(fltYData1);
            m_SourceSignals[3].ReadSerialDataFromFile(0, m_TrigPos, GetAnalysisBlockSize(), ref fltYData1, ref lstXData);
            lstResultTrigData.Add(fltYData1);
        }

        #endregion
    }
}
