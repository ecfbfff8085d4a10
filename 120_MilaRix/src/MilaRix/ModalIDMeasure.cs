/*
 * Drives the modal identification module: the method name kept in Util.ModalID decides which views
 * are created, which menu commands exist and which view each command shows. Init disposes the
 * previous views, creates the set for the current flags through InitPage and returns the command
 * to open. SetData loads the modal data for the chosen item and pushes it to each created view,
 * while OnProcessToolButton switches the shown view and reapplies the style. Views the current
 * method does not use are set to null, so lookups for their commands return null.
 */
using PelviFen;
using Display;
using Algorithm;
using Common;
using System.Windows.Controls;

namespace MilaRix
{
    /// <summary>
    ///     <para>模态分析ModalIndentifyAnalysis</para>
    /// </summary>
    public class ModalIDMeasure : IModalIdentifyCommon
    {
        Display.StyleParamter m_Paramter;
        LineCountView lineCountView = null;
        SelectFreqList selectFreqList = null;
        StabileImageView stabileImageView = null;
        FRFSView frfsView = null;
        ModalFDView fdView = null;
        /// <summary>
        /// Only the OPPolyLSCF method name maps to NOMEASURE_FORCE; any other value maps to
        /// MEASUER_FORCE.
        /// </summary>
        public ForceType TypeID
        {
            get
            {
                return this.AnalysisMethod == "ModalIndentifyOPPolyLSCFModuleAnalysis" ? ForceType.NOMEASURE_FORCE : ForceType.MEASUER_FORCE;
            }
        }

        /// <summary>
        /// Last item passed to SetData; a repeated item is ignored until DisposeControl clears
        /// this.
        /// </summary>
        string m_item = "";

