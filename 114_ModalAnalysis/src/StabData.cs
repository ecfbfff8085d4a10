/*
 * Keeps a snapshot of the settings and source data behind a stability computation, so a later
 * ModelData can be checked against it with Compare and recorded with Copy.
 */
using Algorithm;
using System;

namespace ModalAnalysis
{
    struct StabData
    {
        internal int OrderCount { get; set; }
        internal int OrderUplimit { get; set; }

        internal double[] SourceXData { get; set; }
        internal dcomplex[] SourceYData { get; set; }
        internal int InputTestNodeCount { get; set; }
        internal int OutputTestNodeCount { get; set; }
        internal DataPosition Dataposition { get; set; }
        /// <summary>
        /// Array Equals compares references, so a match needs the very same SourceXData and
        /// SourceYData instances, not equal contents; a snapshot whose arrays are still null never
        /// matches.
        /// </summary>
        internal bool Compare(ModelData modeData)
        {
            return OrderCount == modeData.OrderCount && OrderUplimit == modeData.OrderUplimit && InputTestNodeCount == modeData.InputTestNodeCount && OutputTestNodeCount == modeData.OutputTestNodeCount
                && Dataposition.BlockIndex == modeData.Dataposition.BlockIndex && Dataposition.StartIndex == modeData.Dataposition.StartIndex && Dataposition.EndIndex == ModelData.ST.Dataposition.EndIndex
                && SourceXData != null && SourceYData != null && SourceXData.Equals(modeData.SourceXData) && SourceYData.Equals(modeData.SourceYData);
        }
        /// <summary>
        /// The arrays are assigned by reference, not cloned, so the snapshot shares them with
        /// modeData and any later edit to their contents shows in both.
        /// </summary>
        internal void Copy(ModelData modeData)
        {
            OrderCount = modeData.OrderCount;
            OrderUplimit = modeData.OrderUplimit;
            InputTestNodeCount = modeData.InputTestNodeCount;
            OutputTestNodeCount = modeData.OutputTestNodeCount;
            Dataposition = modeData.Dataposition;
            SourceXData = modeData.SourceXData;
            SourceYData = modeData.SourceYData;
        }
    }
}
