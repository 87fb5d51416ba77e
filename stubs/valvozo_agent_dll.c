/*
 * Stand-in for the agent's native client library valvozo_agent_dll.dll, which ships with the
 * agent on Windows and can't be had here. It lets the program's jobs run where the agent is
 * not: it holds the two functions that Agent.cs calls, written from its declarations, and
 * nothing else. Built by tests/agent_update.Tests.csproj with cc under the DllImport's name.
 */
#include <arpa/inet.h>
#include <stdint.h>
#include <string.h>

#pragma pack(push, 1)
/* Agent.AGENT_PARAM: Pack 1, CharSet Unicode. */
typedef struct
{
    uint16_t plugin_id[32];
    int type_id;
    int entityId;
    int client_type;
    int start_id;
    uint16_t entity_name[32];
    uint16_t plugin_version[32];
} AGENT_PARAM;
#pragma pack(pop)

typedef void (*init_cb)(int error_code, const char *plugin_id, int start_id, const char *entity_name);
typedef void (*cmd_cb)(void *cmd_header, const char *cmd_body);
typedef void (*stats_cb)(int stats_seq_id, int entity_id, int entity_ip);

/* Entity id 0 is the agent's own (CMD_HEADER: 本端agent为0). */
static int registered_entity = 0;
static int last_seq_id = 0;

/* UTF-16 chars (up to the first '\0') as a narrow UTF-8 string; out holds 32 * 3 + 1 bytes. */
static void narrow(const uint16_t *wide, char *out)
{
    for (int i = 0; i < 32 && wide[i] != 0; i++)
    {
        uint16_t c = wide[i];
        if (c < 0x80)
        {
            *out++ = (char)c;
        }
        else if (c < 0x800)
        {
            *out++ = (char)(0xC0 | (c >> 6));
            *out++ = (char)(0x80 | (c & 0x3F));
        }
        else
        {
            *out++ = (char)(0xE0 | (c >> 12));
            *out++ = (char)(0x80 | ((c >> 6) & 0x3F));
            *out++ = (char)(0x80 | (c & 0x3F));
        }
    }
    *out = '\0';
}

int InitializeAgentDll(AGENT_PARAM *p, init_cb cc1, cmd_cb cc2)
{
    char plugin_id[32 * 3 + 1];
    char entity_name[32 * 3 + 1];
    narrow(p->plugin_id, plugin_id);
    narrow(p->entity_name, entity_name);

    int error_code = p->entityId == 0 ? 1 : 0;
    if (error_code == 0)
    {
        registered_entity = p->entityId;
    }
    cc1(error_code, plugin_id, p->start_id, entity_name);
    return 0;
}

int SendStats2Agent(const char *key, const unsigned char *data, int len, int *seq_id, stats_cb cc)
{
    if (registered_entity == 0)
    {
        return 1;
    }

    /* The record's ip field is its last 16 bytes. */
    char ip[17];
    memcpy(ip, data + len - 16, 16);
    ip[16] = '\0';

    *seq_id = ++last_seq_id;
    cc(*seq_id, registered_entity, (int)inet_addr(ip));
    return 0;
}
