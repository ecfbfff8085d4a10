/*
 * Lists the button actions; None is zero and the rest count upward from it.
 */
namespace MilaRix
{
    enum ButtonStatus
    {
        None = 0,
        Del,
        Save,
        SaveAs,
        CalData
    }
}
