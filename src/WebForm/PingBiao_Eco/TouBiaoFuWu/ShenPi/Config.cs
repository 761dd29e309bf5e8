/*
 * Gives the approval pages the current section, read from GlobalContent.BiaoDuanGuid each time the
 * property is accessed.
 */
using Alvorio.FuZhu.PingBiao.Core.Global;

namespace Alvorio.FuZhu.PingBiao.WebForm.PingBiao_Eco.TouBiaoFuWu.ShenPi
{
    /// <summary>
    /// 审批配置
    /// </summary>
    public class Config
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
