/*
 * Hosts a MainPanel for a project and links a shared LoadingModel and DataMgr to the chat returned
 * by GetChat and to the panel's collection view. Init must run before the selection methods,
 * because it creates the data manager that RefreshCommonChart reads. When the chat is a
 * LoadingChat, Init also primes block processing and sends the initial signal selection. Both
 * ChangeSelectLine overloads look up signals through the signal query and send a select command to
 * m_Chat. They then redraw the preview chart held in the first child of the collection view's
 * signal grid.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Algorithm;
using Display;
using PreviewControl;
using ViewControl.Views;
namespace ViewControl
{
    public class LoadingControl : WpfControl
    {
        public MainPanel MainPanel;
        private LoadingModel loading;
        private DataMgr m_DataMgr;
        public MultiBlockProcessData m_BlockData;
        private IContainer components;
        public LoadingControl(IProject project)
            : base()
        {
            m_BlockData = new MultiBlockProcessData();
            loading = new LoadingModel();
            // Content and the MainPanel field point to the same new panel, so later code reaches
            // the panel's views through the field.
            this.Content = MainPanel = new MainPanel(project);
        }
        /// <summary>
        /// Each call replaces WorkingData and ZeroData with empty collections. The DataMgr is
        /// created only on the first call and reused afterwards, so the chat, the model and the
        /// view keep sharing one instance.
        /// </summary>
        public void Init()
        {
            loading.LoadParamModel.WorkingData = new ObservableCollection<Working>();
            loading.LoadParamModel.ZeroData = new List<SignalData>();
            Chat chat = GetChat();
            if(m_DataMgr == null)
            {
                m_DataMgr = DataMgr.CreateDataMgr();
            }
            // Only a LoadingChat receives the model, the data manager and the online signal query;
            // any other chat gets none of them and no block or selection setup, though the model
            // and view are still wired below.
            if (chat is LoadingChat)
            {
                (chat as LoadingChat).m_Loading = loading;
                (chat as LoadingChat).m_DataMgr = m_DataMgr;
                (chat as LoadingChat).m_OnlineSignalQuery = m_OnlineSignalQuery;
                // Block processing is configured before the initial selection command is sent.
                InitMultiBlock(chat as LoadingChat);
                InitSelectedSignal(chat as LoadingChat);
            }
            loading.m_DataMgr = m_DataMgr;
            MainPanel.Loading = loading;
            // InitUI receives the same model and data manager instance that the chat was given.
            MainPanel.collectionView.InitUI(loading,m_DataMgr);
        }
        /// <summary>
        /// Toggles one signal: the command is 3 when its serial number is not yet in
        /// m_SelSignalSerial and 4 when it is, and only the first case shows the wait cursor. With
        /// no signal query set it returns without sending anything.
        /// </summary>
        public override void ChangeSelectLine(SignalInfo signainfo)
        {
            if (m_SignalQuery == null)
            {
                return;
            }
            Algorithm.Signal signal = m_SignalQuery.FindSignal(signainfo.RunSerialNumber, signainfo.SignalType,signainfo.SerialNumber);
            int cmd = 3;
            bool isAlreadySelect = Array.Exists(m_SelSignalSerial, F => F == signainfo.SerialNumber);
            if (isAlreadySelect)
            {
                cmd = 4;
            }
            ExtFun.SendCmd(m_Chat, cmd, signal, null);
            if (cmd == 3)
            {
                SetProjectCursor(CURSOR_TYPE.CURSOR_WAIT);
            }

            // The chart is rebuilt from the data manager's signal list after the command is sent,
            // so this relies on Init having created m_DataMgr.
            RefreshCommonChart(MainPanel.collectionView.signalGrid.Children[0] as WindowsFormsHost);
        }
        /// <summary>
        /// Expects a WindowsFormsHost whose child is a CommonPreview. It unwraps each WpfSignal
        /// held by the data manager to its Algorithm.Signal and passes the whole list with true.
        /// </summary>
        private void RefreshCommonChart(WindowsFormsHost host)
        {
            CommonPreview common=host.Child as CommonPreview;
            List<WpfSignal> lstSignal = m_DataMgr.GetSignals();
            List<Algorithm.Signal> lstSignalparam = new List<Algorithm.Signal>();
            foreach(WpfSignal v in lstSignal)
            {
                lstSignalparam.Add(v.m_Signal);
            }
            common.ChangeSelectLine(lstSignalparam,true);
        }
        /// <summary>
        /// Sends one batched select command for all signals found. Entries whose lookup returns
        /// null are dropped, and a signal listed twice keeps the run number of its last occurrence.
        /// Nothing is sent for a null or empty list or when m_Chat is null.
        /// </summary>
        public override void ChangeSelectLine(List<SignalInfo> lstSignalInfo, bool bAdd)
        {
            if (lstSignalInfo == null || lstSignalInfo.Count == 0 || m_Chat == null)
            {
                return;
            }
            Dictionary<Algorithm.Signal, string> addDictSignal = new Dictionary<Algorithm.Signal, string>();
            for (int i = 0; i < lstSignalInfo.Count; i++)
            {
                SignalInfo sigInfo = lstSignalInfo[i];
                string strRunSerialNumber = sigInfo.RunSerialNumber;
                Algorithm.Signal sig = m_SignalQuery.FindSignal(strRunSerialNumber, sigInfo.SignalType, sigInfo.SerialNumber);
                if (sig != null)
                {
                    if (addDictSignal.ContainsKey(sig))
                    {
                        addDictSignal[sig] = strRunSerialNumber;
                    }
                    else
                    {
                        addDictSignal.Add(sig,strRunSerialNumber);
                    }
                }
            }
            ExtFun.SendCmd(m_Chat, (int)CmdTypes.CMD_SELECTSIGNALTRENDINFOSAMPLE, addDictSignal, bAdd);
            RefreshCommonChart(MainPanel.collectionView.signalGrid.Children[0] as WindowsFormsHost);
        }
        #region 在线多通道数据处理
        /// <summary>
        /// Points the chat's block processing at the online signals matching the item list {1};
        /// when none are found, block processing is left untouched.
        /// </summary>
        private void InitMultiBlock(LoadingChat chat)
        {
            List<Algorithm.Signal> lstsignal = new List<Algorithm.Signal>();
            List<int> itemsig = new List<int>() { 1};
            m_OnlineSignalQuery.FindSignal(itemsig, ref lstsignal, true, false);
            if (lstsignal.Count == 0)
            {
                return;
            }
            chat.m_BlockProcess.SetSourceSignal(lstsignal);
            chat.m_BlockProcess.Reset();
            // Buffer length is half a second of samples at the first signal's rate, truncated:
            // 1000 Hz gives 500 and 25.6 Hz gives 12.
            int nBufferLen = (int)(lstsignal[0].GetSampleFreq() * 0.5f);
            chat.m_BlockProcess.SetWrapInfo(nBufferLen, 0, 1, false);
        }

        /// <summary>
        /// Sends the same online signals as an initial selection, each mapped to the fixed run
        /// number string, through m_Chat rather than the chat argument, with add set to true.
        /// </summary>
        private void InitSelectedSignal(LoadingChat chat)
        {
            List<Algorithm.Signal> lstsignal = new List<Algorithm.Signal>();
            List<int> itemsig = new List<int>() { 1 };
            m_OnlineSignalQuery.FindSignal(itemsig, ref lstsignal, true, false);
            if (lstsignal.Count > 0)
            {
                Dictionary<Algorithm.Signal, string> dictSignal = new Dictionary<Algorithm.Signal, string>();
                for (int i = 0; i < lstsignal.Count; i++)
                {
                    SignalInfo signalInfo = new SignalInfo(lstsignal[i]);
                    string strOnlineRunNo = "OnLineRunSerialNumber";
                    if (dictSignal.ContainsKey(lstsignal[i]))
                    {
                        dictSignal[lstsignal[i]] = strOnlineRunNo;
                    }
                    else
                    {
                        dictSignal.Add(lstsignal[i], strOnlineRunNo);
                    }
                }
                ExtFun.SendCmd(m_Chat, (int)CmdTypes.CMD_SELECTSIGNALTRENDINFOSAMPLE, dictSignal, true);
            }
        }
        #endregion

        /// <summary>
        /// The components container is disposed only on an explicit dispose, then the base class
        /// finishes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }

}
