/*
 * Matches a signal against one named custom channel group. The group list sits in a static field
 * shared by every instance, and SetParam picks the group name. IsFeach then checks whether the
 * signal's machine ID and machine channel ID appear among that group's channel keys.
 * GetCustomChnGroupName is the only code here that fills the shared list, so IsFeach returns false
 * until it has run.
 */
using System;
using System.Collections.Generic;
using Algorithm;

namespace GalnoDor
{
    /// <summary>
    /// 自定义通道组过滤器
    /// </summary>
    class CustomChnFilter : BaseFilter
    {
        /// <summary>
        /// 自定义通道组列表
        /// </summary>
        private static List<Channel.CustomChn> m_lstCustomChn;

        /// <summary>
        /// 自定义通道组名
        /// </summary>
        private String m_GroupName = "";

        /// <summary>
        /// 构造函数
        /// </summary>
        public CustomChnFilter()
        {
        }

        /// <summary>
        /// 获取含有通道的自定义通道组名
        /// </summary>
        /// <returns>自定义通道组名列表</returns>
        public static List<String> GetCustomChnGroupName()
        {
            // Reloads the shared static list on each call, so every instance's later IsFeach uses
            // this snapshot.
            m_lstCustomChn = Channel.CustomChn.GetCustomChns();
            if (m_lstCustomChn == null || m_lstCustomChn.Count == 0)
            {
                return new List<String>();
            }
            List<String> groupNames = new List<String>();
            foreach (Channel.CustomChn customChn in m_lstCustomChn)
            {
                // Groups with an empty name or no channels are left out of the returned names, but
                // they stay in the shared list.
                if (!String.IsNullOrEmpty(customChn.Name) && customChn.Chns != null && customChn.Chns.Count != 0)
                {
                    groupNames.Add(customChn.Name);
                }
            }
            return groupNames;
        }

        /// <summary>
        /// 过滤器类型
        /// </summary>
        public override FilterType FilterType
        {
            get { return FilterType.CustomChnType; }
        }

        /// <summary>
        /// 子过滤器名字（比如组1，组2）
        /// </summary>
        public override String SubFilterName
        {
            get { return m_GroupName; }
        }

        /// <summary>
        /// 判断是否符合过滤器的条件
        /// </summary>
        /// <param name="signal">信号</param>
        /// <returns>符合条件返回true，否则返回false</returns>
        public override Boolean IsFeach(Algorithm.Signal signal)
        {
            if (m_lstCustomChn == null || m_lstCustomChn.Count == 0)
            {
                return false;
            }
            Boolean isFeach = false;
            foreach (Channel.CustomChn customChn in m_lstCustomChn)
            {
                // Skips groups whose name differs from the selected one or that have no channels,
                // so the first same-named group with channels decides the result.
                if (customChn.Name != m_GroupName || customChn.Chns == null || customChn.Chns.Count == 0)
                {
                    continue;
                }
                foreach (Channel.Channel_Key chnKey in customChn.Chns)
                {
                    // A key matches only when both the machine ID and the machine channel ID equal
                    // the signal's.
                    if (chnKey.m_nMachineID == signal.GetMachineID() && chnKey.m_nMacChnID == signal.GetMacChnID())
                    {
                        isFeach = true;
                        break;
                    }
                }
                // Stops after the first group examined, matched or not; later groups with the same
                // name are never checked.
                break;
            }
            return isFeach;
        }

        /// <summary>
        /// 设置过滤的相关参数
        /// </summary>
        /// <param name="obj">过滤的相关参数</param>
        public override void SetParam(object obj)
        {
            // obj must be a string or null; any other type makes the cast throw.
            m_GroupName = (String)obj;
        }
    }
}
