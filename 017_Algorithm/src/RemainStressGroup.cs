/*
 * Holds one set of remanent-magnetism residual-stress parameters and result options for a group of
 * RemainStressAlgorithm instances, and keeps every algorithm in the group in step with them. Each
 * setter first writes the value into the group's own m_Param or m_Option and then forwards it to
 * every algorithm in base.Algorithms. Setters for the geometry-related values, and
 * ChangeSourceSignal, then call GetAB to copy A and B back from the first algorithm. New
 * algorithms start from clones of the group's current param and option, so values set before an
 * algorithm exists still reach it. The param and option are also saved to and loaded from XML,
 * cloned with the group and compared when deciding whether two groups match.
 */
#region Using directives

using System.Xml;
using System.Collections.Generic;

#endregion

namespace Algorithm
{
    public class RemainStressGroup:Group
    {
        /// <summary>
        /// The group's own parameter object is the source for newly created algorithms and for XML
        /// saving. Each algorithm holds the object returned by Clone() on it, so changes reach the
        /// algorithms only through the setters below.
        /// </summary>
        public RemainStressParam m_Param = new RemainStressParam();
        public RemainStressOption m_Option = new RemainStressOption();

        /// <summary>
        /// Group type 21 is the same value CreateDHAlgorithm accepts, so this group only builds
        /// algorithms of that one kind.
        /// </summary>
        public RemainStressGroup()
        {
            m_GroupType = 21;
        }

        public static RemainStressParam m_StaticParam = new RemainStressParam();        //静态的参数，为数学计算时计算参数
        public static RemainStressOption m_StatcOption = new RemainStressOption();	    //静态的选项，窗口修改时保留值，为数学计算时计算参数

