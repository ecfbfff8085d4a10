/*
 * An auto-cross-spectrum tab that differs from its base only by setting Proxy.Algorithm to 1.
 */
using System.Windows.Controls;

namespace ModalAnalysis.Views
{
    /// <summary>
    /// 管路谱分析选项卡
    /// </summary>
    public class PipelineSpectrumTab : AutoCrossSpectrumTab
    {
        public PipelineSpectrumTab(Panel contentContainer)
            : base(contentContainer)
        {
            Proxy.Algorithm = 1;
        }
    }
}
