/*
 * Extension methods for Newtonsoft JSON conversion and token search, AutoMapper-based copying
 * between types, XML pretty-printing, MD5 and SHA-256 hashing, string checks and clean-up, list
 * helpers, Unix millisecond timestamps and HTTP parameter text. They keep no shared state, and
 * each AutoMapper call builds its own configuration and then discards it. The stream methods work
 * as a pipeline. WriteModelToStream writes a model as compact camelCase JSON, and
 * ReadJsonFromStream takes one newline-ended line per call and closes the stream when it reaches
 * the end. ReadModelFromStream parses that line, and the two async enumerators repeat reads until
 * the stream stops being readable. Guard checks throughout rely on IsNull, HasChild and
 * IsNullOrEmpty.
 */
using PhoneNumbers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using xCommons.Constants;
using xCommons.Helpers;
using AutoMapper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using xExceptions.Constants;
using xExceptions.Attributes;
using Microsoft.Extensions.Primitives;
using System.Security.Cryptography;

namespace xCommons.Extensions
{
    public static class CommonExtensions
    {
        /// <summary>
        /// A call such as node.ToString() with no argument binds to the instance ToString inherited
        /// from object, so this extension runs only when indentation is passed explicitly.
        /// WriteContentTo writes the node's children but not the node's own tags: for
        /// &lt;a&gt;&lt;b/&gt;&lt;/a&gt; the result is "&lt;b /&gt;".
        /// </summary>
        public static string ToString(this System.Xml.XmlNode node, int indentation = 2)
        {
            using (var sw = new StringWriter())
            {
                using (var xw = new System.Xml.XmlTextWriter(sw))
                {
                    xw.Formatting = System.Xml.Formatting.Indented;
                    xw.Indentation = indentation;
                    node.WriteContentTo(xw);
                }

                // The inner using has already closed the XML writer, which flushes its buffer into
                // sw, and reading sw.ToString() after that still returns the text.
                return sw.ToString();
            }
        }

        public static Dictionary<string, string> JSONToDictionary(this string source)
        {
            try
            {
                // Scalar values such as numbers and booleans are read into their string form. A
                // nested object or array as a value throws and so gives null, and null input also
                // ends in the catch.
                return JsonConvert.DeserializeObject<Dictionary<string, string>>(source);
            }
            catch
            {
                return null;
            }
        }

        public static Dictionary<string, string> ToDictionary<T>(this T source)
            where T:class
        {
            var dictionary = new Dictionary<string, string>();
            if (source.IsNull())
            {
                return dictionary;
            }

            // GetProperties on the runtime type returns all public properties, inherited and
            // static ones included, so an object passed as its base type still contributes every
            // property of its actual type.
            var properties = source.GetType().GetProperties();
            if(!properties.HasChild())
            {
                return dictionary;
            }

            foreach (var property in properties)
            {
                // Every public property must be readable without index arguments, or this line
                // throws. A null value is added as null.
                dictionary.Add(property.Name, property.GetValue(source, null)?.ToString());
            }

            return dictionary;
        }

        public static void RunTask(this Task source)
        {
            // GetAwaiter().GetResult() blocks the calling thread until the task finishes and
            // rethrows its first exception directly instead of wrapping it in an
            // AggregateException.
            source.GetAwaiter().GetResult();
        }

        public static T RunTask<T>(this Task<T> source)
        {
            return source.GetAwaiter().GetResult();
        }

        public static string ToJSON(this string source)
        {
            var output = string.Empty;
            // Any exception from the conversion or the clean-up leaves output empty. Example of
            // the clean-up: the key "s:Body" becomes "Body" and "@a:type" becomes "@type", while a
            // value such as "s:x" is left alone because no ": follows it inside the lookahead.
            try
            {
                output = XMLToJSONHelper.ToJSON(source);
                // The "s:" and "a:" namespace prefixes are removed from element and attribute names;
                // values are kept as they are.
                output = Regex.Replace(output, "\"(@?)[sa]:(?=[^\"]*\":)", "\"$1");
            }
            catch { }

            return output;
        }

        /// <summary>
        /// For a reference type called with one argument, overload resolution prefers this method
        /// over the camelCase overload because it needs no default-filled parameter, so
        /// obj.ToJSON() keeps the property names as declared.
        /// </summary>
        public static string ToJSON<T>(this T value)
            where T : class
        {
            if (value.IsNull())
            {
                return string.Empty;
            }

            var settings = new JsonSerializerSettings
            {
                Formatting = Newtonsoft.Json.Formatting.Indented,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                PreserveReferencesHandling = PreserveReferencesHandling.None
            };

            // The Formatting argument given to SerializeObject overrides the Indented value in
            // settings, so the JSON comes out on a single line. Reference loops are skipped
            // instead of throwing.
            return JsonConvert.SerializeObject(value, Newtonsoft.Json.Formatting.None, settings);
        }

