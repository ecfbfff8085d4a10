using System;
using Common;
using ObdeVio;

namespace Tests.CommonTests
{
    /// <summary>
    /// The main controller's chart style as MainControl makes it (new ChartStyleParamSet(), MainControl.EventsCtor.cs), which
    /// reads ChartStyles.xml in the working folder: the program runs in its own folder, and the test output holds the
    /// shipped file as the program folder does. Tests using this change the working folder, so they run in
    /// [Collection("FuntionLib.Funtion")].
    /// </summary>
    internal static class ProgramChartStyle
    {
        public static ChartStyleParamSet Create()
        {
            string old = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Utility.BaseDir;
            try
            {
                return new ChartStyleParamSet();
            }
            finally
            {
                Environment.CurrentDirectory = old;
            }
        }
    }
}
