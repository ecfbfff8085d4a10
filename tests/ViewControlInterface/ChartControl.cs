using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using ViewControl;

namespace Tests.ViewControlInterfaceTests
{
    /// <summary>
    /// A chart control on 206's BaseControl, whose field initialiser makes OperateControlSize, a helper holding a WPF
    /// window Mono cannot load. The control is taken without its constructor, CommonControl's constructor (the Windows
    /// Forms control, its component set-up and the Resize it raises) runs on it, and BaseControl's one other field is
    /// set as its initialiser sets it; the test then takes the chart's own constructor statements in order.
    /// </summary>
    internal static class ChartControl
    {
        public static T Make<T>() where T : BaseControl
        {
            T ctl = (T)FormatterServices.GetUninitializedObject(typeof(T));
            Set(ctl, "m_NodesName", new List<string>() { "Chat", });
            typeof(CommonControl).GetConstructor(Type.EmptyTypes).Invoke(ctl, null);
            return ctl;
        }

        public static void Set(object o, string field, object value)
        {
            Field(o, field).SetValue(o, value);
        }

        public static object Get(object o, string field)
        {
            return Field(o, field).GetValue(o);
        }

        public static object Call(object o, string method, params object[] args)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (m != null) return m.Invoke(o, args);
            }
            throw new MissingMethodException(method);
        }

        static FieldInfo Field(object o, string field)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            throw new MissingFieldException(field);
        }
    }
}
