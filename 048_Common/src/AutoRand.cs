/*
 * Automatically chooses a range for each displayed analog channel while online sampling runs.
 * StartAutoRandProcess shows a wait window that runs on its own STA thread. It saves each
 * channel's coefficient type, applies index 0 of each parameter 5 select list with coefficient
 * type 0, and then starts a two-second DispatcherTimer. On the tick, CalAndSetRand reads two
 * seconds of each signal and turns half its peak-to-peak value into the smallest selectable value
 * that has a 10% margin. It writes those values back with the saved coefficient types, and
 * CompletedEvent is raised. The window, the timer and the saved types live in static fields, so a
 * second start before the tick stops the pending timer and overwrites the saved types.
 */
namespace Common
{
    using Algorithm;
    using Channel;
    using ObdeVio;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;

    public class AutoRand
    {
        private const int MinTime = 2;
        /// <summary>
        /// Coefficient types saved by StartAutoRandProcess in analog channel order. They are
        /// restored on the tick, or when no channel has a signal, and only if the channel count
        /// still matches.
        /// </summary>
        private static List<int> m_lstCoiefType;
        /// <summary>
        /// Created on its own background STA thread, so every access from another thread goes
        /// through its Dispatcher.
        /// </summary>
        private static ScheduleWindow m_WaitWindow;
        /// <summary>
        /// Signalled once the wait window exists, and StartAutoRandProcess blocks on it before
        /// touching m_WaitWindow. Nothing in this class resets it, so after the first run it stays
        /// signalled.
        /// </summary>
        private static ManualResetEvent resetSplashCreated;
        /// <summary>
        /// One timer reused across runs. Its Tag carries the ThreadParam to Timer_Tick.
        /// </summary>
        private static DispatcherTimer m_Timer;

