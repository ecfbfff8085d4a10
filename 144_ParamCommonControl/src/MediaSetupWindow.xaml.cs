/*
 * Lets the user turn video capture on or off and lists the cameras from Video.Devices in a grid.
 * Changing the setting, toggling a camera or refreshing all stop sampling through the main
 * controller, apply the change and restart it with ScopSample. Toggling and refreshing also tell
 * the hardware controller to update camera info. After each action the grid rows are rebuilt from
 * Video.Devices.
 */
using System;
using System.Windows;
using ObdeVio;
using System.Windows.Controls;
using Common;
using WelviRex;
using System.Windows.Input;
using DHMedia;
using System.Collections.ObjectModel;

namespace ParamCommonControl
{
    public partial class MediaSetupWindow : FenbeVel.DHWindow
    {
        /// <summary>
        /// The grid's rows live here; the collection is cleared and refilled in place, so
        /// ItemsSource keeps pointing at the same object.
        /// </summary>
        private ObservableCollection<CameraData> cameraData = new ObservableCollection<CameraData>();
        private IMainController mainController;
        private IHardWareCtrl hardctrl;

        /// <summary>
        /// InitializeComponent must run before cbCamera or the grid is touched. The checkbox starts
        /// from the controller's current use-video setting.
        /// </summary>
        public MediaSetupWindow(IMainController mainController,IHardWareCtrl hardctrl)
        {
            this.mainController = mainController;
            this.hardctrl = hardctrl;
            this.InitializeComponent();
            this.cbCamera.IsChecked = this.mainController.IsUseVideo();
            this.UpdateCamerasData();
        }

        private void UpdateCamerasData()
        {
            this.cameraData.Clear();
            // With no devices, only the txtCamera text is shown, and the grid and checkbox are
            // hidden.
            if (Video.Devices.Count == 0)
            {
                this.txtCamera.Visibility = Visibility.Visible;
                this.dgCameras.Visibility = Visibility.Collapsed;
                this.cbCamera.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.txtCamera.Visibility = Visibility.Collapsed;
                this.dgCameras.Visibility = Visibility.Visible;
                this.cbCamera.Visibility = Visibility.Visible;
                for (int i = 0; i < Video.Devices.Count; i++)
                {
                    CameraData data = new CameraData();
                    // Index is 1-based for display, so the first device shows as 1.
                    data.Index = i + 1;
                    data.Name = Video.Devices[i].Name;
                    data.ID = Video.Devices[i].ID;
                    data.Status = Video.Devices[i].IsEnable ? "ON" : "OFF";
                    this.cameraData.Add(data);
                }
                this.dgCameras.ItemsSource = this.cameraData;
                // After each rebuild the selection returns to the first row.
                this.dgCameras.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// OK and Cancel both just close the window; each change was already applied when it was
        /// made.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void cbCamera_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked can be null; in that case the setting is left as it is, but the grid is
            // still rebuilt.
            if (this.cbCamera.IsChecked.HasValue)
            {
                this.mainController.StopSample(false);
                this.mainController.GetParamOperator().SetUseVideo(this.cbCamera.IsChecked.Value);
                this.mainController.ScopSample();
            }
            this.UpdateCamerasData();
        }

        /// <summary>
        /// A double-click flips the selected camera's IsEnable, looked up by ID. No selection, or
        /// an ID Video no longer finds, does nothing.
        /// </summary>
        private void dgCameras_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            CameraData data = this.dgCameras.SelectedItem as CameraData;
            if (data == null)
            {
                return;
            }
            IDHCamera camera = Video.FindVideoSource(data.ID);
            if (camera == null)
            {
                return;
            }
            camera.IsEnable = !camera.IsEnable;
            this.mainController.StopSample(false);
            this.hardctrl.UpdateCameraInfo();
            this.mainController.ScopSample();
            this.UpdateCamerasData();
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            this.mainController.StopSample(false);
            // Devices are re-scanned while sampling is stopped.
            Video.Refresh();
            this.hardctrl.UpdateCameraInfo();
            this.mainController.ScopSample();
            this.UpdateCamerasData();
        }
    }

    /// <summary>
    /// One grid row. Only Status raises change notification.
    /// </summary>
    class CameraData : NotifyPropertyChanged
    {
        private string status;

        public int Index { get; set; }
        public string Name { get; set; }
        public string ID { get; set; }
        public string Status
        {
            get { return this.status; }
            set
            {
                if (value != this.status)
                {
                    this.status = value;
                    this.OnPropertyChanged("Status");
                }
            }
        }
    }
}
