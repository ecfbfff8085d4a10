/*
 * Fills every public static field of a delegate type, found by token in this assembly's manifest
 * module, with a delegate made from a method whose token is derived from that field's own token.
 */
using System;

namespace DelegateBinding
{
    internal class DelegateBinder
    {
        #region Flatting out
        static DelegateBinder()
        {
            module = Type.GetTypeFromHandle(typeof(DelegateBinder).TypeHandle).Assembly.ManifestModule;
        }

        public DelegateBinder()
        {
        }

        internal static void BindDelegates(int typeToken)
        {
            // Adds a fixed offset to typeToken to form the token; a token that does not resolve in
            // module makes ResolveType throw.
            Type delegateType = module.ResolveType(33554432 + typeToken);
            System.Reflection.FieldInfo[] fields = delegateType.GetFields();
            int i;
            for (i = 0; i < fields.Length; i++)
            {
                System.Reflection.FieldInfo field = fields[i];
                System.Reflection.MethodInfo method = (System.Reflection.MethodInfo)module.ResolveMethod(field.MetadataToken + 100663296);
                // The null target only works for static fields; CreateDelegate throws if the
                // method signature does not fit delegateType.
                field.SetValue(null, (MulticastDelegate)Delegate.CreateDelegate(delegateType, method));
            }
        }
        #endregion

        internal static System.Reflection.Module module;

        internal delegate void ObjectAction(Object o);
    }
}
