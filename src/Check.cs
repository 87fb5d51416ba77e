using System;
namespace FensaTra
{
    /// <summary>
    /// Numeric plugin type codes. Blocks are grouped by range: originals below 100, new plugins 100
    /// and up, studio variants above 1000, system components above 10000.
    /// </summary>
    class Check
    {
       /// <summary>
       /// Values are matched against the integer plugin_type taken from the second launch argument,
       /// so existing numbers must not be renumbered.
       /// </summary>
       public enum Type
        {
           // 原有插件
           none = 0, // 未知插件
           danmu = 1, // 弹幕
           thanks = 2, // 感谢信
           music = 3, // 点歌
           zimu = 4, // 字幕
           randomDanmu = 5, // 乱码弹幕
           timertext = 6,// 定时弹幕
           vote = 7,//投票
           lottery = 8,//抽奖
           effect = 9,//普特效
           effectXiaojie = 10,//小姐姐特效
           bgm = 11,//背景音乐
           giftshow = 12,//经典礼物特效
           signin = 13,//签到
           board = 14,//公告板
           face = 15,//表情弹幕
           clock = 16,//滴答闹钟
           donatepot = 17,//募捐罐子
           imagepro= 18,//图片特效
           effectpro = 19,   //专业特效
           // 弹弹
           danmuYiliaoV = 51,//弹幕
           // 熊猫工具
           pandatoolsthanks = 61, //熊猫感谢信
           pandatoolsbgm = 62,//熊猫背景音乐
           pandatoolszimu = 63,//熊猫字幕

           // 新插件
           tools = 100,//工具
           adv = 201,//广告

           // studio
           danmuStudio = 1001,// 弹幕
           thanksStudio = 1002,//studio 感谢
           bgmStudio = 1011, // 背景音乐
           randomDanmuStudio = 1005,// 乱码弹幕
           effectproStudio = 1019, // 专业特效

           // 系统插件
           calabashservice = 10001,// 服务
           shagent = 10011,//agent
       }
    }
}
