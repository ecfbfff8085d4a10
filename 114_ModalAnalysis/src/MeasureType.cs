/*
 * Public measurement kinds MA and OMA; MA is the default value zero.
 */
namespace ModalAnalysis
{
    public enum MeasureType
    {
        MA,
        OMA
    }
}
