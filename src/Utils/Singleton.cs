/*
 * Instance gives one shared T, created by its parameterless constructor on first read; Lazy<T>
 * makes that creation thread-safe.
 */
using System;

namespace IxbeZo.RevitDev.RevitDataExport.Utils
{
    /// <summary>
    /// 单例基类
    /// </summary>
    public class Singleton<T> where T : class, new()
    {
        private static readonly Lazy<T> instance = new Lazy<T>(() => new T());

        public static T Instance => instance.Value;
    }
}