        /// <summary>
        /// Not raised when StartAutoRandProcess returns early because sampling is not continuous or
        /// there are no analog channels.
        /// </summary>
        public static event Action CompletedEvent;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static AutoRand()
        {
            // Starts unsignalled, so the first WaitOne blocks until CreateWaitWindow has assigned
            // the window.
            resetSplashCreated = new ManualResetEvent(false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CalAndSetRand(ThreadParam threadParam)
        {
            IMainController mainController = threadParam.m_MainController;
            List<Signal> lstSignal = threadParam.m_lstSignal;
            List<HardChannel> lstHardChannel = threadParam.m_lstHardChannel;
            IHardWareCtrl hardWareCtrl = mainController.GetHardWareCtrl();
            List<string> item = new List<string>();
            // lstSignal and lstHardChannel are parallel lists built together in StartCheckTimer,
            // so index i names the same channel in both.
            for (int i = 0; i < lstSignal.Count; i++)
            {
                HardChannel channel = lstHardChannel[i];
                // An empty select list or an empty buffer yields "". SetMaxRand skips that entry,
                // so the channel keeps its current value.
                List<string> lstRand = hardWareCtrl.GetParamSelectValue(channel, 5);
                if (lstRand.Count == 0)
                {
                    item.Add("");
                }
                else
                {
                    Signal signal = lstSignal[i];
                    float sampleFreq = signal.GetSampleFreq();
                    // Two seconds of samples: at 1000 Hz, lenRead is 2000.
                    long lenRead = (long) (sampleFreq * 2f);
                    float[] pTimeBuffer = null;
                    float[] pBuffer = null;
                    signal.ReadSerialDataFromBuffer(0, 0L, lenRead, ref pBuffer, ref pTimeBuffer, false);
                    if ((pBuffer == null) || (pBuffer.Length == 0))
                    {
                        item.Add("");
                    }
                    else
                    {
                        // Half the peak-to-peak value: a minimum of -1.5 and a maximum of 2.5 give
                        // (2.5 + 1.5) / 2 = 2.0.
                        float amplitude = (pBuffer.Max<float>() - pBuffer.Min<float>()) / 2f;
                        string rand = GetRand(amplitude, lstRand);
                        item.Add(rand);
                    }
                }
            }
            // The analog channels are fetched again and matched to the measured results by
            // IndexOf. A channel with no signal gets "", so its value is kept, and the saved
            // coefficient types are written back.
            List<HardChannel> analogChannels = GetAnalogChannels(mainController);
            List<string> lstAllRand = analogChannels.Select(c => { int k = lstHardChannel.IndexOf(c); return (k < 0) ? "" : item[k]; }).ToList<string>();
            SetAutoRand(mainController, analogChannels, lstAllRand, m_lstCoiefType);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CheckTimer()
        {
            // Stop cancels a tick still pending from an earlier run. The Tick handler is attached
            // only when the timer is created, so reuse never adds a second handler. The timer is
            // created on the calling thread, so Tick runs on that thread's dispatcher and not on
            // the wait window's.
            if (m_Timer != null)
            {
                m_Timer.Stop();
            }
            else
            {
                m_Timer = new DispatcherTimer();
                m_Timer.Tick += new EventHandler(AutoRand.Timer_Tick);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CheckWaitWindow()
        {
            // An existing window means the event was already set. Setting it again keeps WaitOne
            // in StartAutoRandProcess from blocking.
            if (m_WaitWindow != null)
            {
                resetSplashCreated.Set();
            }
            else
            {
                StartCreateWaitWindowThread();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CreateWaitWindow()
        {
            // The event is set only after m_WaitWindow is assigned. Dispatcher.Run then keeps this
            // thread pumping messages for the window, so it can repaint while the caller's thread
            // sleeps or waits in hardware calls.
            m_WaitWindow = new ScheduleWindow();
            m_WaitWindow.Topmost = true;
            resetSplashCreated.Set();
            System.Windows.Threading.Dispatcher.Run();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<HardChannel> GetAnalogChannels(IMainController mainController)
        {
            List<HardChannel> analogChannels = new List<HardChannel>();
            // Never returns null: a null controller, or a null result from GetShowAnalogChannels,
            // yields an empty list.
            if (mainController != null)
            {
                GroupChannelManage onLineGroupChannelManage = mainController.GetOnLineGroupChannelManage();
                analogChannels = onLineGroupChannelManage.GetShowAnalogChannels();
            }
            if (analogChannels == null)
            {
                analogChannels = new List<HardChannel>();
            }
            return analogChannels;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<string> GetDefaultMaxRand(IMainController mainController, List<HardChannel> lstHardChannel)
        {
            IHardWareCtrl hardWareCtrl = mainController.GetHardWareCtrl();
            List<string> list = new List<string>();
            // Takes index 0 of each channel's parameter 5 select list, or "" when the list is
            // empty. The result lines up index for index with lstHardChannel.
            foreach (HardChannel base2 in lstHardChannel)
            {
                List<string> paramSelectValue = hardWareCtrl.GetParamSelectValue(base2, 5);
                if (paramSelectValue.Count == 0)
                {
                    list.Add("");
                    continue;
                }
                list.Add(paramSelectValue[0]);
            }
            return list;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetRand(float refValue, List<string> lstRand)
        {
            // Example: an amplitude of 2.0 with lstRand {"1", "2", "5", "10"} gives a target of
            // 2.2. "1" and "2" fall short, "5" is taken and "10" is not smaller, so "5" is
            // returned.
            float bestRange = 0f;
            // A 10% margin is added, so an amplitude of 2.0 needs a range of at least 2.2. Of the
            // ranges that parse and reach the target, the smallest wins. If none qualifies, bestRange
            // stays 0 and an empty string is returned, so the current range is kept.
            float target = (float) (refValue * 1.1);
            foreach (string str in lstRand)
            {
                float range;
                // bestRange == 0 marks that no candidate has been taken yet. Entries that do not parse
                // as float are skipped.
                if (((float.TryParse(str, out range) && (range >= target)) && ((bestRange == 0f) || (range < bestRange))))
                {
                    bestRange = range;
                }
            }
            return (bestRange == 0f) ? "" : bestRange.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void HideWatiWindow()
        {
            // BeginInvoke queues the hide on the window's thread without waiting for it.
            m_WaitWindow.Dispatcher.BeginInvoke(new Action(() =>
            {
                m_WaitWindow.HideEx();
            }), new object[0]);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StartAutoRandProcess(IMainController mainController)
        {
            // Continuous sampling is required. Otherwise a message box is shown over the main
            // window and nothing else happens.
            if (!mainController.GetOnLineGroupChannelManage().IsContinueSample())
            {
                MessageBox.Show(Application.Current.MainWindow, MultiLanguage.GetText(0x1c84), MultiLanguage.GetText(0x6e3), MessageBoxButton.OK);
                return;
            }
            CheckWaitWindow();
            CheckTimer();
            List<HardChannel> analogChannels = GetAnalogChannels(mainController);
            if (analogChannels != null)
            {
                if (analogChannels.Count == 0)
                {
                    return;
                }
                // Blocks until CreateWaitWindow has assigned m_WaitWindow on its thread, because
                // ShowWaitWindowAndSetSize and ShowTip dereference it.
                resetSplashCreated.WaitOne();
                ShowWaitWindowAndSetSize();
                // The current coefficient types are saved before this first pass writes 0 for
                // every channel along with index 0 of each select list.
                m_lstCoiefType = (from s in analogChannels select s.m_nUseCoiefType).ToList<int>();
                List<string> lstFullRand = GetDefaultMaxRand(mainController, analogChannels);
                List<int> lstCoiefType = new List<int>();
                for (int i = 0; i < analogChannels.Count; i++)
                {
                    lstCoiefType.Add(0);
                }
                SetAutoRand(mainController, analogChannels, lstFullRand, lstCoiefType);
                StartCheckTimer(mainController, analogChannels);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetAutoRand(IMainController mainController, List<HardChannel> lstHardChannel, List<string> lstFullRand, List<int> lstCoiefType)
        {
            IHardWareCtrl hardWareCtrl = mainController.GetHardWareCtrl();
            try
            {
                // Sampling is stopped before any parameter changes. Exceptions are swallowed, so
                // the caller goes on, and ForceScopeSample in finally runs even if a step throws.
                mainController.StopSample(false);
                ShowTip(MultiLanguage.GetText(0x1c82));
                SetMaxRand(mainController, lstHardChannel, lstFullRand);
                Thread.Sleep(500);
                // Coefficient types, written as parameter 0x5b, are applied only when the list
                // matches the channel count one to one. Otherwise only the values, balance and
                // clear-zero steps run.
                if (lstCoiefType.Count == lstHardChannel.Count)
                {
                    for (int i = 0; i < lstHardChannel.Count; i++)
                    {
                        Channel_Key hardWare = new Channel_Key(lstHardChannel[i]);
                        hardWareCtrl.ModifyParam(hardWare, 0x5b, lstCoiefType[i].ToString(), false, true);
                    }
                }
                ShowTip(MultiLanguage.GetText(0x1b5f));
                hardWareCtrl.AllChnBalance();
                // A 500 ms pause separates balancing from clearing zero, as it separates the value
                // change from the steps after it.
                Thread.Sleep(500);
                ShowTip(MultiLanguage.GetText(0x1b62));
                hardWareCtrl.AllChnClearZero(false);
            }
            catch
            {
            }
            finally
            {
                ShowTip("");
                mainController.ForceScopeSample();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetMaxRand(IMainController mainController, List<HardChannel> lstHardChannel, List<string> lstFullRand)
        {
            // Does nothing for a null or empty channel list. lstFullRand is indexed by i, so it
            // needs at least as many entries as lstHardChannel.
            if ((lstHardChannel != null) && (lstHardChannel.Count != 0))
            {
                IHardWareCtrl hardWareCtrl = mainController.GetHardWareCtrl();
                List<Channel_Key> lstSetupHardWare = new List<Channel_Key>();
                ShowTip(MultiLanguage.GetText(0x1b63));
                try
                {
                    // The edits are bracketed by FireParamPreChange and FireParamChanged. If any
                    // step throws, ResetParamChangeStatus is called instead and the exception is
                    // not rethrown.
                    hardWareCtrl.FireParamPreChange();
                    for (int i = 0; i < lstHardChannel.Count; i++)
                    {
                        HardChannel channel = lstHardChannel[i];
                        string str = lstFullRand[i];
                        if (!string.IsNullOrEmpty(str))
                        {
                            Channel_Key item = new Channel_Key(channel);
                            hardWareCtrl.ModifyParam(item, 5, str, false, true);
                            lstSetupHardWare.Add(item);
                        }
                    }
                    hardWareCtrl.FireParamChanged();
                    ShowTip(MultiLanguage.GetText(0x1b64));
                    // Only channels that received a non-empty value are passed to SetupHardWare,
                    // and the call is skipped when none did.
                    if (lstSetupHardWare.Count != 0)
                    {
                        hardWareCtrl.SetupHardWare(lstSetupHardWare);
                    }
                }
                catch
                {
                    hardWareCtrl.ResetParamChangeStatus();
                }
                finally
                {
                    mainController.HideTip();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ShowTip(string strTip)
        {
            // Invoke waits until the tip is set on the window's thread, so each tip appears before
            // the step that follows it starts.
            m_WaitWindow.Dispatcher.Invoke(new Action(() =>
            {
                m_WaitWindow.SetTip(strTip);
            }), new object[0]);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ShowWaitWindowAndSetSize()
        {
            // The main window's bounds are read on the calling thread and copied into locals. The
            // lambda runs on the wait window's thread, which cannot access the main window's
            // properties.
            Window mainWindow = Application.Current.MainWindow;
            double height = mainWindow.Height;
            double width = mainWindow.Width;
            double left = mainWindow.Left;
            double top = mainWindow.Top;
            m_WaitWindow.Dispatcher.BeginInvoke(new Action(() =>
            {
                m_WaitWindow.Height = height;
                m_WaitWindow.Width = width;
                m_WaitWindow.Left = left;
                m_WaitWindow.Top = top;
                m_WaitWindow.ShowEx();
            }), new object[0]);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void StartCheckTimer(IMainController mainController, List<HardChannel> lstHardChannel)
        {
            ThreadParam item = new ThreadParam();
            item.m_MainController = mainController;
            IAnalysisTime onlineAnalysisTime = mainController.GetOnlineAnalysisTime() as IAnalysisTime;
            // Only channels for which GetSignalBaseHardChannel returns a signal enter ThreadParam,
            // which keeps its two lists aligned by index.
            foreach (HardChannel channel in lstHardChannel)
            {
                Signal signalBaseHardChannel = onlineAnalysisTime.GetSignalBaseHardChannel(channel);
                if (signalBaseHardChannel != null)
                {
                    item.m_lstHardChannel.Add(channel);
                    item.m_lstSignal.Add(signalBaseHardChannel);
                }
            }
            // If no channel has an online signal, the saved coefficient types are restored, the
            // window is hidden and CompletedEvent is raised, because the timer never starts.
            if (item.m_lstSignal.Count == 0)
            {
                // Every value is "", so SetMaxRand changes no channel's value, and only the
                // coefficient types, balance and clear-zero are applied.
                SetAutoRand(mainController, lstHardChannel, lstHardChannel.Select(c => "").ToList<string>(), m_lstCoiefType);
                HideWatiWindow();
                if (CompletedEvent != null)
                {
                    CompletedEvent();
                }
            }
            else
            {
                // waitSeconds matches the two seconds of samples that CalAndSetRand reads.
                m_Timer.Tag = item;
                float waitSeconds = 2f;
                ShowTip(string.Format(MultiLanguage.GetText(0x1c83), waitSeconds));
                m_Timer.Interval = TimeSpan.FromSeconds((double) waitSeconds);
                m_Timer.Start();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void StartCreateWaitWindowThread()
        {
            // WPF windows need an STA thread, and IsBackground keeps this thread from holding the
            // process open.
            Thread thread = new Thread(new ThreadStart(AutoRand.CreateWaitWindow));
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Timer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Stopped first so each run ticks once. Any exception from measuring is swallowed,
                // and the window is hidden and CompletedEvent raised either way.
                m_Timer.Stop();
                CalAndSetRand(m_Timer.Tag as ThreadParam);
            }
            catch
            {
            }
            finally
            {
                HideWatiWindow();
                if (CompletedEvent != null)
                {
                    CompletedEvent();
                }
            }
        }

        /// <summary>
        /// Input for the tick: channels and their signals as parallel lists, plus the controller.
        /// </summary>
        internal sealed class ThreadParam
        {
            public List<HardChannel> m_lstHardChannel = new List<HardChannel>();
            public List<Signal> m_lstSignal = new List<Signal>();
            public IMainController m_MainController;
        }
    }
}
