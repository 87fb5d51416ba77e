/*
 * Starts the plugin process. Other running agent_update processes are killed, the command-line
 * arguments are parsed into plugin parameters, and the shared Agent is built and registered with
 * the native library. The startup thread then blocks for 15 minutes. Any exception during these
 * steps ends startup without a message.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace FensaTra
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            try
            {
                if (e.Args == null)
                    return;

                KillOtherProcess();

                AgentStruct.STATS_PLUGIN statsPlugin = new AgentStruct.STATS_PLUGIN();
                InitArgs2StatsPlugin(ref statsPlugin, e.Args);
                Agent agent = Agent.Build(statsPlugin);

                agent.InitAgentDll();

                // 休眠15分钟
                Thread.Sleep(1 * 15 * 60 * 1000);
            }
            catch
            {

            }
      
        }

        /// <summary>
        /// Maps positional arguments: 0 plat_id, 1 plugin_type, 2 version, 3 room_id, 4-6 param1-3,
        /// 7 time, 8 ip. Text is NUL-padded to its field size but never shortened, and missing
        /// arguments leave fields at 0 or null. Args "5 2 1.0" give plat_id 5, plugin_type 2 and a
        /// 32-char version; a non-numeric id throws FormatException.
        /// </summary>
        private void InitArgs2StatsPlugin(ref AgentStruct.STATS_PLUGIN sp, string[] args)
        {
            if (args == null)
                return;

            if (args.Length > 0)
                sp.plat_id = Int32.Parse(args[0]);

            if (args.Length > 1)
                sp.plugin_type = Int32.Parse(args[1]);

            if (args.Length > 2)
                sp.plugin_version = (args[2].PadRight(32, '\0')).ToCharArray();

            if (args.Length > 3)
                sp.room_id = (args[3].PadRight(64, '\0')).ToCharArray();

            if (args.Length > 4)
                sp.param1 = (args[4].PadRight(64, '\0')).ToCharArray();

            if (args.Length > 5)
                sp.param2 = (args[5].PadRight(64, '\0')).ToCharArray();

            if (args.Length > 6)
                sp.param3 = (args[6].PadRight(64, '\0')).ToCharArray();

            if (args.Length > 7)
                sp.time = Int32.Parse(args[7]);

            if (args.Length > 8)
                sp.ip = (args[8].PadRight(16, '\0')).ToCharArray();
        }

        /// <summary>
        /// Kills, via taskkill by pid, every process named agent_update except the current one.
        /// </summary>
        private void KillOtherProcess()
        {
            int pid = System.Diagnostics.Process.GetCurrentProcess().Id;
            // 从进程列表里，查找正在运行的同名进程，并杀死除自身以外的进程
            System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcessesByName("agent_update");
            foreach (var p in processes)
            {
                if (pid != p.Id)
                {
                    SysCtrl.TaskkillByPid(p.Id);
                }
            }
        }
    }
}
