/*
 * Wraps the process-wide HttpRuntime cache with get, set, lazy get-or-create and removal by key or
 * by key prefix. Null serves as the absent marker throughout: Set with null removes the entry, and
 * GetOrSet treats a null lookup as a miss, so a factory that returns null runs again on every
 * call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;

namespace Lanravia
{
    /// <summary>
    /// 内存缓存（HttpRuntime.Cache）
    /// </summary>
    public static class CacheHelper
    {
        /// <summary>
        /// 取缓存，没有时为 null
        /// </summary>
        public static object Get(string key)
        {
            return HttpRuntime.Cache.Get(key);
        }

        /// <summary>
        /// 写缓存（值为 null 时移除）
        /// </summary>
        public static void Set(string key, object value)
        {
            if (value == null)
            {
                Remove(key);
            }
            else
            {
                // Insert overwrites any existing entry for the key and adds no expiration or
                // dependency, though the runtime may still evict it under memory pressure.
                HttpRuntime.Cache.Insert(key, value);
            }
        }

        /// <summary>
        /// 取缓存，没有时用 factory 生成并缓存（生成 null 时不缓存）
        /// </summary>
        public static T GetOrSet<T>(string key, Func<T> factory)
        {
            object value = Get(key);
            if (value == null)
            {
                T model = factory();
                Set(key, model);
                return model;
            }
            // A cached value of another type makes this cast throw InvalidCastException.
            return (T)value;
        }

        /// <summary>
        /// 移除缓存
        /// </summary>
        public static void Remove(string key)
        {
            HttpRuntime.Cache.Remove(key);
        }

        /// <summary>
        /// 移除以 prefix 开头的全部缓存
        /// </summary>
        public static void RemoveStart(string prefix)
        {
            // Keys are collected first and removed afterwards, so the cache is not changed while
            // it is being enumerated.
            var keys = new List<string>();
            foreach (DictionaryEntry item in HttpRuntime.Cache)
            {
                string key = item.Key as string;
                // Ordinal prefix match: prefix "User_" removes "User_1" but not "user_1".
                if (key != null && key.StartsWith(prefix, StringComparison.Ordinal))
                {
                    keys.Add(key);
                }
            }
            foreach (var key in keys)
            {
                HttpRuntime.Cache.Remove(key);
            }
        }
    }
}
