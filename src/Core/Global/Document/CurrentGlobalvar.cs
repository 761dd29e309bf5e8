/*
 * Gives the current section as a static property, read from GlobalContent.BiaoDuanGuid on every
 * access.
 */
namespace Alvorio.FuZhu.PingBiao.Core.Global.Document
{
    /// <summary>
    /// 当前全局变量
    /// </summary>
    public class CurrentGlobalvar
    {
        /// <summary>
        /// 当前标段
        /// </summary>
        public static string BiaoDuanGuid
        {
            get { return GlobalContent.BiaoDuanGuid; }
        }
    }
}
