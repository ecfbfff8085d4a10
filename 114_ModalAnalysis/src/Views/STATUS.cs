/*
 * Ordered processing stages; views test status with less-than, so the declaration order carries
 * meaning.
 */
namespace ModalAnalysis.Views
{
    internal enum STATUS : byte
    {
        INVALID,
        DATAREADY,
        FFTREADY,
        SELECTIONREADY,
        VECREADY
    }
}
