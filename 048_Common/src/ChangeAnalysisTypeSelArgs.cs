/*
 * Event data that hands a list of analysis type strings to its handlers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Common
{
    public class ChangeAnalysisTypeSelArgs:EventArgs
    {
        public List<string> lstexistAnalysisType;
        public ChangeAnalysisTypeSelArgs(List<string> lstType)
        {
            // Stores the caller's list reference without copying it.
            lstexistAnalysisType = lstType;
        }
    }
}
