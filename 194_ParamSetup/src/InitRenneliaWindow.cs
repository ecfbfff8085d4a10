/*
 * Opens a modal parameter dialog for rotate-speed (rennelia) channels on behalf of other screens.
 * The entry point casts its four untyped arguments and stores them in static fields. It then
 * builds a dictionary with one view object per OriRotateSignal, keyed by serial number, and opens
 * QuaroLioWindow on the current signal's entry. Building each entry subscribes the signal's
 * CoordinateChanged so its display range follows coordinate edits. After the dialog closes,
 * DelEvent removes that handler from the listed signals that are TimeSignal.
 */
using System;
using System.Collections.Generic;
using Common;

using ParamSetupCommon;
using System.Windows;
using ParamSetupCommon.Rennelia;
using Algorithm;

using Channel;
using System.Windows.Data;
using System.Linq;

namespace ParamSetup
{
	public class InitRenneliaWindow
	{
		static Signal _currentSignal;
		static List<Signal> _LsSignal;
		static IMainController m_MainController;
		/// <summary>
		/// Keyed by GetSerialNumber. The coordinate handler searches this dictionary, so it is
		/// shared between the builder and the event callback.
		/// </summary>
		static Dictionary<string, WPFRennelia> WPFChannelDic;
		static AnalysisTime m_AnalysisTime = null;
		static IProcessChatEvent m_ProcessChatEvent;
		/// <summary>
		/// 该方法是为其他界面调用打开转速设置界面
		/// </summary>
		/// <param name="maincontroller"></param>
		/// <param name="lsSignal"></param>
		/// <param name="currentSignal"></param>
		/// <param name="processChatEvent"></param>
		public static void InitRenneliaChannelWindow(object maincontroller, object lsSignal, object currentSignal,object processChatEvent)
		{

			m_MainController = maincontroller as IMainController;

			_LsSignal = lsSignal as List<Signal>;

			_currentSignal = currentSignal as Signal;

			m_ProcessChatEvent = processChatEvent as IProcessChatEvent;

			// All four casts must succeed. If any argument has the wrong type, the method returns
			// without showing anything.
			if ((m_MainController != null) && (_LsSignal != null) && (_currentSignal != null) && (m_ProcessChatEvent != null))
			{
				// This is fetched before InitChannel because GetWPFChannel passes it to
				// CreateWPFRennelia.
				m_AnalysisTime = m_MainController.GetOnlineAnalysisTime() as AnalysisTime;

                WPFChannelDic = InitChannel();


				if (WPFChannelDic.Count > 0)
				{
					// The dialog opens only when the current signal's serial number was added,
					// which means it is a rotate signal.
					if (WPFChannelDic.ContainsKey(_currentSignal.GetSerialNumber()))
						OpenParamWindow(WPFChannelDic, WPFChannelDic[_currentSignal.GetSerialNumber()]);
				}
			}
		}

		private static void OpenParamWindow(Dictionary<string, WPFRennelia> dic, WPFRennelia channel)
		{
			// The view wraps every entry so the window can move between channels. MoveCurrentTo
			// starts it on the chosen one.
			ListCollectionView item = new ListCollectionView(dic.Values.ToList());
			item.MoveCurrentTo(channel);

			QuaroLioWindow window = new QuaroLioWindow();
			window.Owner = Application.Current.MainWindow;
			window.SetChannel(channel, m_MainController, item,m_ProcessChatEvent);
			window.ShowDialog();
			// ShowDialog blocks, so handlers are removed only after the user closes the window.
			DelEvent();
		}


		private static void DelEvent()
		{
			foreach (var lstem in _LsSignal)
			{
				if (lstem is TimeSignal)
				{
					(lstem as TimeSignal).CoordinateChanged -=
						new EventHandler<SignalEventArgs>(signal_CoordinateChanged);
				}
			}
		}

		/// <summary>
		/// 界面初始化和添加事件
		/// </summary>
		private static Dictionary<string, WPFRennelia> InitChannel()
		{
			Dictionary<string, WPFRennelia> dictionary = new Dictionary<string, WPFRennelia>();

			foreach (Signal signal in _LsSignal)
			{
				if (signal is OriRotateSignal)
				{
					// Dictionary.Add throws if two rotate signals share a serial number. A null
					// WPFRennelia from GetWPFChannel is still added under its key.
					dictionary.Add(signal.GetSerialNumber(), GetWPFChannel(signal as OriRotateSignal));
				}
			}

			return dictionary;
		}


		private static WPFRennelia GetWPFChannel(OriRotateSignal signal)
		{
			RenneliaChnAttri attri = signal.GetRenneliaAttri();
			// A signal without rennelia attributes gets no view object and no handler.
			if (attri == null)
				return null;

			// The hardware channel is found through a key copied field by field from the signal's
			// attributes.
			Channel.Channel_Key key;
			key = new Channel.Channel_Key(null);

			key.m_strIP = attri.m_MachineIP;
			key.m_nMacChnID = attri.m_MacChnID;
			key.m_nCellID = attri.m_MacCellID;
			key.m_nMachineID = attri.m_MachineID;
			key.m_nChannelID = attri.m_nChnID;

			key.m_nChannelStyle = attri.m_nChannelStyle;
			key.m_nChannelGroupID = attri.m_nChannelGroupID;

            ChannelGroup group;
            HardChannel channel;
            m_MainController.GetOnLineGroupChannelManage().GetChannel(key,out group,out channel);
            // The coordinate handler is attached only when a rennelia object is created, which keeps
            // the display range synced for exactly the listed channels.
            if (channel.IsRotateChn())
            {
                WPFRennelia rennelia = null;

                WPFRennelia.CreateWPFRennelia(m_MainController, m_AnalysisTime, channel, signal, out rennelia);

			// 追加信号的坐标改变时事件
			signal.CoordinateChanged +=
				new EventHandler<SignalEventArgs>(signal_CoordinateChanged);

                return rennelia;

            }
            
            

			// A channel that is not a rotate channel yields null and no handler.
			return null;
		}



		private static void signal_CoordinateChanged(object sender, SignalEventArgs e)
		{
			Signal signal = sender as Signal;
			// Linear search by serial number, stopping at the first match. For example, a
			// coordinate change on serial "S1" copies that signal's max and min coordinate values,
			// cast to float, into the "S1" entry.
			foreach (KeyValuePair<string, WPFRennelia> pair in WPFChannelDic)
			{
				if (pair.Key == signal.GetSerialNumber())
				{
					pair.Value.MaxShowScale = (float)signal.GetMaxCoordValue();
					pair.Value.MinShowScale = (float)signal.GetMinCoordValue();
					break;
				}
			}
		}

	}
}
