/*
 * Manages a group of shear wave algorithms that share one parameter set and one trigger signal.
 * New groups start from a clone of the static template parameters if one is set, and each created
 * algorithm gets its own clone of the group's parameters. Every setter writes to the group's
 * parameters first and then forwards the value to each ShearWaveDoubleAlgorithm in the group. The
 * trigger signal object is re-resolved from the stored source type and serial number after opening
 * or cloning. A rollback event from an algorithm is routed back so the type-1 algorithm can
 * continue taking data.
 */
using System.Collections.Generic;
using System;
using ObdeVio;

namespace Algorithm
{
    public class ShearWaveDoubleGroup : Group
    {
        #region Fields
        /// <summary>
        /// 算法参数类
        /// </summary>
        public ShearWaveDoubleParam m_ShearWaveSpeedAlgParam;

        /// <summary>
        /// Shared template for new groups. Each constructor takes a clone, so later edits to the
        /// template do not reach existing groups.
        /// </summary>
        public static ShearWaveDoubleParam m_StaticAlgParam;
        /// <summary>
        /// 触发的信号
        /// </summary>
        private Signal m_TrigSignal;
        #endregion

        #region Properties
        #endregion

        #region Constructors and Destructors

        public ShearWaveDoubleGroup()
        {
            m_ShearWaveSpeedAlgParam = new ShearWaveDoubleParam();
            if (m_StaticAlgParam != null)
            {
                // Replaces the defaults just created whenever a template is present.
                m_ShearWaveSpeedAlgParam = m_StaticAlgParam.Clone();
            }

            m_GroupName = "ShearWaveDouble";
            // Group type 1 pairs with algorithm type 1, the only type CreateDHAlgorithm builds.
            m_GroupType = 1;
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// The rollback handler is attached before InitialAlgorithm and AddAlgorithm run. The
        /// algorithm gets an independent parameter copy, so later changes must go through the group
        /// setters to reach it.
        /// </summary>
        public ShearWaveDoubleAlgorithm CreateShearWaveSpeedAlogrithm()
        {
            ShearWaveDoubleAlgorithm alg = new ShearWaveDoubleAlgorithm();
            alg.RebackChanged += alg_RebackChanged;
            alg.m_ShearWaveSpeedAlgParam = this.m_ShearWaveSpeedAlgParam.Clone();
            
            this.InitialAlgorithm(alg);
            this.AddAlgorithm(alg);

            return alg;
        }
        /// <summary>
        /// Any type other than 1 returns null.
        /// </summary>
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            DHAlgorithm result = null;
            switch(t)
            {
                 case 1:
                    result = CreateShearWaveSpeedAlogrithm();
                    break;
            }
            return result;
        }
        /// <summary>
        /// The cast assumes the base Clone returns a ShearWaveDoubleGroup. The parameters are
        /// cloned again so the two groups do not share them. The handler is reattached to the
        /// clone's own method, so rollbacks in the cloned algorithm notify the cloned group.
        /// </summary>
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            Group group = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew);
            ShearWaveDoubleGroup shearWave = group as ShearWaveDoubleGroup;
            shearWave.m_ShearWaveSpeedAlgParam = this.m_ShearWaveSpeedAlgParam.Clone();
            ShearWaveDoubleAlgorithm alg = shearWave.GetTrigTimeAlgorithm();
            if (alg != null)
            {
                alg.RebackChanged += shearWave.alg_RebackChanged;
            }
            return shearWave;
        }

        /// <summary>
        /// Unblocks the first type-1 algorithm, which is not necessarily the sender. This throws if
        /// the group has no such algorithm.
        /// </summary>
        void alg_RebackChanged(object sender, ShearWaveReBackEventArgs e)
        {
            this.GetTrigTimeAlgorithm().SetDataCanContinue();
        }

        /// <summary>
        /// Returns the first algorithm whose type is 1, or null if there is none. It also returns
        /// null if that algorithm is not a ShearWaveDoubleAlgorithm, because of the as cast.
        /// </summary>
        public ShearWaveDoubleAlgorithm GetTrigTimeAlgorithm()
        {
            foreach (DHAlgorithm alg in this.Algorithms)
            {
                if (alg.GetAlgorithmType() == 1)
                {
                    return alg as ShearWaveDoubleAlgorithm;
                }
            }
            return null;
        }

        public override void RepalceSourceSignalAfterOpenRun(ILookupSignal find)
        {
            base.RepalceSourceSignalAfterOpenRun(find);
            // After opening a run, the trigger signal is looked up again from the stored type and
            // serial number.
            this.m_TrigSignal = find.FindSignal(this.m_ShearWaveSpeedAlgParam.m_nSourceSignalType, this.m_ShearWaveSpeedAlgParam.m_strSourceSignalSerialNumber);
        }

        public override void RepalceSourceSignalAfterCloneOtherRun(ILookupSignal iFind, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            base.RepalceSourceSignalAfterCloneOtherRun(iFind, sourceTimeAnalysis, desTimeAnalysis);
            this.m_TrigSignal = Signal.FindSignal(this.m_ShearWaveSpeedAlgParam.m_nSourceSignalType, this.m_ShearWaveSpeedAlgParam.m_strSourceSignalSerialNumber, iFind, sourceTimeAnalysis, desTimeAnalysis);
        }

        /// <summary>
        /// The trigger is replaced only when a serial number is stored and the dictionary has that
        /// key; otherwise the previous reference stays.
        /// </summary>
        public override void ReplaceSourceSignalAfterClone(Dictionary<string, Signal> dictionary)
        {
            base.ReplaceSourceSignalAfterClone(dictionary);

            if (!String.IsNullOrEmpty(this.m_ShearWaveSpeedAlgParam.m_strSourceSignalSerialNumber))
            {
                if (dictionary.ContainsKey(this.m_ShearWaveSpeedAlgParam.m_strSourceSignalSerialNumber))
                {
                    this.m_TrigSignal = dictionary[this.m_ShearWaveSpeedAlgParam.m_strSourceSignalSerialNumber];
                }
            }
        }
        /// <summary>
        /// After the base remapping, the current trigger's type and serial are written back into
        /// the parameters, so what is saved follows the signal now in use.
        /// </summary>
        public override void ReplaceSourceSignalAfterCloneOtherRun(List<string> sourceserials,List<Signal> signals, ILookupSignal look, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            base.ReplaceSourceSignalAfterCloneOtherRun(sourceserials, signals, look, sourceTimeAnalysis, desTimeAnalysis);

            if(this.m_TrigSignal != null)
            {
                this.m_ShearWaveSpeedAlgParam.m_nSourceSignalType = this.m_TrigSignal.GetSignalType();
                this.m_ShearWaveSpeedAlgParam.m_strSourceSignalSerialNumber = this.m_TrigSignal.GetSerialNumber();
            }
        }

        /// <summary>
        /// The signal must be non-null. The foreach casts every algorithm to
        /// ShearWaveDoubleAlgorithm, so any other algorithm type in the group would throw here,
        /// unlike the setters below that skip such algorithms.
        /// </summary>
        public void SetTrigSignal(Signal signal)
        {
            this.m_TrigSignal = signal;
            this.m_ShearWaveSpeedAlgParam.m_nSourceSignalType = signal.GetSignalType();
            this.m_ShearWaveSpeedAlgParam.m_strSourceSignalSerialNumber = signal.GetSerialNumber();

            foreach (ShearWaveDoubleAlgorithm alg in this.Algorithms)
            {
                alg.SetTrigSignal(signal);
            }
        }
        public int GetTrigValue()
        {
            return this.m_ShearWaveSpeedAlgParam.m_nTrigValue;
        }
        /// <summary>
        /// Same pattern for each setter below: update the group parameters, then push the value to
        /// every ShearWaveDoubleAlgorithm and skip entries of other types.
        /// </summary>
        public void SetTrigValue(int val)
        {
            this.m_ShearWaveSpeedAlgParam.m_nTrigValue = val;
            for (int i = 0; i < this.Algorithms.Count; i++)
            {
                ShearWaveDoubleAlgorithm alg = (this.Algorithms[i] as ShearWaveDoubleAlgorithm);
                if (alg != null)
                {
                    alg.SetTrigValue(val);
                }
            }
        }
        public float GetDelayTime()
        {
            return this.m_ShearWaveSpeedAlgParam.m_fltDelayTime;
        }
        public void SetDelayTime(float val)
        {
            this.m_ShearWaveSpeedAlgParam.m_fltDelayTime = val;
            for (int i = 0; i < this.Algorithms.Count; i++)
            {
                ShearWaveDoubleAlgorithm alg = (this.Algorithms[i] as ShearWaveDoubleAlgorithm);
                if (alg != null)
                {
                    alg.SetDelayTime(val);
                }
            }
        }
        public float GetSampleTime()
        {
            return this.m_ShearWaveSpeedAlgParam.m_fltSampleTime;
        }
        public void SetSampleTime(float val)
        {
            this.m_ShearWaveSpeedAlgParam.m_fltSampleTime = val;
            for (int i = 0; i < this.Algorithms.Count; i++)
            {
                ShearWaveDoubleAlgorithm alg = (this.Algorithms[i] as ShearWaveDoubleAlgorithm);
                if (alg != null)
                {
                    alg.SetSampleTime(val);
                }
            }
        }
        public int GetDepth()
        {
            return this.m_ShearWaveSpeedAlgParam.m_nDepth;
        }
        public void SetDepth(int val)
        {
            this.m_ShearWaveSpeedAlgParam.m_nDepth = val;
            for (int i = 0; i < this.Algorithms.Count; i++)
            {
                ShearWaveDoubleAlgorithm alg = (this.Algorithms[i] as ShearWaveDoubleAlgorithm);
                if (alg != null)
                {
                    alg.SetDepth(val);
                }
            }
        }
        public float GetDistance()
        {
            return this.m_ShearWaveSpeedAlgParam.m_fltDistance;
        }
        public void SetDistance(float val)
        {
            this.m_ShearWaveSpeedAlgParam.m_fltDistance = val;
            for (int i = 0; i < this.Algorithms.Count; i++)
            {
                ShearWaveDoubleAlgorithm alg = (this.Algorithms[i] as ShearWaveDoubleAlgorithm);
                if (alg != null)
                {
                    alg.SetDistance(val);
                }
            }
        }
        public float GetCalValue()
        {
            return this.m_ShearWaveSpeedAlgParam.m_fltCalValue;
        }
        public void SetCalValue(float val)
        {
            this.m_ShearWaveSpeedAlgParam.m_fltCalValue = val;
            for (int i = 0; i < this.Algorithms.Count; i++)
            {
                ShearWaveDoubleAlgorithm alg = (this.Algorithms[i] as ShearWaveDoubleAlgorithm);
                if (alg != null)
                {
                    alg.SetCalValue(val);
                }
            }
        }

        /// <summary>
        /// Returns true only if the base check passes, the other group is a ShearWaveDoubleGroup,
        /// and its parameters match according to IsSameParam.
        /// </summary>
        public override bool IsSameParamGroup(Group group)
        {
            if (!base.IsSameParamGroup(group))
            {
                return false;
            }
            ShearWaveDoubleGroup shearwavegroup = group as ShearWaveDoubleGroup;
            if (shearwavegroup == null)
            {
                return false;
            }
            if(!shearwavegroup.m_ShearWaveSpeedAlgParam.IsSameParam(this.m_ShearWaveSpeedAlgParam))
            {
                return false;
            }
            return true;
        }
        public override bool IsSupportEditMath()
        {
            return false;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Auto-linking uses the shared helper with this group's algorithm factory as the creator.
        /// </summary>
        protected override List<Signal> CreateAutoLinkAlgo(List<Signal> notlinkSignals)
        {
            return CreateAutoLinkAlgoCommon(notlinkSignals, CreateShearWaveSpeedAlogrithm);
        }
        /// <summary>
        /// In offline mode, copies the type-1 algorithm's recalculation flag into its analysis
        /// helper before sampling. When there is no such algorithm, or the group is online, nothing
        /// is changed.
        /// </summary>
        public override void PrepareSample(Sample_Info sampleInfo)
        {
            base.PrepareSample(sampleInfo);
            if (!this.m_IsOnLine)
            {
                ShearWaveDoubleAlgorithm alg = this.GetTrigTimeAlgorithm();
                if (alg != null)
                {
                    alg.m_AnalysisHelper.m_bNeedCal = IsNeedCal();
                }
            }
        }
        /// <summary>
        /// The caller has already checked that a type-1 algorithm exists; called without one, this
        /// would dereference null.
        /// </summary>
        private bool IsNeedCal()
        {
            bool bNeedCal = false;
            ShearWaveDoubleAlgorithm alg = this.GetTrigTimeAlgorithm();
            bNeedCal = alg.m_bNeedReCal;
            return bNeedCal;
        }
        #endregion
    }
}
