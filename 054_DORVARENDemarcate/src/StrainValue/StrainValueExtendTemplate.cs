/*
 * Holds the strain-value calibration settings that FillGrid and ReadCurrentStandardRowIndex read:
 * rounding digits, the Critical threshold with its absolute and relative error rules, sampling
 * counts and standard-range options. FillXmlNode lets the base write first, then stores the values
 * in Precision, Error and Sample child elements, creating any that are missing; FromXmlNode reads
 * them back from those children or, when a child is absent, from the node itself. Field
 * initializers only hold until FromXmlNode runs, since its fallbacks differ for several values.
 */
using System.Xml;
using System.Xml.Serialization;
using DH.Xml;

namespace DORVAREN.Demarcate.StrainValue
{
    internal sealed class StrainValueExtendTemplate : ExtendTemplateParameter
    {

        /// <summary>
        /// 循环次数配置
        /// </summary>
        private int _loopCount = 1;
        /// <summary>
        /// 是否允许标定后逆序
        /// </summary>
        private bool _allowReverse = true;
        /// <summary>
        /// 采用手工标定模式
        /// </summary>
        private bool _manualSetStandard = true;
        /// <summary>
        /// 自动标定时划分标定标准
        /// </summary>
        private int _autoDivideStandardInterval = 5;
        /// <summary>
        /// 计算误差小数位数
        /// </summary>
        private int _errorPrecision = 3;

        /// <summary>
        /// 点标之间的延时
        /// </summary>
        private int _mDelayMilliseconds = 1500;
        /// <summary>
        /// 点标数据采及次数
        /// </summary>
        private int _mAverageBatchCount = 50;
        /// <summary>
        /// 小于临界值误差规则
        /// </summary>
        private int _lessThanCriticalRule = 3;
        /// <summary>
        /// 大于临界值误差规则
        /// </summary>
        private float _moreThanCriticalRule = 0.005f;
        /// <summary>
        /// 临界值
        /// </summary>
        private int _Critical = 600;

        /// <summary>
        /// 手动调整标定标准值
        /// </summary>
        private bool _maxStandardValError;
        /// <summary>
        /// 最小标准值
        /// </summary>
        private int _minimumStandard;

        /// <summary>
        /// 最大标准值
        /// </summary>
        private int _maximumStandard;
        /// <summary>
        /// 能否设置标准值的差值
        /// </summary>
        private bool _standardDiffEnabled;

        /// <summary>
        /// In the 43018 mode FillGrid takes the zero-row reading off the error once more, and on a
        /// 0 standard row it treats the measured value as 0.
        /// </summary>
        private bool _MinusZero;

        /// <summary>
        /// 结果小数位数
        /// </summary>
        private int m_resultPrecision;


        /// <summary>
        /// 点标循环次数
        /// </summary>
        public int LoopCount
        {
            get { return _loopCount; }
            set { _loopCount = value; }
        }

        /// <summary>
        /// 是否允许标准值有差值
        /// <remarks>
        /// 该设置当且仅当自动标定模式下生效
        /// </remarks>
        /// </summary>
        [XmlIgnore]
        public bool StandardDiffEnabled
        {
            // XmlIgnore keeps it out of XmlSerializer output, but FillXmlNode and FromXmlNode
            // still write and read it under Sample.
            get { return _standardDiffEnabled; }
            set { _standardDiffEnabled = value; }
        }

        /// <summary>
        /// 自动标定模式下，划分标准值阶数
        /// </summary>
        public int AutoDivideStandardInterval
        {
            get { return _autoDivideStandardInterval; }
            set { _autoDivideStandardInterval = value; }
        }

        /// <summary>
        /// 是否手动设置标定标准值
        /// </summary>
        public bool ManualSetStandard
        {
            get { return _manualSetStandard; }
            set { _manualSetStandard = value; }
        }

        /// <summary>
        /// 最小标准值
        /// </summary>
        public int MinimumStandard
        {
            get { return _minimumStandard; }
            set { _minimumStandard = value; }
        }