        public static string ToJSON<T>(this T value, bool camelCase = false)
        {
            if (value.IsNull())
            {
                return string.Empty;
            }

            var settings = new JsonSerializerSettings
            {
                Formatting = Newtonsoft.Json.Formatting.Indented,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                PreserveReferencesHandling = PreserveReferencesHandling.None
            };

            if(camelCase)
            {
                // CamelCasePropertyNamesContractResolver changes property names and, by its
                // default, dictionary keys as well.
                settings.ContractResolver = new CamelCasePropertyNamesContractResolver();
            }

            // Output is compact here too, which keeps each model on one line for the stream
            // readers below.
            return JsonConvert.SerializeObject(value, Newtonsoft.Json.Formatting.None, settings);
        }

        public static dynamic ToDynamicObject(this string source)
        {
            // For a JSON object or array the result is a JObject or JArray whose members can be
            // reached dynamically. Invalid JSON throws.
            return JsonConvert.DeserializeObject(source);
        }

        public static dynamic ToDynamicObject(this object source)
        {
            // An empty configuration is built on every call, so no maps are registered and nothing
            // is cached between calls. The outcome rests on AutoMapper's own handling of dynamic
            // targets.
            var mapConfig = new MapperConfiguration(cfg => {
            });

            var mapper = mapConfig.CreateMapper();
            return mapper.Map<dynamic>(source);
        }

        public static T FromDynamicObject<T>(this object source)
            where T:class
        {
            var mapConfig = new MapperConfiguration(cfg => {
            });

            var mapper = mapConfig.CreateMapper();
            // Passing source as dynamic makes the Map<T> call bind at run time against source's
            // actual type.
            dynamic dynamicSource = source;
            return mapper.Map<T>(dynamicSource);
        }

        public static T ConvertTo<T>(this object source)
        {
            var destination = default(T);
            try
            {
                // Convert.ChangeType only handles IConvertible values, and any failure returns
                // default(T). Example: "42" gives 42 as int and "abc" gives 0. A null source for a
                // value type also gives 0, because the conversion throws and is caught.
                var obj = Convert.ChangeType(source, typeof(T));
                destination = (T)obj;
            }
            catch { }
            return destination;
        }

        public static T MapConvert<T>(this T source)
            where T:class
        {
            if(source.IsNull())
            {
                return null;
            }

            // The copy goes out to a dynamic value through ToDynamicObject and comes back to T
            // through FromDynamicObject, each step with its own empty mapper configuration.
            object dynamicModel = source.ToDynamicObject();
            return FromDynamicObject<T>(dynamicModel);
        }

        public static T MapConvert<T, E>(this E source)
            where T : class
            where E : class
        {
            if (source.IsNull())
            {
                return default(T);
            }

            // Only the map between T and E is registered, in both directions through ReverseMap.
            // The source is then mapped into a dynamic value, and that value is mapped into T.
            var mapConfig = new MapperConfiguration(cfg => {
                cfg.CreateMap<T, E>().ReverseMap();
            });

            var mapper = mapConfig.CreateMapper();
            var obj = mapper.Map<dynamic>(source);
            var destination = mapper.Map<T>(obj);

            return destination;
        }

        public static IEnumerable<T> MapConvert<T,E>(this IEnumerable<E> source)
        {
            if (source.IsNull())
            {
                return null;
            }

            // This follows the same two-step path as the single-object MapConvert<T, E>: it
            // registers T and E both ways, maps to dynamic, then maps to the sequence type of T.
            var mapConfig = new MapperConfiguration(cfg => {
                cfg.CreateMap<T, E>().ReverseMap();
            });

            var mapper = mapConfig.CreateMapper();
            var obj = mapper.Map<dynamic>(source);
            var destination = mapper.Map<IEnumerable<T>>(obj);

            return destination;
        }

        public static ICollection<T> MapConvert<T, E>(this ICollection<E> source)
        {
            if (source.IsNull())
            {
                return null;
            }

            var mapConfig = new MapperConfiguration(cfg => {
                cfg.CreateMap<T, E>().ReverseMap();
            });

            var mapper = mapConfig.CreateMapper();
            var obj = mapper.Map<dynamic>(source);
            var destination = mapper.Map<ICollection<T>>(obj);

            return destination;
        }

        public static IList<T> MapConvert<T, E>(this IList<E> source)
        {
            if (source.IsNull())
            {
                return null;
            }

            var mapConfig = new MapperConfiguration(cfg => {
                cfg.CreateMap<T, E>().ReverseMap();
            });

            var mapper = mapConfig.CreateMapper();
            var obj = mapper.Map<dynamic>(source);
            var destination = mapper.Map<IList<T>>(obj);

            return destination;
        }

