/*
 * Window code-behind that only loads its XAML-defined content when constructed.
 */
using System.Windows;

namespace Algorithm
{
	/// <summary>
	/// DesirabilityWindow.xaml 的交互逻辑
	/// </summary>
	public partial class DesirabilityWindow : Window
	{
		public DesirabilityWindow()
		{
			this.InitializeComponent();
		}
	}
}
