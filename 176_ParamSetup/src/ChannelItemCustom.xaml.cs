namespace ParamSetup
{
	using System;
	using System.CodeDom.Compiler;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Runtime.CompilerServices;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Input;
	using System.Windows.Markup;

	using ParamCommonControl;

	public class ChannelItemCustom : UserControl, ParamCommonControl.IHide, IComponentConnector
	{

		private bool isEdit;

		internal ComboBox cmbChn;

		internal TextBlock tbYUnit;

		internal TextBox txtA;

		internal TextBlock tbXUnit;

		internal TextBox txtB;

		internal TextBlock tbUnit;

		private bool _contentLoaded;

		public event Action<object> HideAllControlTextboxBesideItesSelf;

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void gridParam_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			this.HideAll();
			CtlHelper.ShowTextBox(sender);
			this.isEdit = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GridMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			Grid grid = sender as Grid;
			grid.Children[0].Visibility = Visibility.Collapsed;
			grid.Children[1].Visibility = Visibility.Visible;
			grid.Children[1].Focus();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ComboBoxMouseLeave(object sender, MouseEventArgs e)
		{
			FrameworkElement frameworkElement = sender as FrameworkElement;
			if (frameworkElement != null)
			{
				Grid grid = frameworkElement.Parent as Grid;
				grid.Children[0].Visibility = Visibility.Visible;
				frameworkElement.Visibility = Visibility.Collapsed;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.Return)
			{
				return;
			}
			this.txtA_LostFocus(sender, null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void txtA_LostFocus(object sender, RoutedEventArgs e)
		{
			if (!this.isEdit)
			{
				CtlHelper.HideTextBox(sender);
			}
			float a = 0f;
			bool flag = false;
			SignalSourceParam signalSourceParamFromTextBoxUnderCHN = SignalSourceParam.GetWPFChannel(sender, out a, out flag);
			if (signalSourceParamFromTextBoxUnderCHN != null)
			{
				if (flag)
				{
					signalSourceParamFromTextBoxUnderCHN.A = a;
				}
				else
				{
					signalSourceParamFromTextBoxUnderCHN.A = signalSourceParamFromTextBoxUnderCHN.A;
				}
				this.isEdit = false;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.Return)
			{
				return;
			}
			this.txtB_LostFocus(sender, null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void txtB_LostFocus(object sender, RoutedEventArgs e)
		{
			if (!this.isEdit)
			{
				CtlHelper.HideTextBox(sender);
			}
			float b = 0f;
			bool flag = false;
			SignalSourceParam signalSourceParamFromTextBoxUnderCHN = SignalSourceParam.GetWPFChannel(sender, out b, out flag);
			if (signalSourceParamFromTextBoxUnderCHN != null)
			{
				if (flag)
				{
					signalSourceParamFromTextBoxUnderCHN.B = b;
				}
				else
				{
					signalSourceParamFromTextBoxUnderCHN.B = signalSourceParamFromTextBoxUnderCHN.B;
				}
				this.isEdit = false;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void HideAll()
		{
			if (this.HideAllControlTextboxBesideItesSelf != null)
			{
				this.HideAllControlTextboxBesideItesSelf(this);
			}
			CtlHelper.HideTextBox(this.txtA);
			CtlHelper.HideTextBox(this.txtB);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void cmbChn_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			WPFCustomChannel wPFCustomChannel = (sender as ComboBox).SelectedItem as WPFCustomChannel;
			if (wPFCustomChannel != null)
			{
				string factUnit = this.tbXUnit.Text = wPFCustomChannel.FactUnit;
				this.tbYUnit.Text = factUnit;
			}
		}

		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[DebuggerNonUserCode]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void InitializeComponent()
		{
			if (!this._contentLoaded)
			{
				this._contentLoaded = true;
				Uri resourceLocator = new Uri("/SignalSourceSetup;component/source/channelitemcustom.xaml", UriKind.Relative);
				Application.LoadComponent(this, resourceLocator);
			}
		}

		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerNonUserCode]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
			case 1:
				((Grid)target).MouseLeftButtonDown += new MouseButtonEventHandler(this.gridParam_MouseLeftButtonDown);
				break;
			case 2:
				this.cmbChn = (ComboBox)target;
				this.cmbChn.MouseLeave += new MouseEventHandler(this.ComboBoxMouseLeave);
				this.cmbChn.SelectionChanged += new SelectionChangedEventHandler(this.cmbChn_SelectionChanged);
				break;
			case 3:
				this.tbYUnit = (TextBlock)target;
				break;
			case 4:
				((Grid)target).MouseLeftButtonDown += new MouseButtonEventHandler(this.gridParam_MouseLeftButtonDown);
				break;
			case 5:
				this.txtA = (TextBox)target;
				this.txtA.KeyDown += new KeyEventHandler(this.AKeyDown);
				this.txtA.LostFocus += new RoutedEventHandler(this.txtA_LostFocus);
				break;
			case 6:
				this.tbXUnit = (TextBlock)target;
				break;
			case 7:
				((Grid)target).MouseLeftButtonDown += new MouseButtonEventHandler(this.gridParam_MouseLeftButtonDown);
				break;
			case 8:
				this.txtB = (TextBox)target;
				this.txtB.LostFocus += new RoutedEventHandler(this.txtB_LostFocus);
				this.txtB.KeyDown += new KeyEventHandler(this.BKeyDown);
				break;
			case 9:
				this.tbUnit = (TextBlock)target;
				break;
			default:
				this._contentLoaded = true;
				break;
			}
		}
	}
}