        public static IDictionary<TKey, TDest> MapConvert<TKey, TDest, TSource>(this IDictionary<TKey, TSource> source)
        {
            if (source.IsNull())
            {
                return null;
            }

            var mapConfig = new MapperConfiguration(cfg => {
                // The map is registered between the value types TDest and TSource only, and no map
                // is registered for TKey.
                cfg.CreateMap<TDest, TSource>().ReverseMap();
            });

            var mapper = mapConfig.CreateMapper();
            var obj = mapper.Map<dynamic>(source);
            var destination = mapper.Map<IDictionary<TKey, TDest>>(obj);

            return destination;
        }

        public static T ToStatic<T>(this object source)
        {
            // Activator.CreateInstance<T> needs a public parameterless constructor and throws
            // without one. The fresh instance is returned untouched when source is not a
            // string-keyed dictionary such as an ExpandoObject.
            T obj = Activator.CreateInstance<T>();
            var dictionary = source as IDictionary<string, object>;
            if(dictionary == null)
            {
                return obj;
            }

            foreach(KeyValuePair<string, object> kvp in dictionary)
            {
                // GetProperty matches the key to a public property name case-sensitively, and keys
                // with no such property are skipped. SetValue throws when the property has no
                // setter or the value's type does not fit.
                var prop = obj.GetType().GetProperty(kvp.Key);
                if(prop != null)
                {
                    prop.SetValue(obj, kvp.Value);
                }
            }

            return obj;
        }

        public static T FromJSON<T>(this string value)
        {
            // Unlike ReadModelFromStream, which swallows parse errors, this throws on invalid JSON
            // and on a null string.
            return JsonConvert.DeserializeObject<T>(value);
        }

        public static object FromJSON(this string value, Type type)
        {
            return JsonConvert.DeserializeObject(value, type);
        }

        public static List<JToken> FindTokens(this JToken containerToken, string name)
        {
            List<JToken> matches = new List<JToken>();
            FindTokens(containerToken, name, matches);
            return matches;
        }

        /// <summary>
        /// The walk is depth-first. In an object, each property whose name equals name exactly adds
        /// its value, and that value is searched too. Arrays are entered element by element, and
        /// any other token ends the branch. Example: with name "a", {"a":{"a":1},"b":[{"a":2}]}
        /// gives the inner object, then 1, then 2.
        /// </summary>
        private static void FindTokens(JToken containerToken, string name, List<JToken> matches)
        {
            if (containerToken.Type == JTokenType.Object)
            {
                foreach (JProperty child in containerToken.Children<JProperty>())
                {
                    if (child.Name == name)
                    {
                        matches.Add(child.Value);
                    }

                    FindTokens(child.Value, name, matches);
                }
            }
            else if (containerToken.Type == JTokenType.Array)
            {
                foreach (JToken child in containerToken.Children())
                {
                    FindTokens(child, name, matches);
                }
            }
        }

        public static byte[] ToMd5Bytes(this string source)
        {
            using (var md5CryptoServiceProvider = new MD5CryptoServiceProvider())
            {
                // The UTF-8 bytes of source are hashed into 16 bytes, and a null source throws
                // from GetBytes.
                var hashedBytes = md5CryptoServiceProvider.ComputeHash(Encoding.UTF8.GetBytes(source));

                return hashedBytes;
            }
        }

        public static string ToMd5String(this string source)
        {
            var hashedBytes = source.ToMd5Bytes();
            // BitConverter writes uppercase hex pairs joined by dashes. Removing the dashes and
            // lowering the case leaves 32 lowercase hex characters, which IsMD5String accepts.
            var output = BitConverter.ToString(hashedBytes);
            output = output.Replace("-", String.Empty).ToLower();

            return output;
        }

        /// <summary>
        /// Checks if a MD5 string is in correct format or not.
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static bool IsMD5String(this string source)
        {
            // check
            if (string.IsNullOrEmpty(source))
            {
                return false;
            }

            // make check
            return Regex.IsMatch(source, @"^[0-9a-fA-F]{32}$", RegexOptions.Compiled);
        }

        public static byte[] ToBytes(this string source)
        {
            return Encoding.UTF8.GetBytes(source);
        }

        public static string FromBytes(this byte[] source)
        {
            // A null array throws when Length is read, and bytes that are not valid UTF-8 become
            // replacement characters.
            var output = Encoding.UTF8.GetString(source, 0, source.Length);
            return output;
        }

        public static bool IsNull(this object source)
        {
            // A value type is boxed here and so never counts as null.
            return source == null;
        }

        public static bool HasChild<T>(this IList<T> source)
        {
            return source.IsNull() ? false : source.Count() > 0;
        }

        public static bool HasChild<T>(this ICollection<T> source)
        {
            return source.IsNull() ? false : source.Count() > 0;
        }

        public static bool HasChild<T>(this IEnumerable<T> source)
        {
            // For a plain sequence, Count() enumerates everything, so a lazy query runs in full
            // just for this check. For collections, Count() reads the Count property.
            return source.IsNull() ? false : source.Count() > 0;
        }

