/*
 * Hosts the sound evaluation editor. An SEProxy built from the analysis and signal lookup becomes
 * the DataContext, and SQP reads it back for all later calls. The edit view's ClickOutputItems
 * event shows the output list, filled with SEGroup items, and turns IsEidtView off. Closing that
 * list selects the chosen group, if any, and turns editing back on.
 */
using System.Windows;
using System.Windows.Controls;
using System;

using Algorithm;

namespace Algorithm
{
    /// <summary>
    /// EvaluateView.xaml 的交互逻辑
    /// </summary>
    public partial class EvaluateView : UserControl
    {
        AnalysisAcoustics analysisAcoustics;
        ILookupSignal lookupSignal;

        public EvaluateView(AnalysisAcoustics analysis, ILookupSignal lookSignal)
        {
            InitializeComponent();
            this.analysisAcoustics = analysis;
            this.lookupSignal = lookSignal;
            // 设置上下文为声质量含有的信息
            this.DataContext = new SEProxy(this.analysisAcoustics,lookSignal);
            this.editView.ClickOutputItems += new Action(ShowOutputItems);
        }

        private SEProxy SQP
        {
            get
            {
                return this.DataContext as SEProxy;
            }
        }

        private void NewGroup_Click(object sender, RoutedEventArgs e)
        {
            SQP.NewGroup();
        }

        
        public void ShowOutputItems()
        {
            // FindAll keeps only SEGroup instances from the analysis groups before they are
            // converted for display.
            oItems.DisplayGroup = OutputItemsHelper.Transfer(analysisAcoustics.Groups.FindAll(F => F is SEGroup));
            // The close handler clears itself so it runs once per opening, then restores the edit
            // view; a null result leaves the current group unchanged.
            oItems.CloseControl = F =>
            {
                if (F != null)
                    SQP.SetCurrentGroup(F.DisplayGroup);

                oItems.CloseControl = null;
                SQP.IsEidtView = true;
            };
            SQP.IsEidtView = false;
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloading while the output list is open switches back to the edit view, so the next
            // load starts in edit mode.
            if (!SQP.IsEidtView)
                SQP.IsEidtView = true;
        }
    }
}
