  /*
   * Shows one battery indicator per signal port and keeps their charge readings current from a
   * background thread. Reset asks the hardware for the ports of the current signal source,
   * rebuilds the indicators sorted by machine id, then starts the polling thread. That thread runs
   * every hardware read and UI change on the dispatcher, one port every three seconds. It ends
   * itself when the source type has no battery to show or when any read in a pass fails. A click
   * on any indicator restarts polling if no thread is alive, and starting a thread first stops the
   * one held in batteryThread.
   */
  using System;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Documents;
  using System.Windows.Ink;
  using System.Windows.Input;
  using System.Windows.Media;
  using System.Windows.Media.Animation;
  using System.Collections.Generic;
  using System.Threading;
  using System.Windows.Controls.Primitives;

  using ObdeVio;
  using DORVAREN.Demarcate;
  using DORVAREN.Demarcate.Properties;

  namespace DORVAREN.Demarcate
  {
    /// <summary>
    /// 电池容量
    /// </summary>
    public partial class BatteryControlView : UserControl
    {
      /// <summary>
      /// Indicators in display order; the polling thread walks this list, and Reset clears it only
      /// after stopping that thread.
      /// </summary>
      List<BatteryControl> m_lstBatteryModel;
      /// <summary>
      /// The single polling thread, or null once DisposeBatteryThread has stopped it.
      /// </summary>
      Thread batteryThread;
      public BatteryControlView()
      {
        InitializeComponent();
        m_lstBatteryModel = new List<BatteryControl>();
      }
      /// <summary>
      /// 重置视图
      /// </summary>
      public void Reset()
      {
        List<int> ports;
        int brate;
        bool isRead = DemarcateEnv.Instance.HardWare.GetSignalPortAndBoundRate((int)SignalSourceHelper.GetSignalSourceType(), out ports, out brate);
        // If the port lookup fails, the current indicators and thread are left as they are.
        if (false == isRead)
        {
          return;
        }
        // The old thread must be stopped before the list is cleared, since it enumerates
        // m_lstBatteryModel.
        DisposeBatteryThread();
        m_lstBatteryModel.Clear();
        spView.Children.Clear();
        foreach (int port in ports)
        {
          BatteryControl batteryControlModel = new BatteryControl(port);
          batteryControlModel.MouseLeftButtonDown += new MouseButtonEventHandler(battery_MouseLeftButtonDown);
          m_lstBatteryModel.Add(batteryControlModel);
        }
        m_lstBatteryModel.Sort(SortPort);
        m_lstBatteryModel.ForEach(F => spView.Children.Add(F));
        CreateBatteryThread(null, null);//首次重置控件时，创建线程
      }
      private int SortPort(BatteryControl control1, BatteryControl control2)
      {
        // Ascending machine id, so ids 3, 1, 2 display as 1, 2, 3; List.Sort is unstable, so equal
        // ids have no fixed order.
        if (control1.GetMachineId() > control2.GetMachineId())
        {
          return 1;
        }
        else if (control1.GetMachineId() < control2.GetMachineId())
        {
          return -1;
        }
        else
        {
          return 0;
        }
      }
      /// <summary>
      /// 电池单击事件
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      void battery_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
      {
        // Restarts polling only when it has stopped, for example after a failed read; a click
        // while it runs does nothing.
        if (null == batteryThread || !batteryThread.IsAlive)
        {
          CreateBatteryThread(null, null);
        }
      }
      /// <summary>
      /// 创建一个用来接收电池百分比的线程
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      void CreateBatteryThread(object sender, EventArgs e)
      {
        DisposeBatteryThread();
        batteryThread = new System.Threading.Thread(new ThreadStart(this.setBatteryStatus));
        // A background thread does not keep the process alive on exit.
        batteryThread.IsBackground = true;
        batteryThread.Name = MultiLanguage.GetText(35355);
        batteryThread.Start();
      }
      /// <summary>
      /// 状态监测线程
      /// </summary>
      public void setBatteryStatus()
      {
        SignalSourceType signalType;
        while (true)
        {
          signalType = SignalSourceHelper.GetSignalSourceType();
          // A negative source type skips the pass and asks again at once.
          if (signalType < 0)
          {
            continue;
          }
          int nBattery = 0;
          bool batteryRes = true;
          foreach (var item in m_lstBatteryModel)
          {
            BatteryControl control = item;
            switch (signalType)
            {
              case SignalSourceType.Agilent:
              case SignalSourceType.Unknown:
              case SignalSourceType.ChnSignal:
              case SignalSourceType.Inside:
                {
                  // These source types have no battery to show: every indicator is hidden and the
                  // return ends the thread.
                  this.Dispatcher.Invoke(new Action(() => m_lstBatteryModel.ForEach(c => c.Visibility = Visibility.Collapsed)));
                }
                return;
              default:
                {
                  bool bReturn = true;
                  // Invoke is synchronous, so nBattery and batteryRes are set before the loop goes
                  // on; the hardware read itself runs on the UI thread.
                  this.Dispatcher.Invoke(new Action(() =>
                    {
                      control.Visibility = Visibility.Visible;
                      try
                      {
                        bReturn = DemarcateEnv.Instance.HardWare.GetStrainSignalBattery(control.GetPort(), out nBattery);
                      }
                      catch (Exception)
                      {
                        bReturn = false;
                      }
                      batteryRes &= bReturn;
                      if (false == bReturn)
                      {
                        // A failed read shows zero and swaps the percentage display for the text
                        // block.
                        control.SetValidCount(0);
                        if (Visibility.Visible != control.textBlock.Visibility)
                        {
                          control.textBlock.Visibility = Visibility.Visible;
                          control.percentControl.Visibility = Visibility.Collapsed;
                        }
                      }
                      else
                      {
                        control.SetValidCount(nBattery);
                        control.percentControl.Foreground = Brushes.Black;
                        if (control.textBlock.Visibility != Visibility.Collapsed)
                        {
                          control.textBlock.Visibility = Visibility.Collapsed;
                          control.percentControl.Visibility = Visibility.Visible;
                        }
                      }
                    }));
                }
                break;
            }
            // The wait is per port, so a pass over four ports takes about twelve seconds.
            Thread.Sleep(3000);
          }
          // One failed port in a pass aborts this same thread; a click on an indicator starts a
          // new one.
          if (false == batteryRes)
          {
            try
            {
              batteryThread.Abort();
            }
            catch (Exception)
            {
            }
          }
        }
      }
      public void DisposeBatteryThread()
      {
        // The abort and the clearing of the field happen on the dispatcher; the 300 ms sleep gives
        // the aborted thread time to end before the field is set to null, and any exception is
        // swallowed.
        this.Dispatcher.Invoke(new Action(() =>
          {
            try
            {
              if (batteryThread != null && batteryThread.IsAlive)
              {
                batteryThread.Abort();
                Thread.Sleep(300);
                batteryThread = null;
              }
            }
            catch (Exception)
            {
            }
          }));
      }
    }
  }