        public static async Task<IEnumerable<TResult>> SelectAsync<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, Task<TResult>> method)
        {
            // WhenAll enumerates the Select, which starts every call at once, so the calls run
            // concurrently rather than one after another. Results come back in source order, and
            // if any call fails, awaiting rethrows its first exception.
            return await Task.WhenAll(source.Select(async s => await method(s)));
        }

        #region Extensions methods to convert Model into Stream & vice versa
        public static async IAsyncEnumerable<T> ToAsyncEnumerable<T>(this IEnumerable<T> source, [EnumeratorCancellation] CancellationToken cancellationToken = default)
        {
            foreach (var item in source)
            {
                // Cancellation ends the sequence quietly instead of throwing. The token is checked
                // only before each item, and nothing here awaits, so items come out synchronously.
                if (cancellationToken.IsCancellationRequested)
                    yield break;

                yield return item;
            }
        }

        //Modified code sample for conversion of json string to Async read/ write stream & vice versa: https://github.com/JamesNK/Newtonsoft.Json/issues/2262
        public static async IAsyncEnumerable<T> ToModelAsyncEnumerable<T>(
            this Stream source,
            [EnumeratorCancellation] CancellationToken cancellationToken = default)
        {
            // A null stream gives an empty sequence.
            if (source.IsNull())
            {
                yield break;
            }

            // Runs while source.CanRead is true; the read that reaches the end of the stream closes
            // it, which ends the loop.
            while (source.CanRead)
            {
                // A blank line, or a line that is not valid JSON for T, is yielded as default(T)
                // rather than skipped.
                var result = await source.ReadModelFromStream<T>(cancellationToken);
                yield return result;
            }
        }

        public static async IAsyncEnumerable<String> ToStringAsyncEnumerable(
            this Stream source,
            [EnumeratorCancellation] CancellationToken cancellationToken = default)
        {
            if (source.IsNull())
            {
                yield break;
            }

            while (source.CanRead)
            {
                // Example: a non-seekable stream holding "a\nb\n" yields "a", then "b", then a
                // third read finds the end at once, closes the stream and yields null. A seekable
                // stream closes on the second read, because its position reaches its length, so
                // only "a" and "b" come out.
                var result = await source.ReadJsonFromStream(cancellationToken);
                yield return result;
            }
        }

        public static async Task WriteModelToStream<T>(this Stream source, T model, CancellationToken cancellationToken=default)
        {
            if (source.IsNull() || model.IsNull())
            {
                return;
            }

            // ToJSON(true) produces compact camelCase JSON, so each call writes one model with no
            // line breaks.
            var json = model.ToJSON(true);
            await source.WriteJsonToStream(json, cancellationToken);
        }

        public static async Task WriteJsonToStream(this Stream source, string json, CancellationToken cancellationToken = default)
        {
            if (source.IsNull() || json.IsNullOrEmpty())
            {
                return;
            }

            // Disposing the StreamWriter at the end of this block also disposes source, and
            // WriteRawAsync adds no newline after the JSON.
            using (var streamWriter = new StreamWriter(source))
            using (var jsonWriter = new JsonTextWriter(streamWriter))
            {
                // The JSON is written exactly as given, with no validation or reformatting.
                await jsonWriter.WriteRawAsync(json, cancellationToken);
                await jsonWriter.FlushAsync(cancellationToken);
            }
        }

        public static async Task<T> ReadModelFromStream<T>(this Stream source, CancellationToken cancellationToken = default)
        {
            var json = await source.ReadJsonFromStream(cancellationToken);
            var result = default(T);
            // Null, blank and unparsable lines all come back as default(T), so callers cannot tell
            // them apart.
            if (!json.IsNullOrEmpty())
            {
                try
                {
                    result = json.FromJSON<T>();
                }
                catch { }
            }
            return result;
        }

        public static async Task<string> ReadJsonFromStream(this Stream source, CancellationToken cancellationToken=default)
        {
            var result = string.Empty;
            if (source.IsNull())
            {
                return result;
            }

            // The line is read byte by byte, so source stays at the start of the next line. Once
            // its end is reached, source is closed and CanRead turns false. ReadLine returns null
            // at end of stream, so the result can be null as well as empty. The token can only
            // stop the read before it starts.
            using (var line = new MemoryStream())
            using (var streamReader = new StreamReader(line))
            {
                // Task.Run moves the blocking single-byte reads onto a thread-pool thread so the
                // caller's thread is not held.
                result = await Task.Run(() => {
                    var next = source.ReadByte();
                    // Splitting on the raw byte works for UTF-8, because the newline byte never
                    // occurs inside a multi-byte character. The newline itself is not copied into
                    // line.
                    for (; next >= 0 && next != '\n'; next = source.ReadByte()) { line.WriteByte((byte)next); }
                    // Any stream closes when ReadByte returns -1. A seekable stream also closes as
                    // soon as its position reaches its length, which ends on a final
                    // newline-terminated line without an extra read.
                    if (next < 0 || (source.CanSeek && source.Position == source.Length)) { source.Close(); }
                    // line is rewound so the reader starts at its first byte.
                    line.Position = 0;
                    // StreamReader decodes the bytes as UTF-8 by default. ReadLine also stops at a
                    // carriage return, so "a\r" gives "a", and from "a\rb" only "a" is kept.
                    return streamReader.ReadLine();
                }, cancellationToken);
            }
            return result;
        }
        #endregion