        /// <summary>
        /// Copies A and B only from the first algorithm into m_Param, so the group reports whatever
        /// that algorithm returns. With no algorithms the stored A and B stay unchanged. The first
        /// entry is expected to be a RemainStressAlgorithm, because the cast result is used without
        /// a null check.
        /// </summary>
        private void GetAB()
        {
            if (base.Algorithms.Count > 0)
            {
                RemainStressAlgorithm theAlg = null;
                theAlg = base.Algorithms[0] as RemainStressAlgorithm;
                m_Param.SetA(theAlg.GetA());
                m_Param.SetB(theAlg.GetB());
            }
        }
        /// <summary>
        /// 由于塑性变形引起的剩磁残余应力
        /// </summary>
        /// <returns></returns>
        public float GetPlasticStrain()
        {
            return m_Param.m_PlasticStrain;
        }
        /// <summary>
        /// Like the other setters below, stores the value in m_Param first and then pushes the same
        /// value into each algorithm, so the group value and every algorithm value stay equal. With
        /// an empty list only the group value changes, and algorithms created later pick it up
        /// because CreateRemainStressAlgorithm clones m_Param.
        /// </summary>
        public void SetPlasticStrain(float val)
        {
            m_Param.m_PlasticStrain = val;
            // Each entry must be a RemainStressAlgorithm here, because the result of the as-cast
            // is called without a null check.
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                RemainStressAlgorithm theAlg = null;
                theAlg = base.Algorithms[i] as RemainStressAlgorithm;
                theAlg.SetPlasticStrain(val);
            }
        }
        /// <summary>
        /// 材料的弹性模量（E值）
        /// </summary>
        /// <returns></returns>
        public double GetElasticity()
        {
            return m_Param.m_Elasticity;
        }
        public void SetElasticity(double val)
        {
            m_Param.m_Elasticity = val;
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                RemainStressAlgorithm theAlg = null;
                theAlg = base.Algorithms[i] as RemainStressAlgorithm;
                theAlg.SetElasticity(val);
            }
        }

        /// <summary>
        /// 探头中心距重建点的长度值为D1
        /// </summary>
        /// <returns></returns>
        public float GetDistance()
        {
            return m_Param.m_Distance;
        }
        public void SetDistance(float val)
        {
            m_Param.m_Distance = val;
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                RemainStressAlgorithm theAlg = null;
                theAlg = base.Algorithms[i] as RemainStressAlgorithm;
                theAlg.SetDistance(val);
            }
        }
        public bool GetCoiefKnown()
        {
            return m_Param.m_bCoiefKnown;
        }
        /// <summary>
        /// Unlike plastic strain, elasticity and D1, this setter and the geometry setters that
        /// follow (radius, D2, D3, half width, D5) end with GetAB, so A and B in m_Param are
        /// refreshed after the change reaches the algorithms.
        /// </summary>
        public void SetCoiefKnown(bool bKnown)
        {
            m_Param.m_bCoiefKnown = bKnown;
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                RemainStressAlgorithm theAlg = null;
                theAlg = base.Algorithms[i] as RemainStressAlgorithm;
                theAlg.SetCoiefKnown(bKnown);
            }
            // Runs after the loop so that the first algorithm already holds the new flag when A
            // and B are read from it.
            GetAB();
        }
        /// <summary>
        /// 设置源曲线计算曲线半径
        /// </summary>
        /// <returns></returns>
        public float GetRadius()
        {
            return m_Param.m_Radius;
        }
        public void SetRadius(float val)
        {
            m_Param.m_Radius = val;
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                RemainStressAlgorithm theAlg = null;
                theAlg = base.Algorithms[i] as RemainStressAlgorithm;
                theAlg.SetRadius(val);
            }
            GetAB();
        }
        /// <summary>
        /// 距离近距探头磁化线圈中心到精测块边沿的距离值为D2
        /// </summary>
        /// <returns></returns>
        public float GetNearDistance1()
        {
            return m_Param.m_NearDistance1;
        }
        public void SetNearDistance1(float val)
        {
            m_Param.m_NearDistance1 = val;
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                RemainStressAlgorithm theAlg = null;
                theAlg = base.Algorithms[i] as RemainStressAlgorithm;
                theAlg.SetNearDistance1(val);
            }
            GetAB();
        }
        /// <summary>
        /// 距离远距探头磁化线圈中心到精测块边沿的距离值为D3 
        /// </summary>
        /// <returns></returns>
        public float GetFarDistance2()
        {
            return m_Param.m_FarDistance2;
        }
        public void SetFarDistance2(float val)
        {
            m_Param.m_FarDistance2 = val;
            for ( int i=0;i<base.Algorithms.Count;i++)
            {
                RemainStressAlgorithm theAlg = null;
                theAlg = base.Algorithms[i] as RemainStressAlgorithm;
                theAlg.SetFarDistance2(val);
            }
            GetAB();
        }
        /// <summary>
        /// 半宽
        /// </summary>
        /// <returns></returns>
        public float GetHalfWidthb()
        {
            return m_Param.m_HalfWidthb;
        }

        public void SetHalfWidthb(float val)
        {
            m_Param.m_HalfWidthb = val;
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                RemainStressAlgorithm theAlg = null;
                theAlg = base.Algorithms[i] as RemainStressAlgorithm;
                theAlg.SetHalfWidthb(val);
            }
            GetAB();
        }
        /// <summary>
        /// 待测件磁化线圈长度/2为D5
        /// </summary>
        /// <returns></returns>
        public float GetLength1()
        {
            return m_Param.m_Length1;
        }
        public void SetLength1(float val)
        {
            m_Param.m_Length1 = val;
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                RemainStressAlgorithm theAlg = null;
                theAlg = base.Algorithms[i] as RemainStressAlgorithm;
                theAlg.SetLength1(val);
            }
            GetAB();
        }
        public float GetA()
        {
            return m_Param.GetA();
        }
        /// <summary>
        /// Setting A directly does not call GetAB, so the group and every algorithm keep this
        /// value. It lasts until a later call to GetAB overwrites the group's A with what the first
        /// algorithm returns, for example after SetRadius.
        /// </summary>
        public void SetA(float a)
        {
            m_Param.SetA(a);
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                RemainStressAlgorithm theAlg = null;
                theAlg = base.Algorithms[i] as RemainStressAlgorithm;
                theAlg.SetA(a);
            }
        }
        public float GetB()
        {
            return m_Param.GetB();
        }
        /// <summary>
        /// Mirrors SetA for B, with the same lifetime rule relative to GetAB.
        /// </summary>
        public void SetB(float b)
        {
            m_Param.SetB(b);
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                RemainStressAlgorithm theAlg = null;
                theAlg = base.Algorithms[i] as RemainStressAlgorithm;
                theAlg.SetB(b);
            }
        }
        /// <summary>
        /// 设置是否修正
        /// </summary>
        /// <returns></returns>
        public bool GetModify()
        {
            return m_Param.m_bModify;
        }
        public void SetModify(bool bModify)
        {
            m_Param.m_bModify = bModify;
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                RemainStressAlgorithm theAlg = null;
                theAlg = base.Algorithms[i] as RemainStressAlgorithm;
                theAlg.SetModify(bModify);
            }
        }
        public float GetCoorX()
        {
            return m_Param.m_CoorX;
        }
        /// <summary>
        /// CoorX and CoorY are forwarded like the other values but never trigger GetAB.
        /// </summary>
        public void SetCoorX(float val)
        {
            m_Param.m_CoorX = val;

            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                RemainStressAlgorithm theAlg = null;

                theAlg = base.Algorithms[i] as RemainStressAlgorithm;

                theAlg.SetCoorX(val);

            }
        }
        public float GetCoorY()
        {
            return m_Param.m_CoorY;
        }
        public void SetCoorY(float val)
        {
            m_Param.m_CoorY = val;
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                RemainStressAlgorithm theAlg = null;
                theAlg = base.Algorithms[i] as RemainStressAlgorithm;
                theAlg.SetCoorY(val);
            }
        }

        //计算的数据
        public bool IsE1Select()
        {
            return m_Option.m_E1;
        }
        /// <summary>
        /// The E1 through Qr flags live in m_Option rather than m_Param. Each setter mirrors its
        /// flag into every algorithm in the same way the parameter setters do, and none of them
        /// refreshes A and B.
        /// </summary>
        public void SetE1(bool bSelect)
        {
            m_Option.m_E1 = bSelect;
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                RemainStressAlgorithm theAlg = null;
                theAlg = base.Algorithms[i] as RemainStressAlgorithm;
                theAlg.SetE1(bSelect);
            }
        }
        public bool IsE2Select()
        {
            return m_Option.m_E2;
        }
        public void SetE2(bool bSelect)
        {
            m_Option.m_E2 = bSelect;

            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                RemainStressAlgorithm theAlg = null;
                theAlg = base.Algorithms[i] as RemainStressAlgorithm;
                theAlg.SetE2(bSelect);
            }
        }
        public bool IsE3Select()
        {
            return m_Option.m_E3;
        }
        public void SetE3(bool bSelect)
        {
            m_Option.m_E3 = bSelect;
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                RemainStressAlgorithm theAlg = null;
                theAlg = base.Algorithms[i] as RemainStressAlgorithm;
                theAlg.SetE3(bSelect);
            }
        }
        public bool IsAngleSelect()
        {
            return m_Option.m_Angle;
        }
        public void SetAngle(bool bSelect)
        {
            m_Option.m_Angle = bSelect;
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                RemainStressAlgorithm theAlg = null;
                theAlg = base.Algorithms[i] as RemainStressAlgorithm;
                theAlg.SetAngle(bSelect);
            }
        }
        public bool IsQmaxSelect()
        {
            return m_Option.m_Qmax;
        }
        public void SetQmax(bool bSelect)
        {
            m_Option.m_Qmax = bSelect;
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                RemainStressAlgorithm theAlg = null;
                theAlg = base.Algorithms[i] as RemainStressAlgorithm;
                theAlg.SetQmax(bSelect);
            }
        }
        public bool IsQminSelect()
        {
            return m_Option.m_Qmin;
        }
        public void SetQmin(bool bSelect)
        {
            m_Option.m_Qmin = bSelect;
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                RemainStressAlgorithm theAlg = null;
                theAlg = base.Algorithms[i] as RemainStressAlgorithm;
                theAlg.SetQmin(bSelect);
            }
        }
        public bool IsQxSelect()
        {
            return m_Option.m_Qx;
        }
        public void SetQx(bool bSelect)
        {
            m_Option.m_Qx = bSelect;
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                RemainStressAlgorithm theAlg = null;
                theAlg = base.Algorithms[i] as RemainStressAlgorithm;
                theAlg.SetQx(bSelect);
            }
        }
        public bool IsQySelect()
        {
            return m_Option.m_Qy;
        }
        public void SetQy(bool bSelect)
        {
            m_Option.m_Qy = bSelect;
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                RemainStressAlgorithm theAlg = null;
                theAlg = base.Algorithms[i] as RemainStressAlgorithm;
                theAlg.SetQy(bSelect);
            }
        }
        public bool IsQrSelect()
        {
            return m_Option.m_Qr;
        }
        public void SetQr(bool bSelect)
        {
            m_Option.m_Qr = bSelect;
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                RemainStressAlgorithm theAlg = null;
                theAlg = base.Algorithms[i] as RemainStressAlgorithm;
                theAlg.SetQr(bSelect);
            }
        }

        /// <summary>
        /// Builds a new algorithm seeded from Clone() of the group's current param and option, so
        /// later group setters must still forward changes to it explicitly. It is then passed to
        /// the base InitialAlgorithm and AddAlgorithm before being returned.
        /// </summary>
        protected RemainStressAlgorithm CreateRemainStressAlgorithm()
        {
            RemainStressAlgorithm theAlg = new RemainStressAlgorithm();
            theAlg.m_Param = m_Param.Clone();
            theAlg.m_Option = m_Option.Clone();
            // Comes after the param and option assignments, so InitialAlgorithm is given an
            // algorithm that already carries the group's values.
            InitialAlgorithm(theAlg);
            AddAlgorithm(theAlg);
            return theAlg;
        }

        /// <summary>
        /// Factory keyed on the type code: CreateDHAlgorithm(21) creates, registers and returns a
        /// new RemainStressAlgorithm, while any other value, for example 20, returns null and
        /// creates nothing.
        /// </summary>
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            DHAlgorithm alg = null;
            if (t == 21)
            {
                alg = CreateRemainStressAlgorithm();
            }
            else
            {
                alg = null;
            }

            return alg;
        }

        //算法组参数序列化
        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            // A missing RemainStressParam child is not an error; m_Param then keeps its current
            // values.
            XmlNode theNode = node.SelectSingleNode("RemainStressParam");
            if (theNode != null)
            {
                m_Param.LoadParam(theNode);
            }
            // Likewise, a missing RemainStressOption child leaves m_Option as it is.
            theNode = node.SelectSingleNode("RemainStressOption");
            if (theNode != null)
            {
                m_Option.LoadParam(theNode);
            }
            // The base group is loaded only after this group's own param and option have been
            // read.
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }
        //算法组数据序列化
        public override void SaveGroup(XmlElement node)
        {
            // The element names match the ones LoadGroup looks up, so a saved group reloads its
            // param and option. Both are appended before the base group writes its part.
            XmlElement subNode = node.OwnerDocument.CreateElement("RemainStressParam");
            m_Param.SaveParam(subNode);
            node.AppendChild(subNode);
            subNode = node.OwnerDocument.CreateElement("RemainStressOption");
            m_Option.SaveParam(subNode);
            node.AppendChild(subNode);
            base.SaveGroup(node);
        }
        //采用拷贝克隆的方式建立算法队列
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            // The base clone must produce a RemainStressGroup, since its result is cast directly.
            // The new group then receives Clone() results of this group's option and param in
            // place of whatever the base copy carried.
            RemainStressGroup theGroup = (RemainStressGroup)base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew);
            theGroup.m_Option = m_Option.Clone();
            theGroup.m_Param = m_Param.Clone();
            return theGroup;
        }
        //连接源
        public List<Signal> LinkSourceSignal(Signal souresignal, int nIndex)
        {
            // A null source yields an empty list and leaves the algorithms untouched.
            List<Signal> sl = new List<Signal>();
            if (souresignal == null)
            {
                return sl;
            }
            RemainStressAlgorithm theAlg = null;

            // Only the first algorithm is linked. When the group is empty, one is created from the
            // current param and option and passed through AddAlgorithm by
            // CreateRemainStressAlgorithm.
            if (m_Algorithms.Count > 0)
            {
                theAlg = (RemainStressAlgorithm)m_Algorithms[0];
            }
            else
            {
                theAlg = CreateRemainStressAlgorithm();
            }

            // The returned list is whatever the algorithm's LinkSourceSignal produces for this
            // source and index.
            return theAlg.LinkSourceSignal(souresignal, nIndex);

        }
        public void ChangeSourceSignal(Signal signal, int nIndex)
        {
            RemainStressAlgorithm theAlg = null;
            // Unlike in the setters, entries that are not RemainStressAlgorithm are skipped here
            // by the null check.
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                theAlg = base.Algorithms[i] as RemainStressAlgorithm;
                if (theAlg != null)
                {
                    theAlg.ChangeSourceSignal(signal, nIndex);
                }


            }
            // A and B are reread from the first algorithm only after every algorithm has the new
            // source.
            GetAB();
        }

        /// <summary>
        /// 判断两个算法组是否相同
        /// </summary>
        /// <param name="group"></param>
        /// <returns></returns>
        public override bool IsSameParamGroup(Group group)
        {
            // The base comparison runs first; if it fails, the parameter and option comparisons
            // are skipped. The result is true only when the base check, IsSameParam on the params
            // and IsSameParam on the options all succeed.
            if (!base.IsSameParamGroup(group))
            {
                return false;
            }
            RemainStressGroup theGroup = group as RemainStressGroup;
            if (theGroup.m_Param.IsSameParam(m_Param))
            {
                if (!theGroup.m_Option.IsSameParam(m_Option))
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true for this group type without any condition.
        /// </summary>
        public override bool IsSupportEditMath()
        {
            return true;
        }

        protected override List<int> GetAllDesSignalID()
        {
            // Returns a new list filled from RemainStressAlgorithm.SupportSignalType, so a caller
            // adding to or removing from it leaves that source unchanged.
            List<int> id = new List<int>();
            id.AddRange(RemainStressAlgorithm.SupportSignalType);
            return id;
        }
    }
}
