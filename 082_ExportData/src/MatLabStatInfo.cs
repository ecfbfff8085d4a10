/*
 * Holds a date-time string, a flag, and a maximum value that starts at the lowest finite double.
 */
using System;
using System.Windows;
using ViewControl;
using CommonReport;
using System.Runtime.CompilerServices;

namespace ExportData
{
    class MatLabStatInfo
    {
        public string DateTime;
        public bool NeedMaxData;
        public double MaxData;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MatLabStatInfo(){
            NeedMaxData = true;
            MaxData = double.MinValue;
        }
    }
}