        public static IList<T> Update<T>(this IList<T> source, T sourceItem, T updateWith)
        {
            var output = new List<T>();
            // The guard returns a new empty list, not the source, when source is null or empty,
            // updateWith is null, or sourceItem is null.
            if (!(source.HasChild() && !updateWith.IsNull()) || sourceItem.IsNull())
            {
                return output;
            }

            // The first item equal to sourceItem is replaced in place; when none is equal,
            // updateWith goes at the end. Example: [a, b, a, c] with b replaced by d gives
            // [a, d, a, c].
            output = source.ToList();
            // IndexOf compares with EqualityComparer<T>.Default, so for classes without an Equals
            // override only the same instance is found.
            var index = output.IndexOf(sourceItem);
            if (index < 0) { output.Add(updateWith); } else { output[index] = updateWith; }

            return output;
        }

        public static ICollection<T> Update<T>(this ICollection<T> source, T sourceItem, T updateWith)
        {
            var output = new List<T>();
            if (!(source.HasChild() && !updateWith.IsNull()) || sourceItem.IsNull())
            {
                return output;
            }

            // source itself is not changed, because ToList copies it; the caller gets a new
            // List<T>.
            output = source.ToList();
            var index = output.IndexOf(sourceItem);
            if (index < 0) { output.Add(updateWith); } else { output[index] = updateWith; }

            return output;
        }

        public static IEnumerable<T> Update<T>(this IEnumerable<T> source, T sourceItem, T updateWith)
        {
            var output = new List<T>();
            if (!(source.HasChild() && !updateWith.IsNull()) || sourceItem.IsNull())
            {
                return output;
            }

            // For a lazy sequence, the HasChild check in the guard and ToList here each enumerate
            // it once.
            output = source.ToList();
            var index = output.IndexOf(sourceItem);
            if (index < 0) { output.Add(updateWith); } else { output[index] = updateWith; }

            return output;
        }

        public static IEnumerable<T> GetNthItems<T>(this IList<T> source, int n, bool throwException = false)
        {
            var list = new List<T>();
            // source.IsNull() comes first so Count is never read from a null list. The items
            // returned are the first n in order. Example: [a, b, c] with n 2 gives [a, b], while n
            // 0 or 4 gives an empty list, or the exception when throwException is true.
            if(source.IsNull() || n < 1 || n > source.Count || !source.HasChild())
            {
                if(throwException)
                {
                    throw XException.ObjectNotFound.ToException();
                }
                return list;
            }

            var i = 0;
            foreach(var item in source)
            {
                list.Add(item);

                i++;
                if(i.Equals(n))
                {
                    break;
                }
            }

            return list;
        }

        public static IEnumerable<T> GetNthItems<T>(this ICollection<T> source, int n, bool throwException = false)
        {
            // source must not be null, because ToList copies it before the IList overload runs its
            // checks.
            return source.ToList().GetNthItems(n,throwException);
        }

        public static IEnumerable<T> GetNthItems<T>(this IEnumerable<T> source, int n, bool throwException = false)
        {
            return source.ToList().GetNthItems(n, throwException);
        }

        public static bool IsNullOrEmpty(this string source)
        {
            return string.IsNullOrEmpty(source);
        }

        public static string GetStringValue(this Enum source)
        {
            // ToString() yields a member name only when source equals a single declared member. A
            // combined flags value or an undefined number gives text that names no field.
            Type type = source.GetType();

            //Looks for the StringValue which is applied to Enums
            FieldInfo fi = type.GetField(source.ToString());
            StringValueAttribute[] attrs =
               fi.GetCustomAttributes(typeof(StringValueAttribute),
                                       false) as StringValueAttribute[];

            // Inherited attributes are not searched. With several StringValue attributes the first
            // one returned wins, and with none the result is null.
            if (attrs != null && attrs.Length > 0)
                return attrs[0].StringValue;

            return null;
        }

        public static string GetDigits(this string source)
        {
            try
            {
                // The pattern removes every character that is not a digit, and \d also matches
                // digits from other scripts. Example: "a1-b2" gives "12". A null source throws
                // inside Replace and is caught, giving null.
                var regex = new Regex("[^\\d]");
                return regex.Replace(source, "");
            }
            catch
            {
                return null;
            }
        }

        public static bool IsDigits(this string source)
        {
            // An empty string counts as all digits, since stripping "" leaves "". Null gives
            // false.
            return source.GetDigits() != null
                   && source.GetDigits() == source;
        }

