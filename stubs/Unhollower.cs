// Stands in for Unhollower (UnhollowerBaseLib, UnhollowerRuntimeLib): the Il2Cpp object base and the class injector.
using System;
using System.Collections.Generic;

namespace UnhollowerBaseLib
{
    public class Il2CppObjectBase
    {
        public T Cast<T>() where T : Il2CppObjectBase => this as T ?? throw new InvalidCastException(GetType() + " is not a " + typeof(T));
    }
}

namespace UnhollowerRuntimeLib
{
    public static class ClassInjector
    {
        internal static readonly HashSet<Type> registered = new HashSet<Type>();

        public static void RegisterTypeInIl2Cpp<T>() where T : class => registered.Add(typeof(T));
    }
}
