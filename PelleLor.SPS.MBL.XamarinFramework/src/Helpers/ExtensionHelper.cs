using PelleLor.SPS.MBL.XamarinFramework.Dependencies;
using PelleLor.SPS.MBL.XamarinFramework.Repositories;
using Newtonsoft.Json;
using Realms;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace PelleLor.SPS.MBL.XamarinFramework.Helpers
{
    public static class ExtensionHelper
    {
        #region Primitive
        #region String Extension
        /// <summary>
        /// Try to check if str equal to any of candidates
        /// </summary>
        /// <param name="str">Compared string</param>
        /// <param name="candidates">Possible candidates</param>
        /// <returns>True if any of candidates is match, false if not any</returns>
        public static bool MatchAny(this string str, params string[] candidates)
        {
            // A null candidate array gives false. A null str matches a null candidate.
            if (candidates != null)
            {
                for (int c = 0; c < candidates.Length; c++)
                {
                    if (str == candidates[c])
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region Integer Extension
        /// <summary>
        /// Try to check if int equal to any of candidates
        /// </summary>
        /// <param name="integer">Compared integer</param>
        /// <param name="candidates">Possible candidates</param>
        /// <returns>True if any of candidates is match, false if not any</returns>
        public static bool MatchAny(this int integer, params int[] candidates)
        {
            // A null candidate array gives false.
            if (candidates != null)
            {
                for (int c = 0; c < candidates.Length; c++)
                {
                    if (integer == candidates[c])
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion
        #endregion

        #region Date Time
        private readonly static DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// To convert date time to seconds integer
        /// </summary>
        /// <param name="date">DateTime to convert</param>
        /// <returns>Seconds in long</returns>
        public static long ToSeconds(this DateTime date)
        {
            // Unspecified values are treated as local by ToUniversalTime. The cast truncates
            // toward zero, so 1.9 seconds gives 1 and -1.5 gives -1.
            return (long)(date.ToUniversalTime() - UnixEpoch).TotalSeconds;
        }

        /// <summary>
        /// To convert seconds to DateTime
        /// </summary>
        /// <param name="seconds">Seconds to convert</param>
        /// <returns>DateTime</returns>
        public static DateTime ToDateTime(this long seconds)
        {
            // The result is UTC. Values outside the DateTime range make AddSeconds throw.
            return UnixEpoch.AddSeconds(seconds);
        }
        #endregion

        #region Reflection
        /// <summary>
        /// To create instance
        /// </summary>
        /// <param name="type">Instanceable type</param>
        /// <param name="param">Parameter of new instance</param>
        /// <returns>Instance</returns>
        public static object CreateInstance(this Type type, params object[] param)
        {
            // The constructor is chosen by the runtime types of param, and the call throws when
            // none matches.
            return Activator.CreateInstance(type, param);
        }
        #endregion

        #region Url
        /// <summary>
        /// The pairs as a query string with its leading "?", each repeated key kept, e.g.
        /// "?listPlanId=a&amp;listPlanId=b"; an empty list gives an empty string.
        /// </summary>
        /// <param name="items">Keys and values in order</param>
        /// <param name="urlEncode">Escape the values for a URL</param>
        public static string ToQueryString(this List<KeyValuePair<string, string>> items, bool urlEncode = false)
        {
            if (items == null || items.Count == 0)
                return string.Empty;
            return "?" + string.Join("&", items.Select(x => x.Key + "=" + (urlEncode ? Uri.EscapeDataString(x.Value ?? string.Empty) : x.Value)));
        }

        /// <summary>
        /// The URL without its query string and fragment.
        /// </summary>
        public static string ToPlainUrl(this string url)
        {
            return url?.Split('?', '#')[0];
        }
        #endregion

        #region Model
        public static TEntity CopyFromRealm<TEntity>(this TEntity entity) where TEntity : RealmObject, IEntity
        {
            // Produces a new instance that is not added to any Realm, holding only the members
            // Json.NET serializes.
            return JsonConvert.DeserializeObject<TEntity>(JsonConvert.SerializeObject(entity));
        }

        /// <summary>
        /// Map from dataset to destination type (with UTC)
        /// </summary>
        /// <typeparam name="TSource">Source entity</typeparam>
        /// <typeparam name="TDestination">Destination entity</typeparam>
        /// <param name="entity">Entity</param>
        /// <param name="deserializeUTC">Deserialize to UTC or not. Default = true</param>
        /// <returns>Mapped entity</returns>
        public static TDestination MapTo<TSource, TDestination>(this TSource entity, bool deserializeUTC = true)
            where TSource : class where TDestination : class
        {
            JsonSerializerSettings settings = new JsonSerializerSettings();
            if (deserializeUTC)
            {
                // Dates are converted to UTC when read back. Without this, the default handling
                // keeps each date's own kind.
                settings.DateTimeZoneHandling = DateTimeZoneHandling.Utc;
            }
            return JsonConvert.DeserializeObject<TDestination>(JsonConvert.SerializeObject(entity), settings);
        }

        /// <summary>
        /// Map from dataset list to destination type list (with UTC)
        /// </summary>
        /// <typeparam name="TSource">Source entity</typeparam>
        /// <typeparam name="TDestination">Destination entity</typeparam>
        /// <param name="entity">List of entity</param>
        /// <param name="deserializeUTC">Deserialize to UTC or not. Default = true</param>
        /// <returns>List of mapped entity</returns>
        public static List<TDestination> MapTo<TSource, TDestination>(this List<TSource> entity, bool deserializeUTC = true)
            where TSource : class where TDestination : class
        {
            JsonSerializerSettings settings = new JsonSerializerSettings();
            if (deserializeUTC)
            {
                settings.DateTimeZoneHandling = DateTimeZoneHandling.Utc;
            }
            return JsonConvert.DeserializeObject<List<TDestination>>(JsonConvert.SerializeObject(entity), settings);
        }

        public static PagingHelper<TDestination> MapTo<TSource, TDestination>(this PagingHelper<TSource> entity, bool deserializeUTC = true)
            where TSource : RealmObject, IEntity
        {
            JsonSerializerSettings settings = new JsonSerializerSettings();
            if (deserializeUTC)
            {
                settings.DateTimeZoneHandling = DateTimeZoneHandling.Utc;
            }
            // Same round trip as the list overload, applied to the whole paging object.
            return JsonConvert.DeserializeObject<PagingHelper<TDestination>>(JsonConvert.SerializeObject(entity), settings);
        }
        #endregion

        #region Time Zone
        public static DateTime ToTimeZone(this DateTime dateTime, string timeZoneId)
        {
            TimeZoneInfo timeZone = DependencyService.Get<ITimeZone>().GetPlatformTimeZone(timeZoneId);
            // Local and Unspecified values are relabelled as UTC without shifting the clock value,
            // so a Local 09:00 is converted as if it were 09:00 UTC.
            if (dateTime.Kind != DateTimeKind.Utc)
            {
                dateTime = DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
            }
            // The source is always UTC here, so the result is the same instant expressed in the
            // target zone's clock time.
            return TimeZoneInfo.ConvertTime(dateTime, timeZone);
        }
        #endregion

        #region Dictionary
        public static TValue GetValue<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key)
        {
            TValue value = default(TValue);
            // With an empty dictionary a null key returns the default instead of throwing. A
            // missing key and a stored default value give the same result, such as 0 or null.
            if (dict.Count > 0 && dict.ContainsKey(key))
            {
                value = dict[key];
            }
            return value;
        }
        #endregion

        #region Enumerable
        /// <summary>
        /// Performs the specified action on each element of the [Enumerable].
        /// </summary>
        /// <typeparam name="T">The type of elements.</typeparam>
        /// <param name="enumeration">The enumeration.</param>
        /// <param name="action">The delegate to perform on each element of the [Enumerable].</param>
        /// <example>
        /// // Sample Usage
        /// Employee.GetCustomer().ForEach(customer => {
        /// 	customer.Age++;
        /// });
        /// </example>
        public static void ForEach<T>(this IEnumerable<T> enumeration, Action<T> action)
        {
            // Runs the whole sequence at once. An exception from the action stops the remaining
            // items.
            foreach (T item in enumeration)
            {
                action(item);
            }
        }
        #endregion
    }
}
