/*
 * Plays one user-selected waveform signal as sound through the hardware controller. A popup lists
 * the waveform signals found through either the active run (analysis mode) or the online query.
 * Checking an entry stores that signal, hooks its sample-frequency event and restarts a
 * DispatcherTimer. Each tick either pulls the newest block from ProcessData (online) or reads file
 * samples from the last start position up to the preview's yellow line (analysis), then resamples
 * them, packs them as 3-byte samples and passes them to PlayAudio. SetParam must run before
 * Refresh or the timer are used, because it supplies the controllers and creates the timer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Threading;
using Common;
using ObdeVio;
using Algorithm;
using FenbeVel;
using PreviewControl;
using Channel;

namespace MilaRix
{
    /// <summary>
    /// AudioWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AudioWindow : UserControl
    {
        private IMainController m_Maincontroller;
        private IHardWareCtrl m_HardWareCtrl;
        private IOnLineQuery m_IOnLineQuery;
        private IProject m_project;
        /// <summary>
        /// Read once in SetParam; it decides for the lifetime of the control whether data comes
        /// from the active run's file or from the online ProcessData stream.
        /// </summary>
        private bool m_bAnalysis;
        private ObservableCollection<ShowItem> m_ShowItems;
        private DispatcherTimer m_Timer;
        /// <summary>
        /// Starts as the placeholder text that the popup also uses for its first entry, so
        /// reopening the popup re-checks that entry until a real signal is chosen.
        /// </summary>
        private string m_SelectSignalName = MultiLanguage.GetText(41852);
        private Signal m_SelectSignal;
        private ProcessData m_ProcessData;
        private DataPreview m_DataPreview;
        /// <summary>
        /// Sample indices, computed as seconds times the signal's sample frequency; m_StartPos
        /// advances on every analysis tick, and playback stops once it reaches m_FinalPos.
        /// </summary>
        private long m_StartPos;
        private long m_FinalPos;
        /// <summary>
        /// Timer period in seconds; each tick plays whatever data accumulated since the previous
        /// tick.
        /// </summary>
        private double Interval = 0.4;
        private SoundDataReSample m_SoundDataReSample;

        /// <summary>
        /// True only while SourceSignal_EventSampleFreqChanged runs, so IsCanPlayAudio lets Refresh
        /// restart playback even when neither sampling nor playback is active.
        /// </summary>
        private bool IsSampleFreqChanged;

        public AudioWindow()
        {
            InitializeComponent();

            m_ShowItems = new ObservableCollection<ShowItem>();
            // The list is bound once here; later changes go through Clear/Add on the same
            // collection.
            m_ItemsControl.ItemsSource = m_ShowItems;
            m_ProcessData = new ProcessData();
            m_SoundDataReSample = new SoundDataReSample();
        }

        public void SetParam(IMainController mainController)
        {
            m_Maincontroller = mainController;
            m_HardWareCtrl = mainController.GetHardWareCtrl();
            m_project = mainController.GetIProject();
            m_IOnLineQuery = mainController.GetOnlineQuery();
            // Captured once here, so a later change of the controller's analysis status is not
            // seen by this control.
            m_bAnalysis = m_Maincontroller.IsAnalysisStatus();

            // CreateTimer returns early if a timer exists, so repeated SetParam calls keep one
            // timer and one Tick subscription.
            CreateTimer();
        }

        public void SetDataPreview(DataPreview _DataPreview)
        {
            m_DataPreview = _DataPreview;
        }

        private void btnAudioSetting_Click(object sender, RoutedEventArgs e)
        {
            popAudioSetting.IsOpen = !popAudioSetting.IsOpen;
        }

        /// <summary>
        /// Rebuilds the menu each time the popup opens, so the signal list reflects the current run
        /// or online configuration.
        /// </summary>
        private void popAudioSetting_Opened(object sender, EventArgs e)
        {
            ILookupSignal lookupSignal = null;

            if (m_bAnalysis)
            {
                lookupSignal = m_project.GetActiveIRun();
            }
            else
            {
                lookupSignal = m_IOnLineQuery;
            }

            if (lookupSignal == null)
            {
                // With no signal source the previous menu contents are left unchanged.
                return;
            }

            List<Signal> listSignal = new List<Signal>();
            List<int> userType = new List<int>()
            {
                1
            };

            lookupSignal.FindSignal(userType, ref listSignal, true, false);

            // Index 0 is always the placeholder entry with a null Signal; MenuItem_Unchecked
            // relies on that position.
            m_ShowItems.Clear();
            m_ShowItems.Add(new ShowItem()
            {
                Signal = null,
                SignalName = MultiLanguage.GetText(41852),
                IsChecked = false
            });

            //只显示波形数据
            foreach (Signal signal in listSignal)
            {
                // Only measure type 0 (waveform, per the comment above) is offered for audio.
                if (signal.GetMeasureType() == 0)
                {
                    ShowItem item = new ShowItem()
                    {
                        Signal = signal,
                        SignalName = signal.GetName(),
                        IsChecked = false
                    };
                    m_ShowItems.Add(item);
                }
            }

            // The previous selection is restored by name, so a freshly looked-up Signal object
            // with the same name becomes m_SelectSignal; the first match wins.
            for (int i = 0; i < m_ShowItems.Count; i++)
            {
                if (m_ShowItems[i].SignalName == m_SelectSignalName)
                {
                    m_SelectSignal = m_ShowItems[i].Signal;
                    m_ShowItems[i].IsChecked = true;
                    return;
                }
            }
        }

        private void m_SelectSignal_EventDataChanged(object sender, DataChangedEventArgs e)
        {
            RefreshAudioInfo();
        }

        private void AudioSettingBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (popAudioSetting.IsOpen)
            {
                popAudioSetting.IsOpen = false;
            }
        }

        /// <summary>
        /// Clears every check mark first so only the item passed to ChangeSignal ends up checked.
        /// </summary>
        private void MenuItem_Checked(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            ShowItem item = menuItem.DataContext as ShowItem;

            foreach (ShowItem showItem in m_ShowItems)
            {
                showItem.IsChecked = false;
            }

            ChangeSignal(item);
            // ShowItem raises no change notifications, so the items control must be refreshed by
            // hand to show the new IsChecked values.
            m_ItemsControl.Items.Refresh();
            popAudioSetting.IsOpen = false;
        }

        /// <summary>
        /// Reverts to the placeholder entry; the timer is not stopped here, but its ticks return
        /// early because m_SelectSignal becomes null.
        /// </summary>
        private void MenuItem_Unchecked(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            ShowItem item = menuItem.DataContext as ShowItem;

            m_SelectSignalName = MultiLanguage.GetText(41852);
            if (m_SelectSignal != null)
            {
                m_SelectSignal.EventSampleFreqChanged -= new EventHandler<SignalEventArgs>(SourceSignal_EventSampleFreqChanged);
            }
            m_SelectSignal = null;

            item.IsChecked = false;
            m_ShowItems[0].IsChecked = true;
            m_ItemsControl.Items.Refresh();
            popAudioSetting.IsOpen = false;
        }

        /// <summary>
        /// Choosing the placeholder stores its name and a null signal and returns before any
        /// subscription or timer restart.
        /// </summary>
        private void ChangeSignal(ShowItem showItem)
        {
            if (m_Maincontroller.IsSampling())
            {
                m_HardWareCtrl.StopAudioPlay();
            }

            m_SelectSignalName = showItem.SignalName;
            m_SelectSignal = showItem.Signal;
            showItem.IsChecked = true;

            if (m_SelectSignal == null)
            {
                return;
            }

            m_SelectSignal.EventSampleFreqChanged += new EventHandler<SignalEventArgs>(SourceSignal_EventSampleFreqChanged);

            // Positions the read cursor before CheckTimer starts the timer, so the first tick
            // reads from the new signal's current position.
            SetProcessDataPos();

            CheckTimer();
        }

        protected void SourceSignal_EventSampleFreqChanged(object sender, SignalEventArgs e)
        {
            IsSampleFreqChanged = true;
            // Refresh goes through CheckTimer, which calls PreparePlay again so the resampler and
            // output rate follow the new frequency.
            Refresh();
            IsSampleFreqChanged = false;
        }

        /// <summary>
        /// Rounds the signal rate down to the nearest supported output rate: 5000 gives 8000, 20000
        /// gives 11025, 30000 gives 22050, and 50000 gives 44100.
        /// </summary>
        private int GetSamplePerSec(float sampleFreq)
        {
            int samplePerSec = 8000;

            if (sampleFreq < 11025f)
            {
                samplePerSec = 8000;
            }
            else if (sampleFreq >= 11025f &&
                     sampleFreq < 22050f)
            {
                samplePerSec = 11025;
            }
            else if (sampleFreq >= 22050f &&
                     sampleFreq < 44100f)
            {
                samplePerSec = 22050;
            }
            else
            {
                samplePerSec = 44100;
            }

            return samplePerSec;
        }

        private void CreateTimer()
        {
            if (m_Timer != null)
            {
                return;
            }

            // The timer is only created here; CheckTimer starts it.
            m_Timer = new DispatcherTimer();
            m_Timer.Interval = TimeSpan.FromSeconds(Interval);
            m_Timer.Tick += new EventHandler(m_Timer_Tick);
        }

        private void m_Timer_Tick(object sender, EventArgs e)
        {
            if (m_bAnalysis)
            {
                AnalysisRefreshAudioInfo();
            }
            else
            {
                RefreshAudioInfo();
            }
        }

        /// <summary>
        /// Restarts the timer when playback is allowed; in analysis mode it recomputes the window,
        /// e.g. yellow line at 2.5 s and 10000 Hz gives m_StartPos 25000.
        /// </summary>
        public void Refresh()
        {
            if (m_SelectSignal == null)
            {
                return;
            }

            CheckTimer();

            if (m_bAnalysis && m_DataPreview != null)
            {
                m_StartPos = (long)(m_DataPreview.GetYellowLinePos() * m_SelectSignal.GetSampleFreq());
                m_FinalPos = (long)(m_DataPreview.GetTimeArea().EndTime * m_SelectSignal.GetSampleFreq());
            }
            else
            {
                // Online mode resets the ProcessData read position instead.
                m_ProcessData.Reset();
            }
        }

        /// <summary>
        /// 计算m_SamplePerSec值，m_SamplePerSec由设置界面选择的指定频率，重采信号采样频率计算得出
        /// </summary>
        private void PreparePlay()
        {
            int SamplePerSec = GetSamplePerSec(m_SelectSignal.GetSampleFreq());
            // Resamples from the signal's own rate to the chosen output rate, e.g. 20000 to 11025.
            m_SoundDataReSample.SetParams(m_SelectSignal.GetSampleFreq(), SamplePerSec);

            List<ChannelGroup> groupChannels = new List<ChannelGroup>();
            if (m_bAnalysis)
            {
                IRunEx run = m_project.GetActiveIRun() as IRunEx;
                if (run != null)
                {
                    groupChannels = run.GetChannelGroupManage().GetAllChannelGroup();
                }
            }
            else
            {
                groupChannels = m_Maincontroller.GetOnLineGroupChannelManage().GetAllChannelGroup();
            }

            if (groupChannels.Count == 0)
            {
                return;
            }
            // Bit depth is taken from the first channel group only; with no groups
            // PrepareAudioPlay is skipped, although CheckTimer still starts the timer.
            int bid = groupChannels[0].GetADBits();
            m_HardWareCtrl.PrepareAudioPlay(SamplePerSec, bid);
        }

        private void RefreshAudioInfo()
        {
            try
            {
                if (m_SelectSignal == null)
                {
                    return;
                }

                List<DATAPOS> outputDataPos;
                float[] outputData = null;
                int nRequestDataLen = 0;

                bool bLastBlock = false;
                bool ret = m_ProcessData.GetProcessData(m_SelectSignal, ref outputData, 0, out nRequestDataLen, out outputDataPos, out bLastBlock, false);
                if (!ret)
                {
                    return;
                }

                // End of the last returned block (its start plus its count); SetPosCount records
                // it so the next tick continues after this data.
                long LastPos = outputDataPos[outputDataPos.Count - 1].nTotalDataPos + outputDataPos[outputDataPos.Count - 1].nPerDataCount;
                m_ProcessData.SetPosCount(nRequestDataLen, LastPos);

                if (outputData != null && outputData.Length > 0)
                {
                    float[] data = m_SoundDataReSample.CalResample(outputData);
                    if (data == null)
                    {
                        return;
                    }

                    byte[] Sound = TransferData(data);
                    m_HardWareCtrl.PlayAudio(Sound, Sound.Length);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so the timer keeps ticking after a failed
                // read.
                Utility.WriteLog(ex.Message + ex.StackTrace,Utility.LogLevel.Error);
            }
        }

        private void AnalysisRefreshAudioInfo()
        {
            if (m_SelectSignal == null)
            {
                return;
            }

            // The current yellow-line position in samples marks the end of this tick's read.
            long LastPos = (long)(m_DataPreview.GetYellowLinePos() * m_SelectSignal.GetSampleFreq());
            // Span from the last start, e.g. start 25000 and yellow line at 2.9 s × 10000 = 29000
            // gives 4000.
            long TimeTarget = LastPos - m_StartPos;

            int Index = m_DataPreview.GetIntantIndex();

            float[] fSourceData = null;
            float[] fRepairFlag = null;
            m_SelectSignal.ReadSerialDataFromFile(Index, m_StartPos, TimeTarget, ref fSourceData, ref fRepairFlag, false);

            if (fSourceData != null && fSourceData.Length > 0)
            {
                float[] data = m_SoundDataReSample.CalResample(fSourceData);
                if (data == null)
                {
                    return;
                }

                byte[] Sound = TransferData(data);
                m_HardWareCtrl.PlayAudio(Sound, Sound.Length);
            }

            // The next tick starts where this one ended, even when nothing was read.
            m_StartPos = LastPos;
            // Once the yellow line passes the end of the time area, audio and the timer stop until
            // the next Refresh or ChangeSignal.
            if (m_FinalPos <= LastPos)
            {
                m_HardWareCtrl.StopAudioPlay();
                m_Timer.Stop();
            }
        }

        /// <summary>
        /// Packs each sample as a 24-bit little-endian integer, low byte first, so the output is
        /// three times the input length.
        /// </summary>
        private byte[] TransferData(float[] sourceData)
        {
            byte[] arrayVgaBits = new byte[sourceData.Length * 3];
            int[] data = new int[sourceData.Length];

            object objCoiefValue = null;
            m_SelectSignal.GetParamValue("CoiefValue", null, out objCoiefValue);

            // The unboxing cast needs the stored value to be a boxed double.
            double coiefValue = (double)objCoiefValue;

            int iCount = 0;
            for (int sampIndex = 0; sampIndex < sourceData.Length; sampIndex++)
            {
                // Scaling divides by the coefficient and truncates, e.g. 0.5 / 0.0001 = 5000 =
                // 0x001388, giving bytes 0x88, 0x13, 0x00; −1 gives 0xFF, 0xFF, 0xFF.
                data[sampIndex] = (int)(sourceData[sampIndex] / coiefValue);

                arrayVgaBits[iCount] = (byte)(data[sampIndex] & 0xFF);
                arrayVgaBits[iCount + 1] = (byte)((data[sampIndex] >> 8) & 0xFF);
                arrayVgaBits[iCount + 2] = (byte)((data[sampIndex] >> 16) & 0xFF);
                iCount += 3;
            }

            return arrayVgaBits;
        }

        /// <summary>
        /// Always stops the timer and hardware audio first; it restarts them only when
        /// IsCanPlayAudio allows, which makes repeated calls idempotent.
        /// </summary>
        private void CheckTimer()
        {
            if (m_Timer == null)
            {
                return;
            }

            m_Timer.Stop();
            m_HardWareCtrl.StopAudioPlay();
            bool bCanPlay = IsCanPlayAudio();

            if (bCanPlay)
            {
                PreparePlay();
                m_Timer.Start();
            }
        }

        private void SetProcessDataPos()
        {
            // Online and sampling: one block is fetched and discarded, and only its end position
            // is recorded, using the same steps as RefreshAudioInfo.
            if (!m_bAnalysis && m_Maincontroller.IsSampling() && m_SelectSignal != null)
            {
                List<DATAPOS> outputDataPos;
                float[] outputData = null;
                int nRequestDataLen = 0;
                bool bLastBlock = false;
                bool ret = m_ProcessData.GetProcessData(m_SelectSignal, ref outputData, 0, out nRequestDataLen, out outputDataPos, out bLastBlock, false);
                if (!ret)
                {
                    return;
                }
                long LastPos = outputDataPos[outputDataPos.Count - 1].nTotalDataPos + outputDataPos[outputDataPos.Count - 1].nPerDataCount;
                m_ProcessData.SetPosCount(nRequestDataLen, LastPos);
            }
            else if (m_bAnalysis && m_DataPreview != null && m_SelectSignal != null)
            {
                // Analysis: the playback window is taken from the preview's yellow line and
                // time-area end.
                m_StartPos = (long)(m_DataPreview.GetYellowLinePos() * m_SelectSignal.GetSampleFreq());
                m_FinalPos = (long)(m_DataPreview.GetTimeArea().EndTime * m_SelectSignal.GetSampleFreq());
            }
        }

        private bool IsCanPlayAudio()
        {
            bool bCanPlay = false;
            // Playback is allowed while sampling, during analysis playback with a preview
            // attached, or while a sample-frequency change is being handled.
            if (m_Maincontroller.IsSampling() || (m_bAnalysis && m_DataPreview != null && m_Maincontroller.IsPlayback()) || IsSampleFreqChanged)
            {
                bCanPlay = true;
            }

            return bCanPlay;
        }

        /// <summary>
        /// Does nothing if SetParam never created the timer.
        /// </summary>
        public void Stop()
        {
            if (m_Timer != null)
            {
                m_Timer.Stop();
                m_HardWareCtrl.StopAudioPlay();
            }
        }

        /// <summary>
        /// After this, the timer is null, so CheckTimer and Stop return early.
        /// </summary>
        public void Dispose()
        {
            if (m_SelectSignal != null)
            {
                m_SelectSignal.EventSampleFreqChanged -= new EventHandler<SignalEventArgs>(SourceSignal_EventSampleFreqChanged);
            }
            m_SelectSignal = null;
            m_ProcessData = null;
            m_Timer.Stop();
            m_Timer = null;
        }
    }

    /// <summary>
    /// Plain auto-properties with no change notification; the menu is refreshed explicitly after
    /// edits.
    /// </summary>
    class ShowItem
    {
        public bool IsChecked { get; set; }
        public string SignalName { get; set; }
        public Signal Signal { get; set; }
    }

    /// <summary>
    /// Holds a shared style in a static field; InitResource must run before the field is read.
    /// </summary>
    public class ResourceChartMgr
    {
        public static Style m_DHMenuButtonDragDropStyle;

        /// <summary>
        /// 初始化公共资源
        /// </summary>
        public static void InitResource(ResourceDictionary res)
        {
            // The field is null if the entry is missing or is not a Style.
            m_DHMenuButtonDragDropStyle = res["DHMenuButtonDragDropStyle"] as Style;
        }
    }
}
