/*
 * Event data that carries the changed Analysis object to subscribers.
 */
using System;

namespace Algorithm
{
    public class AnalysisChangeEventArgs:EventArgs
    {
        public Analysis changeAnalysis;
        public AnalysisChangeEventArgs(Analysis analysis)
        {
            // Stores the reference as given, without checking it for null.
            changeAnalysis = analysis;
        }
    }
}
