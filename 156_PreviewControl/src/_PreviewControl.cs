/*
 * Coordinates one DataPreview with a list of linked IOrientation controls. The constructor
 * subscribes to DataPreview's update and position events. Position changes go to every linked
 * control, while time-area updates reach EventAreaChange only when analysis mode is on. UpdataArea
 * instead pulls the current area from DataPreview and pushes it to the controls. Dispose detaches
 * both handlers before closing and disposing the preview.
 */
using System;
using System.Collections.Generic;

using DisplayCommon;
using Algorithm;
using System.Windows;

namespace PreviewControl
{
    public class _PreviewControl : IDisposable
    {
        /// <summary>
        /// Stays null until SetAllControl runs, and every loop over it returns early while null.
        /// </summary>
        private List<IOrientation> m_lstBaseControls = null;        
        private DataPreview       m_DataPreView = null;               
        /// <summary>
        /// Only gates SetTimeArea, so the area-change event is silent unless SetAnalysis(true) was
        /// called.
        /// </summary>
        private bool              m_bAnalysis = false;           //分析平台时间轴传递开关
        public delegate void AreaChange(PreviewInfo info);
        public AreaChange EventAreaChange;
        public _PreviewControl()
        {
            m_DataPreView = new DataPreview();                    
            // These handlers let DataPreview drive SetTimeArea and SetPos, so both can run without
            // a direct call from outside.
            m_DataPreView._dataupdate += new DataPreview.DataUpdate(SetTimeArea);         
            m_DataPreView._dataPos += new DataPreview.DataPosChange(SetPos);
        }

        #region 接口函数
        //摧毁对象
        public void Dispose()
        {            
            m_lstBaseControls = null;
            // A new delegate removes the earlier one because delegates compare equal by target and
            // method.
            m_DataPreView._dataupdate -= new DataPreview.DataUpdate(SetTimeArea);
            m_DataPreView._dataPos -= new DataPreview.DataPosChange(SetPos);
            m_DataPreView.CloseChat();
            m_DataPreView.Dispose();
        }
        //判断是否联动
        public bool IsLinkSignal()
        {
            return m_DataPreView.IsLinkSignal();
        }

        //获取数据关联
        public DataPreview GetDataPreview()
        {
            return m_DataPreView;
        }

        //设置分析平台工作
        public void SetAnalysis(bool bAnalysis)
        {
            m_bAnalysis = bAnalysis;
        }

        //设置播放速度
        public void SetSpeed(float speed)
        {
            m_DataPreView.SetSpeed(speed);
        }

        //设置联动控件列表
        public void SetAllControl(List<IOrientation> controls)
        {
            m_lstBaseControls = controls;
        }

        //停止播放
        public void StopPlayBack()
        {
            m_DataPreView.StopPlayBack();
        }

        //开始播放
        public bool StartPlayBack()
        {
            return m_DataPreView.StartPlayBackEx();
        }

        //设置当前知识域       
        public void SetTimeArea(PreviewInfo info)
        {
            // Area updates are dropped, not queued, while analysis is off or no handler is
            // attached.
            if (m_bAnalysis && EventAreaChange != null)
            {
                EventAreaChange(info);
            }
        }

        //更新当前知识域  
        public void UpdataArea()
        {
            if (m_lstBaseControls != null)
            {
                // All controls receive the same PreviewInfo object, read once before the loop.
                PreviewInfo info = m_DataPreView.GetTimeArea();
                for (int num = 0; num < m_lstBaseControls.Count; num++)
                {
                    m_lstBaseControls[num].SetTimeArea(info);
                }
            }
        }

        //设置当前位置
        public void SetPos(int nInstantIndex, double pos)
        {
            if (m_lstBaseControls != null)
            {
                for (int num = 0; num < m_lstBaseControls.Count; num++)
                {
                    m_lstBaseControls[num].SetAnchorPoint(nInstantIndex, pos);
                }
            }
        }

        //冻结控件         
        public void Freeze(bool bFreeze)
        {
            if (m_lstBaseControls == null)
            {
                return;
            }
            for (int num = 0; num < m_lstBaseControls.Count; num++)
            {
                m_lstBaseControls[num].Freeze(bFreeze);
            }
        }

        //刷新缓存
        public void RefreshData(bool bForceSelAllData)
        {
            m_DataPreView.ReGetDataRefresh(bForceSelAllData);
        }

        #endregion
    }
}
