/*
 * Wraps a native agent library. A single Agent instance, built from the parsed plugin parameters,
 * registers with the library through InitAgentDll and hands it callback delegates. When the
 * library reports a successful registration through Init, the plugin parameters are packed into a
 * byte buffer at fixed offsets and sent asynchronously with SendStats2Agent. The library later
 * reports that send through SendStats2AgentCallBack. Both the send status and that callback are
 * written to the console and appended to a dated log file.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;


namespace FensaTra
{
	/// <summary>
	/// AGENT 操作类
	/// </summary>
	public class Agent
    {
        // 初始化成功回调
        private IAgentDllCallBack_init _callbackInit;
        // 接收PC端命令
        private IAgentDllCallBack_cmd _callbackCmd;
        // 异步发送STATS消息回调
        private IAgentDllCallBack_SendStats2Agent _callbackSendStats;

        /// <summary>
        /// The one shared instance; it is set by the first Build call and never replaced.
        /// </summary>
        private static Agent agent = null;

        // 原始参数
        AgentStruct.STATS_PLUGIN _sp;

        #region dll 基本接口
        /// <summary>
        /// Exports of the native agent library, all declared with the C calling convention.
        /// </summary>
        [DllImport("valvozo_agent_dll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int add(int a, int b);

        [DllImport("valvozo_agent_dll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr version();

        /// <summary>
        /// Registers the plugin and gives the library two delegates to call later, so those
        /// delegates must stay referenced for as long as the library may call them.
        /// </summary>
        [DllImport("valvozo_agent_dll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int InitializeAgentDll(ref AGENT_PARAM agent_param, IAgentDllCallBack_init cc1, IAgentDllCallBack_cmd cc2);

        [DllImport("valvozo_agent_dll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AckMsgCmd(ref CMD_HEADER cmdHeader, int result, string cmdBody);

        [DllImport("valvozo_agent_dll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int QueryKeyValue(int kv_flag, string key, string param, IAgentDllcallback_queryKeyValue cc);


        [DllImport("valvozo_agent_dll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int StartProcess(int entity_id, string bin_path, string args, IAgentDllCallBack_startProcess cc);

        [DllImport("valvozo_agent_dll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SendData2Client(int toId, int msg_id, string data, int data_len);

        // 异步发送统计数据
        [DllImport("valvozo_agent_dll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SendStats2Agent(string key, byte[] data, int data_len, ref int seq_id, IAgentDllCallBack_SendStats2Agent cc);


        [DllImport("valvozo_agent_dll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int QueryEntityState(int entityId, IAgentDllCallBack_entityState cc);

        #endregion

        /// <summary>
        /// Kernel32 calls for loading a library by hand, looking up an exported function by name
        /// and releasing the library again.
        /// </summary>
        public static class NativeMethod
        {
            [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
			// 加载dll
			public static extern int LoadLibrary([MarshalAs(UnmanagedType.LPStr)] string lpLibFileName);

            [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
            // dll中获取方法地址
			public static extern IntPtr GetProcAddress(int hModule, [MarshalAs(UnmanagedType.LPStr)]string lpProcName);

            [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
            // 释放dll
			public static extern bool FreeLibrary(int hModule);
        }

        /// <summary>
        /// Signatures of the callbacks the native library invokes; Init and Cmd receive raw
        /// pointers rather than marshalled strings.
        /// </summary>
        public delegate void IAgentDllCallBack_init(int error_code, IntPtr plugin_id, int start_id, IntPtr entity_name);
        public delegate void IAgentDllCallBack_cmd(ref CMD_HEADER cmdHeader, IntPtr cmdBody);
        public delegate void IAgentDllCallBack_SendStats2Agent(int stats_seq_id, int entity_id, int entity_ip);
        public delegate void IAgentDllcallback_queryKeyValue(int error_code,int kv_flag, string key, string value);
        public delegate void IAgentDllCallBack_startProcess(int error_code, int entity_id, string param);
        public delegate void IAgentDllCallBack_entityState(int error_code, int entity_id, int entity_state, string param1, int param2);


        /// <summary>
        /// Creates the instance only on the first call; the sp passed to any later call is ignored,
        /// so the first caller's parameters stay in effect.
        /// </summary>
        public static Agent Build(AgentStruct.STATS_PLUGIN sp)
        {
            if (agent == null)
            {
                agent = new Agent(sp);
            }

            return agent;
        }

        /// <summary>
        /// Binds the callbacks to this instance and keeps them in fields, which keeps the delegates
        /// alive while native code holds pointers to them; on a new instance the null checks always
        /// pass.
        /// </summary>
        private Agent(AgentStruct.STATS_PLUGIN sp)
        {
            _sp = sp;

            if (_callbackInit == null)
            {
                _callbackInit = new IAgentDllCallBack_init(this.Init);
            }

            if (_callbackCmd == null)
            {
                _callbackCmd = new IAgentDllCallBack_cmd(this.Cmd);
            }

            if (_callbackSendStats == null)
            {
                _callbackSendStats = new IAgentDllCallBack_SendStats2Agent(this.SendStats2AgentCallBack);
            }
        }

        /// <summary>
        /// Registration callback from the library: only error code 0 leads on to sending the plugin
        /// parameters, and every other code is dropped without logging. The plugin id, start id and
        /// entity name pointers are never read.
        /// </summary>
        private void Init(int errorCode, IntPtr pluginId, int startId, IntPtr entityName)
        {
            switch (errorCode)
            {
                case 0:


                    // 注册成功后，发送插件参数
                    SendStatsPluginData2Agent();

                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// 发送插件参数
        /// </summary>
        ///
        public void SendStatsPluginData2Agent()
        {
			// 打包命令参数
            int len = Marshal.SizeOf(typeof(AgentStruct.STATS_PLUGIN));
            // The writes below end at offset 316 (4+4+32+64*4+4+16), so this buffer sized from the
            // marshalled STATS_PLUGIN must be at least that long or BytesCopy throws.
            byte[] data = new byte[len];

            // plat_id
            int start = 0;
            // Integer fields take four bytes each in machine byte order. In declaration order the
            // fields start at 0, 4, 8, 40, 104, 168, 232, 296 and 300.
            BytesCopy(ref data, BitConverter.GetBytes(_sp.plat_id), start);

            // plugin_type
            start += 4;
            BytesCopy(ref data, BitConverter.GetBytes(_sp.plugin_type), start);

            // plugin_version
            start += 4;
            // Each text field is cut to its size in bytes, as non-ASCII text takes more than one
            // byte a char in UTF-8; a missing argument leaves its field zeroed.
            BytesCopy(ref data, Encoding.UTF8.GetBytes(_sp.plugin_version ?? new char[0]).Take(32).ToArray(), start);

            // room_id
            start += 32;
            // App pads room_id with NULs to 64 chars, which encode as zero bytes, so ASCII text
            // fills the field exactly: "abc" gives 3 bytes plus 61 zero bytes.
            BytesCopy(ref data, Encoding.UTF8.GetBytes(_sp.room_id ?? new char[0]).Take(64).ToArray(), start);

            // param1
            start += 64;
            BytesCopy(ref data, Encoding.UTF8.GetBytes(_sp.param1 ?? new char[0]).Take(64).ToArray(), start);

            // param2
            start += 64;
            BytesCopy(ref data, Encoding.UTF8.GetBytes(_sp.param2 ?? new char[0]).Take(64).ToArray(), start);

            // param3
            start += 64;
            BytesCopy(ref data, Encoding.UTF8.GetBytes(_sp.param3 ?? new char[0]).Take(64).ToArray(), start);

            // time(时间戳)
            start += 64;
            // The time field carries the clock at send time; the value parsed into _sp.time is not
            // copied.
            BytesCopy(ref data, BitConverter.GetBytes(DateTimeBLL.CurrentSecondStamp()), start);

            // ip
            start += 4;
            BytesCopy(ref data, Encoding.UTF8.GetBytes(_sp.ip ?? new char[0]).Take(16).ToArray(), start);
            start += 16;

			// 返回序号
			int stats_seq_id = -1;

			// The call returns a status at once. stats_seq_id is passed by reference so the
			// library can write a sequence number into it, and completion is reported through
			// _callbackSendStats.
			int stats = SendStats2Agent(AgentConfig.SEND_AGENT_KEY, data, len, ref stats_seq_id, _callbackSendStats);
			string log = string.Format("[INFO] 数据发送状态[1]： stats = {0}{1}", stats, Environment.NewLine);

			Console.WriteLine(log);

            // 日志写入
            // 获取当前工作目录
            string sFolder = FileIO.GetBaseFolder();
            // 组合日志目录
            sFolder = System.IO.Path.Combine(sFolder, "log");
            // The log path is <base folder>/log/yyyy-MM-dd.log, with the date taken from the
            // current second stamp; each send appends one line.
            sFolder = System.IO.Path.Combine(sFolder, DateTimeBLL.Format2Date(DateTimeBLL.CurrentSecondStamp()) + ".log");
            FileIO.Write2FileAppend(sFolder, log, false);
        }

		// 接收pc端命令回调函数
		private void Cmd(ref CMD_HEADER cmdHeader, IntPtr cmdBody)
        {
        }

        /// <summary>
        /// 注册插件，接收平台数据
        /// </summary>
        /// <returns></returns>
        public int InitAgentDll()
        {
			// The platform id becomes the plugin id as decimal text padded with NULs, e.g. plat_id
			// 12 gives '1','2' and then 30 NULs. entity_name comes from param1, and client_type
			// stays 0.
			AGENT_PARAM agent_param = new AGENT_PARAM()
			{
				plugin_id = (_sp.plat_id.ToString().PadRight(32, '\0')).ToCharArray(),
				type_id = _sp.plugin_type,
				entityId = PluginTypeMapping.MappingPluginToTypeId(_sp.plugin_type, _sp.plat_id),
				start_id = 0,
				entity_name = (string.Concat<char>(_sp.param1 ?? new char[0]).PadRight(32, '\0')).ToCharArray(),
                plugin_version = (string.Concat<char>(_sp.plugin_version ?? new char[0]).PadRight(32, '\0')).ToCharArray(),
			};

			// Returns the library's status code unchanged; the registration outcome is reported
			// separately through Init.
			return InitializeAgentDll(ref agent_param, _callbackInit, _callbackCmd);
        }

        // 异步发送STATS消息回调
        private void SendStats2AgentCallBack(int stats_seq_id, int entity_id, int entity_ip)
        {
            // Logs the sequence number, entity id and entity ip reported for a finished stats
            // send, to the console and to the same dated file as the send.
            string log = string.Format("[INFO] 回调返回值： stats_seq_id = {0}, entity_id = {1}, entity_ip = {2}{3}", stats_seq_id, entity_id, entity_ip, Environment.NewLine);

            Console.WriteLine(log);

            // 日志写入
            // 获取当前工作目录
            string sFolder = FileIO.GetBaseFolder();
            // 组合日志目录
            sFolder = System.IO.Path.Combine(sFolder, "log");
            sFolder = System.IO.Path.Combine(sFolder, DateTimeBLL.Format2Date(DateTimeBLL.CurrentSecondStamp()) + ".log");
            FileIO.Write2FileAppend(sFolder, log, false);
        }

        #region copy方法
        /// <summary>
        /// Copies every byte of d1 into data starting at start and leaves the other bytes
        /// untouched. An index past the end of data throws IndexOutOfRangeException, so callers
        /// trim text with Take to stop it spilling into the next field.
        /// </summary>
        public void BytesCopy(ref byte[] data, byte[] d1, int start)
        {
            for (int i = 0; i < d1.Length; i++)
            {
                data[start + i] = d1[i];
            }
        }
        #endregion

        #region 托管结构体定义
        // 注册代理的结构体
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
        public struct AGENT_PARAM
        {
            /// <summary>
            /// Passed by reference to InitializeAgentDll. Pack=1 with CharSet.Unicode lays the
            /// fields back to back: 32 two-byte chars, four ints, then two more 32-char arrays, 208
            /// bytes in all.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] plugin_id; // 插件标识
            [MarshalAs(UnmanagedType.I4)]
            public int type_id;	// type
			[MarshalAs(UnmanagedType.I4)]
			public int entityId; // 插件entity_id
			[MarshalAs(UnmanagedType.I4)]
			public int client_type; // 默认为0 主机
            [MarshalAs(UnmanagedType.I4)]
            public int start_id;	// 启动序号
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
			public char[] entity_name;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
			public char[] plugin_version;
        }
        #endregion

        #region 托管结构体定义
        // 命令头部，跟C dll定义的一样所以可以通用
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct CMD_HEADER
        {
            /// <summary>
            /// Header filled in by the library for Cmd. Without a CharSet, guid is 64 one-byte ANSI
            /// chars. The layout equals AgentStruct.CMD_HEADER, but the delegates use this nested
            /// type.
            /// </summary>
            [MarshalAs(UnmanagedType.I4)]
            public int msg_id;
            [MarshalAs(UnmanagedType.I4)]
            public int user_id;
            [MarshalAs(UnmanagedType.I4)]
            public int entity_id;//接收者，本端agent为0；
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public char[] guid;
        }
        #endregion
    }
}
