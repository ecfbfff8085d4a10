/*
 * Keeps one set of shear-wave parameters for a group and keeps every ShearWaveSingleAlgorithm the
 * group creates in step with it. The constructor seeds the parameters from the static template
 * when one is set, and each new algorithm gets its own clone. The Set methods write the group's
 * copy first and then push the value to each matching algorithm. The trigger signal is kept twice:
 * as an object in m_TrigSignal, and as a type plus serial number in the parameters. That lets the
 * Replace methods find it again after a run is opened or cloned, or write the identifiers back
 * from the object.
 */
namespace ViewControl
{
    using Algorithm;
    using System.Collections.Generic;

    public class ShearWaveSingleGroup : Group
    {
        /// <summary>
        /// Type code accepted by CreateDHAlgorithm, which tests the same value 1.
        /// </summary>
        public const int ShearWaveSingle_ALGORITHM = 1;
        /// <summary>
        /// Group-level parameters. Each algorithm holds its own clone, so a change here reaches the
        /// algorithms only through the Set methods below.
        /// </summary>
        public ShearWaveSingleParam m_ShearWaveSpeedAlgParam;
        /// <summary>
        /// Template that each new group's constructor copies when it is not null; while it is null,
        /// new groups start from ShearWaveSingleParam defaults.
        /// </summary>
        public static ShearWaveSingleParam m_StaticAlgParam;
        /// <summary>
        /// Resolved trigger signal. Its type and serial number are mirrored in the parameters so it
        /// can be found again after an open or a clone.
        /// </summary>
        private Algorithm.Signal m_TrigSignal;

        public ShearWaveSingleGroup()
        {
            this.m_ShearWaveSpeedAlgParam = new ShearWaveSingleParam();
            if (m_StaticAlgParam != null)
            {
                // Cloning keeps later edits of the static template from changing this group, and
                // edits here from changing the template.
                this.m_ShearWaveSpeedAlgParam = m_StaticAlgParam.Clone();
            }
            base.m_GroupName = "ShearWaveSingle";
        }

        public ShearWaveSingleAlgorithm CreateShearWaveSpeedAlogrithm()
        {
            ShearWaveSingleAlgorithm item = new ShearWaveSingleAlgorithm();
            // The algorithm gets a private copy taken now, so it starts with the group's current
            // values but does not share the object.
            item.m_ShearWaveSpeedAlgParam = this.m_ShearWaveSpeedAlgParam.Clone();
            // Initialised through the base and then registered in Algorithms, which is where the
            // Set methods look for it.
            base.InitialAlgorithm(item);
            base.AddAlgorithm(item);
            return item;
        }

        public override Algorithm.DHAlgorithm CreateDHAlgorithm(int t)
        {
            Algorithm.DHAlgorithm algorithm = null;
            // Any type code other than 1 yields null.
            if (t == 1)
            {
                algorithm = this.CreateShearWaveSpeedAlogrithm();
            }
            return algorithm;
        }

