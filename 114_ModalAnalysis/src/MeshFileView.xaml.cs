/*
 * A user control whose only added behaviour is to hand out the combo box named cmbModels, through
 * FilesControl, to code outside it.
 */
using System.Windows;
using System.Windows.Controls;
using Display;
using ObdeVio;

namespace ModalAnalysis
{
    /// <summary>
    /// MeshFileView.xaml 的交互逻辑
    /// </summary>
    public partial class MeshFileView : UserControl
    {
        public MeshFileView()
        {
            InitializeComponent();
        }
        public ComboBox FilesControl
        {
            get
            {
                return this.cmbModels;
            }
        }
    }
}
