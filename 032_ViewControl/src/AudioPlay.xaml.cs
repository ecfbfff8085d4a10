/*
 * Lists the audio recordings attached to a signal and plays the entry whose start time is the
 * latest one not after a given time. SetParam fills the observable list from four parallel
 * parameter lists. SetStarTime picks and highlights an entry, loads it through SetAudioParam, and
 * may start playback when auto-play is checked. A one-second dispatcher timer copies the media
 * position into the progress slider, and moving the slider seeks the media. SetAudioProgressValue
 * detaches the slider handler during code-driven updates so the two don't feed back into each
 * other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using Algorithm;

namespace ViewControl
{
    /// <summary>
    /// AudioPlay.xaml 的交互逻辑
    /// </summary>
    public partial class AudioPlay : UserControl, IDisposable
    {
        /// <summary>
        /// Static, so one brush is shared by every instance. It is set by SetStyleParam, and while
        /// it is null ReturnToSourceForeground leaves highlights alone.
        /// </summary>
        public static System.Windows.Media.SolidColorBrush m_ForeBrush;

        /// <summary>
        /// Ticks once a second (interval set in the constructor) and is kept running only while
        /// media is open or playing.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer m_Timer = new System.Windows.Threading.DispatcherTimer();

        private Signal m_Signal;
        private ObservableCollection<WpfAudio> Audios = new ObservableCollection<WpfAudio>();
        /// <summary>
        /// Toggled by SetPlayButtonContent; true means the play button currently acts as pause. The
        /// local variable of the same name in SetStarTime hides it.
        /// </summary>
        private volatile bool isPlay = false;
        /// <summary>
        /// Path currently loaded into the media element. SetAudioParam uses it to skip reloading
        /// the same file, SetStarTime uses it to detect a change, and IsRight checks that it still
        /// exists.
        /// </summary>
        private string m_CurrentAudioPath;
        /// <summary>
        /// Starts true so the first SetStarTime can auto-play even when the file is unchanged. It
        /// is cleared after an auto-play and set again by a double-click.
        /// </summary>
        private bool isForce = true;
        /// <summary>
        /// Cleared while SetStarTime calls btnPlay_Click itself, so no message box appears during
        /// automatic playback.
        /// </summary>
        private bool isShowTip = true;
        private Action<double> SetYellowPos;
        /// <summary>
        /// Entry under the last right-click; the context menu handler acts on it.
        /// </summary>
        private WpfAudio m_RightMouseWpfAudio;
        private Display.StyleParamter m_StyleParamter;
        public AudioPlay()
        {
            InitializeComponent();

            lstBoxAudio.ItemsSource = Audios;
            m_Timer.Tick += new EventHandler(m_Timer_Tick);
            m_Timer.Interval = TimeSpan.FromSeconds(1.0);

            mediaElement1.MediaEnded += new RoutedEventHandler(mediaElement1_MediaEnded);
            mediaElement1.MediaOpened += new RoutedEventHandler(mediaElement1_MediaOpened);
            AddAudioProgressEvent();
        }

        private void m_Timer_Tick(object sender, EventArgs e)
        {
            TimeSpan position = mediaElement1.Position;          
            SetAudioProgressValue(position.TotalSeconds);
        }

        private void AddAudioProgressEvent()
        {
            audioProgress.ValueChanged += new RoutedPropertyChangedEventHandler<double>(audioProgress_ValueChanged);
        }

        private void RemoveAudioProgressEvent()
        {
            audioProgress.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(audioProgress_ValueChanged);
        }

        private void audioProgress_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!IsRight())
            {
                return;
            }
            // The timer is paused while seeking so a tick can't overwrite the position just
            // chosen.
            m_Timer.Stop();
            mediaElement1.Position = TimeSpan.FromSeconds(audioProgress.Value);
            m_Timer.Start();
        }

        private void SetAudioProgressValue(double second)
        {
            // Detaching first keeps this assignment from raising ValueChanged, which would seek
            // the media back to the same position.
            RemoveAudioProgressEvent();
            audioProgress.Value = second;
            AddAudioProgressEvent();
        }

        private void mediaElement1_MediaOpened(object sender, RoutedEventArgs e)
        {
            // Runs after a new Source has been opened; the slider is reset to the start.
            m_Timer.Stop();
            SetAudioProgressValue(0);
            // NaturalDuration can lack a TimeSpan. The slider maximum then stays unchanged and the
            // timer stays stopped. A duration rounded to 126 seconds displays as 00:02:06.
            if (mediaElement1.NaturalDuration.HasTimeSpan)
            {
                TimeSpan span = mediaElement1.NaturalDuration.TimeSpan;
                tbTotalTime.Text = TimeSpan.FromSeconds(ObdeVio.ExtFun.Round(span.TotalSeconds, 0)).ToString();
                audioProgress.Maximum = span.TotalSeconds;
                m_Timer.Start();
            }
        }

        private void mediaElement1_MediaEnded(object sender, RoutedEventArgs e)
        {
            CloseMedia();
        }

        private void CloseMedia()
        {
            // Resets slider, timer, play state, button label and file name, but keeps
            // m_CurrentAudioPath so IsRight still passes afterwards.
            mediaElement1.Close();

            SetAudioProgressValue(0);
            if (m_Timer != null)
            {
                m_Timer.Stop();
            }
            isPlay = false;
            btnPlay.Content = ObdeVio.MultiLanguage.GetText(20103);
            tbAudioFile.Text = "";
        }

        //初始化语音框，参数可以是ddb文件或plt文件
        public void SetParam(Signal signal,Action<double> _SetYellowPos)
        {
            // The callback is stored and the list cleared before any check, so a null or
            // incomplete signal leaves an empty list.
            SetYellowPos = _SetYellowPos;
            m_Signal = signal;
            Audios.Clear();
            tbAudioFile.Text = "";

            if (signal == null)
            {
                return;
            }

            // Each of the four parameters must exist and be exactly the named list type; any miss
            // returns with the list empty.
            object DefaultNames;
            if (!signal.GetParamValue("DefaultNames", null, out DefaultNames))
            {
                return;
            }
            if (!(DefaultNames is List<string>))
            {
                return;
            }

            object FilePaths;
            if (!signal.GetParamValue("FilePaths", null, out FilePaths))
            {
                return;
            }
            if (!(FilePaths is List<string>))
            {
                return;
            }

            object StartTimes;
            if (!signal.GetParamValue("StartTimes", null, out StartTimes))
            {
                return;
            }
            if (!(StartTimes is List<double>))
            {
                return;
            }

            object FileIndexs;
            if (!signal.GetParamValue("FileIndexs", null, out FileIndexs))
            {
                return;
            }
            if (!(FileIndexs is List<int>))
            {
                return;
            }
            List<string> DefaultNamesList = DefaultNames as List<string>;
            List<string> FilePathsList = FilePaths as List<string>;
            List<double> StartTimesList = StartTimes as List<double>;
            List<int> FileIndexsList = FileIndexs as List<int>;
            
            // The other three lists are read at the same index, so they must be at least as long
            // as DefaultNames. Entries whose file is missing are skipped, so list positions can
            // differ from i.
            for (int i = 0; i < DefaultNamesList.Count; i++)
            {
                if (!System.IO.File.Exists(FilePathsList[i]))
                {
                    continue;
                }
                WpfAudio wpfAudio = new WpfAudio();
                wpfAudio.DefaultName = DefaultNamesList[i];
                wpfAudio.AudioPath = FilePathsList[i];
                wpfAudio.StartTime = StartTimesList[i];
                wpfAudio.FileIndex = FileIndexsList[i];
                Audios.Add(wpfAudio);
            }
        }

        public void SetStarTime(double starttime,bool isInit)
        {
            ReturnToSourceForeground(); //变换前景色

            if (Audios != null && Audios.Count > 0 && m_Signal != null)
            {
                // Candidates are entries starting at or before the given time, and the latest of
                // them wins. With start times 0, 30 and 60 and starttime 45, the 30 entry is
                // chosen. With starttime below every start, nothing qualifies and the code falls
                // through to close the media. Equal start times resolve to the first in list
                // order.
                List<WpfAudio> wpfAudioList = Audios.Where(s => s.StartTime <= starttime).ToList();
                List<double> timeList = wpfAudioList.Select(s => s.StartTime).ToList();
                if (timeList != null && timeList.Count > 0)
                {
                    double maxStartPos = timeList.Max();
                    WpfAudio selectedWpfAudio = wpfAudioList.Where(s => s.StartTime == maxStartPos).FirstOrDefault();
                    if (selectedWpfAudio != null)
                    {
                        this.lstBoxAudio.SelectedItem = selectedWpfAudio;

                        bool isChange = false;
                        if (m_CurrentAudioPath != selectedWpfAudio.AudioPath)
                        {
                            isChange = true;
                        }
                        // Loads the selected file. It returns true only when the entry is in
                        // rename mode, and that blocks auto-play.
                        bool IsFalse = SetCurrentAudioFile();
                        // Local value: the auto-play checkbox state, not the playing state.
                        bool isPlay = GetIsAutoPlay();
                        // Playback restarts only for a new file or a forced request, and never
                        // during initialisation. CloseMedia sets the play state to false first, so
                        // btnPlay_Click toggles it to true and plays.
                        if (isChange || isForce)
                        {
                            if (!IsFalse)
                            {
                                if (isPlay)
                                {
                                    if (!isInit)
                                    {
                                        isForce = false;
                                        CloseMedia();
                                        isShowTip = false;
                                        btnPlay_Click(null, null);
                                        isShowTip = true;
                                    }
                                }
                            }
                        }
                        // Returning here keeps the chosen media loaded; only the no-match path
                        // below clears it.
                        return;
                    }
                }
            }
            // No entry starts at or before the time, so the current path is forgotten and the
            // media closed.
            m_CurrentAudioPath = "";
            CloseMedia();
        }

        private void ReturnToSourceForeground()
        {
            if (m_ForeBrush == null)
            {
                return;
            }
            foreach (WpfAudio wpfAudio in Audios)
            {
                if (wpfAudio != null)
                {
                    wpfAudio.IsGreen = false;
                }
            }
        }

        //右键事件中的菜单
        private void ItemsControlClick(object sender, RoutedEventArgs e)
        {
            MenuItem item = e.OriginalSource as MenuItem;
            if (m_RightMouseWpfAudio != null)
            {
                if (item == itemOpenFolder)
                {
                    string filePath = m_RightMouseWpfAudio.AudioPath;
                    // Cuts a Windows path back to its folder, keeping the trailing backslash. A
                    // path with no backslash stays whole, fails Directory.Exists and opens
                    // nothing.
                    if (filePath.Contains("\\"))
                    {
                        filePath = filePath.Substring(0, filePath.LastIndexOf("\\") + 1);
                    }

                    if (System.IO.Directory.Exists(filePath))
                    {
                        // Starting a directory path through the shell opens it in a file browser
                        // window.
                        System.Diagnostics.Process.Start(filePath);
                    }
                }
                else if (item == itemReName)
                {
                    m_RightMouseWpfAudio.CanEdit = true;
                }
            }

            // The popup closes whatever item was clicked.
            filePop.IsOpen = false;
        }


        //右键事件
        private void DefaultNameRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Any open rename box is closed before the menu opens for another entry.
            HideAllTextBox();
            FrameworkElement fwler = e.OriginalSource as FrameworkElement;
            if (fwler == null)
            {
                return;
            }

            // May be null when the click hit something without an entry context; the menu items
            // then do nothing.
            m_RightMouseWpfAudio = fwler.DataContext as WpfAudio;
            filePop.PlacementTarget = fwler;
            filePop.IsOpen = true;
        }

       

        private void DefaultNameDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {            
            // Double-clicks on the list's scroll bar chrome are ignored.
            if (e.OriginalSource is Microsoft.Windows.Themes.ScrollChrome)//点击滚动条时
            {
                return;
            }
            WpfAudio wpfAudio = lstBoxAudio.SelectedItem as WpfAudio;
            if (wpfAudio == null)
            {
                return;
            }

            if (SetYellowPos != null)
            {
                // Set before the callback so that a following SetStarTime reloads and auto-plays
                // even when the same file is chosen.
                isForce = true;
                double starttime = wpfAudio.StartTime;
                SetYellowPos(starttime);
            }
        }

        private bool SetCurrentAudioFile()
        {
            if (!(lstBoxAudio.SelectedItem is WpfAudio))
            {
                return false;
            }
            WpfAudio wpfAudio = lstBoxAudio.SelectedItem as WpfAudio;
            if (wpfAudio == null)
            {
                return false;
            }
            ReturnToSourceForeground();
            // Only the selected entry is marked; the others are reset just above when a foreground
            // brush exists.
            wpfAudio.IsGreen = true;
            string audioPath = wpfAudio.AudioPath;
            SetAudioParam(audioPath);

            return wpfAudio.CanEdit;
        }

        //得到ListBox第几行     
        private ListBoxItem GetListBoxItem(Object wpfAudio)
        {
            ListBoxItem lbi = null;
            // ContainerFromItem returns null when no container has been generated for the item,
            // and this method then returns null.
            DependencyObject doj = lstBoxAudio.ItemContainerGenerator.ContainerFromItem(wpfAudio);
            if (doj is ListBoxItem)
            {
                lbi = doj as ListBoxItem;
            }
            return lbi;
        }

        //use filepath
        private void SetAudioParam(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }
            if (!System.IO.File.Exists(filePath))
            {
                return;
            }
            // The same path is not reopened, so current playback and position survive repeated
            // selection.
            if (m_CurrentAudioPath == filePath)
            {
                return;
            }
            m_CurrentAudioPath = filePath;
            CloseMedia();
            // Setting Source opens the file, which raises MediaOpened and sets up the slider and
            // duration.
            mediaElement1.Source = new Uri(filePath, UriKind.Absolute);
        }

        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            if (!IsRight())
            {
                if (isShowTip)
                {
                    // Shown only for user clicks; automatic calls clear isShowTip.
                    FenbeVel.DHMsgBox.Show(20107);
                }
                return;
            }
            // The state is toggled before the check below, so isPlay already holds the new state.
            SetPlayButtonContent();
            if (isPlay)
            {
                if (lstBoxAudio.SelectedItem != null)
                {
                    WpfAudio wpfAudio = lstBoxAudio.SelectedItem as WpfAudio;
                    if (wpfAudio != null)
                    {
                        tbAudioFile.Text = wpfAudio.DefaultName;
                    }
                }
                // The timer may be stopped after a seek or CloseMedia, so it is restarted here.
                if (!m_Timer.IsEnabled)
                {
                    m_Timer.Start();
                }
                mediaElement1.Play();
            }
            else
            {
                m_Timer.Stop();
                mediaElement1.Pause();
            }
        }

        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            // Resets the UI even when no valid file is loaded; Stop runs only for an existing
            // file.
            CloseMedia();
            if (!IsRight())
            {
                return;
            }
            mediaElement1.Stop();
        }

        private void SetPlayButtonContent()
        {
            isPlay = !isPlay;
            if (isPlay)
            {
                btnPlay.Content = ObdeVio.MultiLanguage.GetText(207);
            }
            else
            {
                btnPlay.Content = ObdeVio.MultiLanguage.GetText(20103);
            }
        }

        private bool IsRight()
        {
            bool result = false;
            // A file deleted after loading makes this false, which blocks play, seeking and stop.
            if (!string.IsNullOrEmpty(m_CurrentAudioPath) && System.IO.File.Exists(m_CurrentAudioPath))
            {
                result = true;
            }
            return result;
        }



        private void DefaultFileNameKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                // Enter commits through the same path as losing focus; that handler never reads
                // the event args, so null is acceptable.
                DefaultFileNameLostFocus(sender, null);
            }
        }

        private void DefaultFileNameLostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tbx = sender as TextBox;
            WpfAudio wpfAudio = tbx.DataContext as WpfAudio;
            if (wpfAudio == null)
            {
                return;
            }
            // Edit mode ends even when the text is empty or unchanged, and in those cases nothing
            // is written back.
            wpfAudio.CanEdit = false;

            string text = tbx.Text;
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            if (wpfAudio.DefaultName == text)
            {
                return;
            }          

            wpfAudio.DefaultName = text;
            //Modify Name
            if (m_Signal != null)
            {
                // Only the renamed entry is sent, as a map from the new name to its file index.
                Dictionary<string, int> value = new Dictionary<string, int>();
                value.Add(wpfAudio.DefaultName, wpfAudio.FileIndex);
                m_Signal.SetParamValue("DefaultNames", value);
            }
        }

        

        //最后都用该方法，包括文本修改
        private void HideAllTextBox()
        {
            if (Audios == null || Audios.Count == 0)
            {
                return;
            }
            foreach (WpfAudio wpfAudio in Audios)
            {
                wpfAudio.CanEdit = false;
            }
        }

       

        /// <summary>
        /// A null style is ignored, and the previous colours stay in place.
        /// </summary>
        public void SetStyleParam(Display.StyleParamter param)
        {
            if (param == null)
            {
                return;
            }
            m_StyleParamter = param;
            System.Windows.Media.SolidColorBrush back = FenbeVel.ElriTix.GetColorBrush(param.ClrChartPanel);
            this.SetValue(Control.BackgroundProperty, back);
            this.lstBoxAudio.SetValue(Control.BackgroundProperty, back);

            System.Windows.Media.SolidColorBrush fore = FenbeVel.ElriTix.GetColorBrush(param.ClrTitle);
            // Because the brush is static, one instance's style enables highlight resets in every
            // instance.
            ViewControl.AudioPlay.m_ForeBrush = fore;
            this.SetValue(Control.ForegroundProperty, fore);
            this.lstBoxAudio.SetValue(Control.ForegroundProperty, fore);
        }

        /// <summary>
        /// Takes height first, then width.
        /// </summary>
        public void ResetSize(double _h, double _w)
        {
            var h = _h;
            var w = _w;

            this.Width = w;
            this.Height = h;            
        }

        public void Dispose()
        {
            mediaElement1.Close();

            // Detaching the handlers stops media and slider events from reaching this control
            // after disposal.
            mediaElement1.MediaEnded -= new RoutedEventHandler(mediaElement1_MediaEnded);
            mediaElement1.MediaOpened -= new RoutedEventHandler(mediaElement1_MediaOpened);

            RemoveAudioProgressEvent();

            if (m_Timer != null)
            {
                m_Timer.Stop();
            }
        }

        private Boolean GetIsAutoPlay()
        {
            // IsChecked is nullable; the cast needs it to hold true or false.
            return (bool)this.cbAutoPlay.IsChecked;
        }
    }
}
