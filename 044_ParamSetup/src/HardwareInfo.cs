/*
 * Bundles public fields of types IHardWareCtrl, IMainController, Channel.HardChannel and
 * AnalysisTime into one object with no logic of its own.
 */
using Common;
using Algorithm;
namespace ParamSetup
{
    public class HardwareInfo
    {
        public IHardWareCtrl m_HardWareCtrl;
        public IMainController m_MainController;
        public Channel.HardChannel m_HardChannel;
        public AnalysisTime m_AnalysisTime;

    }
}
