using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace FlowDesigner
{
    /// <summary>
    /// 设计器内容的保存与恢复。每个活动、连接线写为一个节点，带上创建它的工厂ID，
    /// 节点内容为该对象自己的Export文本。
    /// </summary>
    public static class DesignerPersistant
    {
        public static string Export(DHFlowDesigner designer)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("<Designer>");
            foreach (Activity a in designer.Activities)
            {
                builder.AppendFormat("<Activity FactoryID=\"{0}\">{1}</Activity>", a.FactoryID, a.Export());
            }
            foreach (Connector c in designer.Connectors)
            {
                builder.AppendFormat("<Connector FactoryID=\"{0}\">{1}</Connector>", c.FactoryID, c.Export());
            }
            builder.Append("</Designer>");
            return builder.ToString();
        }

        /// <summary>
        /// 活动由extendTypes中FactoryID相同的工厂创建，连接线由箭头工厂或extendTypes中的连接线工厂创建；
        /// 找不到工厂的节点跳过。连接线按保存的活动ID接回两端的活动。
        /// </summary>
        public static void Import(string content, DHFlowDesigner designer, Type[] extendTypes)
        {
            if (string.IsNullOrEmpty(content))
            {
                return;
            }

            List<ActivityFactory> factories = new List<ActivityFactory>() { new ArrowConnectorFactory() };
            if (extendTypes != null)
            {
                foreach (Type t in extendTypes)
                {
                    if (typeof(ActivityFactory).IsAssignableFrom(t) && !t.IsAbstract)
                    {
                        factories.Add((ActivityFactory)Activator.CreateInstance(t));
                    }
                }
            }

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(content);

            DesignerCanvas canvas = designer.Canvas;
            CoreService service = canvas.CoreService;

            // 导入替换原有内容：原有的活动与连接线已从画布移除，这里再从模型中清除
            foreach (Activity old in service.Activities.Concat<Activity>(service.Connectors).ToList())
            {
                old.Dispose();
            }
            service.Activities.Clear();
            service.Connectors.Clear();

            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                XmlAttribute id = node.Attributes == null ? null : node.Attributes["FactoryID"];
                ActivityFactory factory = factories.FirstOrDefault(f => id != null && f.FactoryID == id.Value);
                if (factory == null)
                {
                    continue;
                }

                if (node.Name == "Activity" && !(factory is ConnectorFactory))
                {
                    Activity a = factory.CreateActivity(canvas);
                    a.Import(node.InnerXml);
                    service.OnLoadActivity(a);
                    canvas.UpdateActivity(a, new Location(a.Left, a.Top));
                }
                else if (node.Name == "Connector" && factory is ConnectorFactory)
                {
                    Connector c = service.OnLoadConnector((ConnectorFactory)factory);
                    c.Import(node.InnerXml);
                    c.Start = Attach(service, c.Start, c.StartActivityID);
                    c.End = Attach(service, c.End, c.EndActivityID);
                    if (c.Start != null && c.Start.Activity != null)
                    {
                        c.StartPoint = c.Start.Activity.GetPoint(c.Start.Position);
                    }
                    if (c.End != null && c.End.Activity != null)
                    {
                        c.EndPoint = c.End.Activity.GetPoint(c.End.Position);
                    }
                    c.Update();
                }
            }
        }

        private static ConnectorEndpoint Attach(CoreService service, ConnectorEndpoint endpoint, string activityId)
        {
            if (endpoint != null && activityId != null)
            {
                endpoint.Activity = service.Activities.FirstOrDefault(r => r.ActivityID == activityId);
            }
            return endpoint;
        }
    }
}
