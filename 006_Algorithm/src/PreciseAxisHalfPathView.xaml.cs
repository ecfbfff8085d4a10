/*
 * A PreciseAxisPathView whose Loaded handler swaps the diagram for the language-specific half-path
 * image from DHNode, on each load.
 */
using System.Windows;
using System.Windows.Controls;
using Common;

namespace Algorithm
{
	/// <summary>
	/// PreciseAxisHalfPathView 的交互逻辑
	/// </summary>
	public class PreciseAxisHalfPathView : PreciseAxisPathView
	{
		public PreciseAxisHalfPathView()
		{
			this.Loaded += new RoutedEventHandler(PreciseAxisHalfPathView_Loaded);
		}

		private void PreciseAxisHalfPathView_Loaded(object sender, RoutedEventArgs e)
		{
            this.diagramView.Source = DHNode.LoadConfigBitmapByLanguageType("Acoustics/PreciseAxisHalfPathImage.png");
		}
	} 
}
