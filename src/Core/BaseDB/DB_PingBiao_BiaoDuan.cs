/*
 * Keeps one text value per section and name in PingBiao_BiaoDuanExt, in whichever database
 * GlobalContent names at call time. Setting deletes any row for the pair before inserting, so a
 * read finds at most one row. Reading a pair that was never set returns "" through
 * ExecuteToString.
 */
using Alvorio.FuZhu.PingBiao.Core.DB.DBHelper;

namespace Alvorio.FuZhu.PingBiao.Core.BaseDB
{
    /// <summary>
    /// 标段扩展值：按标段和名称保存在表 PingBiao_BiaoDuanExt 中
    /// </summary>
    public class DB_PingBiao_BiaoDuan
    {
        public const string FieldBiaoDuanExt12 = "ExtText12";
        public const string FieldBiaoDuanExt16 = "ExtText16";
        public const string FieldBiaoDuanExt20 = "ExtText20";

        private DBOperateBase DB = new DBOperateBase();

        /// <summary>
        /// 设置标段扩展值
        /// </summary>
        public void SetBiaoDuanExtValue(string BiaoDuanGuid, string ExtName, string ExtValue)
        {
            // The delete and the insert run one after the other, on separate connections.
            DB.ExecuteNonQuery("delete from PingBiao_BiaoDuanExt where BiaoDuanGuid=@p0 and ExtName=@p1", BiaoDuanGuid, ExtName);
            DB.ExecuteNonQuery("insert into PingBiao_BiaoDuanExt (BiaoDuanGuid, ExtName, ExtValue) values (@p0, @p1, @p2)", BiaoDuanGuid, ExtName, ExtValue);
        }

        /// <summary>
        /// 获取标段扩展值，没有时返回 ""
        /// </summary>
        public string GetBiaoDuanExtValue(string BiaoDuanGuid, string ExtName)
        {
            return DB.ExecuteToString("select ExtValue from PingBiao_BiaoDuanExt where BiaoDuanGuid=@p0 and ExtName=@p1", BiaoDuanGuid, ExtName);
        }
    }
}
