/*
 * Holds the settings of a trigger algorithm and a list of rock layers, where each layer is a type
 * code and a depth range, and can compare, copy and store them in XML. SaveAlgParamEx writes each
 * scalar setting as a child element and each layer as a "Param" child, and ReadAlgParamEx reads
 * the same names back and rebuilds the layer list from those children. GetRatio walks the layers
 * from the top down to m_nDepth and returns the depth-weighted average of the per-type ratios that
 * GetTypeRatio looks up. Clone and IsSameParam both go into the layer list, so copies share no
 * layer objects and comparisons cover every layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ObdeVio;
using System.Runtime.CompilerServices;

namespace Algorithm
{
    public class TrigAlgParam
    {
        public const string XML_TRIGALGPARMA = "TrigAlgParam";
        protected const string XML_STORETYPE = "StoreType";
        protected const string XML_TIME = "Time";
        protected const string XML_TRIGTYPE = "TrigType";
        protected const string XML_SOURCESIGNALTYPE = "SourceSignalType";
        protected const string XML_STRSOURCESIGNALSERIALNUMBER = "strSourceSignalSerialNumber";
        protected const string XML_FLTTRIGLEVEL = "fltTrigLevel";
        protected const string XML_BNEGATIVETRIG = "bNegativeTrig";
        protected const string XML_NDELAYCOUNT = "nDelayCount";
        protected const string XML_DEPTH = "Depth";
        protected const string XML_ROCKPROPERTYPARAM = "Param";

        public int m_nStoreType;
        public float m_nTime;
        public int m_nTrigType;
        public int m_nSourceSignalType;
        public string m_strSourceSignalSerialNumber;
        public float m_fltTrigLevel;
        public bool m_bNegativeTrig;
        public int m_nDelayCount;
        //测试深度
        public float m_nDepth;

        /// <summary>
        /// Rock layers, in the order GetRatio walks them; a new instance starts with four default
        /// layers, and ReadAlgParamEx can replace them with whatever Param children the XML holds.
        /// </summary>
        public List<RockPropertyParam> m_lstRockParam;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TrigAlgParam()
        {
            // These defaults stay in place when nothing overwrites them: negative triggering on
            // and a time of 5.
            this.m_bNegativeTrig = true;

            this.m_nTime = 5.0f;
            this.m_lstRockParam = new List<RockPropertyParam>();

            // The four default layers each have zero start and end depth and the type set by
            // RockPropertyParam's constructor.
            for (int i = 0; i < 4; i++)
            {
                m_lstRockParam.Add(new RockPropertyParam());
            }
        }

        /// <summary>
        /// 确认两个参数是否相同
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsSameParam(TrigAlgParam param)
        {
            // Source signal type and serial number are left out of the comparison, so two
            // parameters that differ only in those count as the same; time, depth and delay are
            // compared exactly, while the trigger level goes through SignalAttri.IsValueEqual.
            if (this.m_nStoreType != param.m_nStoreType ||
                this.m_nTrigType != param.m_nTrigType ||
                this.m_bNegativeTrig != param.m_bNegativeTrig ||
                !SignalAttri.IsValueEqual(this.m_fltTrigLevel, param.m_fltTrigLevel) ||
                this.m_nTime != param.m_nTime ||
                this.m_nDepth != param.m_nDepth ||
                this.m_nDelayCount != param.m_nDelayCount ||
                //需要支持老版本
                param.m_lstRockParam.Count != this.m_lstRockParam.Count)
            {
                return false;
            }

            // The counts already match, so indexing both lists with the same i stays in range;
            // layers are paired by position, so the same layers in another order count as
            // different.
            for (int i = 0; i < this.m_lstRockParam.Count; i++)
            {
                if (!this.m_lstRockParam[i].IsSameParam(param.m_lstRockParam[i]))
                {
                    return false;
                }
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetRatio()
        {
            // 1.7 is returned only when there are no layers, for example after reading XML that
            // has no Param children.
            float fltRatio = 1.7f;

            if (this.m_lstRockParam.Count == 0)
                return fltRatio;

            float fltRatioSum = 0.0f;

            // Each layer adds its thickness times its type ratio until the layer that contains
            // m_nDepth, which adds only the part above m_nDepth and stops the walk. Example:
            // layers 0–100 with ratio a and 100–300 with ratio b at depth 200 give (100a + 100b) /
            // 200.
            for (int i = 0;i < this.m_lstRockParam.Count;i ++)
            {
                RockPropertyParam param = this.m_lstRockParam[i];

                // This is reached only when no earlier layer contained m_nDepth, so a layer
                // starting deeper than m_nDepth, or one whose end is above its start, makes the
                // whole result 0.
                if (this.m_nDepth < param.m_nStartDepth)
                {
                    return 0.0f;
                }
                else if (param.m_nEndDepth < param.m_nStartDepth)
                {
                    return 0.0f;
                }

                float fltTypeRatio = GetTypeRatio(param.m_Type);

                // The start is compared strictly and the end inclusively, so a depth equal to a
                // layer's end is counted in that layer and not in the next.
                if (param.m_nStartDepth < this.m_nDepth && param.m_nEndDepth >= this.m_nDepth)
                {
                    fltRatioSum += (this.m_nDepth - param.m_nStartDepth) * fltTypeRatio;

                    break;
                }
                else
                {
                    fltRatioSum += (param.m_nEndDepth - param.m_nStartDepth) * fltTypeRatio;
                }
            }

            // The sum is divided by the full test depth, so any depth past the last layer's end
            // adds nothing and lowers the average; for example, a single layer 0–100 with ratio a
            // at depth 200 gives 100a / 200 = a / 2.
            fltRatio = fltRatioSum / this.m_nDepth;

            return fltRatio;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private float GetTypeRatio(int type)
        {
            // Type codes 1 to 7 each pick their own TypeRatio value; any other code, including 0,
            // falls back to Type1 just like code 1.
            float fltRatio = TypeRatio.Type1;

            switch (type)
            {
                case 1:
                    fltRatio = TypeRatio.Type1;  //泥岩
                    break;
                case 2:
                    fltRatio = TypeRatio.Type2;  //砂泥岩
                    break;
                case 3:
                    fltRatio = TypeRatio.Type3;  //砂岩
                    break;
                case 4:
                    fltRatio = TypeRatio.Type4;  //放射
                    break;
                case 5:
                    fltRatio = TypeRatio.Type5;  //富碳
                    break;
                case 6:
                    fltRatio = TypeRatio.Type6;  //灰岩
                    break;
                case 7:
                    fltRatio = TypeRatio.Type7;  //高密度
                    break;
                default:
                    fltRatio = TypeRatio.Type1;
                    break;
            }

            return fltRatio;
        }

        /// <summary>
        /// 保存触发算法参数
        /// </summary>
        /// <param name="node"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveAlgParamEx(XmlElement node)
        {
            // Each setting is written as a child named by one of the XML_ constants, the same
            // names ReadAlgParamEx reads back.
            ExtFun.AddChild(node, XML_NDELAYCOUNT, this.m_nDelayCount);
            ExtFun.AddChild(node, XML_TIME, this.m_nTime);
            ExtFun.AddChild(node, XML_BNEGATIVETRIG, this.m_bNegativeTrig);
            ExtFun.AddChild(node, XML_FLTTRIGLEVEL, this.m_fltTrigLevel);
            ExtFun.AddChild(node, XML_SOURCESIGNALTYPE, this.m_nSourceSignalType);
            ExtFun.AddChild(node, XML_STORETYPE, this.m_nStoreType);
            ExtFun.AddChild(node, XML_STRSOURCESIGNALSERIALNUMBER, this.m_strSourceSignalSerialNumber);
            ExtFun.AddChild(node, XML_TRIGTYPE, this.m_nTrigType);
            ExtFun.AddChild(node, XML_DEPTH, this.m_nDepth);
    
            // Each layer gets its own Param element, created from the node's document and appended
            // after the settings in list order, which is the order ReadAlgParamEx rebuilds them
            // in.
            for (int i = 0; i < this.m_lstRockParam.Count; i++)
            {
                XmlElement nodeRock = node.OwnerDocument.CreateElement(XML_ROCKPROPERTYPARAM);

                this.m_lstRockParam[i].SaveAlgParamEx(nodeRock);
                
                node.AppendChild(nodeRock);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadAlgParamEx(XmlNode node)
        {
            ExtFun.GetValue(node, XML_STORETYPE, ref this.m_nStoreType);
            ExtFun.GetValue(node, XML_TIME, ref this.m_nTime);
            ExtFun.GetValue(node, XML_TRIGTYPE, ref this.m_nTrigType);
            ExtFun.GetValue(node, XML_SOURCESIGNALTYPE, ref this.m_nSourceSignalType);
            ExtFun.GetValue(node, XML_STRSOURCESIGNALSERIALNUMBER, ref this.m_strSourceSignalSerialNumber);
            ExtFun.GetValue(node, XML_FLTTRIGLEVEL, ref this.m_fltTrigLevel);
            ExtFun.GetValue(node, XML_BNEGATIVETRIG, ref this.m_bNegativeTrig);

            ExtFun.GetValue(node, XML_NDELAYCOUNT, ref this.m_nDelayCount);
            ExtFun.GetValue(node, XML_DEPTH, ref this.m_nDepth);

            // This selects only direct children named Param, which is how SaveAlgParamEx appends
            // them.
            XmlNodeList nodeRocks = node.SelectNodes(XML_ROCKPROPERTYPARAM);

            // When SelectNodes gives null, the existing layers, such as the four defaults, are
            // kept; an empty result instead clears them all, leaving GetRatio to return its 1.7
            // fallback.
            if (nodeRocks == null)
                return;

          
            this.m_lstRockParam.Clear();
           
            for (int i = 0; i < nodeRocks.Count; i++)
            {
                RockPropertyParam param = new RockPropertyParam();

                param.ReadAlgParamEx(nodeRocks[i]);

                this.m_lstRockParam.Add(param);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TrigAlgParam Clone()
        {
            // MemberwiseClone copies the value fields and the serial-number string reference;
            // strings are immutable, so only the list needs a new instance with per-layer copies
            // to keep the clone independent.
            TrigAlgParam param = (TrigAlgParam)this.MemberwiseClone();
            param.m_lstRockParam = new List<RockPropertyParam>();

            for (int i = 0; i < this.m_lstRockParam.Count; i++)
            {
                param.m_lstRockParam.Add(this.m_lstRockParam[i].Clone());
            }
            
            return param;
        }
    }

    /// <summary>
    /// One rock layer: a type code that TrigAlgParam.GetTypeRatio maps to a ratio, and a start and
    /// end depth for which GetRatio returns 0 if the end is less than the start.
    /// </summary>
    public class RockPropertyParam
    {
        protected const string XML_TYPE = "Type";
        protected const string XML_STARTDEPTH = "StartDepth";
        protected const string XML_ENDDEPTH = "EndDepth";

        public int m_Type;
        public float m_nStartDepth;
        public float m_nEndDepth;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveAlgParamEx(XmlElement node)
        {
            ExtFun.AddChild(node, XML_TYPE, this.m_Type);
            ExtFun.AddChild(node, XML_STARTDEPTH, this.m_nStartDepth);
            ExtFun.AddChild(node, XML_ENDDEPTH, this.m_nEndDepth);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsSameParam(RockPropertyParam param)
        {
            // Type and both depths are compared exactly, so float values that differ only by
            // rounding count as different.
            if (this.m_Type != param.m_Type ||
                this.m_nStartDepth != param.m_nStartDepth ||
                this.m_nEndDepth != param.m_nEndDepth)
            {
                return false;
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadAlgParamEx(XmlNode node)
        {
            ExtFun.GetValue(node, XML_TYPE, ref this.m_Type);
            ExtFun.GetValue(node, XML_STARTDEPTH, ref this.m_nStartDepth);
            ExtFun.GetValue(node, XML_ENDDEPTH, ref this.m_nEndDepth);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RockPropertyParam Clone()
        {
            // A shallow copy is a full copy here because every field is a value type.
            return (RockPropertyParam)this.MemberwiseClone();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RockPropertyParam()
        {
            // New layers default to RockLittype.shabonite, with both depths at zero.
            this.m_Type = (int)RockLittype.shabonite;
        }
    }
}
