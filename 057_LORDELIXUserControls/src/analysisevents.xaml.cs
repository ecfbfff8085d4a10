/*
 * An IDisposable user control whose only behaviour here is loading its XAML-defined layout in the
 * constructor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;

namespace LORDELIX.UserControls
{
	/// <summary>
	/// AnalysisEvents.xaml 的交互逻辑
	/// </summary>
	public partial class AnalysisEvents : UserControl, IDisposable
	{
		public AnalysisEvents()
		{
			InitializeComponent();
		}

		public void Dispose()
		{
		}

		
	}
}
