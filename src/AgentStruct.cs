/*
 * Managed mirrors of native structs, packed to one byte with no padding, so field order and
 * SizeConst values fix every byte offset.
 */
using System.Runtime.InteropServices;

namespace FensaTra
{
	// 托管结构体
	public class AgentStruct
	{
        // 命令头部，跟C dll定义的一样所以可以通用
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct CMD_HEADER
		{
			[MarshalAs(UnmanagedType.I4)]
			public int msg_id;
			[MarshalAs(UnmanagedType.I4)]
			public int user_id;
			[MarshalAs(UnmanagedType.I4)]
			public int entity_id;//接收者，本端agent为0；
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
			public char[] guid;
		}

        // 插件参数
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct STATS_PLUGIN
		{
            /// <summary>
            /// Plugin parameters that App fills from command-line arguments.
            /// Agent.SendStatsPluginData2Agent writes them by hand at the same offsets, so a size
            /// change here must be matched there; without a CharSet, each char array element counts
            /// as one byte.
            /// </summary>
            [MarshalAs(UnmanagedType.I4)]
            public int plat_id;  // 平台id
			[MarshalAs(UnmanagedType.I4)]
			public int plugin_type; // 插件类型
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
			public char[] plugin_version; // 插件版本号
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
			public char[] room_id; // 房间号
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
			public char[] param1; // 扩展字段
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
			public char[] param2; // 扩展字段
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
			public char[] param3; // 扩展字段
            [MarshalAs(UnmanagedType.I4)]
            public int time; //时间戳
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public char[] ip;   // ip地址
		};
	}
}
