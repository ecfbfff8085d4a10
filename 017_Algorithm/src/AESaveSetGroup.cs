/*
 * Provides the group for type code 38, which owns an AESaveSetParam and builds AESaveSetAlgorithm
 * instances from it. CreateDHAlgorithm goes through CreateStatAlgorithm, which gives each new
 * algorithm the result of Clone() on the group's parameters and registers it with the group.
 * LoadGroup and SaveGroup read and write those parameters on the same XML node before handing that
 * node to the base class. Each Set method pushes one value to every algorithm already in
 * m_Algorithms and then stores it in the group's parameters, so algorithms created later start
 * with the same value.
 */
using FlowDesigner;
using AnalysisInterface;
using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 鑷姩淇濆瓨鐗堝潡
    /// </summary>
    public class AESaveSetGroup : Group
    {
        /// <summary>
        /// 鑷姩淇濆瓨娓呮礂鍙傛暟
        /// </summary>
        public AESaveSetParam m_AESaveSetParam;

        /// <summary>
        /// Fixes the group type at 38, the only code that CreateDHAlgorithm accepts, and starts
        /// with a fresh parameter object.
        /// </summary>
        public AESaveSetGroup()
        {
            m_GroupType = 38;
            m_AESaveSetParam = new AESaveSetParam();
        }

        /// <summary>
        /// 鍒涘缓鍗曚釜绠楁硶
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            // Stays null unless the requested type matches this group's own code.
            DHAlgorithm statAlg = null;
            if (t == 38)
            {
                statAlg = CreateStatAlgorithm();
            }

            // Any t other than 38, for example 0, returns null, so callers must check the result.
            return statAlg;
        }

        /// <summary>
        /// 鍒涘缓鏁版嵁娓呮礂绠楁硶
        /// </summary>
        /// <returns></returns>
        private AESaveSetAlgorithm CreateStatAlgorithm()
        {
            AESaveSetAlgorithm alg = new AESaveSetAlgorithm();
            // Runs the base-class setup on the new algorithm before its parameters are assigned.
            this.InitialAlgorithm(alg);
            // The algorithm receives the result of Clone() rather than the group's own parameter
            // instance.
            alg.m_AESaveSetParam = this.m_AESaveSetParam.Clone();

            //娣诲姞鍒伴」鐩腑
            this.AddAlgorithm(alg);

            // The returned algorithm is already in the group's list, so the Set methods below will
            // update it.
            return alg;
        }
        
        /// <summary>
        /// 鍔犺浇鍙傛暟
        /// </summary>
        /// <param name="node"></param>
        /// <param name="analysisDir"></param>
        /// <param name="isNew"></param>
        /// <param name="isOnLine"></param>
        public override void LoadGroup(System.Xml.XmlNode node, string analysisDir, bool isNew, bool isOnLine)
        {
            //鍔犺浇蹇呭绠楁硶鍙傛暟
            this.m_AESaveSetParam.LoadAlgParam(node);

            // The parameters are read from the node first, and then the base class loads the rest
            // of the same node.
            base.LoadGroup(node, analysisDir, isNew, isOnLine);
        }

        /// <summary>
        /// 淇濆瓨
        /// </summary>
        /// <param name="node"></param>
        public override void SaveGroup(XmlElement node)
        {
            //淇濆瓨蹇呭绠楁硶鐨勫弬鏁? 
            this.m_AESaveSetParam.SaveAlgParam(node);

            //淇濆瓨鍏朵粬璁剧疆
            base.SaveGroup(node);
        }

        /// <summary>
        /// 鎷疯礉
        /// </summary>
        /// <param name="cloneParentAnalysis"></param>
        /// <param name="passParam"></param>
        /// <param name="directory"></param>
        /// <param name="isNew"></param>
        /// <returns></returns>
        public override Group Clone(Analysis cloneParentAnalysis,PassParam passParam, string directory, bool isNew)
        {
            // This relies on the base clone returning an AESaveSetGroup, because the as-cast gives
            // null for any other type.
            AESaveSetGroup newGroup = base.Clone(cloneParentAnalysis,passParam, directory, isNew) as AESaveSetGroup;
            //新增 数据清洗参数
            newGroup.m_AESaveSetParam = this.m_AESaveSetParam.Clone();
            return newGroup;
        }

        /// <summary>
        /// 妫€鏌ユ槸鍚﹀弬鏁扮浉鍚屽垎娈?
        /// </summary>
        /// <param name="group"></param>
        /// <returns></returns>
        public override bool IsSameParamGroup(Group group)
        {
            // Base-class equality must hold first, and only then are the AE save parameters
            // compared.
            if (base.IsSameParamGroup(group))
            {
                // A group of another type fails the as-cast and falls through to return false.
                AESaveSetGroup newGroup = group as AESaveSetGroup;
                // The parameter comparison is only reached when both groups are AESaveSetGroup
                // instances.
                if (newGroup != null)
                {
                    //鏂板鏁版嵁娓呮礂鍒ゆ柇
                    if (newGroup.m_AESaveSetParam.IsSameParam(this.m_AESaveSetParam))
                    {
                        //鏂板鏁版嵁澶ч棿璺濆垎娈?
                        return true;
                    }

                    else
                    {
                        return false;
                    }
                }

                else
                {
                    return false;
                }
            }

            else
            {
                return false;
            }
        }  
        
        /// <summary>
        /// 璁剧疆APDT
        /// </summary>
        public void SetAEPDT(int m_AEPDT)
        {
            // Every algorithm already in the group is updated first, and the stored parameter is
            // changed after the loop. With an empty list, only the stored parameter changes.
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                // Every entry in m_Algorithms must be an AESaveSetAlgorithm, since this direct
                // cast throws on any other type.
                AESaveSetAlgorithm alg = (AESaveSetAlgorithm)m_Algorithms[i];
                alg.SetAEPDT(m_AEPDT);
            }

            //鍙傛暟
            this.m_AESaveSetParam.m_AEPDT = m_AEPDT;
        } 
        
        /// <summary>
        /// 璁剧疆AEHDT
        /// </summary>
        /// <param name="m_AEHDT"></param>
        public void SetAEHDT(int m_AEHDT)
        {
            // Same pattern as SetAEPDT: existing algorithms get AEHDT first, then the group's
            // parameters keep it for new ones.
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                AESaveSetAlgorithm alg = (AESaveSetAlgorithm)m_Algorithms[i];
                alg.SetAEHDT(m_AEHDT);
            }

            //鍙傛暟
            this.m_AESaveSetParam.m_AEHDT = m_AEHDT;
        }

        /// <summary>
        /// 璁剧疆AEHLT
        /// </summary>
        /// <param name="m_AEHLT"></param>
        public void SetAEHLT(int m_AEHLT)
        {
            // AEHLT is pushed to each existing algorithm before the group's stored copy is
            // changed.
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                AESaveSetAlgorithm alg = (AESaveSetAlgorithm)m_Algorithms[i];
                alg.SetAEHLT(m_AEHLT);
            }

            //鍙傛暟
            this.m_AESaveSetParam.m_AEHLT = m_AEHLT;
        }

        /// <summary>
        /// 璁剧疆UpValue
        /// </summary>
        /// <param name="m_UpValue"></param>
        public void SetUpValue(double m_UpValue)
        {
            // UpValue is a double, and each algorithm's SetUpValue receives it unchanged.
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                AESaveSetAlgorithm alg = (AESaveSetAlgorithm)m_Algorithms[i];
                alg.SetUpValue(m_UpValue);
            }

            //鍙傛暟
            this.m_AESaveSetParam.m_UpValue = m_UpValue;
        }

        /// <summary>
        /// 璁剧疆ZengYiValue
        /// </summary>
        /// <param name="m_ZengYiValue"></param>
        public void SetZengYiValue(double m_ZengYiValue)
        {
            // ZengYiValue is passed through as a double to each algorithm, then written to the
            // group's parameters.
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                AESaveSetAlgorithm alg = (AESaveSetAlgorithm)m_Algorithms[i];
                alg.SetZengYiValue(m_ZengYiValue);
            }

            //鍙傛暟
            this.m_AESaveSetParam.m_ZengYiValue = m_ZengYiValue;
        }
        /// <summary>
        /// 璁剧疆淇濆瓨鐐规暟閲?///
        /// </summary>
        /// <param name="m_SavePoints"></param>
        public void SetSavePoints(int m_SavePoints)
        {
            // SavePoints goes to each existing algorithm, then into the parameters that
            // CreateStatAlgorithm clones.
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                AESaveSetAlgorithm alg = (AESaveSetAlgorithm)m_Algorithms[i];
                alg.SetSavePoints(m_SavePoints);
            }

            //鍙傛暟
            this.m_AESaveSetParam.m_SavePoints = m_SavePoints;
        }
        /// <summary>
        /// 璁剧疆寤惰繜鎭㈠鐐规暟閲?///
        /// </summary>
        /// <param name="m_DelayPoints"></param>
        public void SetDelayPoints(int m_DelayPoints)
        {
            // DelayPoints is applied to current algorithms first, then kept on the group for later
            // ones.
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                AESaveSetAlgorithm alg = (AESaveSetAlgorithm)m_Algorithms[i];
                alg.SetDelayPoints(m_DelayPoints);
            }

            //鍙傛暟
            this.m_AESaveSetParam.m_DelayPoints = m_DelayPoints;
        }
        /// <summary>
        /// 璁剧疆鏄惁鏄杩炵偣
        /// </summary>
        /// <param name="m_isMultiTouch"></param>
        public void IsSetMultiTouch(bool m_isMultiTouch)
        {
            // The multi-touch flag is set on every algorithm, then stored in m_isMultiTouch on the
            // group's parameters.
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                AESaveSetAlgorithm alg = (AESaveSetAlgorithm)m_Algorithms[i];
                alg.IsSetMultiTouch(m_isMultiTouch);
            }

            //鍙傛暟
            this.m_AESaveSetParam.m_isMultiTouch = m_isMultiTouch;
        }

        /// <summary>
        /// 璁剧疆澶氶噸瑙︾鏌ユ壘娆℃暟鐨勪负鏋侀€熶级闄㈡暟鐨勫€嶆暟
        /// </summary>
        /// <param name="m_TouchTimes"></param>
        public void SetTouchTimes(int m_TouchTimes)
        {
            // TouchTimes is forwarded to each algorithm and then saved, so SaveGroup writes the
            // latest value.
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                AESaveSetAlgorithm alg = (AESaveSetAlgorithm)m_Algorithms[i];
                alg.SetTouchTimes(m_TouchTimes);
            }

            //鍙傛暟
            this.m_AESaveSetParam.m_TouchTimes = m_TouchTimes;
        }
    }
}
