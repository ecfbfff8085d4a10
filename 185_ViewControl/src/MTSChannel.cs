/*
 * Channel for one MTS status item: takes its display name and unit from the item and keeps the
 * exported rows, which StaticStatusParam.GetMTSData refills.
 */
using Algorithm;
using System.Collections.Generic;
using ObdeVio;

namespace ViewControl
{
    public class MTSChannel : BaseChannel
    {
        public List<string[]> ExportMTSData { get; set; }
        public WpfMTSStatus m_WpfMTSStatus;

        public MTSChannel(Signal signal, bool _IsMTS, WpfMTSStatus mts, bool _IsAnalysis)
            : base(signal, _IsMTS, _IsAnalysis)
        {
            this.m_WpfMTSStatus = mts;
            this.DisplayName = mts.Name;
            this.ChannelUnit = mts.Unit;
            this.ExportMTSData = new List<string[]>();
           
        }

    }
}
