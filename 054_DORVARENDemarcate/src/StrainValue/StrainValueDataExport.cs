/*
 * Plain data holders for strain demarcation export: one channel and scope with lists of standard
 * and measured values, or one point with its indices and sign.
 */
using System.Collections.Generic;

namespace DORVAREN.Demarcate.StrainValue
{
    internal class StrainExpressionItem
    {
        public string ChannelName;
        public float Scope;
        public List<float> Standards;
        public List<float> MeasureValues;
    }

    internal class DemarcateInfo
    {
        public string ChannelName;
        public float Scope;
        public float Standard;
        public float MeasureValue;
        public int Index = 0;
        public int LoopIndex = 0;
        public bool IsNegative;
    }
}
