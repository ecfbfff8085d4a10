/*
 * Defines two enumerations: which bar waves a calculation combines, and the sequence of processing
 * stages for the Hopkinson bar algorithm.
 */
using Algorithm;

namespace ViewControl
{
    /// <summary>
    /// 计算模式
    /// </summary>
    public enum CalculateMethod
    {
        IncidenceReflect,
        IncidenceTransmission,
        IncidenceReflectTransmission
    }

    /// <summary>
    /// HopkinsonBar算法的计算步骤
    /// </summary>
    public enum HopkinsonStep
    {
        SignalSelect,
        WaveSnapshot,
        BaselineSet,
        WaveHeaderSelect,
        WaveAligning,
        ResultDisplay
    }
}
