/*
 * Holds the fixed key sent with each stats message to the agent library.
 */
namespace FensaTra
{
	public class AgentConfig
	{
        public static readonly string SEND_AGENT_KEY = "10_1_1_1"; // 与SHAGENT约定
	}
}
