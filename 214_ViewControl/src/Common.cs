/*
 * Shared definitions for the view-control steps: the step identifiers that each page reports, a
 * set of error codes, and a header struct holding wheel count, zero value, sample frequency and
 * analysis block size.
 */
namespace ViewControl
{
    public enum StepType
    {
        ParamSetup,
        MeasureSpace,
        MeasureWrestShake,
        ResultView
    }


    public enum ErrorType
    {
        Non = 0,
        FileNameNull = 1,
        FileSuffixError = 2,
        FileNotExist = 3,
        DifferWheelCount = 4,
        DataDestory = 5
    }

    struct WrestShakeHeader
    {
        public int m_WheelCount;
        public float m_ZeroValue;
        public float m_SampleFreq;
        public int m_AnalysisBlockSize;
    }
}
