/*
 * Internal button-state values; None comes first, so it is the default value zero.
 */
namespace ModalAnalysis
{
    internal enum ButtonStatus
    {
        None,
        Del,
        Save,
        SaveAs,
        CalData
    }
}