        protected override List<Algorithm.Signal> CreateAutoLinkAlgo(List<Algorithm.Signal> notlinkSignals)
        {
            // Passes this group's factory as the delegate the shared auto-link helper uses to
            // create algorithms.
            return base.CreateAutoLinkAlgoCommon(notlinkSignals, new Group.AutoCreateAlg(this.CreateShearWaveSpeedAlogrithm));
        }

        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            // The base builds the copy; the parameter object is then replaced with a fresh clone
            // so the two groups never share one instance and edits to one do not leak into the
            // other.
            Group group = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew);
            (group as ShearWaveSingleGroup).m_ShearWaveSpeedAlgParam = this.m_ShearWaveSpeedAlgParam.Clone();
            return group;
        }

        /// <summary>
        /// The getters read the group's copy, not an algorithm's.
        /// </summary>
        public float GetCalValue()
        {
            return this.m_ShearWaveSpeedAlgParam.m_fltCalValue;
        }

        public float GetDelayTime()
        {
            return this.m_ShearWaveSpeedAlgParam.m_fltDelayTime;
        }

        public int GetDepth()
        {
            return this.m_ShearWaveSpeedAlgParam.m_nDepth;
        }

        public float GetDistance()
        {
            return this.m_ShearWaveSpeedAlgParam.m_fltDistance;
        }

        public float GetSampleTime()
        {
            return this.m_ShearWaveSpeedAlgParam.m_fltSampleTime;
        }

        public int GetTrigValue()
        {
            return this.m_ShearWaveSpeedAlgParam.m_nTrigValue;
        }

        public override bool IsSameParamGroup(Group group)
        {
            // The base criteria are checked first. Only then are the type and the parameter values
            // compared, so a group of another type is never equal.
            if (!base.IsSameParamGroup(group))
            {
                return false;
            }
            ShearWaveSingleGroup group2 = group as ShearWaveSingleGroup;
            return ((group2 != null) && group2.m_ShearWaveSpeedAlgParam.IsSameParam(this.m_ShearWaveSpeedAlgParam));
        }

        public override bool IsSupportEditMath()
        {
            return false;
        }

        public override void RepalceSourceSignalAfterOpenRun(Algorithm.ILookupSignal find)
        {
            base.RepalceSourceSignalAfterOpenRun(find);
            // After a run is opened, the trigger signal object is looked up again from the type
            // and serial number stored in the parameters.
            this.m_TrigSignal = find.FindSignal(this.m_ShearWaveSpeedAlgParam.m_nSourceSignalType, this.m_ShearWaveSpeedAlgParam.m_strSourceSignalSerialNumber);
        }

        public override void RepalceSourceSignalAfterCloneOtherRun(Algorithm.ILookupSignal iFind, Algorithm.ITimeAnalysisQuery sourceTimeAnalysis, Algorithm.ITimeAnalysisQuery desTimeAnalysis)
        {
            base.RepalceSourceSignalAfterCloneOtherRun(iFind, sourceTimeAnalysis, desTimeAnalysis);
            // Same lookup as after opening, but through Signal.FindSignal, which also receives the
            // source and destination time-analysis queries.
            this.m_TrigSignal = Algorithm.Signal.FindSignal(this.m_ShearWaveSpeedAlgParam.m_nSourceSignalType, this.m_ShearWaveSpeedAlgParam.m_strSourceSignalSerialNumber, iFind, sourceTimeAnalysis, desTimeAnalysis);
        }

        public override void ReplaceSourceSignalAfterClone(Dictionary<string, Algorithm.Signal> dictionary)
        {
            base.ReplaceSourceSignalAfterClone(dictionary);
            // An empty serial number, or one missing from the dictionary, leaves m_TrigSignal as
            // it was.
            if (!string.IsNullOrEmpty(this.m_ShearWaveSpeedAlgParam.m_strSourceSignalSerialNumber))
            {
                if (dictionary.ContainsKey(this.m_ShearWaveSpeedAlgParam.m_strSourceSignalSerialNumber))
                {
                    // The dictionary is keyed by serial number, so the trigger signal is swapped
                    // for the signal mapped to that serial.
                    this.m_TrigSignal = dictionary[this.m_ShearWaveSpeedAlgParam.m_strSourceSignalSerialNumber];
                }
            }
        }

        public override void ReplaceSourceSignalAfterCloneOtherRun(List<string> sourceserials, List<Algorithm.Signal> signals, Algorithm.ILookupSignal look, Algorithm.ITimeAnalysisQuery sourceTimeAnalysis, Algorithm.ITimeAnalysisQuery desTimeAnalysis)
        {
            base.ReplaceSourceSignalAfterCloneOtherRun(sourceserials, signals, look, sourceTimeAnalysis, desTimeAnalysis);
            // Works in the reverse direction: the identifiers in the parameters are rewritten from
            // the current trigger signal. With no trigger signal they keep their values.
            if (this.m_TrigSignal != null)
            {
                this.m_ShearWaveSpeedAlgParam.m_nSourceSignalType = this.m_TrigSignal.GetSignalType();
                this.m_ShearWaveSpeedAlgParam.m_strSourceSignalSerialNumber = this.m_TrigSignal.GetSerialNumber();
            }
        }

        /// <summary>
        /// Like each setter below, this writes the group's copy first and then pushes the value to
        /// every entry in Algorithms that is a ShearWaveSingleAlgorithm. Entries of other types are
        /// skipped by the as-cast.
        /// </summary>
        public void SetCalValue(float val)
        {
            this.m_ShearWaveSpeedAlgParam.m_fltCalValue = val;
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                ShearWaveSingleAlgorithm algorithm = base.Algorithms[i] as ShearWaveSingleAlgorithm;
                if (algorithm != null)
                {
                    algorithm.SetCalValue(val);
                }
            }
        }

        public void SetDelayTime(float val)
        {
            this.m_ShearWaveSpeedAlgParam.m_fltDelayTime = val;
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                ShearWaveSingleAlgorithm algorithm = base.Algorithms[i] as ShearWaveSingleAlgorithm;
                if (algorithm != null)
                {
                    algorithm.SetDelayTime(val);
                }
            }
        }

        public void SetDepth(int val)
        {
            this.m_ShearWaveSpeedAlgParam.m_nDepth = val;
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                ShearWaveSingleAlgorithm algorithm = base.Algorithms[i] as ShearWaveSingleAlgorithm;
                if (algorithm != null)
                {
                    algorithm.SetDepth(val);
                }
            }
        }

        public void SetDistance(float val)
        {
            this.m_ShearWaveSpeedAlgParam.m_fltDistance = val;
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                ShearWaveSingleAlgorithm algorithm = base.Algorithms[i] as ShearWaveSingleAlgorithm;
                if (algorithm != null)
                {
                    algorithm.SetDistance(val);
                }
            }
        }

        public void SetSampleTime(float val)
        {
            this.m_ShearWaveSpeedAlgParam.m_fltSampleTime = val;
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                ShearWaveSingleAlgorithm algorithm = base.Algorithms[i] as ShearWaveSingleAlgorithm;
                if (algorithm != null)
                {
                    algorithm.SetSampleTime(val);
                }
            }
        }

        public void SetTrigSignal(Algorithm.Signal signal)
        {
            // Stores the object together with its type and serial number, so the Replace methods
            // can find it again later from the identifiers alone.
            this.m_TrigSignal = signal;
            this.m_ShearWaveSpeedAlgParam.m_nSourceSignalType = signal.GetSignalType();
            this.m_ShearWaveSpeedAlgParam.m_strSourceSignalSerialNumber = signal.GetSerialNumber();
            foreach (ShearWaveSingleAlgorithm algorithm in base.Algorithms)
            {
                algorithm.SetTrigSignal(signal);
            }
        }

        public void SetTrigValue(int val)
        {
            this.m_ShearWaveSpeedAlgParam.m_nTrigValue = val;
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                ShearWaveSingleAlgorithm algorithm = base.Algorithms[i] as ShearWaveSingleAlgorithm;
                if (algorithm != null)
                {
                    algorithm.SetTrigValue(val);
                }
            }
        }
    }
}
