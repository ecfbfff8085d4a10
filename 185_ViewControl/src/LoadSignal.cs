/*
 * Builds a load-case signal from a source signal, copying its name, unit and channel IDs and
 * applying fixed display, buffer and sampling defaults. Time lookups ignore the time and position
 * arguments and map the sample value to a time through the analysis object the factory stores, so
 * CreateLoadSignal must run first.
 */
using System;
using System.Collections.Generic;

namespace ViewControl
{
    /// <summary>
    /// 工况对象
    /// </summary>
    public class LoadSignal : Algorithm.Signal
    {
        /// <summary>
        /// Static, so it is shared by every LoadSignal.
        /// </summary>
        private static Algorithm.AnalysisMTS m_AnalysisMTS;
        /// <summary>
        /// 创建工况对象
        /// </summary>
        /// <param name="sourceSignal"></param>
        /// <returns></returns>
        public static LoadSignal CreateLoadSignal(Algorithm.Signal sourceSignal, Algorithm.AnalysisMTS _AnalysisMTS)
        {
            // Each call replaces the shared analysis object for all existing instances.
            m_AnalysisMTS = _AnalysisMTS;
            LoadSignal Load = new LoadSignal();
            Load.ChangeSignalName(sourceSignal.GetName());
            Load.SetUnit(sourceSignal.GetUnit());
            Load.GetAttri().m_StateValid = 0;
            Load.SetMacAndChnID(sourceSignal.GetChannelGroupID(), sourceSignal.GetChannelID(), sourceSignal.GetMachineID(), sourceSignal.GetMacChnID(), sourceSignal.GetMacCellID());
            Load.SetColor(Display.MiddleData.m_lstColor[0]);
            Load.SetMaxMinCoordValue(10000, -10000);
            Load.SetSignalType((int)Algorithm.SignalType.ST_Load);
            Load.SetSampleFreq(1, 1);
            Load.SetDataBuffer(new Algorithm.DataBuffer(0));
            Load.SetSerialNumber(new Guid().ToString());
            Load.SetOnLineStatus(false);
            Load.ChangeReadType(true);
            Load.Reset();
            Load.SetSerialBufferSize(2048000);
            Load.ResetBuffer();
            Load.SetXUnit(ObdeVio.MultiLanguage.GetText(32907));
            Load.SetClockMode(1, true);
            return Load;
        }

        public override DateTime GetValueTime(long time, double value, int nAbType, out int uSecond, long pos = 0)
        {
            uSecond = 0;
            // The cast truncates toward zero, so a value of 3.7 looks up index 3; sub-second
            // output is always 0.
            return m_AnalysisMTS.GetCurrentTime((int)value);
        }

        public override DateTime GetValueTime(List<Algorithm.SUPERADD_SAMPLEPOS> lstpos, long time, double value, int nAbType, out int uSecond, long pos = 0)
        {
            uSecond = 0;
            // Same mapping as the overload above; the position list is unused.
            return m_AnalysisMTS.GetCurrentTime((int)value);
        }
    }
}
