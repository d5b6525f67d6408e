using System;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;

namespace Zendanix.Belmerel.Shared.Extensions
{
    public static class TypeExtensions
    { 
        /// <summary>
        /// Restituisce la lista dei metodi di un tipo inclusi quelli dei tipi base ereditati e inclusi quelli privati.
        /// </summary>
        public static List<MethodInfo> GetAllMethods(this Type t)
        {
            var methodInfos = new List<MethodInfo>();

            IterateMethods(methodInfos, t);

            return methodInfos;
        }

        private static void IterateMethods(List<MethodInfo> list, Type t)
        {
            // Static methods are not included; the property flags have no effect on method lookup.
            var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy | BindingFlags.GetProperty | BindingFlags.SetProperty;

            var methodInfos = t.GetMethods(flags);

            foreach (var methodInfo in methodInfos)
            {
                // Inherited methods come back again for each base type; comparing the method
                // handles drops the repeats.
                if (!list.Any(m => m.MethodHandle == methodInfo.MethodHandle))
                {
                    list.Add(methodInfo);
                }
            }

            // Ricorsiva a tutti i tipi base.
            if (t.BaseType != null)
            {
                // Walks up to object, so its public methods are in the list as well.
                IterateMethods(list, t.BaseType);
            }
        }

        /// <summary>
        /// Stabilisce se un tipo eredita da un altra tipo anche generico
        /// </summary>
        public static bool Inherits(this Type typeToCheck, Type inheritsFrom)
        {
            // The check includes the type itself, so a type inherits from itself; object is never
            // matched.
            while (typeToCheck != null && typeToCheck != typeof(object))
            {
                // Compared as open generic definitions, so List<int> matches typeof(List<>);
                // interfaces are never matched.
                var cur = typeToCheck.IsGenericType ? typeToCheck.GetGenericTypeDefinition() : typeToCheck;

                if (inheritsFrom == cur)
                {
                    return true;
                }

                typeToCheck = typeToCheck.BaseType;
            }
            return false;
        }
    }
}
