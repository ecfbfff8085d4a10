/*
 * Plugs the spectrum-based modal identification into a host shell through IModalIdentifyCommon,
 * exposing two pages keyed by the command IDs in CmdSupported. Init must run first: it creates
 * both views and clears the remembered item, and SetData then builds an AcsViewModel from the
 * current modal data and binds it to both views. FindPage and OnProcessToolButton map the same
 * command IDs onto the two views, and Release tears down the views and the view model.
 */
using System;
using System.Windows.Controls;
using Algorithm;
using PelviFen;
using Display;
using Common;

namespace MilaRix
{
    public class ModalIDAcs : IModalIdentifyCommon
    {
        private AcsFFTView m_acsFFTView;
        private AcsSelectionView m_acsSelectionView;
        private AcsViewModel m_acsViewModel;
        private string m_item;

        /// <summary>
        /// Decides the algorithm code handed to AcsViewModel: 1 when true, 0 when false, which
        /// changes the spectrum rows it reads.
        /// </summary>
        public bool IsTransrate { get; set; }

        public ForceType TypeID
        {
            get { return ForceType.NOMEASURE_FORCE; }
        }

        public string[] CmdSupported
        {
            get
            {
                return
                    new string[]
                    {
                        "ModalIndentifyFFTAnalysis",
                        "ModalIndentifySelFreqAnalysis"
                    };
            }
        }

        /// <summary>
        /// A null or empty button ID falls back to the FFT page. An unknown ID returns that ID with
        /// selectedUI null. Resetting m_item guarantees that the next SetData rebuilds the view
        /// model.
        /// </summary>
        public string Init(string selectedButtonID, out UserControl selectedUI)
        {
            m_acsFFTView = new AcsFFTView();
            m_acsSelectionView = new AcsSelectionView();
            m_item = null;

            var id = string.IsNullOrEmpty(selectedButtonID) ? "ModalIndentifyFFTAnalysis" : selectedButtonID; ;
            switch (id)
            {
                case "ModalIndentifyFFTAnalysis":
                    selectedUI = m_acsFFTView;
                    break;
                case "ModalIndentifySelFreqAnalysis":
                    selectedUI = m_acsSelectionView;
                    break;
                default:
                    selectedUI = null;
                    break;
            }
            return id;
        }

        /// <summary>
        /// Unlike Init, an unknown command ID throws NotSupportedException instead of returning
        /// null.
        /// </summary>
        public UserControl FindPage(string cmdID)
        {
            UserControl control = null;

            switch (cmdID)
            {
                case "ModalIndentifyFFTAnalysis":
                    control = m_acsFFTView;
                    break;
                case "ModalIndentifySelFreqAnalysis":
                    control = m_acsSelectionView;
                    break;

                default:
                    throw new NotSupportedException();
            }

            return control;
        }

        /// <summary>
        /// Repeating the same item keeps the existing view model and its results. Otherwise a fresh
        /// view model replaces the old one without calling its Release, and a missing modal-data
        /// entry yields an empty signal list.
        /// </summary>
        public void SetData(string item)
        {
            if (m_item == item)
            {
                return;
            }
            m_item = item;
            var modalData = ModelService.ST.ModalData.GetCurSelModalData(TypeID);
            m_acsViewModel = new AcsViewModel(modalData == null ? null : modalData.Data.Signals, IsTransrate ? 1 : 0);
            m_acsFFTView.DataContext = m_acsViewModel;
            m_acsSelectionView.DataContext = m_acsViewModel;
        }

        /// <summary>
        /// Returns false, leaving info untouched, for commands this module does not handle, so the
        /// caller can try other handlers.
        /// </summary>
        public bool OnProcessToolButton(DHControlInfo info, IBaseWindow baseWindow)
        {
            var control = true;
            switch (info.CmdID)
            {
                case "ModalIndentifyFFTAnalysis":
                    info.IsSelected = true;
                    baseWindow.ShowControl(m_acsFFTView);
                    break;
                case "ModalIndentifySelFreqAnalysis":
                    info.IsSelected = true;
                    baseWindow.ShowControl(m_acsSelectionView);
                    break;

                default:
                    control = false;
                    break;
            }

            return control;
        }

        /// <summary>
        /// Null checks let Release run more than once, or before Init.
        /// </summary>
        public void Release()
        {
            if (null != m_acsFFTView)
            {
                m_acsFFTView.Release();
                m_acsFFTView = null;
            }

            if (null != m_acsSelectionView)
            {
                m_acsSelectionView.Release();
                m_acsSelectionView = null;
            }

            if (null != m_acsViewModel)
            {
                m_acsViewModel.Release();
                m_acsViewModel = null;
            }
        }

        /// <summary>
        /// Requires Init to have created both views.
        /// </summary>
        public void SetStyleParamter(StyleParamter paramter)
        {
            m_acsFFTView.SetStyleParamter(paramter);
            m_acsSelectionView.SetStyleParamter(paramter);
        }
    }
}
