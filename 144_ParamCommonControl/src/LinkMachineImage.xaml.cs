/*
 * Code-behind for a user control with no logic beyond loading its markup.
 */
using System.Windows.Controls;

namespace ParamCommonControl
{
    /// <summary>
    /// LinkMachineImage.xaml 的交互逻辑
    /// </summary>
    public partial class LinkMachineImage : UserControl
    {
        public LinkMachineImage()
        {
            InitializeComponent();
        }
    }
}
