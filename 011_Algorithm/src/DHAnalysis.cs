using System;
using Algorithm; // for Analysis

namespace Algorithm
{
    /// <summary>
    /// The base class sets m_AnalysisMethodType, which gives each algorithm type its own fixed
    /// identifier.
    /// </summary>
    public class DHAnalysis:Analysis
    {
        // Create a new DHAnalysis instance
        public DHAnalysis()
            : base()
        {
            // Set a new unique identifier for the algorithm
            m_AnalysisMethodType = "A5DD77EE-F0C3-4406-84FE-AEF80A2F68F5";
        }

        ///
        /// Provides a default filename for the algorithm
        /// return filename
        /// 
        public override string GetFileName()
        {
            return "AnalysisExample";
        }

        ///
        /// Add groups in this order and with these names to create the Algorithm sequence
        /// Create groups in this order: FFT, Stat, Torque
        /// 
        public override Group CreateGroup(int groupType)
        {
            Group grp = null;

            switch (groupType)
            {
                case 0: // FFT
                    grp = CreateNewGroup<FFTDemoGroup>();
                    break;
                case 1: // Stat
                    grp = CreateNewGroup<StatDemoGroup>();
                    break;
                case 2: // Torque
                    grp = CreateNewGroup<TorqueDemoGroup>();
                    break;
                // Any groupType other than 0, 1 or 2 returns null and adds nothing; callers must
                // handle null.
                default:
                    grp = null;
                    break;
            }
            return grp;
        }

        /// <summary>
        /// CreateXXXXGroup functions are provided as examples to create the algorithm using the provided
        /// templates for Torque, FFT, Stat
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T CreateNewGroup<T>()
            where T : Group
        {
            // Activator.CreateInstance<T> needs a public parameterless constructor on T; without
            // one it throws at run time, since the Group constraint does not check this.
            T grp = Activator.CreateInstance<T>();
            InitGroup(grp);
            // The group is initialized before it is added, so it is registered complete. Each call
            // appends, so the call order sets the sequence order.
            AddGroup(grp);
            return grp;
        }
    }
}
