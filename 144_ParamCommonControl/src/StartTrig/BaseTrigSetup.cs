using System.Collections.Generic;
using System.Windows.Controls;
using Channel;

namespace ParamCommonControl.StartTrig
{
    /// <summary>
    /// 触发设置窗口中触发量值编辑界面（电平/数值）的基类
    /// </summary>
    public class BaseTrigSetup : UserControl
    {
        private List<TriggerCondition> m_lstTriggerCondition;

        /// <summary>
        /// trigCondition 为当前显示的触发条件，lst 为当前通道类型的触发条件列表
        /// </summary>
        public virtual void Init(LevelTrigCondition trigCondition, List<TriggerCondition> lst)
        {
            m_lstTriggerCondition = lst;
        }

        /// <summary>
        /// 选中的通道改变时，把界面上的值写入新选中的触发条件
        /// </summary>
        public virtual void ResetValueWhenSelectChannelChanged()
        {
        }

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// 需要修改的触发条件：勾选且参与设值的条件
        /// </summary>
        protected List<LevelTrigCondition> GetModifyLevelTrigConditions()
        {
            if (m_lstTriggerCondition == null)
            {
                return new List<LevelTrigCondition>();
            }
            return SignalTrigHelper.GetModifyLevelTrigConditions(m_lstTriggerCondition);
        }
    }
}
