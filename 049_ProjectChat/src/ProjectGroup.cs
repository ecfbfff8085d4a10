/*
 * Connects a chat display to a project view control by keeping a list of output signals that the
 * chat adds or removes through its events. Adding a signal creates an algorithm from the group
 * type and routes every destination signal it links to the view control's data update handler.
 * Removing one detaches the first source and destination pair from the matching algorithm and
 * drops that algorithm from Algorithms. The chat's style is stored and passed on to the view
 * control. projectControl must be assigned before SetChat, because SetChat binds one of its
 * methods as a handler.
 */
using Algorithm;
using System;
using System.Collections.Generic;
using System.Xml;

namespace ProjectChat
{
    public class ProjectGroup : Group
    {
        protected ProjectParamControl projectParamControl;// 画面工程参数控件
        protected ProjectViewControl projectControl;// 画面工程控件
        protected Display.Chat chat;// Chat 显示
        /// <summary>
        /// Signals added through the chat's add event; DelSignal takes them out again, and
        /// duplicates are possible because Add does not check for them.
        /// </summary>
        protected List<Signal> lstoutSignal;
        /// <summary>
        /// The last style received; it is stored even while projectControl is null, in which case
        /// it is not passed on.
        /// </summary>
        protected Display.StyleParamter m_StyleParam;
        protected string projectShortName;
        /// <summary>
        /// 构造空的画面工程类对象
        /// </summary>
        public ProjectGroup()
            : base()
        {
            lstoutSignal = new List<Signal>();
        }

        /// <summary>
        /// 设置Chat
        /// </summary>
        /// <param name="chat"></param>
        public virtual void SetChat(Display.Chat chat)
        {
            this.chat = chat;
            // 通知信息框改变背景色
            this.chat.EventSetProjectInfoWindowStyle += new Action<Display.StyleParamter>(SetStyle);
            // 添加输出信号事件
            this.chat.EventAddOutSignal += new EventHandler<SignalEventArgs>(AddSignal);
            // 删除输出信号事件
            this.chat.EventDelOutSignal += new EventHandler<SignalEventArgs>(DelSignal);
            // Binding projectControl.ShowModeChanged requires projectControl to be non-null here,
            // or creating the delegate throws.
            this.chat.EventShowMode += new Action<bool>(projectControl.ShowModeChanged);
            // Applies the chat's current style at once instead of waiting for the style event.
            SetStyle(chat.GetSytleParam());
        }

        /// <summary>
        /// 设置坐标系Style
        /// </summary>
        /// <param name="style"></param>
        public virtual void SetStyle(Display.StyleParamter style)
        {
            m_StyleParam = style;
            if (projectControl == null)
            {
                return;
            }
            projectControl.SetStyle(style);
        }

        /// <summary>
        /// 获得画面工程控件
        /// </summary>
        /// <returns>画面工程控件</returns>
        public ProjectViewControl GetProjectControl()
        {
            return projectControl;
        }
        /// <summary>
        /// 获取工程参数控件
        /// </summary>
        /// <returns></returns>
        public ProjectParamControl GetProjectParamControl()
        {
            return projectParamControl;
        }

        /// <summary>
        /// 工程简称
        /// </summary>
        public string ProjectShortName
        {
            get { return projectShortName; }
        }

        // 解析初始化Xml文档
        // 在设置ChatGraph后调用此函数
        // 设置/提取某一工程的参数
        public void LoadParam(XmlNode node)
        {
            // Without a view control nothing is loaded, and the parameter control is only reloaded
            // after the view control has read the node.
            if (projectControl == null)
            {
                return;
            }
            projectControl.LoadParam(node);
            if (projectParamControl == null)
            {
                return;
            }
            // 通知控件重新加载
            projectParamControl.ReLoad();
        }

        // 保存初始化Xml文档
        public void SaveParam(XmlNode node)
        {
            // Unlike LoadParam, there is no null check, so projectControl must already exist.
            projectControl.SaveParam(node);
        }

        /// <summary>
        /// 工厂模式（抽象方法）创建Alg
        /// </summary>
        /// <returns></returns>
        public override DHAlgorithm CreateDHAlgorithm(int type)
        {
            // Returning null makes AddSignal skip linking, so a derived group must override this
            // for added signals to produce output.
            return null;
        }

        /// <summary>
        /// Del信号事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void DelSignal(object sender, SignalEventArgs e)
        {
            // Unsubscribing first stops base changes of a removed signal from refreshing
            // destination signals.
            e.datachangesignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(datachangesignal_EventBaseChanged);
            // 删除存储的信号
            lstoutSignal.Remove(e.datachangesignal);
            // GetAlgorithm also detaches the signal's pair from the algorithm it finds, so the
            // algorithm is removed only after that cleanup.
            DHAlgorithm outAlg = GetAlgorithm(e.datachangesignal);
            if (outAlg == null)
            {
                return;
            }
            // 删除信号
            Algorithms.Remove(outAlg);
        }

