/*
 * Lets the user create or delete the analysis's language-definition group and shows its editor
 * while one exists. Each button handler changes the groups, then calls Init, which rebuilds button
 * states and the embedded view from the analysis's current groups.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Common;
using ObdeVio;

namespace Algorithm
{
    public partial class LanguageDefinitionView : UserControl
    {
        private AnalysisAcoustics m_Analysis = null;
        private ILookupSignal m_LookUpSignal = null;

        public LanguageDefinitionView(AnalysisAcoustics analysis, ILookupSignal lookSignal)
        {
            InitializeComponent();

            m_Analysis = analysis;
            m_LookUpSignal = lookSignal;
            Init();
        }

        private void btnCreate_Click(object sender, RoutedEventArgs e)
        {
            // A new group is created and registered by the analysis; Init then disables Create and
            // shows the editor.
            m_Analysis.CreateGroup((int)AcousticsGroupType.LanguageDefinition);
            Init();
        }
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // Only the first group found is removed; its algorithms are deleted before the group
            // is dropped from the analysis.
            List<Group> groups = m_Analysis.FindGroup((int)AcousticsGroupType.LanguageDefinition);
            if (groups != null && groups.Count>0)
            {
                Group group = groups[0];
                group.DeleteAllAlgorithm();
                m_Analysis.DelGroup(group);
            }
            Init();
        }

        /// <summary>
        /// Starts from everything disabled and hidden, so each call reflects only the current
        /// groups: Create when there is none, Delete and the view when one exists.
        /// </summary>
        private void Init()
        {
            btnCreate.IsEnabled = false;
            btnDelete.IsEnabled = false;
            m_View.Visibility = Visibility.Collapsed;
            
            List<Group> groups = m_Analysis.FindGroup((int)AcousticsGroupType.LanguageDefinition);
            if (groups == null || groups.Count == 0)
            {
                btnCreate.IsEnabled = true;
                return;
            }

			btnDelete.IsEnabled = true;

            m_View.Visibility = Visibility.Visible;
            
            // Only the first group is handed to the view, together with the signal lookup.
            LanguageDefinitionGroup group = groups[0] as LanguageDefinitionGroup;
            m_View.SetParam(group, m_LookUpSignal);
        }
    }
}
