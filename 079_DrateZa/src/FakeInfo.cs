/*
 * Base for waveform kinds that rewrite a block of voltage and current samples in place. Each kind
 * reports its FakeType, which ElecWaveType folds into a broader group. Persistence is split in
 * two. SaveLayOut writes the experiment index and the type as an integer, and subclasses append
 * their own child nodes to the same element. The static LoadLayOut reads those two values back,
 * asks the matching subclass loader for its parameter object, and hands type, index and that
 * object to FakeInfoFactroy.CreateFakeInfo. The protected helpers turn lists into comma-separated
 * strings and back for subclasses that store list parameters.
 */
using System.Collections.Generic;
using System.Xml;

namespace DrateZa
{
    /// <summary>
    /// Fake信息
    /// </summary>
    public abstract class FakeInfo
    {
        /// <summary>
        /// xml节点：FakeInfo
        /// </summary>
        public const string Xml_FakeInfo = "FakeInfo";
        /// <summary>
        /// xml节点：ExperimentIndex
        /// </summary>
        protected const string Xml_ExperimentIndex = "ExperimentIndex";
        /// <summary>
        /// xml节点：FakeType
        /// </summary>
        protected const string Xml_FakeType = "FakeType";

        /// <summary>
        /// Backing field for ExperimentIndex. The constructor sets it and SaveLayOut writes it out.
        /// </summary>
        private int _ExperimentIndex;

        /// <summary>
        /// 处理数据
        /// </summary>
        /// <param name="startIndex">波形在数据库中的起始下标</param>
        /// <param name="dataCount">数据个数</param>
        /// <param name="startTime">起始时间</param>
        /// <param name="time">时间</param>
        /// <param name="lstVol">电势</param>
        /// <param name="lstCurrent">电流</param>
        public abstract void DealData(long startIndex, int dataCount, float startTime, 
            float[] time, ref float[] lstVol, ref float[] lstCurrent);

        /// <summary>
        /// 波形类型
        /// </summary>
        public abstract FakeType FakeType { get; }

        /// <summary>
        /// 实验序号
        /// </summary>
        public int ExperimentIndex
        {
            get
            {
                return _ExperimentIndex;
            }
            set
            {
                _ExperimentIndex = value;
            }
        }

        /// <summary>
        /// This is the only constructor, so every subclass must pass an experiment index through
        /// base(...).
        /// </summary>
        public FakeInfo(int experimentIndex)
        {
            this._ExperimentIndex = experimentIndex;
        }

