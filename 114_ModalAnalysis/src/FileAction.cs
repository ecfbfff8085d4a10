/*
 * Public kinds of change to a file: add, update, delete, rename and reopen.
 */
namespace ModalAnalysis
{
    public enum FileAction
    {
        Add,
        Update,
        Delete,
        Rename,
        Reopen
    }
}
