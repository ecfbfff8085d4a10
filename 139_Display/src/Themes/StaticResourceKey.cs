/*
 * Defines a WPF resource key that pairs a type with a string name, and reports that type's
 * assembly as the assembly the key belongs to.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Display.Themes
{
    public sealed class StaticResourceKey : System.Windows.ResourceKey
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StaticResourceKey(Type type, string key)
        {
            this._type = type;
            this._key = key;
        }

        private Type _type;

        private string _key;

        public string Key
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._key;
            }
        }

        public Type Type
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._type;
            }
        }

        public override Assembly Assembly
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The assembly comes from the stored type, so a null type passed to the
                // constructor makes this getter throw NullReferenceException.
                return this._type.Assembly;
            }
        }
    }
}
