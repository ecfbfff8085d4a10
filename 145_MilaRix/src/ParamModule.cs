/*
 * Runs the parameter-file commands. It registers the command IDs from ParamDefine and sends each
 * tool-button command either to a ParamsSetupFilesView that is created on demand or to the
 * controller's parameter operator. It also tracks which parameter file is current. New, Save, Save
 * As and a successful load all write the static NowParamFilePath, which decides whether Save
 * overwrites the file or asks for a path. Commands that change parameters stop sampling first and
 * call ScopSample afterwards. The view is disposed when the menu or module closes and rebuilt on
 * the next show, so every view command checks it for null.
 */
using System;
using System.Windows.Controls;
using Algorithm;
using FenbeVel;
using CommonInterface;
using System.Windows;
using ObdeVio;


namespace MilaRix
{
    public class ParamModule : DHBaseModule
    {
        private ParamsSetupFilesView m_ParamsSetupFilesView = null;
        /// <summary>
        /// Because this field is static, all ParamModule instances share one current file path. A
        /// null or empty value means no file is current, so Save behaves like Save As. Only
        /// SetCurrentParamFileName writes it.
        /// </summary>
        private static string NowParamFilePath = null;

        

        public ParamModule()
            : base()
        {
            m_ModuleType = ParamDefine.PARAM_MODULE;
        }
        protected override void InitCalDealID()
        {
            // These eleven IDs match the eleven cases handled in OnProcessToolButton, so a new
            // command needs an entry in both places.
            m_CanDealID.Add(ParamDefine.PARAM_MODULE_ANALYSIS);
            m_CanDealID.Add(ParamDefine.PARAMFILE_NEW_FUNC);
            m_CanDealID.Add(ParamDefine.PARAMFILE_LOAD_FUNC);
            m_CanDealID.Add(ParamDefine.PARAMFILE_SAVE_FUNC);
            m_CanDealID.Add(ParamDefine.PARAMFILE_SAVETO_FUNC);
            m_CanDealID.Add(ParamDefine.PARAMFILE_RENAME_FUNC);
            m_CanDealID.Add(ParamDefine.PARAMFILE_DEL_FUNC);
            m_CanDealID.Add(ParamDefine.PARAMFILE_COPY_FUNC);
            m_CanDealID.Add(ParamDefine.PARAMFILE_CUT_FUNC);
            m_CanDealID.Add(ParamDefine.PARAMFILE_PASTE_FUNC);
            m_CanDealID.Add(ParamDefine.PARAMFILE_LOADSECONDAMPPARAM_FUNC);
        } 

        /// <summary>
        /// 加载模块
        /// </summary>
        /// <returns>模块加载成功返回true, 否则为false</returns>
        protected override bool OnInitModule()
        {
            return true;
        }

        /// <summary>
        /// 模块展示
        /// </summary>
        protected override void OnShowModule()
        {

        }

        /// <summary>
        /// 关闭模块。模块在关闭时会调用模块的该函数做模块的资源释放
        /// </summary>
        /// <returns>模块关闭成功返回true, 否则为false</returns>
        protected override bool OnCloseModule()
        {
            if(m_ParamsSetupFilesView != null)
            {
                // The handler is unsubscribed before Dispose so the view no longer references this
                // module. Nulling the field lets CreateMeasureParamView build a fresh view on the
                // next show.
                m_ParamsSetupFilesView.OpenParam -= m_ParamsSetupFilesView_OpenParam;
                m_ParamsSetupFilesView.Dispose();
                m_ParamsSetupFilesView = null;
            }
            return true;
        }

        protected override bool OnDisposeModule()
        {
            return OnCloseModule();
        }

        ///  <summary>
        ///  展示菜单页面
        ///  </summary>
        /// <param name="menu">菜单项</param>
        /// <param name="control">菜单界面分配区域控制</param>
        /// <returns>返回是否成功处理</returns>
        protected override bool OnShowMenu(MenuInfo menu, out UserControl control)
        {
            control = null;
            // The view stays null when the menu info for PARAM_MODULE_ANALYSIS can't be found, and
            // in that case this method returns false.
            CreateMeasureParamView();
            if(m_ParamsSetupFilesView != null)
            {
                control = m_ParamsSetupFilesView;
                return true;
            }
            return false;
        }

        protected override bool OnCloseMenu(MenuInfo menu)
        {
            // Closing the menu releases the view in the same way as closing or disposing the
            // module.
            return OnCloseModule();
        }

