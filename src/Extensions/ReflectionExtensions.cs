/*
 * Type-inspection helpers that the multipart formatter uses to choose how a form value is
 * converted: collection checks, simple-type checks for values parsed from text, and a Nullable<T>
 * check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Cydebex.Interop.Extensions
{
    static class ReflectionExtensions
    {
        public static bool IsEnumerable(this Type type)
        {
            return type.GetInterfaces().Any(i => i == typeof(IEnumerable<>));
        }

        public static bool IsPrimitive(this Type type)
        {
            return !type.IsEnumerable() && !type.IsArray && type.IsSimpleType();
        }

        /// <summary>
        /// True for every value type, for string, and for any type whose TypeCode is not Object,
        /// such as DateTime.
        /// </summary>
        public static bool IsSimpleType(this Type type)
        {
            return
               type.IsValueType ||
               type.IsPrimitive ||
               new[] {
                typeof(string),
                typeof(decimal),
               }.Contains(type) ||
               Type.GetTypeCode(type) != TypeCode.Object;
        }

        /// <summary>
        /// A type with no generic arguments gives false; for List&lt;int&gt; the argument is int,
        /// and Nullable&lt;int&gt; is not List&lt;int&gt;, so the result is also false.
        /// </summary>
        public static bool IsNullable(this Type type)
        {
            var t = type.GenericTypeArguments.FirstOrDefault();

            if (t == null) return false;

            return typeof(Nullable<>).MakeGenericType(t) == type;
        }
    }
}
