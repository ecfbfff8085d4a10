/*
 * Kinds of tree node, numbered from Project at 0 to Algorithm at 7.
 */
namespace GalnoDor
{
    public enum TreeItemType
    {
        Project,
        RunInfo,
        OnlineInfo,
        AnalysisInfo,
        SignalInfo,
        Group,
        Machine,
        Algorithm
    }
}
