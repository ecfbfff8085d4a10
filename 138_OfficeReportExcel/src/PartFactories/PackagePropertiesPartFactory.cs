using System;
using System.IO;
using System.Xml.Linq;
using DocumentFormat.OpenXml.Packaging;

namespace OfficeReport.Excel.PartFactories
{
    /// <summary>
    /// 核心属性部件(/docProps/core.xml)生成工厂；空值的属性不写出，时间为W3CDTF格式的字符串
    /// </summary>
    public class PackagePropertiesPartFactory
    {
        private static readonly XNamespace cp = "http://schemas.openxmlformats.org/package/2006/metadata/core-properties";
        private static readonly XNamespace dc = "http://purl.org/dc/elements/1.1/";
        private static readonly XNamespace dcterms = "http://purl.org/dc/terms/";
        private static readonly XNamespace xsi = "http://www.w3.org/2001/XMLSchema-instance";

        protected SpreadsheetDocument document;
        protected XElement properties;

        public void BeginCreate(SpreadsheetDocument document)
        {
            if (document == null) throw new ArgumentNullException("document参数不能为null");
            this.document = document;
            properties = new XElement(cp + "coreProperties",
                new XAttribute(XNamespace.Xmlns + "cp", cp), new XAttribute(XNamespace.Xmlns + "dc", dc),
                new XAttribute(XNamespace.Xmlns + "dcterms", dcterms), new XAttribute(XNamespace.Xmlns + "xsi", xsi));
        }

        public void AddBaseInfos(string creator, string title, string subject, string category, string keywords, string description)
        {
            Add(dc + "creator", creator);
            Add(dc + "title", title);
            Add(dc + "subject", subject);
            Add(cp + "category", category);
            Add(cp + "keywords", keywords);
            Add(dc + "description", description);
        }

        public void AddExtendedInfos(string contentStatus, string version, string revision, string language, string lastModifiedBy, string created, string modified)
        {
            Add(cp + "contentStatus", contentStatus);
            Add(cp + "version", version);
            Add(cp + "revision", revision);
            Add(dc + "language", language);
            Add(cp + "lastModifiedBy", lastModifiedBy);
            Add(dcterms + "created", created);
            Add(dcterms + "modified", modified);
        }

        private void Add(XName name, string value)
        {
            if (string.IsNullOrEmpty(value)) return;
            XElement element = new XElement(name, value);
            if (name.Namespace == dcterms)
            {
                element.Add(new XAttribute(xsi + "type", "dcterms:W3CDTF"));
            }
            properties.Add(element);
        }

        public CoreFilePropertiesPart FinishedCreate()
        {
            if (document == null) throw new NotSupportedException("还没有开始进行建造，在调用此方法前请先调用BeginCreate方法");
            CoreFilePropertiesPart part = document.AddCoreFilePropertiesPart();
            using (Stream stream = part.GetStream(FileMode.Create))
            {
                properties.Save(stream);
            }
            document = null;
            properties = null;
            return part;
        }
    }
}
