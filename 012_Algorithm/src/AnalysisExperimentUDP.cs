/*
 * Defines one UDP experiment analysis type with its own method-type identifier and file name. It
 * builds only one kind of group. CreateGroup with type 0 makes an ExperimentUDPGroup, sets it up
 * through the base class and adds it to Groups. GetExperimentUDPGroup then hands back the first
 * group.
 */
using ObdeVio;
using AnalysisInterface;

namespace Algorithm
{
    public class AnalysisExperimentUDP : Analysis
    {
        public AnalysisExperimentUDP()
        {
            //算法分析类型
            m_AnalysisMethodType = "0F890522-B885-478C-8B06-7EE8E94BD3B0";
        }

        #region 算法比如指定特定的文件名查找相应的算法
        /// <summary>
        /// 获取算法文件名
        /// </summary>
        /// <returns></returns>
        public override string GetFileName()
        {
            return "AnalysisExperimentUDP";
        }
        #endregion
        #region 获取UDP分组对象
        /// <summary>
        /// 获取UDP分组对象
        /// </summary>
        /// <returns></returns>
        public ExperimentUDPGroup GetExperimentUDPGroup()
        {
            if (this.Groups.Count == 0)
            {
                return null;
            }
            // Only the first group is consulted. The as-cast gives null, rather than throwing,
            // when that group is some other Group type.
            return Groups[0] as ExperimentUDPGroup;
        }
        #endregion

        #region 创建分组
        /// <summary>
        /// 创建算法分组
        /// </summary>
        /// <param name="grouptype">分组类型</param>
        /// <returns>创建的分组，类型不支持时返回null</returns>
        public override Group CreateGroup(int grouptype)
        {
            switch (grouptype)
            {
                case 0:
                    return CreateExperimentUDPGroup();
                default:
                    return null;
            }
        }
        private ExperimentUDPGroup CreateExperimentUDPGroup()
        {
            ExperimentUDPGroup group = new ExperimentUDPGroup();
            this.InitGroup(group);
            AddGroup(group);
            return group;
        }
        #endregion
    }

}
