/*
 * Panel for strength-type groups whose DataContext is an SIProxy built from the analysis and the
 * signal lookup. The editor's output-items click switches the proxy out of edit mode and shows the
 * output list. Closing the list selects the chosen group and returns to edit mode, as does
 * unloading the control.
 */
using WPFControls_DH.AnalysisAcoustics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CommonInterface;

namespace Algorithm
{
    /// <summary>
    /// StrengthView.xaml 的交互逻辑
    /// </summary>
    public partial class StrengthView : UserControl
    {
        AnalysisAcoustics analysisAcoustics;
        ILookupSignal lookupSignal;
        public StrengthView(AnalysisAcoustics analysis, ILookupSignal lookup)
        {
            InitializeComponent();
            this.analysisAcoustics = analysis;
            this.lookupSignal = lookup;
            this.DataContext = new SIProxy(analysis, lookup);
            this.editView.ClickOutputItems += ShowOutputItems;
        }
        public SIProxy SIP
        {
            get
            {
                // Null if the DataContext has been replaced by something other than an SIProxy.
                return this.DataContext as SIProxy;
            }
        }
        private void NewGroup_Click(object sender, RoutedEventArgs e)
        {
            SIP.NewGroup();
        }
        public void ShowOutputItems()
        {
            // Only SIGroup entries are offered as output items.
            var groups = analysisAcoustics.Groups.FindAll(F => F is SIGroup);
            var outputGroups = OutputItemsHelper.Transfer(groups);
            if (outputGroups == null)
                return;
            // The list is shown only when there is at least one group and every group has at least
            // one display signal; otherwise the view stays as it is.
            if ((outputGroups.Length != 0) && (!outputGroups.Any(outputGroup => outputGroup.DisplaySignal == null || outputGroup.DisplaySignal.Length == 0)))
            {
                this.oItems.DisplayGroup = outputGroups;
                // The callback clears itself so it runs once per display. A null group returns to
                // edit mode without changing the current group.
                this.oItems.CloseControl = group =>
                {
                    if (group != null)
                    {
                        SIP.SetCurrentGroup(group.DisplayGroup);
                    }
                    oItems.CloseControl = null;
                    SIP.IsEidtView = true;
                };
                SIP.IsEidtView = false;
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Leaves the proxy in edit mode if the control unloads while the output list is open.
            if (this.SIP.IsEidtView == false)
            {
                SIP.IsEidtView = true;
            }
        }
    }
}
