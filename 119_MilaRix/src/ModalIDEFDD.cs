/*
 * Hosts four views for one modal-identification analysis: spectrum, parameter identification,
 * correlation and damping validation. Init builds all four views and returns the one matching the
 * selected button. SetData then gives every view one shared EFDDViewModel and subscribes the
 * correlation and damping views to its FreqParameterChanged event, so changing a frequency redraws
 * both charts. FindPage and OnProcessToolButton look up views by command ID. Release unsubscribes
 * those handlers, releases each view and sets it to null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ObdeVio;
using Display;
using PelviFen;
using Common;

namespace MilaRix
{
    public class ModalIDEFDD : PelviFen.IModalIdentifyCommon
    {

        /// <summary>
        /// Every method below uses these four views without creating them, so Init must run first,
        /// and must run again after Release.
        /// </summary>
        private FFTView m_fftView;
        private ParamIdView m_paramIdView;
        private CorrelationView m_correlationView;
        private DumpingValidView m_dampingValidView;
        /// <summary>
        /// Item from the last SetData call, compared on the next call to skip a reload.
        /// </summary>
        private string m_item;


        public PelviFen.ForceType TypeID
        {
            // Always the same force type; SetData uses it to fetch the currently selected modal
            // data.
            get { return PelviFen.ForceType.NOMEASURE_FORCE; }
        }

        #region IModalIdentifyCommon成员

        /// <summary>
        /// 获取算法支持的命令
        /// </summary>
        public string[] CmdSupported
        {
            // Returns a new array on each call, holding the same four IDs that the switches below
            // accept.
            get { return new string[] { "ModalIndentifyFFTAnalysis", "ModalIndentifyModalIdenAnalysis", "ModalIndentifyCorrelationAnalysis", "ModalIndentifyDumpAnalysis", }; }
        }

        /// <summary>
        /// 初始化算法界面
        /// 算法界面放在M_UserControlContent中
        /// </summary>
        public string Init(string selectedButtonID, out UserControl selectedUI)
        {
            m_fftView = new FFTView();
            m_paramIdView = new ParamIdView();
            m_correlationView = new CorrelationView();
            m_dampingValidView = new DumpingValidView();

            // A null or empty ID falls back to the FFT view, and the ID actually used is returned.
            string buttonId = string.IsNullOrEmpty(selectedButtonID) ? "ModalIndentifyFFTAnalysis" : selectedButtonID;
            switch (buttonId)
            {
                case "ModalIndentifyFFTAnalysis":
                    selectedUI = m_fftView;
                    break;
                case "ModalIndentifyModalIdenAnalysis":
                    selectedUI = m_paramIdView;
                    break;
                case "ModalIndentifyCorrelationAnalysis":
                    selectedUI = m_correlationView;
                    break;
                case "ModalIndentifyDumpAnalysis":
                    selectedUI = m_dampingValidView;
                    break;
                // An unknown ID yields no UI, but that ID is still returned to the caller.
                default: selectedUI = null; break;
            }
            return buttonId;
        }

        /// <summary>
        /// 获取Page
        /// </summary>
        public UserControl FindPage(string cmdID)
        {
            UserControl uc = null;
            switch (cmdID)
            {
                case "ModalIndentifyFFTAnalysis":
                    uc = m_fftView;
                    break;
                case "ModalIndentifyModalIdenAnalysis":
                    uc = m_paramIdView;
                    break;
                case "ModalIndentifyCorrelationAnalysis":
                    uc = m_correlationView;
                    break;
                case "ModalIndentifyDumpAnalysis":
                    uc = m_dampingValidView;
                    break;
                // Unlike Init, an unknown ID here throws instead of returning null.
                default: throw new NotSupportedException();
            }
            return uc;
        }

        public void Release()
        {
            // Removes the handlers that SetData attached, before the views themselves are
            // released.
            if (m_correlationView != null && m_correlationView.VM != null)
            {
                m_correlationView.VM.FreqParameterChanged -= this.m_correlationView.OnFreqParameterChanged;
                m_dampingValidView.VM.FreqParameterChanged -= this.m_dampingValidView.OnFreqParameterChanged;
            }

            // Each view is released only if it exists and is then set to null, so a second Release
            // call does nothing.
            if (null != m_fftView)
            {
                m_fftView.Release();
                m_fftView = null;
            }
            if (null != m_paramIdView)
            {
                m_paramIdView.Release();
                m_paramIdView = null;
            }
            if (null != m_correlationView)
            {
                m_correlationView.Release();
                m_correlationView = null;
            }
            if (null != m_dampingValidView)
            {
                m_dampingValidView.Release();
                m_dampingValidView = null;
            }
        }

        /// <summary>
        /// 应用数据
        /// </summary>
        public void SetData(string item)
        {
            // The same item only counts as loaded if the FFT view already holds a view model;
            // otherwise data is loaded again even for a repeated item.
            if (item == m_item && m_fftView.DataContext is EFDDViewModel) return;// 如果两次选中同一条数据，无需重新加载数据
            m_item = item;
            ModalData data = PelviFen.ModelService.ST.ModalData.GetCurSelModalData(this.TypeID);
            // With no selected modal data, the view model is built with null signals instead of
            // failing.
            EFDDViewModel vm = new EFDDViewModel(data == null ? null : data.Data.Signals);
            this.m_fftView.DataContext = vm;
            this.m_paramIdView.DataContext = vm;
            this.m_correlationView.DataContext = vm;
            this.m_dampingValidView.DataContext = vm;
            // Both chart views redraw from the shared view model whenever a frequency parameter
            // changes.
            vm.FreqParameterChanged += this.m_correlationView.OnFreqParameterChanged;    // 刷新相关分析图
            vm.FreqParameterChanged += this.m_dampingValidView.OnFreqParameterChanged;   // 刷新模态阻尼图
        }

        /// <summary>
        /// 处理工具栏消息
        /// </summary>
        public bool OnProcessToolButton(Algorithm.DHControlInfo info, Common.IBaseWindow baseWindow)
        {
            bool ret = true;
            switch (info.CmdID)
            {
                case "ModalIndentifyFFTAnalysis":
                    info.IsSelected = true;
                    baseWindow.ShowControl(m_fftView);
                    break;
                case "ModalIndentifyModalIdenAnalysis":
                    info.IsSelected = true;
                    baseWindow.ShowControl(m_paramIdView);
                    break;
                case "ModalIndentifyCorrelationAnalysis":
                    info.IsSelected = true;
                    baseWindow.ShowControl(this.m_correlationView);
                    break;
                case "ModalIndentifyDumpAnalysis":
                    info.IsSelected = true;
                    baseWindow.ShowControl(this.m_dampingValidView);
                    break;

                // Returns false for unknown commands and leaves info.IsSelected unchanged.
                default: ret = false; break;
            }

            return ret;
        }

        #endregion

        /// <summary>
        /// 设置画布样式参数
        /// </summary>
        public void SetStyleParamter(Display.StyleParamter paramter)
        {
            // The same style parameters go to all four charts so they look the same.
            m_fftView.SetStyleParamter(paramter);
            m_paramIdView.SetStyleParamter(paramter);
            m_correlationView.SetStyleParamter(paramter);
            m_dampingValidView.SetStyleParamter(paramter);
        }
    }
}
