/*
 * Declares one method for resizing to a given height and width.
 */
namespace DemarcateChat
{
    interface IResetSize
    {
        void ResetSize(double h, double w);
    }
}
