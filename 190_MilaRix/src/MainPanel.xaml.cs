/*
 * User control that passes its work to two child controls, the project tree and the data view.
 * SetParam gives the tree the controller and a reference to the data view, loading and saving go
 * to the data view, and Dispose releases the tree before the view.
 */
using System.Windows.Controls;
using ObdeVio;
using FenbeVel;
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
        ////设置控制权
        public void SetParam(Common.IMainController mainController)
        {
            m_ProjectTree.SetParam(mainController, m_DataView);
            m_DataView.SetParam(mainController);
        }
        public void LoadVesselNumber(string fileName)
        {
            m_DataView.LoadVesselNumber(fileName);
        }
        public bool SaveExcel(string fileName)
        {
            // Returns the data view's success flag unchanged; StressComModule uses it to pick the
            // message shown after saving.
            return m_DataView.SaveExcel(fileName);
        }
        public void Dispose()
        {
            this.m_ProjectTree.Dispose();
            this.m_DataView.Dispose();
        }
    }
}
