/*
 * Code-behind for a panel that holds a project tree and a data view and forwards each call to one
 * or both of them. SetParam gives the data view to the tree and the controller to both, so it
 * should run before either is used. File operations go to the data view, and Dispose releases
 * both.
 */
using System.Windows;
using System.Windows.Controls;
using Common; 

namespace MilaRix
{
    /// <summary>
    /// MainPanel.xaml 的交互逻辑
    /// </summary>
    public partial class MainPanel : UserControl
    {
        public MainPanel()
        {
            InitializeComponent();
        }

        public void SetParam(IMainController mainController)
        {
            m_ProjectTree.SetParam(mainController,m_DataView);
            m_DataView.SetParam(mainController);
        }

        public void LoadVesselNumber(string fileName)
        {
            m_DataView.LoadVesselNumber(fileName);
        }

        public bool SaveExcel(string fileName)
        {
            return m_DataView.SaveExcel(fileName);
        }

        public bool SaveWord(string fileName)
        {
            return m_DataView.SaveWord(fileName);
        }

        public void Dispose()
        {
            m_ProjectTree.Dispose();
            m_DataView.Dispose();
        }
    }
}
