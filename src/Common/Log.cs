/*
 * Appends timestamped error and info lines to one log file, reached through the shared singleton
 * instance. SetLogPath must run before any write, because the path starts empty and
 * File.AppendAllText rejects an empty path.
 */
using IxbeZo.RevitDev.RevitDataExport.Utils;
using System;

namespace IxbeZo.RevitDev.RevitDataExport.Common
{
    /// <summary>
    /// 导出报错日志
    /// </summary>
    public class Log : Singleton<Log >
    {
        #region 变量

        /// <summary>
        /// Every write appends to this file path, and it stays empty until SetLogPath assigns it.
        /// </summary>
        private string LogPath = string.Empty;

        #endregion 变量

        #region 方法

        /// <summary>
        /// 设置日志的绝对路径
        /// </summary>
        /// <param name="path"></param>
        public void SetLogPath(string path)
        {
            LogPath = path;
        }

        /// <summary>
        /// 写入错误日志
        /// </summary>
        /// <param name="message"></param>
        public void WriteError(string message)
        {
            DateTime now = DateTime.Now;
            // The prefix holds a two-digit year, month and day, then 24-hour time with
            // milliseconds, then the level tag. The message follows the colon with no space
            // between them.
            string str = now.ToString("yy-MM-dd HH:mm:ss.fff") + " Error:";
            System.IO.File.AppendAllText(LogPath, str + message + "\n");
        }

        /// <summary>
        /// 写入信息日志
        /// </summary>
        /// <param name="message"></param>
        public void WriteInfo(string message)
        {
            DateTime now = DateTime.Now;
            string str = now.ToString("yy-MM-dd HH:mm:ss.fff") + " Info:";
            System.IO.File.AppendAllText(LogPath, str + message + "\n");
        }

        #endregion 方法
    }
}
