namespace Alvorio.FuZhu.PingBiao.Core.DB
{
    /// <summary>
    /// 数据库公共定义
    /// </summary>
    public class DBCommon
    {
        /// <summary>
        /// 数据库类型
        /// </summary>
        public enum ProviderType
        {
            Access2007,
            Sqlite
        }
    }
}
