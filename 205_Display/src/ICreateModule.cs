using System;
using System.Collections.Generic;

namespace Display
{
    /// <summary>
    /// 图形创建模块接口：图形(Chat)收到增删线等命令后，由它为每条线创建坐标、像素、绘制、响应等关联对象
    /// </summary>
    public abstract class ICreateModule
    {
        protected IntPtr m_hWnd;
        protected MiddleData m_MiddleData;
        protected List<BaseLineController> m_lstSingleLineController;
        protected Chat m_Chat;

        public void SetHWnd(IntPtr hWnd)
        {
            m_hWnd = hWnd;
        }

        public void SetMiddleData(MiddleData middledata)
        {
            m_MiddleData = middledata;
        }

        public void SetListController(List<BaseLineController> lstController)
        {
            m_lstSingleLineController = lstController;
        }

        public void SetChat(Chat chat)
        {
            m_Chat = chat;
        }

        /// <summary>
        /// 图形处理了命令后先通知创建模块
        /// </summary>
        public virtual void ReceiveOperate(Command cmd)
        {
        }

        /// <summary>
        /// 为所有线重新创建关联对象
        /// </summary>
        public abstract void CreateAssociateObject(Command cmd);

        /// <summary>
        /// 重新创建坐标最大最小值的计算
        /// </summary>
        public abstract void CreateCalCoordMinMax();
    }
}