        public static string ToNormalString(this string source)
        {
            if(source.IsNullOrEmpty())
            {
                return string.Empty;
            }
           return source.Trim().ToLowerInvariant();
        }

        public static string Capitalize(this string source)
        {
            if (source.IsNullOrEmpty())
            {
                return string.Empty;
            }

            var response = "";
            if (source.Length > 1)
            {
                // Only the first character is upper-cased and the rest keep their case: "hELLO"
                // gives "HELLO" and "abc" gives "Abc".
                var firstLetter = source.Substring(0,1);
                var rest = source.Substring(1, source.Length - 1);
                response = firstLetter.ToUpperInvariant() + rest;
            }
            else
            {
                response = source.ToUpperInvariant();
            }

            return response;
        }

        public static string SummarizeContent(this string source, int maxAllowedLength = 0, string endsWith="")
        {
            var output = string.Empty;
            // Null, empty, or a limit of zero or less returns source unchanged, null included, and
            // endsWith is not added in that case.
            if(source.IsNullOrEmpty() || !(maxAllowedLength>0))
            {
                output = source;
                return output;
            }

            // The pattern matches Markdown image syntax, meaning an exclamation mark, alt text in
            // square brackets and a target in parentheses. Each match is removed entirely before
            // the length is measured.
            var regExForImages = @"(?:[!]\[(.*?)\]\(.*?\))";
            output = Regex.Replace(source, regExForImages, "");

            if(output.Length>maxAllowedLength)
            {
                output = output.Substring(0,maxAllowedLength);
            }

            // The suffix is added after truncation, so the result can exceed maxAllowedLength, and
            // it is added even when nothing was cut. Example: "Hello ![x](y.png) world" with limit
            // 8 and "..." becomes "Hello  world", then "Hello  w", then "Hello  w...".
            if(!endsWith.IsNullOrEmpty() && !output.EndsWith(endsWith))
            {
                output += endsWith;
            }

            return output;
        }