        /// <summary>
        /// 获得支持的菜单列表。
        /// 如果应用重写了该函数，种类菜单将按照重写的方法中定义的菜单数量为准
        /// </summary>
        public string[] CmdSupported
        {
            get
            {
                return SuportMenu();
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="selectedButtonID">选中菜单的CMDID</param>
        /// <param name="selectedUI">选中的界面内容</param>
        /// <returns>返回的CMDID</returns>
        public string Init(string selectedButtonID, out UserControl selectedUI)
        {
            // Previous views are disposed before new ones replace them.
            DisposeControl();
            // selectedButtonID is replaced with the method's default command when it is null or
            // empty.
            selectedUI = InitPage(ref selectedButtonID);
            return selectedButtonID;
        }

        /// <summary>
        /// 根据CMDID查找对应的控件
        /// </summary>
        /// <param name="cmdID"></param>
        /// <returns></returns>
        public UserControl FindPage(string cmdID)
        {
            return SwitchControl(cmdID);
        }

        public void SetData(string item)
        {
            if (item == m_item) return;

            m_item = item;
            // Cleared first so a failed lookup leaves no data from the previous item.
            Util.OriginalDataSource = null;
            // Data is looked up by force type, so the OPPolyLSCF method reads the no-force data
            // set.
            var modalData = ModelService.ST.ModalData.GetCurSelModalData(TypeID);
            if (modalData != null && modalData.Data.Signals != null)
            {
                Util.OriginalDataSource = Util.ConvertToModel(modalData.Data.Signals);

                // Views receive data only when signals exist; otherwise they keep what they had.
                SetDataSource();
            }
        }

        /// <summary>
        /// Marks a known command selected and shows its view; unknown commands return false. The
        /// style is reapplied in every case.
        /// </summary>
        public bool OnProcessToolButton(DHControlInfo info, Common.IBaseWindow baseWindow)
        {
            bool isProcessed = true;
            switch (info.CmdID)
            {
                case "ModalIndentifySelFreqWidthAnalysis":
                    info.IsSelected = true;
                    baseWindow.ShowControl(selectFreqList);
                    break;
                case "ModalIndentifyStablyPicAnalysis":
                    info.IsSelected = true;
                    baseWindow.ShowControl(stabileImageView);
                    break;
                case "ModalIndentifyPloyAnalysis":
                    info.IsSelected = true;
                    baseWindow.ShowControl(frfsView);
                    break;
                case "ModalIndentifyFFTAnalysis":
                    info.IsSelected = true;
                    baseWindow.ShowControl(lineCountView);
                    break;
                case "ModalIndentifyModalIdenAnalysis":
                    info.IsSelected = true;
                    baseWindow.ShowControl(fdView);
                    break;
                default:
                    isProcessed = false;
                    break;
            }

            SetStyleParamter(m_Paramter);

            return isProcessed;
        }

        /// <summary>
        /// 释放方法
        /// </summary>
        public void Release()
        {
            DisposeControl();
        }

        /// <summary>
        /// The style is stored even when no views exist, so views created later get it the next
        /// time a tool button is processed.
        /// </summary>
        public void SetStyleParamter(Display.StyleParamter paramter)
        {
            m_Paramter = paramter;
            if (this.selectFreqList != null)
            {
                this.selectFreqList.ParamChange(m_Paramter);
            }

            if (this.stabileImageView != null)
            {
                this.stabileImageView.ParamChange(m_Paramter);
            }

            if (this.frfsView != null)
            {
                this.frfsView.ParamChange(this.m_Paramter);
            }

            if (this.lineCountView != null)
            {
                this.lineCountView.ParamChange(m_Paramter);
            }

            if (this.fdView != null)
            {
                this.fdView.ParamChange(m_Paramter);
            }
        }

        /// <summary>
        /// Creates views in three groups: Nyquist, Peak, Poly and Prony get the curve view and the
        /// identification view; PolyLSCF gets the curve, frequency selection and stability views;
        /// OPPolyLSCF adds the line-count view to those. An empty command becomes the group's first
        /// page.
        /// </summary>
        private UserControl InitPage(ref string selectedUIID)
        {
            UserControl result = null;
            if (Util.IsNyquist || Util.IsPeak || Util.IsPoly || Util.IsProny)
            {
                this.frfsView = new FRFSView();
                this.fdView = new ModalFDView();
                this.lineCountView = null;
                this.selectFreqList = null;
                this.stabileImageView = null;
                selectedUIID = string.IsNullOrEmpty(selectedUIID) ? "ModalIndentifyModalIdenAnalysis" : selectedUIID;
            }
            else if (Util.IsPolyLSCF)
            {
                this.frfsView = new FRFSView();
                this.selectFreqList = new SelectFreqList();
                this.stabileImageView = new StabileImageView();
                this.fdView = null;
                this.lineCountView = null;
                selectedUIID = string.IsNullOrEmpty(selectedUIID) ? "ModalIndentifySelFreqWidthAnalysis" : selectedUIID;
            }
            else if (Util.IsOPPolyLSCF)
            {
                this.frfsView = new FRFSView();
                this.lineCountView = new LineCountView();
                this.selectFreqList = new SelectFreqList();
                this.stabileImageView = new StabileImageView();
                this.fdView = null;
                selectedUIID = string.IsNullOrEmpty(selectedUIID) ? "ModalIndentifyFFTAnalysis" : selectedUIID;
            }
            result = SwitchControl(selectedUIID);
            return result;
        }

        /// <summary>
        /// Returns null for unknown commands and for views the current method did not create.
        /// </summary>
        private UserControl SwitchControl(string selectedUIID)
        {
            UserControl result = null;
            switch (selectedUIID)
            {
                case "ModalIndentifySelFreqWidthAnalysis":
                    result = this.selectFreqList;
                    break;
                case "ModalIndentifyStablyPicAnalysis":
                    result = this.stabileImageView;
                    break;
                case "ModalIndentifyPloyAnalysis":
                    result = this.frfsView;
                    break;
                case "ModalIndentifyFFTAnalysis":
                    result = this.lineCountView;
                    break;
                case "ModalIndentifyModalIdenAnalysis":
                    result = this.fdView;
                    break;
                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// The line-count view gets the original data; all others get Util.CurrentDataSource.
        /// </summary>
        private void SetDataSource()
        {
            if (this.frfsView != null)
            {
                this.frfsView.DataSource = Util.CurrentDataSource;
            }
            if (this.fdView != null)
            {
                this.fdView.DataSource = Util.CurrentDataSource;
            }
            if (this.lineCountView != null)
            {
                this.lineCountView.DataSource = Util.OriginalDataSource;
            }
            if (this.selectFreqList != null)
            {
                this.selectFreqList.DataSource = Util.CurrentDataSource;
            }
            if (this.stabileImageView != null)
            {
                this.stabileImageView.DataSource = Util.CurrentDataSource;
            }
        }

        /// <summary>
        /// Also clears m_item so the next SetData reloads data even for the same item.
        /// </summary>
        private void DisposeControl()
        {
            Util.OriginalDataSource = null;
            m_item = null;
            if (this.frfsView != null)
            {
                this.frfsView.Dispose();
            }
            if (this.fdView != null)
            {
                this.fdView.Dispose();
            }
            if (this.lineCountView != null)
            {
                this.lineCountView.Dispose();
            }
            if (this.selectFreqList != null)
            {
                this.selectFreqList.Dispose();
            }
            if (this.stabileImageView != null)
            {
                this.stabileImageView.Dispose();
            }
        }

        /// <summary>
        /// Any method outside the first two groups, OPPolyLSCF included, gets the four-entry list
        /// that starts with the line-count page.
        /// </summary>
        private string[] SuportMenu()
        {
            if (Util.IsNyquist || Util.IsPeak || Util.IsPoly || Util.IsProny)
            {
                return new string[] { "ModalIndentifyModalIdenAnalysis", "ModalIndentifyPloyAnalysis" };
            }
            if (Util.IsPolyLSCF)
            {
                return new string[] { "ModalIndentifySelFreqWidthAnalysis", "ModalIndentifyStablyPicAnalysis", "ModalIndentifyPloyAnalysis" };
            }
            return new string[] { "ModalIndentifyFFTAnalysis", "ModalIndentifySelFreqWidthAnalysis", "ModalIndentifyStablyPicAnalysis", "ModalIndentifyPloyAnalysis" };
        }

        /// <summary>
        /// 种类列表
        /// </summary>
        public string AnalysisMethod
        {
            get
            {
                return Util.ModalID;
            }
            set
            {
                Util.ModalID = value;
            }
        }
    }
}
