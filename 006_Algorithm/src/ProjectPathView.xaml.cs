/*
 * On construction, sets up the input grid with tunnel number, path and path info columns. It then
 * loads the language-specific project path diagram through DHNode.
 */
using System.Windows.Controls;
using Common;

namespace Algorithm
{
	/// <summary>
	/// ProjectPathView.xaml 的交互逻辑
	/// </summary>
	public partial class ProjectPathView : UserControl
    {
        public ProjectPathView()
		{
			this.InitializeComponent();
            InputViewContext context = new InputViewContext();
            this.inputView.InitializeColumns(context, new ColumnTypes[] { ColumnTypes.TunnelNo, ColumnTypes.Path, ColumnTypes.PathInfo });
            this.diagramView.Source = DHNode.LoadConfigBitmapByLanguageType("Acoustics/ProjectPathImage.png");
        }
    }
}