        protected override bool OnProcessToolButton(DHControlInfo info)
        {
            // This is set to true only when a command is actually executed, so view commands
            // report false while no view exists.
            bool bDeal = false;
            switch (info.CmdID)
            {
                case ParamDefine.PARAM_MODULE_ANALYSIS:
                    {
                        info.IsSelected = true;
                        CreateMeasureParamView();
                        m_Basewindow.ShowControl(m_ParamsSetupFilesView);

                        bDeal = true;
                    }break;
                case ParamDefine.PARAMFILE_NEW_FUNC:
                    NewSetup();
                    bDeal = true;
                    break;

                case ParamDefine.PARAMFILE_LOAD_FUNC:
                    {
                        if (m_ParamsSetupFilesView != null)
                        {
                            m_ParamsSetupFilesView.LoadOnExecute(null, null);
                            bDeal = true;
                        }
                        break;
                    }
                case ParamDefine.PARAMFILE_SAVE_FUNC:
                    {
                        bDeal = true;
                        // With no current file, Save asks for a path exactly like Save As;
                        // otherwise it overwrites the current file without a dialog.
                        if (string.IsNullOrEmpty(NowParamFilePath))
                        {
                            SetCurrentParamFileName(SaveParam());
                        }
                        else
                        {
                            SaveAllParam(NowParamFilePath);
                        }
                        break;
                    }
                case ParamDefine.PARAMFILE_SAVETO_FUNC:
                    {
                        bDeal = true;
                        // SaveParam's callback has already recorded the chosen path, and this call
                        // sets it again from the returned value. If the callback didn't run, the
                        // returned filePath keeps its initial value, so the next Save asks for a
                        // path again.
                        SetCurrentParamFileName(SaveParam());
                    }
                    break;
                case ParamDefine.PARAMFILE_RENAME_FUNC:
                    {
                        if (m_ParamsSetupFilesView != null)
                        {
                            m_ParamsSetupFilesView.RenameOnExecute(null, null);
                            bDeal = true;
                        }
                        break;
                    }
                case ParamDefine.PARAMFILE_DEL_FUNC:
                    {
                        if (m_ParamsSetupFilesView != null)
                        {
                            m_ParamsSetupFilesView.DeleteOnExecute(null, null);
                            bDeal = true;
                        }
                        break;
                    }
                case ParamDefine.PARAMFILE_COPY_FUNC:
                    {
                        if (m_ParamsSetupFilesView != null)
                        {
                            m_ParamsSetupFilesView.CopyOnExecute(null, null);
                            bDeal = true;
                        }
                        break;
                    }
                case ParamDefine.PARAMFILE_CUT_FUNC:
                    {
                        if (m_ParamsSetupFilesView != null)
                        {
                            m_ParamsSetupFilesView.CutOnExecute(null, null);
                            bDeal = true;
                        }
                        break;
                    }
                case ParamDefine.PARAMFILE_PASTE_FUNC:
                    {
                        if (m_ParamsSetupFilesView != null)
                        {
                            m_ParamsSetupFilesView.PasteOnExecute(null, null);
                            bDeal = true;
                        }
                        break;
                    }
                case ParamDefine.PARAMFILE_LOADSECONDAMPPARAM_FUNC:
                    {
                        // Loading the second-amp parameters is wrapped in stopping and restarting
                        // sampling, the same sequence NewSetup uses.
                        m_MainController.StopSample(false);
                        m_MainController.GetParamOperator().LoadSecondAmp();
                        m_MainController.ScopSample();
                        break;
                    }
            }
            return bDeal;
        }

        protected override Control CreateToolButton(string menuid, DHControlInfo info)
        {
            return base.CreateToolButton(menuid, info);
        }

        protected override void OnUpdateToolButtonStatus(DHControlInfo info)
        {
            switch (info.CmdID)
            {
                case ParamDefine.PARAM_MODULE_ANALYSIS:
                    base.SetToolButtonSelStatus(info.ToolBarControl, info.IsSelected);
                    break;
                case ParamDefine.PARAMFILE_LOADSECONDAMPPARAM_FUNC:
                    {
                        MenuButton btnMenu;
                        // The button is visible only while IsAmpSecond returns true and is
                        // collapsed otherwise. Nothing changes if the menu button isn't found.
                        this.FindMenuButton(ParamDefine.PARAMFILE_LOADSECONDAMPPARAM_FUNC, out btnMenu);
                        if (btnMenu != null)
                        {
                            btnMenu.Visibility = m_MainController.IsAmpSecond() ? Visibility.Visible : Visibility.Collapsed;
                        }
                    }
                    break;
            }
        }

