/*
 * Turns a plugin type into its entity id: values defined in Check.Type are returned unchanged, and
 * any other value becomes Check.Type.none. platId is not used.
 */
using System;

namespace FensaTra
{
    /// <summary>
    /// 插件类型与注册entity_id的对应
    /// </summary>
    public class PluginTypeMapping
    {
        /// <summary>
        /// 已知插件类型（Check.Type）即为其entity_id，未知类型为Check.Type.none
        /// </summary>
        public static int MappingPluginToTypeId(int pluginType, int platId)
        {
            if (Enum.IsDefined(typeof(Check.Type), pluginType))
            {
                return pluginType;
            }

            return (int)Check.Type.none;
        }
    }
}
