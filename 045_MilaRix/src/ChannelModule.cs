/*
 * Plugs the channel list into the host as a module: it registers two command IDs, builds one
 * ChannelView on demand, and reacts to that view's selection and double-click events. Selecting a
 * row enables or disables the edit toolbar button. Double-clicking a row or pressing that button
 * opens a modal setup window for the selected channel. The window gets four callbacks that walk
 * the view's channel list to find the previous or next channel that can be set, skipping signal
 * sources. Closing the module, disposing it or closing its menu all detach the view's events and
 * drop the view, so the next request builds a new one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Common;
using Algorithm;
using FenbeVel;
using ParamCommonControl;
using System.Windows.Input;
using Channel;
namespace MilaRix
{
    public class ChannelModule : DHBaseModule
    {
        /// <summary>
        /// One view shared by all handlers, built by CreateChannelView and cleared by
        /// OnCloseModule, so it lives from the first show until the next close.
        /// </summary>
        private MilaRix.ChannelView m_ChannelView;
        //构造函数
        public ChannelModule()
            :base()
        {
            // The analysis command ID is this same constant with "Analysis" appended.
            m_ModuleType = ChannelDefine.CHANNEL_MODULE;
        }

        /// <summary>
        /// 初始化可处理的功能ID
        /// </summary>
        protected override void InitCalDealID()
        {
            // Registers the two command IDs this module reports it can deal with;
            // OnProcessToolButton compares against the same constants.
            m_CanDealID.Add(ChannelDefine.CHANNEL_MODULE_ANALYSIS);
            m_CanDealID.Add(ChannelDefine.CHANNEL_EDIT_FUNC);
        }

        /// <summary>
        /// 初始化模块
        /// </summary>
        protected override bool OnInitModule()
        {
            return true;
        }

        /// <summary>
        /// 显示模块
        /// </summary>
        protected override void OnShowModule()
        {
            return;
        }

        /// <summary>
        /// 关闭模块
        /// </summary>
        protected override bool OnCloseModule()
        {
            // Events are removed before Dispose so the discarded view keeps no reference back to
            // this module, and clearing the field makes CreateChannelView build a fresh view next
            // time. Calling this with no view does nothing and still returns true.
            if (m_ChannelView != null)
            {
                m_ChannelView.m_ChannelDoubleClick -= new System.Windows.Input.MouseButtonEventHandler(m_ChannelView_m_ChannelDoubleClick);
                m_ChannelView.m_SelectionChanged -= new SelectionChangedEventHandler(m_ChannelView_m_SelectionChanged);
                m_ChannelView.Dispose();
                m_ChannelView = null;
            }

            return true;
        }

        /// <summary>
        /// 销毁模块
        /// </summary>
        protected override bool OnDisposeModule()
        {
            // Disposal reuses the close teardown, so it can run after a close without effect.
            return OnCloseModule();
        }

        /// <summary>
        /// 装入功能菜单
        /// </summary>
        protected override bool OnShowMenu(MenuInfo menu, out UserControl control)
        {
            control = null;

            // Reuses a live view if one exists; false is returned only when no view is available
            // afterwards.
            CreateChannelView();
            if (m_ChannelView != null)
            {
                control = m_ChannelView;
                return true;
            }

            return false;
        }

        /// <summary>
        /// 关闭功能菜单
        /// </summary>
        protected override bool OnCloseMenu(MenuInfo menu)
        {
            // Closing the menu tears the view down, so reopening it builds a new view that reloads
            // its data when it is loaded.
            return OnCloseModule();
        }

        /// <summary>
        /// 处理工具栏按钮
        /// </summary>
        protected override bool OnProcessToolButton(DHControlInfo info)
        {
            // Only the edit command yields true; the analysis command shows the view and marks its
            // button selected but leaves the result false.
            bool bProcess = false;

            if (info.CmdID == ChannelDefine.CHANNEL_EDIT_FUNC)
            {
                bProcess = true;
                ShowEditWinwodw();
            }
            else if (info.CmdID == ChannelDefine.CHANNEL_MODULE_ANALYSIS)
            {
                info.IsSelected = true;
                CreateChannelView();
                m_Basewindow.ShowControl(m_ChannelView);
            }

            return bProcess;
        }

        /// <summary>
        /// 更新工具栏按钮状态
        /// </summary>
        protected override void OnUpdateToolButtonStatus(DHControlInfo info)
        {
            switch (info.CmdID)
            {
                case ChannelDefine.CHANNEL_MODULE_ANALYSIS:
                    // Copies the IsSelected flag set in OnProcessToolButton onto the toolbar
                    // control; other commands keep their current state.
                    SetToolButtonSelStatus(info.ToolBarControl, info.IsSelected);
                    break;
                default:
                    break;
            }
        }

        private void CreateChannelView()
        {
            if (m_ChannelView != null)
            {
                return;
            }

            
            // SetQuery must run before the view is loaded, because ChannelView's Loaded handler
            // fills nothing while its controller is still null.
            m_ChannelView = new MilaRix.ChannelView();
            m_ChannelView.m_ChannelDoubleClick += new System.Windows.Input.MouseButtonEventHandler(m_ChannelView_m_ChannelDoubleClick);  
            m_ChannelView.m_SelectionChanged += new SelectionChangedEventHandler(m_ChannelView_m_SelectionChanged);
            m_ChannelView.SetQuery(m_MainController, m_MainController.GetHardWareCtrl(), m_MainController.GetIProject());
        }

        //响应通道列表改变事件
        private void m_ChannelView_m_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            MenuInfo info = null;
            // If the analysis menu entry or its edit child cannot be found, the button state is
            // left as it is.
            if (!GetMenuInfo(ChannelDefine.CHANNEL_MODULE_ANALYSIS, out info))
            { 
                return;
            }

            Control btnEdit = info.GetChildControl(ChannelDefine.CHANNEL_EDIT_FUNC);
            if (btnEdit == null)
            {
                return;
            }

            WPFChannelInfo channel = m_ChannelView.GetSelectItem();
            // Any selected row enables the button; whether that channel can really be edited is
            // decided later by IsChannelCanSet.
            bool bEdit =  channel != null;

            //更新编辑函数
            btnEdit.IsEnabled = bEdit;

        }


        private void m_ChannelView_m_ChannelDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Header double-clicks are already filtered out by the view, so this opens the same
            // editor as the toolbar button.
            ShowEditWinwodw();
        }

        /// <summary>
        /// 弹出通道属性编辑窗口
        /// </summary>
        private void ShowEditWinwodw()
        {
            if (m_ChannelView == null)
            {
                return;
            }
            
            WPFChannelInfo info = m_ChannelView.GetSelectItem();
            // Nothing opens when no row is selected, the row has no hardware channel, or the
            // channel is a signal source.
            bool bShow = IsChannelCanSet(info);
            if(!bShow)
            {
                return;
            }

            //弹出窗口
            AnChannelSetupWindow win = new AnChannelSetupWindow();
            // The window calls these back to step between channels and to enable its previous/next
            // controls, always against the view's current filtered list.
            win.GetPreChannel += new Func<WPFChannelInfo, WPFChannelInfo>(GetPreChannel);
            win.GetNextChannel += new Func<ParamCommonControl.WPFChannelInfo, ParamCommonControl.WPFChannelInfo>(GetNextChannel);
            win.IsPreEnable += new Func<WPFChannelInfo, bool>(IsPreEnable);
            win.IsNextEnable += new Func<ParamCommonControl.WPFChannelInfo, bool>(IsNextEnable);

            win.Owner = Application.Current.MainWindow;
            win.SetParam(m_HardWareCtrl, info);
            win.Title = ObdeVio.MultiLanguage.GetText(150) + "(" + m_MainController.GetIProject().GetProjectName() + ")";
            // ShowDialog blocks until the window closes, so the handlers can be detached as soon
            // as it returns.
            win.ShowDialog();

            win.GetPreChannel -= new Func<WPFChannelInfo, WPFChannelInfo>(GetPreChannel);
            win.GetNextChannel -= new Func<ParamCommonControl.WPFChannelInfo, ParamCommonControl.WPFChannelInfo>(GetNextChannel);
            win.IsPreEnable -= new Func<WPFChannelInfo, bool>(IsPreEnable);
            win.IsNextEnable -= new Func<ParamCommonControl.WPFChannelInfo, bool>(IsNextEnable);
        }

        private bool IsNextEnable(WPFChannelInfo info)
        {
            // Checks list position only: true unless info is the last entry of WPFChannelInfoes.
            // Unlike GetNextChannel, it does not skip channels that cannot be set.
            bool bEnable = true;
            if(m_ChannelView == null)
            {
                bEnable = false;
            }
            else
            {
                var lstChn = m_ChannelView.WPFChannelInfoes;
                int nIndex = lstChn.IndexOf(info);

                if( nIndex == lstChn.Count - 1)
                {
                    bEnable = false;
                }
            }

            return bEnable;
        }

        private bool IsPreEnable(WPFChannelInfo info)
        {
            // Mirror of IsNextEnable: false only when there is no view or info is the first entry.
            bool bEnable = true;
            if(m_ChannelView == null)
            {
                bEnable = false;
            }
            else
            {
                var lstChn = m_ChannelView.WPFChannelInfoes;
                int nIndex = lstChn.IndexOf(info);

                if( nIndex == 0)
                {
                    bEnable = false;
                }
            }

            return bEnable;
        }

        private bool IsChannelCanSet(WPFChannelInfo info)
        {
            bool bShow = true;
            // A channel can be set only if it exists, has a hardware channel, and that hardware
            // channel is not a signal source. The checks run in this order so no later check sees
            // null.
            if (info == null)
            {
                bShow = false;
            }
            else if (info.m_HardChannel == null)
            {
                bShow = false;
            }
            else if (info.m_HardChannel.IsSignalSource())
            {
                bShow = false;
            }
            return bShow;
        }

        /// <summary>
        /// 获取选中的下一个通道
        /// </summary>
        private WPFChannelInfo GetNextChannel(ParamCommonControl.WPFChannelInfo nowInfo)
        {
            WPFChannelInfo chnNext = null;
            // Scans forward from the entry after nowInfo and returns the first channel that can be
            // set, or null if none follows. Example: with [A, B (signal source), C] and nowInfo A,
            // the index goes from 0 to 1, B is skipped and C is returned. If nowInfo is not in the
            // list, IndexOf gives -1 and the scan starts at the first entry.
            if (nowInfo != null && m_ChannelView != null)
            {
                var lstChn = m_ChannelView.WPFChannelInfoes;
                int nIndex = lstChn.IndexOf(nowInfo);
                nIndex++;

                for (; nIndex <= lstChn.Count - 1; nIndex++)
                {
                    WPFChannelInfo chn = lstChn[nIndex];
                    if (IsChannelCanSet(chn))
                    {
                        chnNext = chn;
                        break;
                    }
                }
            }
            return chnNext;
        }

        /// <summary>
        /// 获取选中的前一个通道
        /// </summary>
        private WPFChannelInfo GetPreChannel(WPFChannelInfo nowInfo)
        {
            WPFChannelInfo chnPre = null;
            // Backward counterpart of GetNextChannel: starts one entry before nowInfo and returns
            // the nearest channel that can be set, or null. When nowInfo is first (index 0) or
            // absent (-1), the start index is negative and the loop does not run.
            if (nowInfo != null && m_ChannelView != null)
            {
                var lstChn = m_ChannelView.WPFChannelInfoes;
                int nIndex = lstChn.IndexOf(nowInfo);
                nIndex--;

                for (; nIndex >= 0; nIndex--)
                {
                    WPFChannelInfo chn = lstChn[nIndex];
                    if (IsChannelCanSet(chn))
                    {
                        chnPre = chn;
                        break;
                    }
                }
            }
            return chnPre;
        }
    }
}