        private void CreateMeasureParamView()
        {
            // Calling this again while the view exists does nothing, so the show paths can call it
            // unconditionally.
            if (m_ParamsSetupFilesView != null) return;

            MenuInfo info;
            if ( !GetMenuInfo(ParamDefine.PARAM_MODULE_ANALYSIS, out info)) return;
            m_ParamsSetupFilesView = new ParamsSetupFilesView();
            m_ParamsSetupFilesView.m_MenuInfo = info;
            m_ParamsSetupFilesView.SetQuery(m_MainController, this);
            // The subscription added here is removed in OnCloseModule before the view is disposed.
            m_ParamsSetupFilesView.OpenParam += m_ParamsSetupFilesView_OpenParam;
        }

        void m_ParamsSetupFilesView_OpenParam(object sender, FileEventArgs e)
        {
            // This handler runs when the view raises OpenParam. After the load attempt, it
            // switches navigation to the node of the Load command's control info, if that info is
            // found.
            OpenParamData(e.FileName);
            DHControlInfo info = base.FindShowMenuControlInfo(ParamDefine.PARAMFILE_LOAD_FUNC);
            if (info != null)
            {
                base.SwitchNode(info.SwichNode);
            }
        }


        void NewSetup()
        {
            // Sampling stops before the channel parameters are reset to defaults, and ScopSample
            // restarts it afterwards.
            m_MainController.StopSample(false);
            m_MainController.GetParamOperator().UseDefaultChannelParam();
            // Clearing the current path makes the next Save ask for a file instead of overwriting
            // the previously opened one.
            SetCurrentParamFileName(null);
            m_MainController.ScopSample();
        }

        /// <summary>
        /// 保存所有参数到文件
        /// </summary>
        /// <returns>返回运行参数文件名</returns>
        private string SaveParam()
        {
            string filePath = "";
            // The callback receives the chosen path, writes all parameters there and records it as
            // the current file. It also copies the path into filePath so the caller gets the same
            // value.
            WpfUtil.SaveFile(1007, m_MainController.GetProjectRunParam().CreateParamDir, (A) =>
            {
                filePath = A;
                SaveAllParam(A);
                SetCurrentParamFileName(A);
            }, 1008, false);
            return filePath;
        }

        /// <summary>
        /// 保存当前所有参数到文件
        /// </summary>
        private void SaveAllParam(string path, bool bScopeSample = true)
        {
            // bScopeSample is passed straight to the parameter operator, and every caller in this
            // class uses the default of true.
            m_MainController.GetParamOperator().SaveAllParam(path, bScopeSample);
        }

        private void SetCurrentParamFileName(string paramFileName)
        {
            NowParamFilePath = paramFileName;
        }

        /// <summary>
        /// 加载参数文件
        /// </summary>
        /// <param name="fileName">参数文件名</param>
        public void OpenParamData(string fileName)
        {
            // Loading is refused without any message while sampling runs in a mode other than
            // scope sampling. Both the current file and the parameters stay unchanged.
            if (m_MainController.IsSampling() && !m_MainController.IsScopeSample())
            {
                return; //采样中，不能进行数据加载.
            }

            string msg = "";
            bool bSucc = false;
            try
            {
                // An exception counts as a failed load and goes through the same warning path
                // below.
                bSucc = m_MainController.GetParamOperator().LoadAllParam(fileName, out msg);
            }
            catch
            {
                bSucc = false;
            }
            if (!bSucc)
            {
                if (string.IsNullOrEmpty(msg))
                {
                    // When the operator gives no message, one of two fixed message IDs is chosen
                    // by whether the file name contains the localized text with ID 1062.
                    int msgId = fileName.Contains(MultiLanguage.GetText(1062)) == true ? 16138 : 16148;
                    DHMsgBox.Show(msgId, DHMsgBoxIcon.Warning);
                }
                else
                {
                    DHMsgBox.Show(msg, DHMsgBoxIcon.Warning);
                }
                // After a failed load the method returns early, so the previous current path stays
                // in place for Save.
                return;
            }
            LoadAnalog(fileName);
        }

        private void LoadAnalog(string fileName)
        {
            // The path is recorded only after LoadAllParam succeeds, so a later Save overwrites
            // the file that was just loaded.
            SetCurrentParamFileName(fileName);
        }
    }
}
