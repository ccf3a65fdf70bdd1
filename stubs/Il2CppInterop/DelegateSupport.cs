// Stand-in for Il2CppInterop's delegate conversion: no native side here, so the converted delegate
// calls the same method on the same target.
using System;

namespace Il2CppInterop.Runtime;

public static class DelegateSupport
{
    public static T ConvertDelegate<T>(Delegate @delegate) where T : Delegate =>
        (T)Delegate.CreateDelegate(typeof(T), @delegate.Target, @delegate.Method);
}