        public static bool IsValidMobileNumber(this string source)
        {
            var util = PhoneNumberUtil.GetInstance();
            try
            {
                // With a null default region, libphonenumber only accepts numbers written in
                // international form with a leading plus; other input throws and gives false.
                // IsValidNumber checks the number against its region's patterns in general, not
                // against a mobile pattern in particular.
                var phoneNumber = util.Parse(source, null);
                var isValid = util.IsValidNumber(phoneNumber);

                if (isValid)
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        public static bool IsValidEmail(this string source)
        {
            try
            {
                var addr = new MailAddress(source);
                // MailAddress also accepts forms such as a display name followed by an address in
                // angle brackets. Comparing Address with the whole input rejects those forms, and
                // null or malformed input throws and gives false.
                return addr.Address == source;
            }
            catch
            {
                return false;
            }
        }

        public static bool IsValidUrl(this string url)
        {
            // RelativeOrAbsolute lets relative references pass as well as absolute ones. Null
            // gives false.
            return Uri.IsWellFormedUriString(url, UriKind.RelativeOrAbsolute);
        }

        public static string NormalizeUrl(this string url)
        {
            // A null url throws. EnsureTrailingSlash below gives the same result.
            return url.EndsWith(@"/") ? url : url + @"/";
        }

        /// <summary>
        /// Test, if the input string looks like a uid
        /// </summary>
        /// <param name="source"></param>
        /// <returns>true/false</returns>
        public static bool IsGuid(this string source)
        {
            if (source.IsNullOrEmpty())
            {
                return false;
            }

            // TryParse accepts the hyphenated, braced, parenthesized and plain 32-digit formats,
            // among others.
            return Guid.TryParse(source, out var uid);
        }

        public static bool IsDefaultGuid(this string guid)
        {
            if (!guid.IsGuid())
            {
                return false;
            }
            // The comparison is with the text of Guid.Empty in its hyphenated form. The same empty
            // value written in braces or without hyphens passes IsGuid but is not counted as
            // default here.
            return guid == Guid.Empty.ToString() ;
        }

        public static bool IsDefaultGuid(this Guid guid)
        {
            return guid == Guid.Empty;
        }

        public static IEnumerable<T> ParseListString<T>(this string source, char? separator=null)
        {
            if(separator is null)
            {
                separator = CommonConstants.DEFAULT_LIST_SEPERATOR;
            }

            // A null source throws at Split. Each piece is converted on its own, and a piece that
            // fails is dropped silently. Example: with a comma separator, "1,x,3" read as int
            // gives 1 and 3. Empty pieces are dropped for numeric types but kept as empty strings
            // for string.
            var stringList = source.Split(separator.Value);

            var result = new Collection<T>();
            foreach (var item in stringList)
            {
                try
                {
                    var prop = (T)Convert.ChangeType(item, typeof(T));
                    result.Add(prop);
                }
                catch { }
            }

            return result;
        }

        public static IEnumerable<Guid> ParseListGuid(this string list, char? separator = null)
        {
            var result = new List<Guid>();

            if (separator is null)
            {
                separator = CommonConstants.DEFAULT_LIST_SEPERATOR;
            }

            // A null or empty list gives an empty result. Pieces that are not GUIDs, or are the
            // empty GUID, are skipped, and duplicates are kept in order.
            if (list.IsNullOrEmpty())
            {
                return result;
            }

            var stringList = list.Split(separator.Value);
            stringList.ToList().ForEach(i => {
                if(!i.IsNullOrEmpty() && i.IsGuid() && !i.IsDefaultGuid())
                {
                    var guid = new Guid(i);
                    result.Add(guid);
                }
            });

            return result;
        }

        public static string ToListString<T>(this IEnumerable<T> source, char? separator = null)
        {
            if (separator is null)
            {
                separator = CommonConstants.DEFAULT_LIST_SEPERATOR;
            }

            if(!source.HasChild())
            {
                return string.Empty;
            }
            // Join calls ToString on each item and writes null items as empty text. Example: [1,
            // null, 3] of int? with a comma gives "1,,3".
            var list = string.Join<T>(separator.ToString(), source);
            return list;
        }

        public static T Default<T>(this T source)
            where T:class
        {
            // This always returns null, whatever the input, since T is a reference type.
            return default(T);
        }

        public static bool IsNullOrDefault<T>(this T source)
            where T : class
        {
            // For the reference types allowed here, this is a plain null check.
            return object.Equals(source, null);
        }

        public static string ISODateString(this long timestamp)
        {
            var value = timestamp.FromTimestamp();
            // FromTimestamp returns Kind Unspecified, so the "o" format carries no zone
            // designator, even though the time shown is UTC.
            var result = value.ToString("o");

            return result;
        }

        public static long ToTimestamp(this DateTime source)
        {
            // A DateTime of Kind Utc is taken as UTC. Kind Local or Unspecified is taken as local
            // time and shifted by the local offset before conversion to milliseconds since the
            // Unix epoch.
            return new DateTimeOffset(source).ToUnixTimeMilliseconds();
        }

        public static DateTime FromTimestamp(this long timestamp)
        {
            // The result holds UTC clock time with Kind Unspecified, so passing it back to
            // ToTimestamp treats it as local time. Values outside the DateTimeOffset range throw
            // ArgumentOutOfRangeException.
            return DateTimeOffset.FromUnixTimeMilliseconds(timestamp).DateTime;
        }

        public static DateTime FromTimestamp(this string source)
        {
            // long.Parse follows the current culture and throws on text that is not an integer.
            var timestamp = long.Parse(source);
            var response = timestamp.FromTimestamp();

            return response;
        }

        public static bool IsExPired(this DateTime source)
        { 
            if(source.IsNull())
            {
                return true;
            }

            var currentTime = DateTime.UtcNow;
            // Kind is ignored: source is compared with UtcNow as if it held UTC time, and a time
            // equal to now already counts as expired.
            var isExpired = currentTime >= source;

            return isExpired;
        }

        public static bool IsExpired(this long source)
        {
            // FromTimestamp yields UTC clock time, which matches the UtcNow comparison in
            // IsExPired.
            var dateTime = source.FromTimestamp();
            return dateTime.IsExPired();
        }

        public static bool IsExpired(this string source)
        {
            // Parsing follows the current culture and throws FormatException on bad input. A time
            // with a zone designator is converted to UTC; one without must denote UTC time.
            var dateTime = DateTime.Parse(source, null, System.Globalization.DateTimeStyles.AdjustToUniversal);
            return dateTime.IsExPired();
        }

        public static bool IsImageKind(this XFileType source)
        {
            // Exactly these three members count as image kinds, and the collection is rebuilt on
            // each call.
            var imageKinds = new Collection<XFileType>
            {
                XFileType.Image,
                XFileType.CoverImage,
                XFileType.ProfileImasge
            };

            return imageKinds.Contains(source);
        }

        public static string ToUrlEncoded(this string source)
        {
            // Spaces become "+" and other unsafe characters are percent-encoded from their UTF-8
            // bytes; null gives null. ToUrlDecoded turns "+" back into a space.
            return HttpUtility.UrlEncode(source);
        }

        public static string ToUrlDecoded(this string source)
        {
            return HttpUtility.UrlDecode(source);
        }

        public static string ToHttpParamString(this object value, System.Globalization.CultureInfo cultureInfo)
        {
            // An enum whose member has an EnumMemberAttribute with a Value returns that value.
            // With the attribute but no Value it returns the member name. With no attribute it
            // falls through to Convert.ToString, which gives the name, or the number for an
            // undefined value.
            if (value is Enum)
            {
                var name = Enum.GetName(value.GetType(), value);
                if (name != null)
                {
                    var field = IntrospectionExtensions.GetTypeInfo(value.GetType()).GetDeclaredField(name);
                    if (field != null)
                    {
                         var attribute = CustomAttributeExtensions.GetCustomAttribute(field, typeof(EnumMemberAttribute))
                             as EnumMemberAttribute;
                         if (attribute != null)
                         {
                             return attribute.Value != null ? attribute.Value : name;
                         }
                     }
                }
            }
            else if (value is bool)
            {
                // Booleans come out as "true" or "false" rather than "True" or "False".
                return Convert.ToString(value, cultureInfo).ToLowerInvariant();
            }
            else if (value is byte[])
            {
                // A byte array becomes one base64 string, not a list of numbers.
                return Convert.ToBase64String((byte[]) value);
            }
            else if (value != null && value.GetType().IsArray)
            {
                // Other arrays are flattened to comma-joined text, with each element formatted by
                // this same method and nested arrays joined recursively. Example: new[] {true,
                // false} gives "true,false".
                var valueArray = ((Array) value).OfType<object>();
                return string.Join(",", valueArray.Select(o => ToHttpParamString(o, cultureInfo)));
            }

            // Numbers and dates follow cultureInfo here, and null gives an empty string.
            return Convert.ToString(value, cultureInfo);
        }

        public static string AsHttpParamString(this object value)
        {
            // EscapeDataString runs after joining, so array commas are percent-encoded too: new[]
            // {1, 2} gives "1%2C2".
            return Uri.EscapeDataString(ToHttpParamString(value, System.Globalization.CultureInfo.InvariantCulture));
        }

        public static long GenerateDateTimeOffset(this string offsetProvider)
        {
            //returns timestamp in milliseconds

            if(offsetProvider.IsNullOrEmpty())
            {
                return 0L;
            }

            var _offset = 0;
            // Example: "15m" gives digits "15" and unit "m", so the result is fifteen minutes from
            // now in Unix milliseconds. Digits are collected from anywhere but only one contiguous
            // run is removed. So "1d2" gives offset 12 with unit "1d2", "-5m" gives unit "-m", and
            // both fall to milliseconds.
            var _numberPart = offsetProvider.GetDigits();
            var _typePart = _numberPart.IsNullOrEmpty() ? "" : offsetProvider.Replace(_numberPart, "");

            if(_numberPart.IsNullOrEmpty() || _typePart.IsNullOrEmpty())
            {
                return 0L;
            }

            // A digit run too large for int, or digits from other scripts, fail TryParse and give
            // 0.
            if (!int.TryParse(_numberPart, out _offset))
            {
                return 0L;
            }

            //the datetime offset part of the code
            DateTime? _dateTime = _typePart switch
                {
                    "d"=> DateTime.UtcNow.AddDays(_offset),
                    "h"=> DateTime.UtcNow.AddHours(_offset),
                    "m"=> DateTime.UtcNow.AddMinutes(_offset),
                    "s" => DateTime.UtcNow.AddSeconds(_offset),
                    "ms" =>  DateTime.UtcNow.AddMilliseconds(_offset),
                    _ => DateTime.UtcNow.AddMilliseconds(_offset)
                };

            // Units are matched case-sensitively, and any unlisted unit is read as milliseconds.
            // The computed time is UTC, so DateTimeOffset gets a zero offset, and an offset large
            // enough to leave the DateTime range throws.
            return _dateTime.HasValue ? new DateTimeOffset(_dateTime.Value).ToUnixTimeMilliseconds() : 0L;
        }


        public static bool IsValidIntId(this int source)
        {
            // Only ids of 1 or more are valid; zero and negative ids are not.
            return source > 0;
        }

        public static void  ValidateIntId(this int source)
        {
            if(!source.IsValidIntId())
            {
                XException.ObjectNotFound.Throw();
            }
        }

        public static string EnsureTrailingSlash(this string input)
        {
            // A null input throws. NormalizeUrl gives the same result.
            if (!input.EndsWith(@"/"))
            {
                return input + @"/";
            }
            return input;
        }

        public static bool IsMissing(this string value) {
            // Whitespace-only text counts as missing, so "  " is missing here while IsNullOrEmpty
            // treats it as present.
            return String.IsNullOrWhiteSpace(value);
        }

        public static bool IsPresent(this string value) {
            return !String.IsNullOrWhiteSpace(value);
        }

        public static string Sha256(this string input) {
            // Text that IsMissing rejects gives an empty string rather than a hash.
            if (input.IsMissing()) return String.Empty;

            using (var hash = SHA256.Create()) {
                var bytes = Encoding.UTF8.GetBytes(input);
                var hashed = hash.ComputeHash(bytes);

                // The 32-byte SHA-256 digest of the UTF-8 input comes back as 44 base64
                // characters, unlike the lowercase hex of ToMd5String. The input is not trimmed,
                // so "a " and "a" hash differently.
                return Convert.ToBase64String(hashed);
            }
        }

    }
}
