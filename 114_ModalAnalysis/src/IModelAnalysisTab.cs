/*
 * Contract a ribbon tab meets: take a host panel, show its view inside it, and get a hook before
 * the ribbon selection changes.
 */
using System.Windows;
using System.Windows.Controls;
using DH.CustomControls;

namespace ModalAnalysis
{
    public interface IModelAnalysisTab
    {
        bool HiddenToolBar { get; }

        void SetContentContainer(Panel panel);

        void DisplayView();

        void BeforeSelectionChanged(RoutedEventArgs e, RibbonTabItem selection);
    }
}
