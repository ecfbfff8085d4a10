using System.Windows;
using System.Windows.Controls;
using FenbeVel;
using MilaRix;
using PelviFen;

namespace Algorithm
{
    /// <summary>
    /// 激振设置: a modal shape the modal identification saved in the project, its main mode and the number of
    /// exciters, from which ModalSystemMgr makes the excitation set-up the tuning window reads. Closing it
    /// without OK keeps the set-up made before.
    /// </summary>
    public partial class SpiritWindow : DHWindow
    {
        private ModalShape m_ModalShape;

        public SpiritWindow(IProject project)
        {
            InitializeComponent();
            ModelService.ST.Init(project);
            cbShape.ItemsSource = ModelService.ST.ModalShape.GetAllShape();
        }

        private void cbShape_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_ModalShape = ModelService.ST.ModalShape.GetShape((string)cbShape.SelectedItem);
            cbMainModel.ItemsSource = m_ModalShape == null ? null : m_ModalShape.ModalSingleShapes;
            cbMainModel.SelectedIndex = 0;
        }

        /// <summary>
        /// Stays open while no shape or mode is chosen, or while the handle refuses the number of exciters (none,
        /// or more than the shape's measure nodes).
        /// </summary>
        private void btnSure_Click(object sender, RoutedEventArgs e)
        {
            int nExciterNum;
            if (m_ModalShape != null && cbMainModel.SelectedIndex >= 0 && int.TryParse(txtExciterNum.Text, out nExciterNum)
                && ModalSystemMgr.Instance.SetSpiritModule(m_ModalShape, cbMainModel.SelectedIndex, nExciterNum))
            {
                Close();
            }
        }
    }
}
