/*
 * A WPF toolbar control that turns button clicks into Commander values raised through
 * CommanderFired, and switches its buttons' enabled and visible states to follow a demarcation
 * session: New, then Start, Pause or Continue, Stop, then Save. Only its own buttons hold that
 * state: btnNew.IsEnabled drives IsReportCreated and btnPause.Tag records whether the run is
 * paused. ShowPaused and DecmarcateCompleted go through Dispatcher.Invoke, so non-UI threads can
 * call them. Other buttons open modal dialogs for signal source, sender, sensor type and
 * calibration import or export, and confirming the source dialog resets the battery view.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DORVAREN.Demarcate.Sensor;
using ObdeVio;
using FenbeVel;
using Utility = ObdeVio.Utility;


namespace DORVAREN.Demarcate {
	/// <summary>
	/// DemarcateCommander.xaml 的交互逻辑
	/// </summary>
	public sealed partial class DemarcateCommander : UserControl {
		public DemarcateCommander() {
			InitializeComponent();
			
			// At startup only New can be used; Delete, Start, Stop and Save are enabled later by
			// the click handlers.
			btnDelete.IsEnabled = btnStart.IsEnabled = btnStop.IsEnabled = btnSave.IsEnabled = false;
			btnConfig.Visibility = btnPause.Visibility = Visibility.Hidden;
			canvasConfig.Visibility = canvasController.Visibility = Visibility.Collapsed;
			btnWave.Visibility = DemarcateEnv.IsShowWave ? Visibility.Visible : Visibility.Collapsed;
			// Confirming the source parameter dialog raises SourceSet, so the battery view is
			// reset again after every accepted source change, not only here.
			this.SourceSet += new EventHandler(CreateBatteryThread);
			// Reset once at construction, since no source change has happened yet.
			CreateBatteryThread(null, null);
			this.btnSrcController.Visibility = DemarcateEnv.ShowSignalController ? Visibility.Visible : Visibility.Hidden;
			this.btnBalance.Visibility = DemarcateEnv.ShowBalanceController ? Visibility.Visible : Visibility.Collapsed;

            this.btnSensor.Visibility = DemarcateEnv.ShowSensorCfg ? Visibility.Visible : Visibility.Collapsed;
            this.btnSensorCalibrationImport.Visibility = DemarcateEnv.ShowSensorCalibration ? Visibility.Visible : Visibility.Collapsed;
            this.btnExportCalibration.Visibility = DemarcateEnv.ShowSensorCalibration ? Visibility.Visible : Visibility.Collapsed;

		}

		private void CreateBatteryThread(object sender, EventArgs e) {
			BatteryControlView.Reset();
		}

		#region 信号源配置事件
		private event EventHandler m_sourceSet;

		/// <summary>
		/// The explicit accessors keep a private backing delegate, so btnSourceParam_Click can
		/// invoke m_sourceSet directly.
		/// </summary>
		public event EventHandler SourceSet {
			add {
				m_sourceSet += value;
			}
			remove {
				m_sourceSet -= value;
			}

		}
		#endregion

		/// <summary>
		/// With no subscribers the click only changes button states; the sender passed on is the
		/// button, not the routed-event source.
		/// </summary>
		private void FireCommand(object sender, Commander eCommander) {
			if (null == m_CommanderFired)
				return;

			m_CommanderFired(sender, new CommanderFiredEventArgs(eCommander));
		}

		private event EventHandler<CommanderFiredEventArgs> m_CommanderFired;

		public event EventHandler<CommanderFiredEventArgs> CommanderFired {
			add {
				m_CommanderFired += value;
			}
			remove {
				m_CommanderFired -= value;
			}
		}

		/// <summary>
		/// Public, so code can start a report too; disabling New makes IsReportCreated return true
		/// until Delete runs.
		/// </summary>
		public void OnCreateNewClicked(object sender, RoutedEventArgs e) {
			FireCommand(btnNew, Commander.New);

			btnDelete.IsEnabled = true;
			btnNew.IsEnabled = false;

			btnStart.Visibility = Visibility.Visible;
			btnPause.Visibility = Visibility.Hidden;
			btnStart.IsEnabled = true;

		}

		private void OnDeleteBtnClicked(object sender, RoutedEventArgs e) {
			FireCommand(btnDelete, Commander.Delete);

			btnDelete.IsEnabled = false;
			btnNew.IsEnabled = true;

			btnStart.Visibility = Visibility.Visible;
			btnPause.Visibility = Visibility.Hidden;
			// Start stays disabled until New is clicked again.
			btnStart.IsEnabled = false;

		}

		private void btnStart_Click(object sender, RoutedEventArgs e) {
			FireCommand(btnStart, Commander.Start);

			btnPause.Visibility = Visibility.Visible;
			btnPause.Content = ObdeVio.MultiLanguage.GetText(35352);
			// A Tag of false marks the run as not paused, and btnPause_Click reads it.
			btnPause.Tag = false;
			btnStart.Visibility = Visibility.Hidden;
			btnStop.IsEnabled = true;
			// Save, Balance, Config and DecCoeff stay locked while a run is active.
			btnSave.IsEnabled = false;
			btnBalance.IsEnabled = false;
			btnConfig.IsEnabled = false;
			btnDecCoeff.IsEnabled = false;
		}

		/// <summary>
		/// Stop does not re-enable Save or DecCoeff; DecmarcateCompleted does that after calling
		/// this handler.
		/// </summary>
		private void btnStop_Click(object sender, RoutedEventArgs e) {
			FireCommand(btnStop, Commander.Stop);

			btnStart.Visibility = Visibility.Visible;
			btnStop.IsEnabled = false;
			btnPause.Visibility = Visibility.Hidden;
			btnBalance.IsEnabled = true;
			btnConfig.IsEnabled = true;
		}

		private void btnPause_Click(object sender, RoutedEventArgs e) {
			// A null Tag counts as not paused. For example, with Tag false the click shows text
			// 35353, stores true and fires Pause; the next click reads true, shows 35352, stores
			// false and fires Continue.
			bool eState = btnPause.Tag != null && Convert.ToBoolean(btnPause.Tag);
			btnPause.Content = (eState ? ObdeVio.MultiLanguage.GetText(35352) : ObdeVio.MultiLanguage.GetText(35353));
			btnPause.Tag = !eState;
			if (eState) {
				FireCommand(btnPause, Commander.Continue);
			} else {
				FireCommand(btnPause, Commander.Pause);
			}
		}

		/// <summary>
		/// Shows the paused state without raising a command, so the next pause click fires
		/// Continue.
		/// </summary>
		public void ShowPaused() {
			this.Dispatcher.Invoke(new Action(() => {
							btnPause.Content = ObdeVio.MultiLanguage.GetText(35353);
							btnPause.Tag = true;
						}));
		}

		private void btnSave_Click(object sender, RoutedEventArgs e) {
			FireCommand(btnSave, Commander.Save);
		}

		private void btnConfig_Click(object sender, RoutedEventArgs e) {
			FireCommand(btnConfig, Commander.Config);
			// DecCoeff stays disabled after configuration until a demarcation completes again.
			btnDecCoeff.IsEnabled = false;
		}

		/// <summary>
		/// Through the dispatcher this enables Save, runs the Stop handler, which also raises
		/// Commander.Stop to subscribers, and then enables DecCoeff; exceptions from the invoke are
		/// ignored.
		/// </summary>
		public void DecmarcateCompleted() {
			try {
				Dispatcher.Invoke(new Action(() => {
									  btnSave.IsEnabled = true;
									  this.btnStop_Click(this.btnStop, null);
									  btnDecCoeff.IsEnabled = true;
								  }));
			} catch (Exception) {
			}
		}

		/// <summary>
		/// 通道订正入口显示
		/// </summary>
		public bool SupportChannelRevise {
			// Write-only; it only shows or collapses the channel revise button.
			set {
				this.btnDecCoeff.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
			}
		}

		public string DecmarcateItemName {
			get { return this.txtItemName.Text; }
			set { this.txtItemName.Text = value; }
		}

		public void SetOperationVisibility(Visibility visibility) {
			canvasOperate.Visibility = visibility;
			// The item name and the operate canvas swap places; Hidden keeps the name's layout
			// space.
			if (Visibility.Visible == canvasOperate.Visibility) {
				txtItemName.Visibility = Visibility.Hidden;
			} else {
				txtItemName.Visibility = Visibility.Visible;
			}
		}

		public void SetControllerVisibility(Visibility visibility) {
			canvasController.Visibility = visibility;
		}

		public void SetConfigVisibility(Visibility visibility) {
			canvasConfig.Visibility = visibility;
			// The config canvas and its button always share one visibility.
			btnConfig.Visibility = visibility;
		}

		public bool IsReportCreated {
			get {
				return (!btnNew.IsEnabled);
			}
		}

		private void btnMapCfg_Click(object sender, RoutedEventArgs e) {
			FireCommand(btnMapCfg, Commander.Mapping);
		}

		private void btnBalance_Click(object sender, RoutedEventArgs e) {
			FireCommand(btnBalance, Commander.Balance);
		}

		private void btnDecCoeff_Click(object sender, RoutedEventArgs e) {
			FireCommand(btnDecCoeff, Commander.Correct);
		}

		#region 配置信号源事件处理
		private void btnSourceSet_Click(object sender, RoutedEventArgs e) {

		}

		private void btnSourceParam_Click(object sender, RoutedEventArgs e) {
			FrmSignalSrcConfig config = new FrmSignalSrcConfig();
			config.ShowInTaskbar = false;
			config.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			// SourceSet subscribers are notified only when the dialog returns OK.
			if (System.Windows.Forms.DialogResult.OK == config.ShowDialog()) {
				//触发配置项改变事件
				if (this.m_sourceSet != null) {
					this.m_sourceSet(sender, EventArgs.Empty);
				}
			}
			config = null;
		}
		#endregion

		private void btnSrcController_Click(object sender, RoutedEventArgs e) {
			StrainSenderWnd wnd = new StrainSenderWnd();
			wnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			// Owned by the main window, so it centres on it and blocks it while open.
			wnd.Owner = Application.Current.MainWindow;
			wnd.ShowDialog();
		}

		private void btnWave_Click(object sender, RoutedEventArgs e) {
			FireCommand(btnWave, Commander.Wave);
		}

		public void RestoreWaveButton() {
			btnWave.Content = ObdeVio.MultiLanguage.GetText(35356);
		}

		private void btnSensor_Click(object sender, RoutedEventArgs e) {
			SensorTypeWindow window = new SensorTypeWindow();
			window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			window.Owner = Application.Current.MainWindow;
			// Init is called before ShowDialog.
			window.Init();
			window.ShowDialog();
		}

		public void DisposeBatteryThread() {
			// Counterpart to the BatteryControlView.Reset calls made at construction and after
			// source changes.
			BatteryControlView.DisposeBatteryThread();
		}

		private void btnSensitive_Click(object sender, RoutedEventArgs e) {
			System.Windows.Forms.OpenFileDialog fileDlg = new System.Windows.Forms.OpenFileDialog();
			fileDlg.Filter = ObdeVio.MultiLanguage.GetText(50302);
			fileDlg.Title = ObdeVio.MultiLanguage.GetText(50303);
			if (fileDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
				// Text 30931 reports a successful load and 30932 a failure, both with the
				// information icon.
				if (SensorCalibrationExport.LoadExcelData(fileDlg.FileName)) {
					DHMsgBox.Show(30931, DHMsgBoxIcon.Information);
				}
				else {
					DHMsgBox.Show(30932, DHMsgBoxIcon.Information);
				}
			}
		}

		private void btnExportCalibration_Click(object sender, RoutedEventArgs e) {
			System.Windows.Forms.SaveFileDialog fd = new System.Windows.Forms.SaveFileDialog {
				Filter = ObdeVio.MultiLanguage.GetText(35677)
			};
			if (System.Windows.Forms.DialogResult.OK != fd.ShowDialog()) {
				return;
			}
			// The file written is the path Utility.CheckFilePath returns from the chosen filter
			// index, filter and name, not fd.FileName as typed.
			String resultFileName = Utility.CheckFilePath(fd.FilterIndex, fd.Filter, fd.FileName);
			SensorCalibrationExport.ExportCalibration(resultFileName);	
		}
	}
}
