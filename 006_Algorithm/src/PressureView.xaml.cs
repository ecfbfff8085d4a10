/*
 * Hosts sound pressure group editing, backed by a PressureDataProxy built from the given analysis
 * and signal lookup. When the edit view requests output items, the control lists the analysis's
 * SoundPressGroup entries and switches away from editing. A one-shot close callback then
 * optionally makes the chosen group current and switches back.
 */
using System.Windows;
using System.Windows.Controls;

namespace Algorithm
{
    /// <summary>
    /// Interaction logic for PressureView.xaml
    /// </summary>
    public partial class PressureView : UserControl
    {
        AnalysisAcoustics analysisAcoustics;
        ILookupSignal lookupSignal;

        public PressureView(AnalysisAcoustics analysis, ILookupSignal lookup)
        {
            InitializeComponent();

            analysisAcoustics = analysis;
            lookupSignal = lookup;

            // PDProxy reads this DataContext back. It returns null if the DataContext is later
            // replaced with another type.
            this.DataContext = new Algorithm.PressureDataProxy(analysisAcoustics, lookupSignal);

            editView.ClickOutputItems += ShowOutputItems;
        }

        internal PressureDataProxy PDProxy
        {
            get { return this.DataContext as PressureDataProxy; }
        }

        private void NewGroup_Click(object sender, RoutedEventArgs e)
        {
            PDProxy.NewGroup();
        }

        public void ShowOutputItems()
        {
            // Only groups that are SoundPressGroup instances are listed.
            oItems.DisplayGroup = Algorithm.OutputItemsHelper.Transfer(analysisAcoustics.Groups.FindAll(F => F is SoundPressGroup));
            // The callback clears itself on first use. A null group just returns to the edit view
            // without changing the current group.
            oItems.CloseControl = group =>
                                      {
                                          if (group != null)
                                              PDProxy.SetCurrentGroup(group.DisplayGroup);
                                          oItems.CloseControl = null;
                                          PDProxy.IsEidtView = true;
                                      };
            // Switching to false hides editing in favour of the output item list until
            // CloseControl runs.
            PDProxy.IsEidtView = false;
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // This restores edit mode if the control is unloaded while the output list is still
            // showing.
            if (!PDProxy.IsEidtView)
                PDProxy.IsEidtView = true;
        }
    }
}
