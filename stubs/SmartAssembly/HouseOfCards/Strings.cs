// Stand-in for the obfuscator's runtime string helper, which is outside code. It decodes nothing:
// each id gives a placeholder made from the id alone ("~" and its hex digits), which is non-empty,
// different for each id and usable in a file name.
using System;
using System.Reflection;

using SmartAssembly.Delegates;

namespace SmartAssembly.HouseOfCards
{
    public static class Strings
    {
        /// <summary>
        /// Sets every static GetString field of the type to the placeholder delegate.
        /// </summary>
        public static void CreateGetStringDelegate(Type type)
        {
            GetString placeholder = id => "~" + id.ToString("x4");
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (field.FieldType == typeof(GetString))
                {
                    field.SetValue(null, placeholder);
                }
            }
        }
    }
}
