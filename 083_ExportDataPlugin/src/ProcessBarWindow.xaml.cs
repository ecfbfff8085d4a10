/*
 * Shows export progress in a window. Callers post updates, resets and closing through the progress
 * bar's dispatcher, so the controls are changed on their UI thread. Increase packs the value and
 * title into a ProgressUpdate object that the queued delegate reads. The cancel button closes the
 * window and raises CanelExport.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using FenbeVel;

namespace ExportDataPlugin
{
	/// <summary>
	/// ProcessBarWindow.xaml 的交互逻辑
	/// </summary>
	public partial class ProcessBarWindow : DHWindow
	{
		public event Action CanelExport;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ProcessBarWindow()
		{
			InitializeComponent();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Increase(int value, string title)
		{
			// A separate object per call keeps each queued update's value and title fixed, even if
			// Increase is called again before it runs.
			ProgressUpdate update = new ProgressUpdate();
			update.Owner = this;
			update.value = value;
			update.title = title;
			ProgressBar.Dispatcher.BeginInvoke(new Action(update.RefreshDisplay), new object[0]);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Reset()
		{
			ProgressBar.Dispatcher.BeginInvoke(new Action(ClearProgress), new object[0]);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dismiss()
		{
			ProgressBar.Dispatcher.BeginInvoke(new Action(delegate
			{
				CloseWindow();
			}), new object[0]);
		}

		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			// Dismiss only queues the close, so the CanelExport handlers run before the window
			// actually closes.
			Dismiss();
			if (this.CanelExport != null)
			{
				this.CanelExport();
			}
		}

		private sealed class ProgressUpdate
		{
			public ProcessBarWindow Owner;

			public int value;

			public string title;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void RefreshDisplay()
			{
				Owner.msg.Text = title;
				// A value of zero or less changes only the message text and leaves the bar and
				// percent as they were.
				if (value > 0)
				{
					Owner.ProgressBar.Value = value;
					// Values at or above Maximum are clamped. For example, with a Maximum of 100,
					// a value of 120 shows the bar full and "100%".
					if (Owner.ProgressBar.Value < Owner.ProgressBar.Maximum)
					{
						Owner.percent.Content = Owner.ProgressBar.Value + "%";
					}
					else
					{
						Owner.ProgressBar.Value = Owner.ProgressBar.Maximum;
						Owner.percent.Content = "100%";
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ClearProgress()
		{
			ProgressBar.Value = 0.0;
			percent.Content = "";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseWindow()
		{
			Close();
		}
	}
}
