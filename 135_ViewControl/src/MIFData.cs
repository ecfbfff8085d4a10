/*
 * Holds one MIF result: shared x values, the summed curve and per-group curves by key.
 */
using System.Collections.Generic;

namespace ViewControl
{
    public class MIFData
    {
        public double[] xData;

        public double[] SumMIF;

        public Dictionary<int, double[]> MIFGroups = new Dictionary<int, double[]>();
    }
}
