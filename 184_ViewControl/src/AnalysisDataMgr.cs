/*
 * Analysis-mode data manager: it walks the signal list inherited from DataMgr and hands a position
 * index and a line position to each signal whose processing data is AnalysisDealData.
 */
using System.Windows;
using System.Windows.Controls;
using Channel;
using Algorithm;
using System.ComponentModel.Design;

namespace ViewControl
{
    class AnalysisDataMgr : DataMgr
    {

        // 为各信号设置当前点
        public void SetPos(int instantIndex, double yellowLinePos)
        {
            foreach (WpfSignal sig in this.m_lstSignal)
            {
                DealData data = sig.GetDealData();
                // Signals holding another DealData type, or null, are skipped, because the is test
                // fails for both.
                if (data is AnalysisDealData)
                {
                    AnalysisDealData analysisData = data as AnalysisDealData;
                    analysisData.SetPos(instantIndex, yellowLinePos);
                }
            }
        }

        public override void Dispose()
        {
            base.Dispose();
        }

    }
}
