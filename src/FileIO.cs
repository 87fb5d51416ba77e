/*
 * Static helpers that return the program's base directory and append UTF-8 text to a file,
 * creating the parent folder before writing.
 */
using System;
using System.IO;
using System.Text;

namespace FensaTra
{
    /// <summary>
    /// 文件操作类
    /// </summary>
    public class FileIO
    {
        /// <summary>
        /// 程序所在目录
        /// </summary>
        public static string GetBaseFolder()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        /// <summary>
        /// 以UTF-8追加写入文件，目录或文件不存在时创建；newLine为true时在文本后换行
        /// </summary>
        public static void Write2FileAppend(string path, string text, bool newLine)
        {
            // The folder is created before the append so that writing into a new folder does not
            // fail. Existing folders are left as they are.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.AppendAllText(path, newLine ? text + Environment.NewLine : text, Encoding.UTF8);
        }
    }
}
