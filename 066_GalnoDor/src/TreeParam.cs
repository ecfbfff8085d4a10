/*
 * Carries display options for a tree: its type, sort order, search text, heat-flow flag and
 * setup-button visibility. ChnName and detail visibility are read from and written to a shared
 * DHSystemParam once SetParam supplies one.
 */
namespace GalnoDor
{
    public class TreeParam
    {
        public TreeType m_TreeType = TreeType.Tree;   //树的类型                                    
        /// <summary>
        /// Held by reference, so the visibility setters change the object the caller passed in, and
        /// any other holder of it sees the change.
        /// </summary>
        private Algorithm.DHSystemParam m_SystemParam;

        public SortType SortType
        {
            get; set;
        }

        private bool m_bDisplaySetupButton = true;

        public bool m_bHeatFlow;

        public string m_SearchInfo;

        public TreeParam()
        {
            this.SortType = SortType.Name;
        }
        public void SetParam(Algorithm.DHSystemParam param)
        {
            m_SystemParam = param;
        }
        public bool IsChnNameVisible()
        {
            bool result = true;
            // Without a system parameter object, the ChnName flag reads as true and the detail
            // flag below reads as false.
            if (m_SystemParam != null)
            {
                result = m_SystemParam.m_IsChnNameVisible;
            }                         
            return result;
        }

        public bool IsDetailVisible()
        {
            bool result = false;
            if (m_SystemParam != null)
            {
                result = m_SystemParam.m_IsDetailVisible;
            }           
            return result;
        }

        public void SetChnNameVisible(bool isVisible)
        {
            // With no system parameter set, both visibility setters do nothing and the value is
            // lost.
            if (m_SystemParam != null)
            {
                m_SystemParam.m_IsChnNameVisible = isVisible;
            }
                      
        }

        public void SetDetailVisible(bool isVisible)
        {
            if (m_SystemParam != null)
            {
                m_SystemParam.m_IsDetailVisible = isVisible;
            }                   
        }


        /// <summary>
        /// 获取设置按钮是否可见。
        /// </summary>
        /// <returns>设置按钮是否可见</returns>
        public bool IsTreeSetupButtonVisible()
        {
            return m_bDisplaySetupButton;
        }

        /// <summary>
        /// 设置设置按钮是否显示
        /// </summary>
        /// <param name="bVisible">设置按钮是否可见。</param>
        public void SetTreeSetupButtonVisible(bool bVisible)
        {
            m_bDisplaySetupButton = bVisible;
        }
    }
}
