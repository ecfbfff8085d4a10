/*
 * Hosts a GMap.NET map showing GPS routes, with one WpfSignal per latitude and longitude signal
 * pair, all sharing one current-position marker. Init sets the cache mode from a network check,
 * the zoom limits and the start view, and reads the map folder and import flag from the hardware
 * configuration file. The track at index 0 is the main one: ResetMainSignal flags it and
 * SetCurrentMarker reads its samples. Import, Export, Prefetch and Clear work on the tile cache
 * through dialogs. AutoLoadMap imports the folder's .gmdb files on a worker thread, reporting to a
 * progress window that runs on its own STA thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Threading;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using Algorithm;
using ObdeVio;
using Common;

namespace ViewControl
{
    /// <summary>
    /// Interaction logic for MainPanel.xaml
    /// </summary>
    public partial class MainPanel
    {
        #region InnerClass
        /// <summary>
        /// Signatures of the progress window's Increase, Dismiss and Reset methods; they are stored
        /// in onIncrease, onDismiss and onReset so the loader thread can call them through the
        /// dispatcher.
        /// </summary>
        private delegate void IncreaseEventHandler(int value, string title);
        private delegate void DismissEventHandler();
        private delegate void ResetEventHandler();
        #endregion

        #region variable
        IMainController m_MainController;
        /// <summary>
        /// Folder that LoadAllMap scans for .gmdb files; Init overwrites it from the configuration
        /// file.
        /// </summary>
        string DefaultMapDictionary="";
        /// <summary>
        /// Set from the IsImportMap key; when true, AutoLoadMap does not start the loader thread.
        /// </summary>
        private bool IsImportMap;//是否加载过地图
        /// <summary>
        /// Created in Init; element 0 is the main track used for the current-position marker.
        /// </summary>
        private List<WpfSignal> m_lstWpfSignal = null;
        /// <summary>
        /// Single marker passed to every WpfSignal and added to the map once, in Init.
        /// </summary>
        GMapMarker currentMarker;
        #endregion

        public MainPanel()
        {
            InitializeComponent();
            Init();
        }

        public void SetParam(IMainController _MainController)
        {
            m_MainController = _MainController;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            m_lstWpfSignal = new List<WpfSignal>();
            // When the ping fails, tiles come only from the local cache; otherwise they are
            // fetched from the server and cached.
            if (!Stuff.PingNetwork("pingtest.com"))
            {
                mapControl.Manager.Mode = AccessMode.CacheOnly;
            }
            else
            {
                mapControl.Manager.Mode = AccessMode.ServerAndCache;
            }
            // choose your provider here
            mapControl.MapProvider = GMap.NET.MapProviders.GMapProviders.GoogleChinaMap;
            // These zoom limits also bound the slider below, and the provider change handler
            // copies them to it again.
            mapControl.MinZoom = 2;
            mapControl.MaxZoom = 20;
            mapControl.Zoom = 5;
            // set mouse dragging button
            mapControl.DragButton = System.Windows.Input.MouseButton.Left;
            // set position
            mapControl.Position = new PointLatLng(32.003055556, 120.3211111111);
            mapControl.ShowCenter = false;
            mapControl.OnMapTypeChanged += MainMap_OnMapTypeChanged;

            
            sliderZoom.Maximum = mapControl.MaxZoom;
            sliderZoom.Minimum = mapControl.MinZoom;

            // The marker starts at the initial map position. The offset shifts its shape up and
            // left by 15 units, and the maximum ZIndex keeps it above other markers.
            currentMarker = new GMapMarker(mapControl.Position);
            {
                currentMarker.Shape = new CustomMarkerRed(currentMarker, "");
                currentMarker.Offset = new System.Windows.Point(-15, -15);
                currentMarker.ZIndex = int.MaxValue;
                mapControl.Markers.Add(currentMarker);
            }

            CommonIniFile ini = new CommonIniFile(ValteRio.HardWareCfgPath);
            // Missing keys fall back to the given folder and to 0, so IsImportMap is true only
            // when the stored value is exactly 1.
            DefaultMapDictionary = ini.ReadString("SystemParameter", "GPSExportDictionary", @"D:\DefaultMap");//默认路径
            IsImportMap = ini.ReadInt("SystemParameter", "IsImportMap", 0) == 1;
        
        }

        /// <summary>
        /// 设置颜色
        /// </summary>
        /// <param name="gpsColorInfo"></param>
        public void SetColor(GpsColorInfo gpsColorInfo)
        {
            // Every track with a matching Index gets the new colour. The brush's string form must
            // be something ColorConverter can parse, or it throws a FormatException.
            foreach (var item in m_lstWpfSignal)
            {
                if (item.Index == gpsColorInfo.Index)
                {
                    item.m_Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(gpsColorInfo.PenBrush.ToString());
                }
            }
        }

        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            //释放资源
            foreach (WpfSignal wpfSignal in m_lstWpfSignal)
            {
                // Tracks are reset but stay in the list, so later adds, removals and marker
                // updates still see them.
                wpfSignal.Reset();
            }
        }

        /// <summary>
        /// 增加gps信号
        /// </summary>
        /// <param name="desSignal"></param>
        /// <param name="gpsColorInfo"></param>
        public void AddGpsSignal(List<Signal> desSignal,GpsColorInfo gpsColorInfo)
        {
            Signal latSign = null;
            Signal lngSign = null;

            // Expects at least two signals, and the first signal's GPS type decides the pairing.
            // Type 1 means the first signal is latitude and the second longitude; any other type
            // swaps them, so [type 0, type 1] takes latitude from index 1. If the first signal has
            // no GPSChnAttri, both stay null and nothing is added.
            GPSChnAttri tmpAttri = desSignal[0].GetAttri() as GPSChnAttri;
            if (tmpAttri != null)
            {
                if (tmpAttri.m_nGPSType == 1)
                {
                    latSign = desSignal[0];
                    lngSign = desSignal[1];
                }
                else//目前支持两种GPS信号，lat=0/lon=0存储在两个文件里，这种情况较多；lat=0/lon=0存储在一个文件里，这种很少见，不与支持
                {
                    latSign = desSignal[1];
                    lngSign = desSignal[0];
                }
            }
            if (latSign == null || lngSign == null)
                return;
                       
            // The track gets the shared map control and marker; without colour info its colour is
            // left as WpfSignal sets it.
            WpfSignal tmpWpfSignal = new WpfSignal(latSign, lngSign, mapControl, currentMarker);
     
            if(gpsColorInfo!=null)
            tmpWpfSignal.m_Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(gpsColorInfo.PenBrush.ToString());
            m_lstWpfSignal.Add(tmpWpfSignal);

            // Re-marks the main track, so the first track in the list keeps that role after each
            // add.
            ResetMainSignal();

        }

        /// <summary>
        /// 移除gps信号
        /// </summary>
        /// <param name="desSignal"></param>
        public void RemoveGpsSignal(List<Signal> desSignal)
        {
            Signal latSign = null;
            Signal lngSign = null;

            // Same pairing rule as AddGpsSignal; only a missing GPSChnAttri stops the removal.
            GPSChnAttri tmpAttri = desSignal[0].GetAttri() as GPSChnAttri;
            if (tmpAttri != null)
            {
                if (tmpAttri.m_nGPSType == 1)
                {
                    latSign = desSignal[0];
                    lngSign = desSignal[1];
                }
                else//目前支持两种GPS信号，lat=0/lon=0存储在两个文件里，这种情况较多；lat=0/lon=0存储在一个文件里，这种很少见，不与支持
                {
                    latSign = desSignal[1];
                    lngSign = desSignal[0];
                }
            }
            if (latSign == null || lngSign == null)
                return;

            // A track matches when either of its signals has the serial number of desSignal[0],
            // which covers both pairings. The loop breaks right after removing because continuing
            // to enumerate a changed List would throw InvalidOperationException.
            foreach (WpfSignal wpfSignal in m_lstWpfSignal)
            {
                if (wpfSignal.LatSignal.GetSerialNumber() == desSignal[0].GetSerialNumber()
                    || wpfSignal.LngSignal.GetSerialNumber() == desSignal[0].GetSerialNumber())
                {
                    wpfSignal.Dispose();
                    m_lstWpfSignal.Remove(wpfSignal);
                    break;
                }
            }
        }

        /// <summary>
        /// 地图类型发生变化
        /// </summary>
        /// <param name="type"></param>
        void MainMap_OnMapTypeChanged(GMap.NET.MapProviders.GMapProvider type)
        {
            // A new provider can bring other zoom limits, so the slider range is copied again.
            sliderZoom.Minimum = mapControl.MinZoom;
            sliderZoom.Maximum = mapControl.MaxZoom;
        }
        /// <summary>
        /// Zoom滑动条变化
        /// </summary>
        private void sliderZoom_ValueChanged(object sender, RoutedPropertyChangedEventArgs<Double> e)
        {
        }
        /// <summary>
        /// Zoom放大
        /// </summary>
        private void czuZoomUp_Click(object sender, RoutedEventArgs e)
        {
            // Truncates first, then steps up: zoom 5.4 becomes 6, and 5.0 also becomes 6.
            mapControl.Zoom = (int)mapControl.Zoom + 1;
        }
        /// <summary>
        /// Zoom缩小
        /// </summary>
        private void czuZoomDown_Click(object sender, RoutedEventArgs e)
        {
            // Adding 0.99 before truncating rounds up almost any fraction, then steps down: 5.4
            // gives 6 - 1 = 5, while 5.0 gives 5 - 1 = 4.
            mapControl.Zoom = (int)(mapControl.Zoom + 0.99d) - 1;
        }

        #region 导入导出

        /// <summary>
        /// 导入
        /// </summary>
        public void Import()
        {
            Microsoft.Win32.OpenFileDialog saveFileDialog = new Microsoft.Win32.OpenFileDialog();
            saveFileDialog.CheckPathExists = true;
            saveFileDialog.CheckFileExists = false;
            saveFileDialog.AddExtension = true;
            saveFileDialog.DefaultExt = "gmdb";
            saveFileDialog.ValidateNames = true;
            saveFileDialog.Title = ObdeVio.MultiLanguage.GetText(41006);
            saveFileDialog.FileName = "DataImport";
            saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            saveFileDialog.Filter = ObdeVio.MultiLanguage.GetText(41033);
            saveFileDialog.FilterIndex = 1;
            saveFileDialog.RestoreDirectory = true;

            // On confirmation, the wait cursor and tip stay up while the file is imported into the
            // tile cache; the map is reloaded only when the import succeeds.
            if (saveFileDialog.ShowDialog() == true)
            {
                this.Cursor = System.Windows.Input.Cursors.Wait;
                m_MainController.ShowTip(ObdeVio.MultiLanguage.GetText(41029), false);
                bool result = GMaps.Instance.ImportFromGMDB(saveFileDialog.FileName);
                m_MainController.HideTip();
                if (result)
                {
                    System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(41032), ObdeVio.MultiLanguage.GetText(41006), System.Windows.MessageBoxButton.OK,System.Windows.MessageBoxImage.Information);         
                    mapControl.ReloadMap();
                }
                else
                {
                    System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(41034), ObdeVio.MultiLanguage.GetText(41006), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                }
                this.Cursor = System.Windows.Input.Cursors.Arrow;                        
            }
        }
        /// <summary>
        /// 导出
        /// </summary>
        public void Export()
        {
            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            saveFileDialog.CheckPathExists = true;
            saveFileDialog.CheckFileExists = false;
            saveFileDialog.AddExtension = true;
            saveFileDialog.DefaultExt = "gmdb";
            saveFileDialog.ValidateNames = true;
            saveFileDialog.Title = ObdeVio.MultiLanguage.GetText(41007);
            saveFileDialog.FileName = "DataExp";
            saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            saveFileDialog.Filter = ObdeVio.MultiLanguage.GetText(41033);
            saveFileDialog.FilterIndex = 1;
            saveFileDialog.RestoreDirectory = true;

            if (saveFileDialog.ShowDialog() == true)
            {
                m_MainController.ShowTip(ObdeVio.MultiLanguage.GetText(41030), false);
                // The chosen name is passed through CheckFilePath together with the filter index
                // and filter before the tile cache is exported to it.
                bool result = GMaps.Instance.ExportToGMDB(ObdeVio.Utility.CheckFilePath(saveFileDialog.FilterIndex, saveFileDialog.Filter, saveFileDialog.FileName));
                m_MainController.HideTip();
                if (result)
                {
                    System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(41032), ObdeVio.MultiLanguage.GetText(41007), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                }
                else
                {
                    System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(41031), ObdeVio.MultiLanguage.GetText(41007), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                }
            }
        }

        /// <summary>
        /// 预加载
        /// </summary>
        public void Prefetch()
        {
            RectLatLng area = mapControl.SelectedArea;
            // An empty selection only shows a message. Otherwise one TilePrefetcher is started per
            // zoom level over the selected area, from the current zoom truncated to an integer up
            // to MaxZoom. For example, zoom 5.7 with MaxZoom 20 runs levels 5 through 20, which is
            // sixteen prefetchers.
            if (!area.IsEmpty)
            {
                for (int i = (int)mapControl.Zoom; i <= mapControl.MaxZoom; i++)
                {
                    MessageBoxResult res = MessageBoxResult.Yes;
                    if (res == MessageBoxResult.Yes)
                    {
                        TilePrefetcher obj = new TilePrefetcher();
                        obj.Owner = System.Windows.Application.Current.MainWindow;
                        obj.ShowCompleteMessage = true;
                        obj.Start(area, i, mapControl.MapProvider, 100);
                    }
                    else if (res == MessageBoxResult.No)
                    {
                        continue;
                    }
                    else if (res == MessageBoxResult.Cancel)
                    {
                        return;
                    }
                }
            }
            else
            {
                System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(41012), ObdeVio.MultiLanguage.GetText(41008), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
            }
        }
        /// <summary>
        /// 清除
        /// </summary>
        public void Clear()
        {
            // Only after OK are tiles older than the current time deleted from the primary cache;
            // an exception from the cache is shown in a message box.
            if (System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(41013), ObdeVio.MultiLanguage.GetText(41009), System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Exclamation) == MessageBoxResult.OK)
            {
                m_MainController.ShowTip(ObdeVio.MultiLanguage.GetText(41035), false);
                try
                {
                    mapControl.Manager.PrimaryCache.DeleteOlderThan(DateTime.Now, null);
                    m_MainController.HideTip();
                    System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(41015), ObdeVio.MultiLanguage.GetText(41009), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// 自动加载地图
        /// </summary>
        public void AutoLoadMap()
        {
            if (IsImportMap)//如果已经导入过地图，则不需要启动自动加载地图的线程
            {
                return;
            }
            StartLoadThread();           
        }

        public void StartLoadThread()
        {
            // The thread is not marked as background, so the process keeps running until the
            // import loop finishes.
            Thread oneThread = new Thread(LoadAllMap);
            oneThread.Start();
        }
        protected bool m_IsExportCanceled;
        private void LoadAllMap()
        {
            // Runs on the loader thread. A missing folder ends it silently, while a folder with no
            // .gmdb files shows a message and ends.
            if (!System.IO.Directory.Exists(DefaultMapDictionary))
                return;
            string[] fullNames = System.IO.Directory.GetFiles(DefaultMapDictionary,"*.gmdb");

            int totalCount = fullNames.Length;
            if (totalCount == 0)
            {
                System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(41028));
                return;
            }
            StartProcessBar();
            DisplayProcessBar(0, MultiLanguage.GetText(41020));
            // Files are imported in the order GetFiles returns them; the first failed import stops
            // the loop, so later files are not imported.
            for (int i = 0; i < totalCount;i++)
            {
                if (!GMaps.Instance.ImportFromGMDB(fullNames[i]))
                {
                    break;
                }
                CommonIniFile ini = new CommonIniFile(ValteRio.HardWareCfgPath);
                // Written after each import that returned true, so a later AutoLoadMap skips the
                // loader.
                ini.WriteString("SystemParameter", "IsImportMap", "1");//导不导入地图，是否成功无所谓，只要尝试过就可以了
                // Progress is taken before the step counts, so with 4 files the bar shows 0, 25,
                // 50 and 75 percent and then closes.
                DisplayProcessBar((int)((float)i / totalCount * 100.0), string.Format(MultiLanguage.GetText(41020)));
            }
            CloseProcessBar();
            // Clears the cancel flag that the progress window's cancel action sets, so later
            // imports are not stopped, then redraws with the imported tiles.
            mapControl.SetImportCancel(false);
            mapControl.ReloadMap();
        }

        ProcessBarWindow m_pbWin;
        /// <summary>
        /// Runs on the progress thread. The window is created there and its methods are stored in
        /// the three delegates; ShowDialog then blocks this thread until the window closes.
        /// </summary>
        private void ThreadFunc()
        {
            m_pbWin = new ProcessBarWindow();
            m_pbWin.CanelImport += new Action(pbWin_CancelImport);
            onIncrease = new IncreaseEventHandler(m_pbWin.Increase);
            onDismiss = new DismissEventHandler(m_pbWin.Dismiss);
            onReset = new ResetEventHandler(m_pbWin.Reset);
            m_pbWin.ShowDialog();
            m_pbWin.TabIndex = 0;
            m_pbWin = null;
        }

        void pbWin_CancelImport()
        {
            mapControl.SetImportCancel(true);
        }

        /// <summary>
        /// WPF windows need an STA thread, and as a background thread it does not keep the process
        /// alive. The reset right after Start is skipped if the delegates are not assigned yet; the
        /// 100 ms pause gives the window thread time to assign them before progress is reported.
        /// </summary>
        protected void StartProcessBar()
        {
            Thread thread = new Thread(new ThreadStart(ThreadFunc));
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            ResetProcessBar();
            System.Threading.Thread.Sleep(100);
        }

        protected void DisplayProcessBar(int step, string msg)
        {
            // Does nothing until ThreadFunc has stored the delegate; after that, the call is made
            // synchronously through the application dispatcher.
            if (onIncrease != null)
                System.Windows.Application.Current.Dispatcher.Invoke(onIncrease, step, msg);
        }

        protected void ResetProcessBar()
        {
            if (onReset != null)
                System.Windows.Application.Current.Dispatcher.Invoke(onReset, new object[] { });
        }

        protected void CloseProcessBar()
        {
            if (onDismiss != null)
            {
                // A 55 ms pause after the last progress update before the window is dismissed.
                System.Threading.Thread.Sleep(55);
                System.Windows.Application.Current.Dispatcher.Invoke(onDismiss, new object[] { });
            }
        }

        ResetEventHandler onReset;
        DismissEventHandler onDismiss;
        IncreaseEventHandler onIncrease;
        #endregion

        /// <summary>
        /// dispose
        /// </summary>
        public void Dispose()
        {
            // Each track is disposed and the list emptied before the map session ends, so the
            // panel holds no tracks afterwards.
            foreach (WpfSignal tmpWpfSignal in m_lstWpfSignal)
            {
                tmpWpfSignal.Dispose();
            }
            m_lstWpfSignal.Clear();

            mapControl.CurrentSessionEnding();//关闭
        }


        #region Reset
        //设置主信号
        private void ResetMainSignal()
        {
            // At most one track is main: the one at index 0, when the list is not empty.
            foreach (WpfSignal wpfSignal in m_lstWpfSignal)
            {
                wpfSignal.m_bMain = false;
            }
            if (m_lstWpfSignal.Count > 0)
            {
                m_lstWpfSignal[0].m_bMain = true;
            }
        }
        #endregion

        /// <summary>
        /// 设置当前Marker
        /// </summary>
        public void SetCurrentMarker(PreviewInfo m_PreviewInfo)
        {
            // Only the main track at index 0 drives the marker; with no tracks, nothing moves.
            if (m_lstWpfSignal.Count == 0)
            {
                return;
            }
            WpfSignal wpfSignal = m_lstWpfSignal[0];
            float val1 = 0.0f;
            float val2 = 0.0f;
            float[] maxVal = null;
            float[] minVal = null;
            List<float[]> amp = null;
            // The sample index is the yellow line position times the sample rate, so 2.5 at a rate
            // of 10 gives index 25. maxVal[0] of this read becomes the latitude, and the same read
            // on the longitude signal gives the longitude.
            wpfSignal.LatSignal.ReadStatDataFromFile(0, (Int64)(m_PreviewInfo.YellowLinePos * wpfSignal.LatSignal.GetSampleFreq()), 10000, out maxVal, out minVal, out amp);
            if (maxVal != null && maxVal.Length > 0)
            {
                val1 =maxVal[0];
            }
            else
            {
                // If either read returns no maximum, the marker stays where it was.
                return;
            }
            wpfSignal.LngSignal.ReadStatDataFromFile(0, (Int64)(m_PreviewInfo.YellowLinePos * wpfSignal.LngSignal.GetSampleFreq()), 10000, out maxVal, out minVal, out amp);
            if (maxVal != null && maxVal.Length > 0)
            {
                val2 = maxVal[0];
            }
            else
            {
                return;
            }
            wpfSignal.SetCurrentMarker(val1, val2);           
        }
    }
}
