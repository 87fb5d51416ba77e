/*
 * Kills processes with the taskkill command, run through RunCmd, either the current process or one
 * given by pid; /f forces the end.
 */
using System.Diagnostics;

namespace FensaTra
{
    class SysCtrl
    {
        // 关闭当前进程
        public static void TaskkillByPid()
        {
            int pid = Process.GetCurrentProcess().Id;
            RunCmd("taskkill /pid " + pid + " /f ");
        }

        // 关闭其他进程
        public static void TaskkillByPid(int pid)
        {
            RunCmd("taskkill /pid " + pid + " /f ");
        }

        // 执行命令行命令
        public static string RunCmd(string command)
        {
            ////创建一个进程
            Process p = new Process();
            //重定向标准输入、输出和错误
            p.StartInfo.FileName = "cmd.exe";
            // Runs the text through cmd.exe /c with no window. ReadToEnd blocks until the command
            // closes its output, and that text is returned; standard error is redirected but not
            // read.
            p.StartInfo.Arguments = "/c " + command;
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.RedirectStandardInput = true;
            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.RedirectStandardError = true;
            p.StartInfo.CreateNoWindow = true;
            p.Start();
            string output = p.StandardOutput.ReadToEnd();
            p.Dispose();
            return output;
        }
    }
}