        /// <summary>
        /// 改变值
        /// </summary>
        /// <param name="obj">参数</param>
        public virtual void ChangeValue(object obj)
        {
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns>克隆对像</returns>
        public virtual FakeInfo Clone()
        {
            // MemberwiseClone makes a shallow copy. Value fields such as the experiment index are
            // copied, but any reference-typed fields a subclass adds, like lists or algorithm
            // objects, are shared with the original, so changing their contents affects both
            // copies.
            return (FakeInfo)MemberwiseClone();
        }

        /// <summary>
        /// 电化波形类型
        /// </summary>
        public ElecWaveType ElecWaveType
        {
            get
            {
                // Pairs the potential and current variants of each kind into one group. For
                // example, GalvanoStaircase and PotentialStaircase both give Staircase, and
                // OpenCircuitZero gives Other.
                if (FakeType == FakeType.Potentiostatic || FakeType == FakeType.FastPotentialPulses)
                {
                    return ElecWaveType.Potentiostatic;
                }
                else if (FakeType == FakeType.Galvanostaic || FakeType == FakeType.FastGalvanoPulses)
                {
                    return ElecWaveType.Galvanostaic;
                }
                else if (FakeType == FakeType.GalvanoStaircase || FakeType == FakeType.PotentialStaircase)
                {
                    return ElecWaveType.Staircase;
                }
                else if (FakeType == FakeType.GalvanoLine || FakeType == FakeType.PotentialLine)
                {
                    return ElecWaveType.Line;
                }
                else if (FakeType == FakeType.OpenCircuitZero)
                {
                    return ElecWaveType.Other;
                }

                // Any FakeType not matched above falls through to Non.
                return ElecWaveType.Non;
            }
        }

        /// <summary>
        /// 保存布局
        /// </summary>
        /// <param name="element">Xml节点</param>
        public virtual void SaveLayOut(XmlElement element)
        {
            // Only the shared fields are written here. Overrides call this first and then add
            // their own children to the same element, and LoadLayOut and the subclass loaders
            // later read all of them from one node.
            ObdeVio.ExtFun.AddChild(element, Xml_ExperimentIndex, _ExperimentIndex);
            // Stored as its integer value so that LoadLayOut can cast it back to the enum.
            ObdeVio.ExtFun.AddChild(element, Xml_FakeType, (int)FakeType);
        }

        /// <summary>
        /// 加载布局
        /// </summary>
        /// <param name="node">Xml节点</param>
        /// <returns>FakeInfo</returns>
        public static FakeInfo LoadLayOut(XmlNode node)
        {
            // Both values start at 0 and are passed by ref, so whatever GetValue leaves in them
            // drives the dispatch below.
            int experimentIndex = 0;
            ObdeVio.ExtFun.GetValue(node, Xml_ExperimentIndex, ref experimentIndex);
            int tempFakeType = 0;
            ObdeVio.ExtFun.GetValue(node, Xml_FakeType, ref tempFakeType);
            // The cast does not check the number. A value outside the known kinds matches no
            // branch, leaves obj null, and makes the factory return null.
            FakeType fakeType = (FakeType)tempFakeType;
            // obj carries whatever the matching loader returns, and the factory unpacks it
            // according to the kind.
            object obj = null;
            if (fakeType == FakeType.Potentiostatic)
            {
                obj = Potentiostatic.LoadLayOut(node);
            }
            else if (fakeType == FakeType.FastPotentialPulses)
            {
                obj = FastPotentialPulses.LoadLayOut(node);
            }
            else if (fakeType == FakeType.Galvanostaic)
            {
                obj = Galvanostaic.LoadLayOut(node);
            }
            else if (fakeType == FakeType.FastGalvanoPulses)
            {
                obj = FastGalvanoPulses.LoadLayOut(node);
            }
            else if (fakeType == FakeType.GalvanoStaircase || fakeType == FakeType.PotentialStaircase)
            {
                // Both staircase kinds read through the same Staircase loader. The factory then
                // builds GalvanoStaircase or PotentialStaircase from the stored FakeType.
                obj = Staircase.LoadLayOut(node);
            }
            else if (fakeType == FakeType.GalvanoLine || fakeType == FakeType.PotentialLine)
            {
                // The line kinds also read through Staircase.LoadLayOut, and the factory unpacks
                // them with the same five-item tuple type it uses for the staircase kinds.
                obj = Staircase.LoadLayOut(node);
            }
            else if (fakeType == FakeType.OpenCircuitZero)
            {
                // OpenCircuitZero has no parameters beyond the index, so nothing more is read.
                obj = null;
            }
            FakeInfo fakeInfo = FakeInfoFactroy.CreateFakeInfo(fakeType, experimentIndex, obj);

            return fakeInfo;
        }

        /// <summary>
        /// List<string>转换为string
        /// </summary>
        /// <param name="lst">列表</param>
        /// <returns>字符串</returns>
        protected static string ConvertToString(List<string> lst)
        {
            // Joins with commas and no trailing separator. ["a", "b", "c"] gives "a,b,c", a single
            // item gives just that item, and an empty list gives an empty string.
            string strConver = "";
            for (int i = 0; i < lst.Count; ++i)
            {
                strConver += lst[i].ToString();
                if (i != lst.Count - 1)
                {
                    strConver += ",";
                }
            }
            return strConver;
        }

        /// <summary>
        /// List<float>转换为string
        /// </summary>
        /// <param name="lst">列表</param>
        /// <returns>字符串</returns>
        protected static string ConvertToString(List<float> lst)
        {
            // Same joining for floats, each written with float.ToString(). For example, [1, 2.5]
            // gives "1,2.5".
            string strConver = "";
            for (int i = 0; i < lst.Count; ++i)
            {
                strConver += lst[i].ToString();
                if (i != lst.Count - 1)
                {
                    strConver += ",";
                }
            }
            return strConver;
        }

        /// <summary>
        /// List<int>转换为string
        /// </summary>
        /// <param name="lst">列表</param>
        /// <returns>字符串</returns>
        protected static string ConvertToString(List<int> lst)
        {
            // Same joining for ints. For example, [3, 0, 7] gives "3,0,7".
            string strConver = "";
            for (int i = 0; i < lst.Count; ++i)
            {
                strConver += lst[i].ToString();
                if (i != lst.Count - 1)
                {
                    strConver += ",";
                }
            }
            return strConver;
        }

        /// <summary>
        /// string转换为List<string>
        /// </summary>
        /// <param name="str">字符串</param>
        /// <returns>列表</returns>
        protected static List<string> ConvertToListString(string str)
        {
            List<string> lstConver = new List<string>();
            // Null or empty input returns an empty list rather than one empty entry. An empty list
            // written by ConvertToString therefore comes back empty, and so does a list that held
            // a single empty string.
            if (!string.IsNullOrEmpty(str))
            {
                // Split keeps empty pieces, so "a,,b" yields three entries with an empty middle
                // one.
                string[] arrConver = str.Split(new char[] { ',' });
                for (int i = 0; i < arrConver.Length; ++i)
                {
                    lstConver.Add(arrConver[i]);
                }
            }
            return lstConver;
        }

        /// <summary>
        /// string转换为List<float>
        /// </summary>
        /// <param name="str">字符串</param>
        /// <returns>列表</returns>
        protected static List<float> ConvertToListFloat(string str)
        {
            List<float> lstConver = new List<float>();
            if (!string.IsNullOrEmpty(str))
            {
                string[] arrConver = str.Split(new char[] { ',' });
                for (int i = 0; i < arrConver.Length; ++i)
                {
                    // Each piece goes through ObdeVio.ExtFun.ToFloat, so "1,2.5" gives [1, 2.5].
                    lstConver.Add(ObdeVio.ExtFun.ToFloat(arrConver[i]));
                }
            }
            return lstConver;
        }

        /// <summary>
        /// string转换为List<int>
        /// </summary>
        /// <param name="str">字符串</param>
        /// <returns>列表</returns>
        protected static List<int> ConvertToListInt(string str)
        {
            List<int> lstConver = new List<int>();
            if (!string.IsNullOrEmpty(str))
            {
                string[] arrConver = str.Split(new char[] { ',' });
                for (int i = 0; i < arrConver.Length; ++i)
                {
                    // Each piece is parsed with ObdeVio.ExtFun.ToInt, so "3,0,7" gives [3, 0, 7].
                    lstConver.Add(ObdeVio.ExtFun.ToInt(arrConver[i]));
                }
            }
            return lstConver;
        }
    }
}
