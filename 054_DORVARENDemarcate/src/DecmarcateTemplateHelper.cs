/*
 * Reads and writes calibration templates in the XML file named by
 * DemarcateCfgFile.DemarcateTemplateFile, where each Template element is found by its Instrument
 * and Item values. Reading turns Bound entries into MeasureRange objects through the two
 * converters. For the item SensorFreqResponse it turns SensorBound entries into frequency and
 * amplitude pairs instead. An optional Extend child becomes an ExtendTemplateParameter: the type
 * it names is created and its FromXmlNode is called. Saving loads or creates the file, finds or
 * adds the Template, replaces all Bound and SensorBound children and rewrites Extend through
 * FillXmlNode. Both converters must be set before a non-sensor item is read.
 */
using DH.Xml;
using DH.Reflect;
namespace DORVAREN.Demarcate
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Xml;

    /// <summary>
    /// 测量模板模板帮助类
    /// </summary>
    /// <typeparam name="T">测试范围类型</typeparam>
    /// <typeparam name="K">标准类型</typeparam>
    /// <remarks>
    /// 标定库使用增强测量模板帮助类，因为原来的测量模板存在重大缺陷，
    /// 1.模板中包含整个仪器的模板，当其它厂家的仪器被集成进来时，造成严重的冲突，
    /// 2.一类特性的标准无法完整描述。针对这个问题在“标准”这一级增加模板名称，确保一个标定项目模板具有唯一性。
    /// </remarks>
    public sealed class DecmarcateTemplateHelper<T, K>
    {
        /// <summary>
        /// 范围转换器
        /// </summary>
        Converter<string, T> m_scopeConverter;
        /// <summary>
        /// 标准转换器
        /// </summary>
        Converter<string, K> m_standardConverter;

        #region 属性
        /// <summary>
        /// 范围转化器。
        /// </summary>
        public Converter<string, T> ScopeConverter
        {
            get
            {
                return m_scopeConverter;
            }
            set
            {
                m_scopeConverter = value;
            }
        }
        /// <summary>
        /// 标准转化器
        /// </summary>
        public Converter<string, K> StandardConverter
        {
            get
            {
                return m_standardConverter;
            }
            set
            {
                m_standardConverter = value;
            }
        }
        #endregion
        #region 公共方法
        /// <summary>
        /// 读出模板，包括模板名、显示统计以及测量模板的列表
        /// </summary>
        /// <param name="instrumentId">仪器类型Id，传入整型数值，避免模板不包含仪器类型的声明</param>
        /// <param name="decmarcateItemName">标定项名称</param>
        /// <returns>模板结构类</returns>
        public DecmarcateTemplate<T, K> Read(int instrumentId, string decmarcateItemName)
        {
            List<MeasureRange<T, K>> rtnList = new List<MeasureRange<T, K>>();

            bool show = false;
            string name = string.Empty;
            ExtendTemplateParameter paramer = null;

            // Ranges ends up null when the file or the matching Template is missing, while
            // TemplateName and ShowStat keep the empty and false defaults set above.
            rtnList = ReadTemplate(instrumentId, decmarcateItemName, ref name, ref show, out paramer);
            return new DecmarcateTemplate<T, K>() { ExtendParameter = paramer, Ranges = rtnList, TemplateName = name, ShowStat = show };
        }
        /// <summary>
        /// 读出模板
        /// </summary>
        /// <param name="instrumentId">仪器类型Id，传入整型数值，避免模板不包含仪器类型的声明</param>
        /// <param name="decmarcateItemName">标定项名称</param>
        /// <returns>范围列表</returns>
        public List<MeasureRange<T, K>> ReadTemplate(int instrumentId, string decmarcateItemName)
        {
            string name = string.Empty;
            bool show = false;
            // The name and the flag are discarded, so only the ranges are returned, and they are
            // null when the template is not found.
            return ReadTemplate(instrumentId, decmarcateItemName, ref name, ref show);
        }
        /// <summary>
        /// 读出模板，包括模板名、显示统计
        /// </summary>
        /// <param name="instrumentId">仪器类型Id，传入整型数值，避免模板不包含仪器类型的声明</param>
        /// <param name="decmarcateItemName">标定项名称</param>
        /// <param name="templateName">模板名</param>
        /// <param name="showStat">显示统计</param>
        /// <returns>范围列表</returns>
        public List<MeasureRange<T, K>> ReadTemplate(int instrumentId, string decmarcateItemName, ref string templateName, ref bool showStat)
        {
            ExtendTemplateParameter paramer = null;
            // The extension parameter is read but dropped.
            return ReadTemplate(instrumentId, decmarcateItemName, ref templateName, ref showStat, out paramer);
        }

        /// <summary>
        /// 读取扩展模板
        /// </summary>
        /// <param name="instrumentId">仪器类型</param>
        /// <param name="itemName">标定项名称</param>
        /// <returns>扩展模板</returns>
        public ExtendTemplateParameter ReadExtendParameter(int instrumentId, string itemName)
        {
            //读出模板位置
            string templateFileName = DemarcateCfgFile.DemarcateTemplateFile;

            // A missing file means no extension and is not treated as an error.
            if (!File.Exists(templateFileName))
            {
                return null;
            }
            ExtendTemplateParameter rtnParameter = null;

            XmlDocument doc = new XmlDocument();
            doc.Load(templateFileName);

            // Same lookup as in ReadTemplate, so the same rule about single quotes in the item
            // name applies.
            string query = "descendant::Templates/Template[@Instrument=" + instrumentId.ToString() + " and @Item='" + itemName + "']";
            XmlNode templateNode = doc.SelectSingleNode(query);
            if (templateNode == null)
            {
                return null;
            }

            //读出扩展模板
            XmlNode extendNode = templateNode.SelectSingleNode("Extend");

            if (extendNode != null)
            {
                string textTypeName = extendNode.ReadString("Type", "");
                object assemblyInstance = null;
                // Type text without a comma is a full class name in this assembly. With a comma it
                // is a class name followed by an assembly file, e.g. "Ns.MyParam,MyLib" loads
                // MyLib.dll from the folder of this assembly.
                if (textTypeName.IndexOf(",") == -1)
                {
                    //  这是一个内部类       
                    assemblyInstance = GetType().Assembly.CreateInstance(textTypeName);
                }
                else
                {
                    // Only the first two parts are used and they are not trimmed, so the type text
                    // needs no spaces around the comma.
                    string[] tArray = textTypeName.Split(new char[] { ',' });
                    string className = tArray[0];
                    string fileName = tArray[1];

                    if (!fileName.ToLower().EndsWith(".dll"))
                    {
                        fileName += ".dll";
                    }

                    fileName = AssemblyReflector.GetAssemblyFolder(GetType().Assembly) + fileName;
                    // Assembly.CreateInstance returns null when the class is not found, and the
                    // cast below then leaves the result null.
                    assemblyInstance = Assembly.LoadFile(fileName).CreateInstance(className);
                }
                // An instance of a type that does not derive from ExtendTemplateParameter is
                // dropped, and null is returned.
                ExtendTemplateParameter parameter = assemblyInstance as ExtendTemplateParameter;
                if (parameter != null)
                {
                    parameter.FromXmlNode(extendNode);
                    rtnParameter = parameter;
                }
            }

            return rtnParameter;
        }

        /// <summary>
        /// 读取模板里面的方法
        /// </summary>
        /// <param name="instrumentId">仪器类型</param>
        /// <param name="decmarcateItemName">标定项名称</param>
        /// <param name="templateName">模板名</param>
        /// <param name="showStat">显示统计</param>
        /// <param name="extendParameter">扩展参数</param>
        /// <returns>范围列表</returns>
        public List<MeasureRange<T, K>> ReadTemplate(int instrumentId, string decmarcateItemName, ref string templateName, ref bool showStat, out ExtendTemplateParameter extendParameter)
        {
            // Set first so that every early return leaves the out value null.
            extendParameter = null;
            //读出模板位置
            string templateFileName = DemarcateCfgFile.DemarcateTemplateFile;
            // templateName and showStat are left as the caller passed them when the file or the
            // template is missing.
            if (!File.Exists(templateFileName))
            {
                return null;
            }

            XmlDocument doc = new XmlDocument();
            doc.Load(templateFileName);

            // The instrument is compared as a number and the item name is placed between single
            // quotes in the XPath text, so the item name must not contain a single quote itself.
            string query = "descendant::Templates/Template[@Instrument=" + instrumentId.ToString() + " and @Item='" + decmarcateItemName + "']";
            XmlNode templateNode = doc.SelectSingleNode(query);
            if (templateNode == null)
            {
                return null;
            }

            // Missing values fall back to an empty name and false.
            templateName = templateNode.ReadString("Name", "");
            showStat = templateNode.ReadBoolean("ShowStat", false);

            List<MeasureRange<T, K>> rtnList = new List<MeasureRange<T, K>>();
            // Only SensorFreqResponse takes the sensor branch; every other item reads Bound
            // entries.
            if (!IsSensorDemarcate(decmarcateItemName))
            {
                foreach (XmlNode boundNode in templateNode.SelectNodes("Bound"))
                {
                    MeasureRange<T, K> measureRange = new MeasureRange<T, K>();
                    string measureScop = boundNode.ReadString("DemarcatingScope", "");
                    // A Bound without a DemarcatingScope is skipped rather than added with a
                    // default scope.
                    if (measureScop.Length < 1) continue;
                    measureRange.Scope = this.m_scopeConverter(measureScop);

                    string standard = boundNode.ReadString("Measure", "");
                    // Standards are comma separated, so "1,2,5" gives three calls to the standard
                    // converter. An empty Measure still yields one empty item, and that item is
                    // passed to the converter.
                    string[] standards = standard.Split(',');
                    foreach (string item in standards)
                    {
                        measureRange.Standards.Add(this.m_standardConverter(item));
                    }

                    rtnList.Add(measureRange);
                }
            }
            else
            {
                foreach (XmlNode boundNode in templateNode.SelectNodes("SensorBound"))
                {
                    MeasureRange<T, K> measureRange = new MeasureRange<T, K>();
                    string standard = boundNode.ReadString("SensorMeasure", "");
                    // The first SensorBound with an empty SensorMeasure ends the loop, so no later
                    // SensorBound is read. Save writes an empty SensorMeasure for every range that
                    // has no sensor standards.
                    if(string.IsNullOrEmpty(standard))
                        break;

                    // Pairs are separated by semicolons and written frequency first, so
                    // "10,0.5;20,1" gives Freq 10 Amp 0.5 and Freq 20 Amp 1. The invariant culture
                    // keeps the decimal point the same on every locale.
                    string[] standards = standard.Split(';');
                    foreach (string item in standards)
                    {
                        CalibParam param = new CalibParam();
                        param.Amp = Single.Parse(item.Split(',')[1], CultureInfo.InvariantCulture);
                        param.Freq = Single.Parse(item.Split(',')[0], CultureInfo.InvariantCulture);
                        measureRange.SensorStandards.Add(param);
                    }
                    rtnList.Add(measureRange);
                }
            }
            //读出扩展模板
            XmlNode extendNode = templateNode.SelectSingleNode("Extend");

            // Extend is read after either branch, and its Type is resolved the same way as in
            // ReadExtendParameter.
            if (extendNode != null)
            {
                string textTypeName = extendNode.ReadString("Type", "");
                object assemblyInstance = null;
                if (textTypeName.IndexOf(",") == -1)
                {
                    //  这是一个内部类       
                    assemblyInstance = GetType().Assembly.CreateInstance(textTypeName);
                }
                else
                {
                    string[] tArray = textTypeName.Split(new char[] { ',' });
                    string className = tArray[0];
                    string fileName = tArray[1];

                    if (!fileName.ToLower().EndsWith(".dll"))
                    {
                        fileName += ".dll";
                    }

                    fileName = AssemblyReflector.GetAssemblyFolder(GetType().Assembly) + fileName;
                    assemblyInstance = Assembly.LoadFile(fileName).CreateInstance(className);
                }
                ExtendTemplateParameter parameter = assemblyInstance as ExtendTemplateParameter;
                if (parameter != null)
                {
                    parameter.FromXmlNode(extendNode);
                    extendParameter = parameter;
                }
                else
                {
                    extendParameter = null;
                }
            }

            return rtnList;
        }
        /// <summary>
        /// 判断是传感项
        /// </summary>
        /// <param name="decmarcateItemName"></param>
        /// <returns></returns>
        private bool IsSensorDemarcate(string decmarcateItemName)
        {
            // Exact, case-sensitive match; the item name must not be null.
            if (decmarcateItemName.Equals("SensorFreqResponse"))
                return true;
            return false;
        }
        /// <summary>
        /// 保存模板
        /// </summary>
        /// <param name="instrumentId">仪器类型Id</param>
        /// <param name="itemName">标定项名称</param>
        /// <param name="templateName">模板名称</param>
        /// <param name="showStat">显示统计</param>
        /// <param name="ranges">标定项的测量范围列表</param>
        /// <returns>无</returns>
        public void SaveTemplate(int instrumentId, string itemName, string templateName, bool showStat, List<MeasureRange<T, K>> ranges)
        {
            // Passing null as the extension leaves any existing Extend node untouched.
            SaveTemplate(instrumentId, itemName, templateName, showStat, ranges, null);
        }

        /// <summary>
        /// 保存模板
        /// </summary>
        /// <param name="instrumentId">仪器类型Id</param>
        /// <param name="itemName">标定项名称</param>
        /// <param name="templateName">模板名称</param>
        /// <param name="showStat">显示统计</param>
        /// <param name="ranges">标定项的测量范围列表</param>
        /// <param name="extendParam">扩展参数</param>
        public void SaveTemplate(int instrumentId, string itemName, string templateName, bool showStat, List<MeasureRange<T, K>> ranges, ExtendTemplateParameter extendParam)
        {
            DecmarcateTemplate<T, K> template = new DecmarcateTemplate<T, K>();
            template.ExtendParameter = extendParam;
            template.Ranges         = ranges;
            template.ShowStat       = showStat;
            template.TemplateName   = templateName;
            Save(instrumentId, itemName, template);
        }

        /// <summary>
        /// 保存扩展模板
        /// </summary>
        /// <param name="instrumentId">仪器类型</param>
        /// <param name="itemName">标定项名称</param>
        /// <param name="extendParam">扩展模板信息</param>
        public void SaveExtendTemplate(int instrumentId, string itemName, ExtendTemplateParameter extendParam)
        {
            string templateFileName = DemarcateCfgFile.DemarcateTemplateFile;

            XmlDocument doc = new XmlDocument();
            // A newly created file already holds a Template for this instrument and item, so the
            // lookup below finds it.
            if (!File.Exists(templateFileName))
            {
                CreateEmptyFile(doc, instrumentId, itemName);
            }
            else
            {
                doc.Load(templateFileName);
            }

            string query = "descendant::Templates/Template[@Instrument=" + instrumentId.ToString() + " and @Item='" + itemName + "']";
            XmlNode templateNode = doc.SelectSingleNode(query);
            // Added when the file exists but holds no template for this pair; this needs a
            // Templates element already in the file.
            if (templateNode == null)
            {
                XmlNode fatherTemplates = doc.SelectSingleNode("descendant::Templates");
                templateNode = doc.CreateElement("Template");
                templateNode.WriteValue<int>("Instrument", instrumentId);
                templateNode.WriteValue<string>("Item", itemName);
                fatherTemplates.AppendChild(templateNode);
            }

            // With a null parameter the file is still saved, changed only by any Template that was
            // added.
            if (extendParam != null)
            {
                XmlNode extendNode = templateNode.SelectSingleNode("Extend");
                if (extendNode == null)
                {
                    extendNode = doc.CreateElement("Extend");
                    templateNode.AppendChild(extendNode);
                }
                // RemoveAll clears the old children and attributes, so FillXmlNode writes into an
                // empty node and does not append a second copy.
                extendNode.RemoveAll();
                extendParam.FillXmlNode(ref extendNode);
            }

            doc.Save(templateFileName);
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="instrumentId">仪器类型</param>
        /// <param name="decmarcateItemName">标定项名称</param>
        /// <param name="template">模板</param>
        public void Save(int instrumentId, string decmarcateItemName, DecmarcateTemplate<T, K> template)
        {
            // Follows the same load-or-create and find-or-add steps as SaveExtendTemplate, then
            // replaces the ranges as well.
            string templateFileName = DemarcateCfgFile.DemarcateTemplateFile;

            XmlDocument doc = new XmlDocument();
            if (!File.Exists(templateFileName))
            {
                CreateEmptyFile(doc, instrumentId, decmarcateItemName);
            }
            else
            {
                doc.Load(templateFileName);
            }

            string query = "descendant::Templates/Template[@Instrument=" + instrumentId.ToString() + " and @Item='" + decmarcateItemName + "']";
            XmlNode templateNode = doc.SelectSingleNode(query);
            if (templateNode == null)
            {
                XmlNode fatherTemplates = doc.SelectSingleNode("descendant::Templates");
                templateNode = doc.CreateElement("Template");
                templateNode.WriteValue<int>("Instrument", instrumentId);
                templateNode.WriteValue<string>("Item", decmarcateItemName);
                fatherTemplates.AppendChild(templateNode);
            }

            // Name and ShowStat are overwritten on every save.
            templateNode.WriteValue<string>("Name", template.TemplateName);
            templateNode.WriteValue<bool>("ShowStat", template.ShowStat);

            XmlNodeList oldBounds = templateNode.SelectNodes("Bound");
            // Every old Bound and SensorBound is removed, so the saved ranges fully replace them.
            // Walking from the end keeps the indices of the remaining entries valid.
            for (int j = oldBounds.Count - 1; j >= 0; j--)
            {
                templateNode.RemoveChild(oldBounds[j]);
            }
            XmlNodeList oldSensorBounds = templateNode.SelectNodes("SensorBound");
            for (int j = oldSensorBounds.Count - 1; j >= 0; j--)
            {
                templateNode.RemoveChild(oldSensorBounds[j]);
            }
            // template.Ranges must not be null; an empty list leaves the template with no bounds.
            for (int i = 0; i < template.Ranges.Count; i++)
            {
                MeasureRange<T, K> range = template.Ranges[i];
                // Sorts the caller's list in place, so Standards stays sorted after saving. K
                // needs a default comparer, or Sort throws.
                range.Standards.Sort();

                XmlNode boundNode = doc.CreateElement("Bound");
                boundNode.WriteValue<T>("DemarcatingScope", range.Scope);

                #region Measure
                string measure = string.Empty;
                foreach (K s in range.Standards)
                {
                    measure += s.ToString() + ",";
                }

                // Drops the trailing comma, so standards 1, 2 and 5 give "1,2,5". With no
                // standards, Measure stays empty.
                if (measure.Length > 0)
                {
                    measure = measure.Substring(0, measure.Length - 1);
                }
                #endregion

                boundNode.WriteValue<string>("Measure", measure);
                templateNode.AppendChild(boundNode);

                //传感器的内容额外存储
                boundNode = doc.CreateElement("SensorBound");
                string sensorStandard = string.Empty;
                foreach (CalibParam param in range.SensorStandards)
                {
                    // Frequency comes before amplitude, the order ReadTemplate expects. For
                    // example, (10, 0.5) and (20, 1) become "10,0.5;20,1" once the trailing
                    // semicolon is removed.
                    sensorStandard += param.Freq.ToString(CultureInfo.InvariantCulture) + "," + param.Amp.ToString(CultureInfo.InvariantCulture) + ";";
                }
                if (sensorStandard.Length > 0)
                {
                    sensorStandard = sensorStandard.Substring(0, sensorStandard.Length - 1);
                }
                boundNode.WriteValue<string>("SensorMeasure", sensorStandard);
                templateNode.AppendChild(boundNode);
            }


            // When ExtendParameter is null, the existing Extend node is kept as it is.
            if (template.ExtendParameter != null)
            {
                XmlNode extendNode = templateNode.SelectSingleNode("Extend");
                if (extendNode == null)
                {
                    extendNode = doc.CreateElement("Extend");
                    templateNode.AppendChild(extendNode);
                }
                extendNode.RemoveAll();
                template.ExtendParameter.FillXmlNode(ref extendNode);
            }

            doc.Save(templateFileName);
        }

        /// <summary>
        ///  创建新的带预定义指令的配置文件
        /// </summary>
        /// <param name="document">要创建配置文件的xml doc对象</param>
        /// <param name="instrumentId">仪器Id</param>
        /// <param name="itemName">标定项名称</param>
        private void CreateEmptyFile(XmlDocument document, int instrumentId, string itemName)
        {
            // The document has no root element yet, so InsertBefore puts the declaration first and
            // the root is appended after it.
            XmlDeclaration declaration = document.CreateXmlDeclaration("1.0", "utf-8", "yes");
            document.InsertBefore(declaration, document.DocumentElement);

            XmlNode root = document.CreateElement("Decmarcate");
            XmlNode templates = document.CreateElement("Templates");

            root.AppendChild(templates);

            XmlNode vtem = document.CreateElement("Template");
            vtem.WriteValue<string>("Instrument", instrumentId.ToString());
            vtem.WriteValue<string>("Item", itemName);
            templates.AppendChild(vtem);

            document.AppendChild(root);
        }
        #endregion
    }
}