        /// <summary>
        /// 最大标准值
        /// </summary>
        public int MaximumStandard
        {
            get { return _maximumStandard; }
            set { _maximumStandard = value; }
        }
        /// <summary>
        /// 是否允许标定后返向
        /// </summary>
        public bool AllowReverse
        {
            // When true, ReadCurrentStandardRowIndex maps the second half of the standard indexes
            // onto the rows of the first half.
            get { return _allowReverse; }
            set { _allowReverse = value; }
        }

        /// <summary>
        /// 结果采集精度要求
        /// 例如小数点后5位
        /// </summary>
        public int ResultPrecision
        {
            // Digits passed to Math.Round for the measured value in FillGrid; it starts at 0, so
            // readings show as whole numbers unless it is set.
            get { return m_resultPrecision; }
            set { m_resultPrecision = value; }
        }

        /// <summary>
        /// 误差精度要求
        /// </summary>
        public int ErrorPrecision
        {
            // Digits in the F format of the error column; 3 turns a ratio of 0.001 into 0.100%.
            get { return _errorPrecision; }
            set { _errorPrecision = value; }
        }

        /// <summary>
        /// 表示点标之间采样延时
        /// </summary>
        public int DelayMilliseconds
        {
            get { return _mDelayMilliseconds; }
            set { _mDelayMilliseconds = value; }
        }

        /// <summary>
        /// 表示点标采样次数
        /// </summary>
        public int AverageBatchCount
        {
            get { return _mAverageBatchCount; }
            set { _mAverageBatchCount = value; }
        }

        /// <summary>
        /// 小于临界值的误差范围规则
        /// </summary>
        public int LessThanCriticalRule
        {
            // Absolute limit for the difference between measured value and standard, used when the
            // absolute standard is at most Critical.
            get { return _lessThanCriticalRule; }
            set { _lessThanCriticalRule = value; }
        }

        /// <summary>
        /// 大于临界值的误差范围规则
        /// </summary>
        public float MoreThanCriticalRule
        {
            // A ratio, not a percent: FillGrid compares the relative error with it directly and
            // shows the error times 100, so 0.005 allows up to 0.500%.
            get { return _moreThanCriticalRule; }
            set { _moreThanCriticalRule = value; }
        }

        /// <summary>
        ///标定误差规则设置： 标准值Level 临界值
        /// </summary>
        public int Critical
        {
            // Compared with the absolute standard value to pick the rule; a standard equal to
            // Critical uses LessThanCriticalRule.
            get { return _Critical; }
            set { _Critical = value; }
        }

        /// <summary>
        /// 用手动调整的标准值计算误差
        /// </summary>
        public bool MaxStandardValError
        {
            // In the 43018 mode FillGrid divides the error by the scope instead of the standard,
            // and only with this set does a 0 standard row get an error.
            get { return _maxStandardValError; }
            set { _maxStandardValError = value; }
        }

        public bool MinusZero
        {
            get { return _MinusZero; }
            set { _MinusZero = value; }
        }


        #region IXMLOperate 成员

