/*
 * One navigation call per screen, each returning a NavigationResult that reports how the move
 * went.
 */
namespace ObdeVio
{
    public interface INavigationContext
    {
        NavigationResult NavigateToAnalysis();
        NavigationResult NavigateToExport();
        NavigationResult NavigateToMeasure();
        NavigationResult NavigateToProject();
        NavigationResult NavigateToScan();
        NavigationResult NavigateToTunnelConfig();
    }
}
