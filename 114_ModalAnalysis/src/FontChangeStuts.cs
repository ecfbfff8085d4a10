/*
 * Mouse interaction states of a text item, stored in StableContent.mouseStatus.
 */
namespace ModalAnalysis
{
    internal enum FontChangeStuts
    {
        MouseSelect,
        MouseMoveOut,
        MouseMoveIn
    }
}
