/*
 * Holds the extra settings of the nonlinear revision template (result and error precision, sample
 * averaging count, delay and a list of integer standards) and converts them to and from XML.
 * FromXmlNode reads them from Precision and Sample child elements, or from the node's own
 * attributes when a child is missing. FillXmlNode writes them back into those children, creating
 * them when absent, so a saved node loads back into the same values.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using DH.Xml;
using DH;

namespace DORVAREN.Demarcate.VoltageNonlinear
{
    /// <summary>
    /// 非线性修订扩展
    /// </summary>
    internal class VoltageNonlinearExtendTemplate : ExtendTemplateParameter
    {
        //自定义的扩展参数第一，按以下步骤添加扩展参数字段
        //1.添加扩展字段
        //2.在FromXmlNode中添加解析对应字段的值
        //3.在FillXmlNode方法中添加对应字段的值
        //4.建立相应的属性

        private int _resultPrecision = 2;
        /// <summary>
        /// These field defaults apply only until FromXmlNode runs; a node without Result or Error
        /// attributes then yields result precision 0 and error precision 2.
        /// </summary>
        private int _errorPrecision = 3;

        /// <summary>
        /// FromXmlNode always leaves a list here, empty when the attribute is blank, and
        /// FillXmlNode treats a null list as empty.
        /// </summary>
        private List<Int32> _standards;
        public List<Int32> Standards
        {
            get{return _standards;}
            set{_standards = value;}
        }

        private int _mDelayMilliseconds = 1000;

        public int DelayMilliseconds
        {
            get { return _mDelayMilliseconds; }
            set { _mDelayMilliseconds = value; }
        }
        private int _mAverageBatchCount = 50;

        public int AverageBatchCount
        {
            get { return _mAverageBatchCount; }
            set { _mAverageBatchCount = value; }
        }

        public int ResultPrecision
        {
            get { return _resultPrecision; }
            set { _resultPrecision = value; }
        }

        public int ErrorPrecision
        {
            get { return _errorPrecision; }
            set { _errorPrecision = value; }
        }

        #region ExtendTemplateParameter 成员

        public override void FromXmlNode(XmlNode node)
        {
            // Falls back to the node itself when there is no Precision child, so both nested and
            // flat attribute layouts load.
            XmlNode precision = node.SelectSingleNode("Precision") ?? node;
            _errorPrecision = precision.ReadInt32("Error", 2);
            _resultPrecision = precision.ReadInt32("Result", 0);

            XmlNode sample = node.SelectSingleNode("Sample") ?? node;
            _mAverageBatchCount = sample.ReadInt32("AverageCount", 50);
            _mDelayMilliseconds = sample.ReadInt32("Delay", 1000);
            string standards = sample.ReadString("Standards", string.Empty).Trim();
            _standards = new List<int>();
            // A blank value leaves the list empty; for example "10,20,50" is split and each item
            // converted, giving [10, 20, 50].
            if (string.IsNullOrEmpty(standards)) return;
            foreach (string item in standards.Split(','))
            {
                _standards.Add(item.ToInt32(0));
            }
        }


        public override  void FillXmlNode(ref XmlNode node)
        {
            // An XmlDocument has a null OwnerDocument, so for a document node nothing is written,
            // not even the base fields, because child elements could not be created.
            if (node.OwnerDocument == null)
            {
                return;
            }
            base.FillXmlNode(ref node);
            XmlNode precision = node.SelectSingleNode("Precision");
            if (precision == null)
            {
                precision = node.OwnerDocument.CreateElement("Precision");
                node.AppendChild(precision);
            }
            precision.WriteValue("Result", _resultPrecision);
            precision.WriteValue("Error", _errorPrecision);


            XmlNode sample = node.SelectSingleNode("Sample");
            if (sample == null)
            {
                sample = node.OwnerDocument.CreateElement("Sample");
                node.AppendChild(sample);
            }
            sample.WriteValue("AverageCount", _mAverageBatchCount);
            sample.WriteValue("Delay", _mDelayMilliseconds);
            // Each value is appended with a trailing comma and the last comma is cut off: [10, 20]
            // builds "10,20," and writes "10,20"; an empty or null list writes an empty string.
            string standards = string.Empty;
            foreach (var standard in _standards ?? new List<int>())
            {
                standards += standard + ",";
            }
            if (standards.Length > 0) standards = standards.Substring(0, standards.Length - 1);
            sample.WriteValue("Standards", standards);
        }

        #endregion
    }
}
