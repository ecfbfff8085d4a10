/*
 * Two kinds of tree node: a project or a run.
 */
namespace MilaRix
{
    public enum TreeItemType
    {
        Project = 0,
        Run = 1,
    }
}
