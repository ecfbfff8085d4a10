using System;
using Algorithm;

namespace BRARENIA
{
    public partial class WaterFallView
    {
        /// <summary>
        /// 以源信号创建瀑布图：显示信号(m_FFTSignal)为源信号的克隆，水平切片预览显示它
        /// </summary>
        public WaterFallView(Signal sourceSignal)
        {
            InitializeComponent();
            m_SourceSignal = sourceSignal;
            if (m_SourceSignal != null)
            {
                // Dispose解除这两个订阅
                m_SourceSignal.EventAnalysisBlockSizeChanged += new EventHandler<SignalEventArgs>(sourceSignal_EventAnalysisBlockSizeChanged);
                m_FFTSignal = CreateBlockSignal(m_SourceSignal);
                m_FFTSignal.EventBaseChanged += new EventHandler<SignalEventArgs>(m_FFTSignal_EventBaseChanged);
            }
            InitChart();
            ShowControl();
        }
    }
}
