using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace FensaTra
{
    public class AgentTests
    {
        /// <summary>
        /// Registers with the agent as App.OnStartup does and finds the sent record in the day's log.
        /// </summary>
        [Fact]
        public void InitAgentDllRegistersAndSendsStatsPlugin()
        {
            // 7 1 1.0.3 room-1 p1 p2 p3 0 127.0.0.1, as App.InitArgs2StatsPlugin fills it
            AgentStruct.STATS_PLUGIN sp = new AgentStruct.STATS_PLUGIN()
            {
                plat_id = 7,
                plugin_type = 1,
                plugin_version = "1.0.3".PadRight(32, '\0').ToCharArray(),
                room_id = "room-1".PadRight(64, '\0').ToCharArray(),
                param1 = "p1".PadRight(64, '\0').ToCharArray(),
                param2 = "p2".PadRight(64, '\0').ToCharArray(),
                param3 = "p3".PadRight(64, '\0').ToCharArray(),
                time = 0,
                ip = "127.0.0.1".PadRight(16, '\0').ToCharArray(),
            };
            int loopback = BitConverter.ToInt32(new byte[] { 127, 0, 0, 1 }, 0);
            string log = Register(sp);
            Assert.Contains("stats = 0", log);
            Assert.Contains("stats_seq_id = 1, entity_id = 1, entity_ip = " + loopback, log);

            // 7 1 1.0.3 room-1: param1 to ip stay null
            sp = new AgentStruct.STATS_PLUGIN()
            {
                plat_id = 7,
                plugin_type = 1,
                plugin_version = "1.0.3".PadRight(32, '\0').ToCharArray(),
                room_id = "room-1".PadRight(64, '\0').ToCharArray(),
            };
            log = Register(sp);
            Assert.Contains("stats = 0", log);
            Assert.Contains("stats_seq_id = 2, entity_id = 1, entity_ip = -1", log);

            // A Chinese param3 is longer in UTF-8 than its 64 bytes and must leave ip whole.
            sp.param1 = "p1".PadRight(64, '\0').ToCharArray();
            sp.param2 = "p2".PadRight(64, '\0').ToCharArray();
            sp.param3 = "上海市浦东新区张江高科技园区碧波路".PadRight(64, '\0').ToCharArray();
            sp.ip = "127.0.0.1".PadRight(16, '\0').ToCharArray();
            log = Register(sp);
            Assert.Contains("stats_seq_id = 3, entity_id = 1, entity_ip = " + loopback, log);
        }

        /// <summary>
        /// Starts a fresh Agent, as a new start of the program does, and returns the day's log.
        /// </summary>
        private static string Register(AgentStruct.STATS_PLUGIN sp)
        {
            string logPath = Path.Combine(FileIO.GetBaseFolder(), "log", DateTimeBLL.Format2Date(DateTimeBLL.CurrentSecondStamp()) + ".log");
            if (File.Exists(logPath))
            {
                File.Delete(logPath);
            }

            typeof(Agent).GetField("agent", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Assert.Equal(0, Agent.Build(sp).InitAgentDll());
            return File.ReadAllText(logPath);
        }
    }
}
