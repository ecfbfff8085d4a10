/*
 * Shows a data grid whose columns an InputViewContext sets up. An IsNoiseDisplayed dependency
 * property, bound to IsSelectedTestNoise on the DataContext, shows or hides the noise column
 * through that context. InitializeColumns must run first, because changes that arrive while no
 * context is set are ignored.
 */
using System.Windows;
using System.Windows.Controls;

namespace Algorithm
{
	/// <summary>
	/// InputView.xaml 的交互逻辑
	/// </summary>
	public partial class InputView : UserControl
	{
		InputViewContext context;
		/// <summary>
		/// 是否显示背景噪声语音
		/// </summary>
        public static readonly DependencyProperty IsNoiseDisplayedProperty =
			DependencyProperty.Register("IsNoiseDisplayed", typeof(bool), typeof(InputView), new PropertyMetadata(false, IsNoiseDisplayedProperty_Changed));
		public InputView()
		{
			InitializeComponent();
			// The binding is created in the constructor, so the change callback can fire before
			// InitializeColumns has stored a context.
			this.SetBinding(InputView.IsNoiseDisplayedProperty, new System.Windows.Data.Binding("IsSelectedTestNoise"));
		}
		/// <summary>
		/// 为数据表添加需要显示的列，必须先调用此方法初始化列才能在数据表中显示数据
		/// 此方法不能重入
		/// </summary>
		/// <param name="columnTypes">数据表中显示的列类型</param>
		public void InitializeColumns(InputViewContext context, params ColumnTypes[] columnTypes)
		{
			// The context is stored before Initialize so that later noise-visibility changes reach
			// it.
			this.context = context;
			this.context.Initialize(datagrid, columnTypes);
		}
		/// <summary>
		/// 是否显示噪声列
		/// </summary>
		public bool IsNoiseDisplayed
		{
			get { return (bool)GetValue(IsNoiseDisplayedProperty); }
			set { SetValue(IsNoiseDisplayedProperty, value); }
		}
		/// <summary>
		/// 属性修改时处理显示列
		/// </summary>
        static void IsNoiseDisplayedProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((InputView)d).IsNoiseDisplayedProperty_Changed(e);
		}
		void IsNoiseDisplayedProperty_Changed(DependencyPropertyChangedEventArgs e)
		{
			// Changes made before InitializeColumns are dropped and are not replayed later.
			if (context == null)
			{
				return;
			}
			if ((bool)e.NewValue)
			{
				context.DisplayNoiseColumn();
			}
			else
			{
				context.HiddenNoiseColumn();
			}
		}
	}
}
