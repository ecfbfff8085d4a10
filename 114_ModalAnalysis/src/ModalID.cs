/*
 * Public identifiers selecting one of ten analysis methods, numbered from zero in declaration
 * order.
 */
namespace ModalAnalysis
{
    public enum ModalID
    {
        PolyFD,
        PeakFD,
        FreqMIMOFD,
        PronyFD,
        NyquistFD,
        PolyLSCF,
        OPPolyLSCF,
        EFDD,
        AutoCrossSpectrum,
        PipelineSpectrum
    }
}
