/*
 * Provides the blow-up module, which shows a MainPanel inside the base window. The constructor
 * sets the module type string. OnShowModule creates the panel only when none exists, passes it the
 * main controller and shows it. Closing or disposing the module disposes the panel and clears the
 * field, so the next show builds a fresh one. Menu and tool-button hooks report that nothing was
 * handled, and only the tool-button selection state is forwarded to the base class.
 */
using System;
using System.Windows.Controls;

using Algorithm;

namespace MilaRix
{
	//模块定义常量
	class BlowupModuleDefine
	{
		/// <summary>
		/// Identifier string that the constructor assigns as this module's type.
		/// </summary>
		public const String Blowup_Module = "BlowupModule";
	}

    public class BlowupModule : DHBaseModule
    {
		/// <summary>
		/// Null until the first show, and null again after close or dispose.
		/// </summary>
		private MainPanel m_MainPanel;

		#region 基类(DHBaseModule)虚函数实现

		public BlowupModule()
			: base()
		{
			this.m_ModuleType = BlowupModuleDefine.Blowup_Module;
		}

		//@brief:初始同步计算ID
		protected override void InitCalDealID()
		{
		}

		//@brief:模块初始化
		protected override bool OnInitModule()
		{
			return true;
		}

		//@brief:模块释放
		protected override bool OnDisposeModule()
		{
			// Disposal shares the close path, so the panel is released the same way in both cases.
			return this.OnCloseModule();
		}

        //@brief:关闭对话框
        protected override bool OnCloseModule()
		{
			if (this.m_MainPanel != null)
			{
				this.m_MainPanel.Dispose();
				// Clearing the reference makes OnShowModule create and wire up a new panel next
				// time.
				this.m_MainPanel = null;
            }
            return true;
		}


		//@brief:显示对话框
		protected override void OnShowModule()
		{
			if (this.m_MainPanel == null)
			{
                this.m_MainPanel = new MainPanel();
				this.m_MainPanel.SetParam(this.m_MainController);
			}
			// Runs on every show, so an existing panel is shown again as it is.
			this.m_Basewindow.ShowControl(this.m_MainPanel);
		}

        //@brief:显示回放控制菜单项
        protected override bool OnShowMenu(MenuInfo menu, out UserControl control)
        {
            control = null;
            // Returning false with a null control means this module supplies no menu content.
            return false;
        }

        //@brief:关闭回放控制菜单项
        protected override bool OnCloseMenu(MenuInfo menu)
        {
            return false;
        }

        //@brief:处理工具条按钮消息
        protected override bool OnProcessToolButton(DHControlInfo info)
		{
			bool res = false;
			return res;
        }

        //@brief:工具条按钮显示状态更新
        protected override void OnUpdateToolButtonStatus(DHControlInfo info)
        {
            // Passes the clicked button's selection flag on to the base class.
            base.SetToolButtonSelStatus(info.ToolBarControl, info.IsSelected);
        }

        #endregion
    }
}
