/*
 * Plain data holder pairing ChannelGroup keys with start, length and segment progress values; it
 * has no logic.
 */
using Algorithm;
using Channel;
using System.Collections.Generic;
using Project;

namespace Project
{
    //同时读多通道时，用于分段的记录
    public class TeamProcessInfo
    {
        public List<ChannelGroup> lstKey;
        public bool bOutGroup;
        public long lStart;//起始位置
        public long lCount;//总共长度
        public long nExistReadCount;//分段进度
        /// <summary>
        /// Starts false; the other fields keep their type defaults until set.
        /// </summary>
        public bool bReadAll = false;
        public TeamProcessInfo()
        { }
    }
}
