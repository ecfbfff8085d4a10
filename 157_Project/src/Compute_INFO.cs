/*
 * Holds a read position and a list of DATAPOS entries; Clone copies both into a new instance.
 */
using Algorithm;
using Channel;
using System.Collections.Generic;
using Project;

namespace Project
{
    //同时读多通道时，用于分段的记录
    public class Compute_INFO
    {
        public List<DATAPOS> lstExistDataInfo;
        public long nReadPos;

        public Compute_INFO Clone()
        {
            Compute_INFO ret = new Compute_INFO();
            ret.nReadPos = this.nReadPos;
            ret.lstExistDataInfo = new List<DATAPOS>();
            // The copy gets its own list, so adding or removing entries on it leaves the source
            // list unchanged; a null source list makes AddRange throw.
            ret.lstExistDataInfo.AddRange(this.lstExistDataInfo);
            return ret;
        }
    }
}
