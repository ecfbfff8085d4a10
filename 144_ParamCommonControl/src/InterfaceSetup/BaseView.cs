/*
 * Base control for the interface setup views: SetParam stores the main controller, takes the
 * hardware controller from it and then calls the virtual Init, which by default fills MacNO with
 * numbered machine labels. Derived views can override ViewType, RefreshUI and Dispose, and use the
 * shared helpers for visibility, stopping sampling and building the connection summary text. Hosts
 * supply the delegate fields for the current instrument and interface type and for showing tip
 * text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Common;
using ObdeVio;

namespace ParamCommonControl.InterfaceSetup
{
    public class BaseView : UserControl
    {
        /// <summary>
        /// Machine number labels filled by InitMachineNo; empty until SetParam has run.
        /// </summary>
        protected StrList MacNO = new StrList();

        /// <summary>
        /// 该界面是否需要刷新
        /// </summary>
        protected bool m_IsNeedRefresh = true;

        public bool IsNeedRefresh { get { return m_IsNeedRefresh; } }

        /// <summary>
        /// 主控器
        /// </summary>
        protected IMainController m_MainController;
        /// <summary>
        /// 硬件控制
        /// </summary>
        protected IHardWareCtrl m_HardWareCtrl;

        #region 委托
        /// <summary>
        /// 获取当前组态仪器类型
        /// </summary>
        public Func<int> GetCurrentGroupConfigInstrumentType;
        /// <summary>
        /// 获取当前组态接口类型
        /// </summary>
        public Func<int> GetCurrentGroupConfigInterfaceType;
        /// <summary>
        /// 显示提示信息的方法
        /// </summary>
        public Action<string> RefreshTipInfo;

        public Window m_OwnerWindow;
        #endregion

        /// <summary>
        /// Must be called before any member that uses m_MainController or m_HardWareCtrl; Init runs
        /// only after both are set.
        /// </summary>
        public void SetParam(IMainController mainController)
        {
            m_MainController = mainController;
            m_HardWareCtrl = mainController.GetHardWareCtrl();
            
            // 首先初始化Mac Number
            Init();
        }

        /// <summary>
        /// An override that does not call the base Init leaves MacNO empty.
        /// </summary>
        virtual protected void  Init()
        {
 	        InitMachineNo();
        }

        void InitMachineNo()
        {
            // 最大基通数量
            int maxMacCount = 0;
            string s = m_MainController.GetQuery().GetDataValue("MaxMacCount");

            // A missing, non-numeric, zero or negative MaxMacCount falls back to 32: "abc" or "0"
            // give 32 labels, "8" gives 8.
            if (string.IsNullOrEmpty(s) || !int.TryParse(s,out maxMacCount)|| maxMacCount <=0)
            {
                maxMacCount = 32;
            }
            for (int i = 0; i < maxMacCount; i++)
            {
                // Labels are numbered from 1, so the last one carries maxMacCount, and they are
                // appended to whatever MacNO already holds.
                MacNO.Add(string.Format(MultiLanguage.GetText(1109), i + 1));
            }
        }

        protected Visibility GetVisibility(bool isVisible)
        {
            if (!isVisible)
            {
                return Visibility.Collapsed;
            }         
            return Visibility.Visible;
        }

        protected void StopSample()
        {
            m_MainController.StopSample(false);
        }

        public virtual ViewType ViewType
        {
            get { return ViewType.Non; }
        }

        /// <summary>
        /// Builds the summary from multilingual texts: with no devices at all only text 1058 is
        /// returned; otherwise the connected-count text comes first, then the not-connected count
        /// if above zero and the duplicate-number text if flagged, joined by commas. Example: 3, 2
        /// and true give three comma-separated parts, while 3, 0 and false give one.
        /// </summary>
        protected static string GetTipInfo(int countConnect, int countNotConnect, bool isExistSameMacNo = false)
        {
            string info = string.Empty;
            if (countConnect == 0 && countNotConnect == 0)
            {
                info = MultiLanguage.GetText(1058);
                return info;
            }

            info = string.Format(MultiLanguage.GetText(1053), countConnect.ToString());
            if (countNotConnect > 0)
            {
                info = info + "," + string.Format(MultiLanguage.GetText(1057), countNotConnect.ToString());
            }
            if (isExistSameMacNo)
            {
                info = info + "," + MultiLanguage.GetText(1054);
            }
            return info;
        }
        /// <summary>
        /// 选项改变事件，刷新界面
        /// 供外部调用
        /// </summary>
        public virtual void RefreshUI()
        {
            // 默认不刷新
        }

        public virtual void Dispose()
        {
            // 默认什么也不做
        }
    }
}
