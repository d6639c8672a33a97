// Stand-in for Unity's AOT.MonoPInvokeCallbackAttribute, which marks static methods that native code calls back
// on ahead-of-time compiled platforms. It has no effect here.
using System;

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }
}
