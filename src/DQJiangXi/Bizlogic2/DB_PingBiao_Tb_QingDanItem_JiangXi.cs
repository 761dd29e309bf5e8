using System;
using System.Data;
using Alvorio.FuZhu.PingBiao.Core.DB.DBHelper;
using Alvorio.FuZhu.PingBiao.Core.Global;
using Alvorio.FuZhu.PingBiao.Core.DB;

namespace Alvorio.FuZhu.PingBiao.DQJiangXi.Bizlogic2
{
    /// <summary>
    /// 江西地区子类文件
    /// 报价单及分布价格逐条评估DB类，存放至DQJiangXi文件夹
    /// </summary>
    public class DB_PingBiao_Tb_QingDanItem_JiangXi
    {
        /// <summary>
        /// 数据库操作类对象
        /// </summary>
        private DBOperateBase DB = new DBOperateBase();
        /// <summary>
        /// 标段业务类
        /// </summary>
        private Core.BaseDB.DB_PingBiao_BiaoDuan PingBiaoBiaoDuan = new Core.BaseDB.DB_PingBiao_BiaoDuan();

        /// <summary>
        /// 计算错误下浮各家与平均值相差
        /// </summary>
        /// <returns></returns>
        public string GetBphCuoShiCalcuate(string BiaoDuanGuid, decimal BphCuoShiBJRatio)
        {
            try
            {
                //设置标段扩展表修改参数
                PingBiaoBiaoDuan.SetBiaoDuanExtValue(BiaoDuanGuid, Core.BaseDB.DB_PingBiao_BiaoDuan.FieldBiaoDuanExt12, BphCuoShiBJRatio.ToString());
                string sql = "";
                // Single quotes are doubled because the key is concatenated into SQL text.
                string SafeBiaoDuanGuid = (BiaoDuanGuid ?? "").Replace("'", "''");
                if (GlobalContent.DBType == Core.DB.DBCommon.ProviderType.Access2007)
                {
                    // Both providers query the same view name; any other provider leaves sql
                    // empty.
                    sql = " SELECT Total,Count FROM QingDanTongJiZiFuChuan WHERE ProjectGuid='" + SafeBiaoDuanGuid + "' ";
                }
                else if (GlobalContent.DBType == Core.DB.DBCommon.ProviderType.Sqlite)
                {
                    sql = " SELECT Total,Count FROM QingDanTongJiZiFuChuan WHERE ProjectGuid='" + SafeBiaoDuanGuid + "' ";
                }
                DataView DvTotal = DB.ExecuteDataView(sql);
                //总的报价总计
                decimal PriceAll=0;
                if (DvTotal.Count>0)
                {
                    if (DvTotal[0][0].ToString()!="")
                    {
                        PriceAll = Convert.ToDecimal(DvTotal[0][0].ToString());
                    }
                }
                //总的报价单个数
                decimal CountAll=1;
                if (DvTotal.Count > 0)
                {
                    if (DvTotal[0][1].ToString() != "")
                    {
                        CountAll = Convert.ToDecimal(DvTotal[0][1].ToString());
                    }
                }

                //平均值
                decimal AvgPrice = 0;
                //正负偏差率（没有报价单时不计算）；结果为报价总计除以个数的平均值
                if (CountAll != 0 && Math.Abs(CountAll - PriceAll) / CountAll > BphCuoShiBJRatio)
                {
                    AvgPrice += PriceAll / CountAll;
                }
                // Saves the result to extension field 20, the same slot Liaoning uses.
                PingBiaoBiaoDuan.SetBiaoDuanExtValue(BiaoDuanGuid, Core.BaseDB.DB_PingBiao_BiaoDuan.FieldBiaoDuanExt20, AvgPrice.ToString());
                return AvgPrice.ToString();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
