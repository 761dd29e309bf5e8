using Alvorio.FuZhu.PingBiao.Core.DB;

namespace Alvorio.FuZhu.PingBiao.Core.Global
{
    /// <summary>
    /// 运行中程序的全局内容：数据库、当前地区、当前标段
    /// </summary>
    public class GlobalContent
    {
        /// <summary>
        /// 数据库类型
        /// </summary>
        public static DBCommon.ProviderType DBType = DBCommon.ProviderType.Sqlite;

        /// <summary>
        /// 数据库文件
        /// </summary>
        public static string DBPath = "";

        /// <summary>
        /// 当前地区（src 下的地区文件夹名，如 DQHuBeiSheng；空为基类页面）
        /// </summary>
        public static string DiQu = "";

        /// <summary>
        /// 当前标段
        /// </summary>
        public static string BiaoDuanGuid = "";
    }
}
