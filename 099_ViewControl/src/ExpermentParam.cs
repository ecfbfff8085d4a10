/*
 * Value holder for one experiment setup, passed with commands 560 and 82 and saved in the layout.
 */
using System;

namespace ViewControl
{
    public class ExpermentParam
    {
        public ExperimentType Type { get; set; }
        public double RailValue { get; set; }
        public double DeltaI { get; set; }
        public double Bias { get; set; }
        public string ExperTypeName { get; set; }

    }
}