        public override void FromXmlNode(XmlNode node)
        {
           
            // Each group is read from its child element when present and from the node itself
            // otherwise, so both nested and flat layouts load.
            var nodePrecision = node.SelectSingleNode("Precision") != null ? 
                node.SelectSingleNode("Precision") : 
                node;
            // Absent values fall back to defaults that differ in places from the field
            // initializers: Critical 0 instead of 600, DelayMilliseconds 1000 instead of 1500,
            // ManualSetStandard and AllowReverse false, AutoDivideStandardInterval 0 instead of 5.
            m_resultPrecision = nodePrecision.ReadInt32("ResultPrecision", 0);
            _errorPrecision = nodePrecision.ReadInt32("ErrorPrecision", 3);

            var nodeError = node.SelectSingleNode("Error") != null ? 
                node.SelectSingleNode("Error") :
                node;
            _lessThanCriticalRule = nodeError.ReadInt32("LessThanRule", 3);
            _moreThanCriticalRule = nodeError.ReadSingle("MoreThanRule", 0.005f);
            _Critical = nodeError.ReadInt32("Critical", 0);

            var nodeSample = node.SelectSingleNode("Sample") != null ? 
                node.SelectSingleNode("Sample") :
                node;
            _mAverageBatchCount = nodeSample.ReadInt32("AverageBatchCount", 50);
            _mDelayMilliseconds = nodeSample.ReadInt32("DelayMilliseconds", 1000);

            _loopCount = nodeSample.ReadInt32("Loop", 1);
            _manualSetStandard = nodeSample.ReadBoolean("ManualSetStandard", false);
            _allowReverse = nodeSample.ReadBoolean("AllowReverse", false);
            _maxStandardValError = nodeSample.ReadBoolean("MaxStandardValError", false);
            _minimumStandard = nodeSample.ReadInt32("Minimum", 0);

            _maximumStandard = nodeSample.ReadInt32("Maximum", 0);
            _autoDivideStandardInterval = nodeSample.ReadInt32("AutoDivideStandardInterval", 0);
            _standardDiffEnabled = nodeSample.ReadBoolean("StandardDiffEnabled", false);
            _MinusZero = nodeSample.ReadBoolean("MinusZero", false);
        }

        /// <summary>
        /// 将自身属性写入 Xml 节点
        /// </summary>
        /// <param name="node"></param>
        /// 模板参数节点
        public override void FillXmlNode(ref XmlNode node)
        {
            // Child elements are created through the owner document, so a node without one gets
            // nothing written; the later OwnerDocument checks therefore always pass.
            if (null == node || null == node.OwnerDocument) return;

            // After the base part, existing Precision, Error and Sample children are reused rather
            // than added again, so writing twice into the same node keeps one of each group.
            base.FillXmlNode(ref node);

            var nodePrecision = node.SelectSingleNode("Precision");
            if (null == nodePrecision && null != node.OwnerDocument)
            {
                nodePrecision = node.OwnerDocument.CreateElement("Precision");
                node.AppendChild(nodePrecision);
            }
            nodePrecision.WriteValue("ResultPrecision", m_resultPrecision);
            nodePrecision.WriteValue("ErrorPrecision", _errorPrecision);

            var nodeError = node.SelectSingleNode("Error");
            if (null == nodeError && null != node.OwnerDocument)
            {
                nodeError = node.OwnerDocument.CreateElement("Error");
                node.AppendChild(nodeError);
            }
            nodeError.WriteValue("LessThanRule", _lessThanCriticalRule);
            nodeError.WriteValue("MoreThanRule", _moreThanCriticalRule);
            nodeError.WriteValue("Critical", _Critical);

            var nodeSample = node.SelectSingleNode("Sample");
            if (null == nodeSample && null != node.OwnerDocument)
            {
                nodeSample = node.OwnerDocument.CreateElement("Sample");
                node.AppendChild(nodeSample);
            }
            nodeSample.WriteValue("AverageBatchCount", _mAverageBatchCount);
            nodeSample.WriteValue("DelayMilliseconds", _mDelayMilliseconds);
            nodeSample.WriteValue("Loop", _loopCount);
            nodeSample.WriteValue("ManualSetStandard", _manualSetStandard);
            nodeSample.WriteValue("AllowReverse", _allowReverse);

            nodeSample.WriteValue("MaxStandardValError", _maxStandardValError);
            nodeSample.WriteValue("Minimum", _minimumStandard);
            nodeSample.WriteValue("Maximum", _maximumStandard);
            nodeSample.WriteValue("AutoDivideStandardInterval", _autoDivideStandardInterval);
            nodeSample.WriteValue("StandardDiffEnabled", _standardDiffEnabled);

            nodeSample.WriteValue("MinusZero", _MinusZero);
        }

        #endregion
    }
}