        /// <summary>
        /// Add信号事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void AddSignal(object sender, SignalEventArgs e)
        {
            this.SetDefaultCursorType();
            e.datachangesignal.EventBaseChanged += new EventHandler<SignalEventArgs>(datachangesignal_EventBaseChanged);
            // 存储信号，并由本组的算法（组类型即算法类型）计算，结果送到画面工程控件
            lstoutSignal.Add(e.datachangesignal);
            // The group type chosen in the base class selects which algorithm processes the new
            // signal.
            DHAlgorithm alg = CreateDHAlgorithm(m_GroupType);
            if (alg != null)
            {
                foreach (Signal desSignal in alg.LinkSignal(e.datachangesignal))
                {
                    // Every destination signal returned by LinkSignal pushes its data changes into
                    // the view control.
                    desSignal.EventDataChanged += new EventHandler<DataChangedEventArgs>(projectControl.UpdateDataSource);
                }
            }
            SetStyle(chat.GetSytleParam());
        }

        // BaseSignal是否发生变化事件
        void datachangesignal_EventBaseChanged(object sender, SignalEventArgs e)
        {
            if (e.datachangesignal == null)
            {
                return;
            }
            if (Algorithms == null)
            {
                return;
            }
            // With no algorithms there are no destination signals to refresh.
            bool judgeSelect = Algorithms.Count == 0;
            if (judgeSelect)
            {
                return;
            }
            int colorNumber = e.datachangesignal.GetColor();
            foreach (DHAlgorithm alg in Algorithms)
            {
                if (alg.DesSignals == null || alg.DesSignals.Count == 0)
                {
                    continue;
                }
                foreach (Signal sginal in alg.DesSignals)
                {
                    // Only destination signals whose first source has the same serial number take
                    // the color; e.g. a source with serial 5 and color 3 recolors destinations fed
                    // by serial 5 to 3, while the others keep their color.
                    if (sginal.GetSourceSignals() != null && sginal.GetSourceSignals().Count > 0 && (sginal.GetSourceSignals()[0].GetSerialNumber() == e.datachangesignal.GetSerialNumber()))
                    {
                        sginal.SetColor(colorNumber);
                    }
                    // Every destination signal of every algorithm is refired, not just the
                    // recolored ones, so the view redraws all of them.
                    sginal.FireDataChangedEvent(false);
                }
            }
        }
        /// <summary>
        /// 读控件参数
        /// </summary>
        /// <param name="paramName"></param>
        /// <returns></returns>
        public virtual object LoadParamByName(string paramName)
        {
            return projectControl.LoadParamByName(paramName);
        }
        /// <summary>
        /// 通过signal获得算法对象
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        DHAlgorithm GetAlgorithm(Signal signal)
        {
            DHAlgorithm retAlgorithm = null;
            // Each algorithm must have at least one source signal, since index 0 is read without a
            // count check.
            foreach (DHAlgorithm alg in Algorithms)
            {
                if (alg.SourceSignals[0].GetSerialNumber() != signal.GetSerialNumber())
                {
                    continue;
                }
                // 删除FW算法
                if (projectControl.RemoveSiganl != null)
                {
                    // The view control's remove callback, when set, is given the destination
                    // signal before it is detached.
                    projectControl.RemoveSiganl(alg.DesSignals[0]);
                }
                // The matching source and destination are removed as a pair at index 0, and the
                // search stops at the first match.
                alg.SourceSignals.RemoveAt(0);
                alg.DesSignals.RemoveAt(0);
                retAlgorithm = alg;
                break;
            }
            return retAlgorithm;
        }
        protected virtual void SetDefaultCursorType()
        {
            SetChatCursorType(Display.CURSOR_TYPE.CURSOR_TYPE_NONE);
        }
        protected void SetChatCursorType(Display.CURSOR_TYPE cursorType)
        {
            // If the chat already uses this cursor type, no command is sent.
            bool judgeInvalid = QueryCursorType() == cursorType;
            if (judgeInvalid)
            {
                return;
            }
            // The command carries the new cursor type to the chat, and ExtFunc then applies the
            // matching cursor change.
            Display.Command command = new Display.Command(109);
            command.m_wParam = cursorType;
            chat.ReceiveOperateID(command);
            ExtFunc.CursorChange(chat, cursorType);
        }
        protected Display.CURSOR_TYPE QueryCursorType()
        {
            // If the query returns no value, the result stays at the enum's default value.
            Display.CURSOR_TYPE cursorType = default(Display.CURSOR_TYPE);
            Display.QueryCommand command = new Display.QueryCommand(18);
            chat.Query(command);
            if (command.m_wParam != null)
            {
                // The reply is unboxed as an int before it is cast to the cursor enum.
                cursorType = (Display.CURSOR_TYPE)(int)command.m_wParam;
            }
            return cursorType;
        }
    }
}
