/*
 * Opens the settings dialog for one math group. The group's GroupType integer picks which IMath
 * window to build, and that window is initialized with the group, lookup, project and link flag,
 * then given the optional source signal. It is shown modally over the main window with theme
 * resources merged in, and it is asked to write its settings back to the group when it reports
 * that a change is needed. The group's m_IsUpdate flag is reset at the start and returned at the
 * end, and the window is disposed afterwards when it implements IDisposable.
 */
using System;
using System.Windows;
using FenbeVel;

namespace Algorithm
{
    /// <summary>
    /// 文件说明：显示算法设置窗口
    /// </summary>
    class ShowMathSetupWindow
    {
        /// <summary>
        /// 数学运算的具体实例化
        /// </summary>
        /// <param name="group">组指针</param>
        /// <param name="iLookupSignal">查找信号</param>
        /// <param name="sourceSignal">源数据</param>
        /// <returns>打开子窗口</returns>
        public static bool ShowChildWindow(Group group, ILookupSignal iLookupSignal, IProject iProject, Signal sourceSignal = null, bool isConsiderLink = false)
        {
            // Without a group or a lookup nothing can be initialized, so a warning box is shown
            // and false is returned before m_IsUpdate is touched.
            if (group == null || iLookupSignal == null)
            {
                DHMsgBox.Show(250, DHMsgBoxIcon.Warning, null, false, 9);
                return false;
            }

            // Cleared before anything else so the result reflects only this call; an unmatched
            // GroupType therefore returns false.
            group.m_IsUpdate = false;
            IMath mathWindow = null;
            // Each GroupType value maps to exactly one window class; for example, a group of type
            // 4 gets an FFTWindow and type 14 an SRSWindow.
            switch (group.GroupType)
            {
                case 0:
                    mathWindow = new VirtualWindow();
                    break;
                case 1:
                    mathWindow = new IntegralWindow();
                    break;
                case 2:
                    mathWindow = new DifferentialWindow();
                    break;
                case 3:
                    mathWindow = new YBHWindow();
                    break;
                case 4:
                    mathWindow = new FFTWindow();
                    break;
                case 5:
                    mathWindow = new OctaveWindow();
                    break;
                case 6:
                    mathWindow = new DensityWindow();
                    break;
                case 7:
                    mathWindow = new RainFlowWindow();
                    break;
                case 8:
                    mathWindow = new FilterWindow();
                    break;
                case 9:
                    mathWindow = new StatisticWindow();
                    break;
                case 10:
                    mathWindow = new CorrelationWindow();
                    break;
                case 11:
                    mathWindow = new CepstrumWindow();
                    break;
                case 12:
                    mathWindow = new WindTunnelWindow();
                    break;
                case 13:
                    mathWindow = new SweptWindow();
                    break;
                case 14:
                    mathWindow = new SRSWindow();
                    break;
                case 15:
                    mathWindow = new ImpersonateWindow();
                    break;
                case 16:
                    mathWindow = new HeatFlowWindow();
                    break;
                case 17:
                    mathWindow = new DistortionWindow();
                    break;
                case 18:
                    mathWindow = new TorqueWindow();
                    break;
                case 19:
                    mathWindow = new ShaftPowerWindow();
                    break;
                case 20:
                    mathWindow = new ReSampleWindow();
                    break;
                case 21:
                    mathWindow = new RemainStressWindow();
                    break;
                case 22:
                    mathWindow = new StressCompositionWindow();
                    break;
                case 23:
                    mathWindow = new FourierWindow();
                    break;
                case 24:
                    mathWindow = new ThreeDirectionWindow();
                    break;
                case 25:
                    mathWindow = new CycleCounterWindow();
                    break;
                case 26:
                    mathWindow = new StatusLineWindow();
                    break;
                case 27:
                    mathWindow = new PulseWindow();
                    break;
                case 28:
                    mathWindow = new OverLimitWindow();
                    break;
                case 29:
                    mathWindow = new PeakValueWindow();
                    break;
                case 30:
                    mathWindow = new AlarmWindow();
                    break;
                case 31:
                    mathWindow = new SweepFreqWindow();
                    break;
                case 32:
                    mathWindow = new HPWindow();
                    break;
                case 33:
                    mathWindow = new SimulateSpeedWindow();
                    break;
                case 34:
                    mathWindow = new EnvelopeWindow();
                    break;
                case 35:
                    mathWindow = new YBDataWindow();
                    break;
                case 37:
                    mathWindow = new FreqDomainIntegralWindow();
                    break;
                case 38:
                    mathWindow = new AESaveSetWindow();
                    break;
                case 39:
                    mathWindow = new SmoothFilterWindow();
                    break;
                case 40:
                    mathWindow = new SpeedAndMileageWindow();
                    break;
                case 41:
                    mathWindow = new PulseShaftPowerWindow();
                    break;
                case 42:
                    mathWindow = new ShaftPowerDivWindow();
                    break;
                case 43:
                    mathWindow = new FreqDomainDifferentialWindow();
                    break;
                case 44:
                    mathWindow = new FreqCharacterWindow();
                    break;
                case 45:
                    mathWindow = new ShearWaveSpeedWindow();
                    break;
                case 46:
                    mathWindow = new DataBaseWindow();
                    break;
                case 47:
                    mathWindow = new FreqDatasClearWindow();
                    break;
                case 49:
                    mathWindow = new FallFilterWindow();
                    break;
                case 50:
                    mathWindow = new InjectionWindow();
                    break;
                // Any value without a case, such as 36 or 48, leaves mathWindow null.
                default:
                    break;
            }

            if (mathWindow == null)
                return group.m_IsUpdate;

            // Init is called before SetInputSignal, so the input signal, which may be null by
            // default, is handed to a window that has already received its group, lookup and
            // project.
            mathWindow.Init(group, iLookupSignal, iProject, isConsiderLink);
            mathWindow.SetInputSignal(sourceSignal);

            // Captured before the try so the finally block can dispose the window whether or not
            // showing it throws.
            IDisposable disposable = mathWindow as IDisposable;
            try
            {
                // Only an IMath that is also a WPF Window is shown; any other is initialized but
                // neither shown nor asked for its settings.
                Window window = mathWindow as Window;
                if (window != null)
                {
                    // Setting the owner keeps the dialog on top of the main window.
                    window.Owner = Application.Current.MainWindow;
                    // Two theme dictionaries from the theming assembly are merged into the
                    // window's resources so its controls can resolve the shared assets and window
                    // styles.
                    window.Resources.MergedDictionaries.Add(
                    new ResourceDictionary()
                    {
                        Source =
                        new Uri("/LORDELIX.Theming;component/Source/DHAssets.xaml", System.UriKind.Relative)
                    }
                    );
                    window.Resources.MergedDictionaries.Add(
                    new ResourceDictionary()
                    {
                        Source =
                        new Uri("/LORDELIX.Theming;component/Source/DHWindowStyles.xaml", System.UriKind.Relative)
                    }
                    );
                    // ShowDialog blocks until the user closes the window, so IsNeedSet is checked
                    // only after the dialog has finished.
                    window.ShowDialog();
                    // Settings are written to the group only when the window reports that they are
                    // needed; otherwise this method leaves the group's parameters untouched.
                    if (mathWindow.IsNeedSet())
                        mathWindow.SetGroupParam();
                }
            }
            finally
            {
                if (disposable != null)
                    disposable.Dispose();
            }
            // The flag is returned as it stands after the dialog and SetGroupParam, so the caller
            // learns whether the group was updated.
            return group.m_IsUpdate;
        }
    }
}
