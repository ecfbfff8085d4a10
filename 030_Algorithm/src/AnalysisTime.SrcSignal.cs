using System.Collections.Generic;

namespace Algorithm
{
    public partial class AnalysisTime
    {
        /// <summary>
        /// 时域分析各信号的序列号，与GetAllDesSignals同序
        /// </summary>
        public List<string> GetSrcSignalNames()
        {
            List<string> lstNames = new List<string>();
            foreach (Signal signal in GetAllDesSignals())
            {
                lstNames.Add(signal.GetSerialNumber());
            }
            return lstNames;
        }
    }
}
