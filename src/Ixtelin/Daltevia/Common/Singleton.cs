using System;

namespace Ixtelin.Daltevia.Common
{
    /// <summary>
    /// Base of a class with one instance. Instance builds it on first use through its non-public
    /// constructor; Lazy makes sure only one thread builds it.
    /// </summary>
    public abstract class Singleton<T> where T : class
    {
        private static readonly Lazy<T> __instance = new Lazy<T>(() => (T)Activator.CreateInstance(typeof(T), true));

        public static T Instance
        {
            get
            {
                return __instance.Value;
            }
        }
    }
}
