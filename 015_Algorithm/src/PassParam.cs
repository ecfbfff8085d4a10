/*
 * Carries a string-keyed signal table, event and data collectors and two query interfaces as
 * public fields, passed around together as one object.
 */
using System.Collections.Generic;

namespace Algorithm
{
    public class PassParam
    {
        public Dictionary<string, Signal> dictionary;
        public EventCollect eventcollect;
        public CDataCollect datacollect;
        public IQuery query;
        public IMTS m_MTSQuery;


        public bool isAssciate;     //表示是否需要关联地理信息系统数据库，默认为true，由于测试而为。otherwise，在测试的情况下为false
        public PassParam()
        {
            // Only code that later assigns false turns association off, since every new instance
            // starts true.
            isAssciate = true;

        }
    }
}
