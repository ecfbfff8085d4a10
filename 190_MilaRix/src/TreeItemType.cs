/*
 * Node kinds for TreeItemData, which picks its icon pair by this value.
 */
namespace MilaRix
{
    public enum TreeItemType
    {
        Project,
        Run
    }
}
