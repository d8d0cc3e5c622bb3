/*
 * Reads multipart/form-data request bodies into model objects and never writes. Each part's name
 * is parsed as a property path such as "Items[2].Name" or "Tags[]": the leading word picks a
 * property, bracket indices pick list or array slots, and the text after a dot recurses into the
 * nested object. Part text is converted into nullable, enum or simple values, or the part is
 * wrapped as an IFormFile. During one read the number of parts is kept in a thread-static field,
 * so indices at or beyond that count are skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Cydebex.Interop.Extensions;

namespace Cydebex.Interop
{
    public class MultipartFormDataFormatter : MediaTypeFormatter
    {
        /// <summary>
        /// Part count of the read running on this thread; it is zero outside a read, and zero turns
        /// the index limit off.
        /// </summary>
        [ThreadStatic]
        static int _partCount;

        public MultipartFormDataFormatter()
        {
            SupportedMediaTypes.Add(new MediaTypeHeaderValue("multipart/form-data"));
        }

        /// <summary>
        /// Any target type is accepted, but a type without a parameterless constructor fails in
        /// Activator.CreateInstance when it is read.
        /// </summary>
        public override bool CanReadType(Type type)
        {
            return true;
        }

        public override bool CanWriteType(Type type)
        {
            return false;
        }

        public override Task<object> ReadFromStreamAsync(Type type, Stream readStream, HttpContent content, IFormatterLogger formatterLogger)
        {
            // After the multipart parse, a continuation builds a new instance of type and applies
            // the parts in order, so a later part with the same name overwrites or extends what an
            // earlier one set.
            return content.ReadAsMultipartAsync()
                .ContinueWith<object>(provider =>
                {
                    var obj = Activator.CreateInstance(type);

                    var contents = provider.Result.Contents;

                    _partCount = contents.Count;

                    try
                    {
                        foreach (var val in contents)
                        {
                            var key = val.Headers.ContentDisposition.Name.Trim('"');
                            DeserializeObject(ref obj, type, key, val);
                        }
                    }
                    finally
                    {
                        // The reset sits in finally, so a read that throws leaves no stale count
                        // for the next read on this thread.
                        _partCount = 0;
                    }

                    return obj;
                });
        }

        /// <summary>
        /// An IFormFile target is replaced by a wrapper of the whole part; otherwise the key's
        /// leading word names the property, and its current value is converted and written back.
        /// </summary>
        protected virtual void DeserializeObject(ref object obj, Type type, string key, HttpContent value)
        {
            if (typeof(IFormFile).IsAssignableFrom(type))
            {
                obj = new FormFile(value);
                return;
            }

            if (obj == null)
                obj = CreateInstance(type);

            // For "Items[2].Name" the groups give name "Items", prefix "[2]" and suffix "Name";
            // for "Title" both the prefix and the suffix are empty.
            var match = Regex.Match(key, "(?<name>\\w+)((?<prefix>((\\[\\d*\\])|(\\{(.+?)\\}))*)(\\.(?<suffix>.*))?)");

            var property = type.GetProperty(match.Groups["name"].Value);

            // Validate that the object has the property we're trying to set
            // if not then just return
            if (property == null)
                return;

            // The current value is passed in, so lists, arrays and nested objects built from
            // earlier parts keep growing instead of being replaced.
            var propValue = property.GetValue(obj);

            Deserialize(ref propValue, property.PropertyType, match.Groups["prefix"].Value, match.Groups["suffix"].Value, value);

            property.SetValue(obj, propValue);
        }

        /// <summary>
        /// Chooses the conversion by type in this order: Nullable&lt;T&gt;, enumerable, array,
        /// enum, simple type, and otherwise a nested object keyed by the suffix.
        /// </summary>
        protected virtual void Deserialize(ref object obj, Type type, string prefix, string suffix, HttpContent value)
        {
            if (type.IsNullable())
            {
                DeserializeNullable(out obj, type, value);
                return;
            }

            if (type.IsEnumerable())
            {
                var list = (IList)obj;
                DeserializeList(ref list, type, prefix, suffix, value);
                obj = list;
                return;
            }

            if (type.IsArray)
            {
                var array = (Array)obj;
                DeserializeArray(ref array, type, prefix, suffix, value);
                obj = array;
                return;
            }

            if (type.IsEnum)
            {
                DeserializeEnum(out obj, type, value);
                return;
            }

            if (ReflectionExtensions.IsPrimitive(type))
            {
                DeserializePrimitive(out obj, type, value);
                return;
            }

            // Catch-all for everything else other object types

            DeserializeObject(ref obj, type, suffix, value);
        }

        /// <summary>
        /// Uses the first bracket of prefix: "[3]" targets slot 3, while "[]" or a key with no
        /// brackets appends at the current count, and the rest of the prefix goes to the element
        /// for nested collections.
        /// </summary>
        protected virtual void DeserializeList(ref IList list, Type type, string prefix, string suffix, HttpContent value)
        {

            var elementType = type.GetGenericArguments().First();

            // A null property gets a new List<element>, whatever concrete type the property
            // declares.
            if (list == null)
                list = (IList)CreateInstance(typeof(List<>), elementType);

            var match = Regex.Match(prefix, "\\[(?<index>\\d*)\\](?<suffix>.*)");

            var sIndex = match.Groups["index"].Value;

            var index = !string.IsNullOrEmpty(sIndex) ? int.Parse(sIndex) : list.Count;

            // Each element is set by a part of the request, so an index
            // beyond the number of parts is not filled in
            if (!IsIndexWithinParts(index))
                return;

            // Ensure that the list has enough room
            while (list.Count <= index)
                list.Add(GetDefault(elementType));

            // Gaps before the index are padded with the element default, so index 3 on an empty
            // list adds four defaults and then converts slot 3 in place.
            var val = list[index];

            Deserialize(ref val, elementType, match.Groups["suffix"].Value, suffix, value);

            list[index] = val;
        }

        /// <summary>
        /// Follows the same index rules as lists; "[5]" on an empty array copies into a new array
        /// of length 6, with defaults before slot 5.
        /// </summary>
        protected virtual void DeserializeArray(ref Array array, Type type, string prefix, string suffix, HttpContent value)
        {
            var elementType = type.GetElementType();

            // GetElementType gives null for non-array types, which are then left unchanged.
            if (elementType == null)
                return;

            if (array == null)
                array = CreateInstance(elementType, 0);

            var match = Regex.Match(prefix, "\\[(?<index>\\d*)\\](?<suffix>.*)");

            var sIndex = match.Groups["index"].Value;

            var index = !string.IsNullOrEmpty(sIndex) ? int.Parse(sIndex) : array.Length;

            if (!IsIndexWithinParts(index))
                return;

            if (array.Length <= index)
                ResizeArray(elementType, ref array, index + 1);

            var val = array.GetValue(index);

            Deserialize(ref val, elementType, match.Groups["suffix"].Value, suffix, value);

            array.SetValue(val, index);
        }

        protected virtual void DeserializePrimitive(out object obj, Type type, HttpContent value)
        {
            // Parsing uses the current culture, so decimal separators follow the machine's locale,
            // and text that cannot be converted throws.
            obj = System.Convert.ChangeType(value.ReadAsStringAsync().Result, type, CultureInfo.CurrentCulture);
        }

        protected virtual void DeserializeEnum(out object obj, Type type, HttpContent value)
        {
            // Enum.Parse accepts a member name or numeric text and is case-sensitive.
            obj = Enum.Parse(type, value.ReadAsStringAsync().Result);
        }

        protected virtual void DeserializeNullable(out object obj, Type type, HttpContent value)
        {
            // The text is parsed as the underlying type, and the boxed result is assigned to the
            // Nullable<T> property. A blank part gives null.
            var valueType = type.GetGenericArguments().First();

            // A blank part gives null rather than a parse error; any other text is parsed as the
            // underlying type and assigned boxed.
            if (string.IsNullOrEmpty(value.ReadAsStringAsync().Result))
            {
                obj = null;
            }
            else if (valueType.IsEnum)
            {
                DeserializeEnum(out obj, valueType, value);
            }
            else
            {
                DeserializePrimitive(out obj, valueType, value);
            }
        }

        private static bool IsIndexWithinParts(int index)
        {
            // With no read in progress every index passes; during a read with 3 parts only indices
            // 0 to 2 pass.
            return _partCount <= 0 || index < _partCount;
        }

        protected void ResizeArray(Type elementType, ref Array array, int newSize)
        {
            var newArray = Array.CreateInstance(elementType, newSize);
            // Copies the smaller of the two lengths, so growing an array leaves defaults at its
            // end.
            Array.Copy(array, newArray, Math.Min(array.Length, newArray.Length));
            array = newArray;
        }

        protected static object GetDefault(Type t)
        {
            // Closes GetDefault<T> over t by reflection and invokes it, giving null for reference
            // types and a boxed zero value for value types.
            return new Func<object>(GetDefault<object>).Method.GetGenericMethodDefinition().MakeGenericMethod(t).Invoke(null, null);
        }

        protected static T GetDefault<T>()
        {
            return default(T);
        }

        protected virtual object CreateInstance(Type type)
        {
            return Activator.CreateInstance(type);
        }

        protected virtual Array CreateInstance(Type type, int length)
        {
            return Array.CreateInstance(type, length);
        }

        protected virtual object CreateInstance(Type genericType, params Type[] types)
        {
            // Closes the generic type over the given arguments and calls its parameterless
            // constructor, returning null when it has none.
            var genericClass = genericType.MakeGenericType(types);

            var constructor = genericClass.GetConstructor(Type.EmptyTypes);

            return constructor?.Invoke(null);
        }
    }
}
