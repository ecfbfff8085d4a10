/*
 * Attaches project-graph controls to a base view control and wires each one into the base
 * control's key and focus events, its parameter panel and its layout save and load events. Init
 * reads an XML description (DLL names under //Project/DLL, the Params node and an optional
 * IsProjectChat flag), marks the chat as exported and passes the list to the base control's
 * InitProject. Load builds each project group through one ProjectChatManage whose ParentChat is
 * the given chat. Saved params are applied to a group during Load only when chat.m_bExport is true
 * and a node is given.
 */
using System.Collections.Generic;
using ObdeVio;
using ProjectChat;
using Display;
using System.IO;
using System.Xml;
using System.Windows.Forms;
namespace ViewControl
{
    public class CommonProjectChat
    {
        
        /// <summary>
        /// 装载工程图形的内容
        /// </summary>
        /// <param name="projectControls">工程图形的列表</param>
        /// <param name="node">布局属性</param>
        public static void Load(BaseControl baseControl, IParamControl paramControl, Chat chat, List<string> projectControls, XmlNode node, XmlNode AllChatSignalList=null)
        {
            // The empty catch swallows any exception, so groups handled before the failure stay
            // attached and the remaining entries are not loaded.
            try
            {
                // Nothing happens for a null or empty list or a null base control.
                if (null != projectControls && projectControls.Count > 0 && null != baseControl)
                {
                    // One manager serves every entry in the list, and its ParentChat is set before
                    // the first GetProjectControl call.
                    ProjectChatManage Manage = new ProjectChatManage();
                    Manage.ParentChat = chat;

                    //加载工程控件
                     for (int i = 0; i < projectControls.Count; i++)
                    {
                        // Each entry is a file name relative to ObdeVio.Utility.ImportsDir; an
                        // entry that yields a null group is skipped.
                        ProjectGroup group = Manage.GetProjectControl(Path.Combine(ObdeVio.Utility.ImportsDir, projectControls[i]), baseControl.m_IsRunInWord);
                        if (null != group)
                        {
                            //获得工程图形控件
                            ProjectViewControl projectCtrl = group.GetProjectControl();
                            if (null != projectCtrl)
                            {
                                // Export mode applies the saved layout params to the group as soon
                                // as it is created.
                                if (chat.m_bExport && null != node)
                                {
                                    group.LoadParam(node);
                                }
                                //勇于各种操作和菜单操作
                                projectCtrl.KeyUp += baseControl.BaseControlKeyUp;
                                projectCtrl.GotFocus += baseControl.BaseControl_GotFocus;
                                projectCtrl.LostFocus += baseControl.BaseControl_LostFocus;
                                projectCtrl.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                                // TabIndex follows the position in the list, so the third entry
                                // gets 2.
                                projectCtrl.TabIndex = i;
                                // Setting Parent adds the control to baseControl.Controls, which
                                // the title step after the loop reads through Controls[0].
                                projectCtrl.Parent = baseControl;
                            }
                            //获得当前工程的参数界面
                            if (paramControl != null)
                            {
                                ProjectParamControl projectParamCtrl = group.GetProjectParamControl();
                                if (null != projectParamCtrl)
                                {
                                    paramControl.AddChildControl(projectParamCtrl);
                                }
                            }

                            //布局的保存和加载
                            baseControl.LoadParamStyle += group.LoadParam;
                            baseControl.SaveParamStyle += group.SaveParam;

                            if (!string.IsNullOrEmpty(group.ProjectShortName))
                            {
                                ViewControlParam param = new ViewControlParam();
                                param.ChartGuid = baseControl.GetChartType();
                                // The lookup name is the short name plus "Project";
                                // GetChatInputSignalID then appends "ShowSignal", so a short name
                                // "Fft" searches for FftProjectShowSignal nodes.
                                param.SupportSignalType = ViewControlParam.GetChatInputSignalID(AllChatSignalList, group.ProjectShortName + "Project");
                                // The chart param is replaced only when at least one signal id was
                                // found.
                                if (param.SupportSignalType != null && param.SupportSignalType.Length > 0)
                                {
                                    baseControl.SetChartParam(param);
                                }
                            }
                        }
                    }//for

                    // A project chart takes its title from the Tag of the first child control.
                    if (baseControl.IsProjectChat && baseControl.Controls.Count > 0 && baseControl.Controls[0].Tag != null)
                    {
                        chat.m_strTitle = baseControl.Controls[0].Tag.ToString();
                    }
                }//if
            }//try
            catch { }
        }//func Load

        public static void Init(string xml, BaseControl baseControl)
        {
            StrList uilist = GetProjectModelList(xml, "//Project/DLL");
            XmlNode node = ObdeVio.ExtFun.ToXmlNode(xml, "//Project/Params");

            XmlNode isProjectChatNode = ObdeVio.ExtFun.ToXmlNode(xml, "//Project/IsProjectChat");
            if (null != isProjectChatNode && !string.IsNullOrEmpty(isProjectChatNode.InnerText))
            {
                baseControl.SetProjectChat(ObdeVio.ExtFun.ToBool(isProjectChatNode.InnerText));
            }
            // The export flag is set before InitProject so that code reading m_bExport, such as
            // Load, runs in export mode.
            baseControl.GetChat().m_bExport = true;
            // InitProject is skipped when the XML lists no DLL entries.
            if (uilist.Count > 0)
            {
                baseControl.InitProject(null, uilist, node, null);
            }
        }

        /// <summary>
        /// Returns the InnerText of every node matching the XPath, in document order.
        /// </summary>
        private static StrList GetProjectModelList(string xml, string xpath)
        {
            XmlNodeList nodes = ObdeVio.ExtFun.ToXmlNodeList(xml, xpath);
            StrList uiList = new StrList();
            foreach (XmlNode node in nodes)
            {
                uiList.Add(node.InnerText);
            }
            nodes = null;
            return uiList;
        }//func
    }
}
