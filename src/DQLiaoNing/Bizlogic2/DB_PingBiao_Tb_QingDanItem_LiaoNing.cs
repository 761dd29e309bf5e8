/*
 * Computes a section's average quote with its zero-item statistics removed, and stores both the
 * input ratio and the result on the section's extension fields. GetBphCuoShiCalcuate writes the
 * ratio to FieldBiaoDuanExt12. It then reads a Total/Count row from the section's overall
 * statistics and another from its zero statistics, and subtracts the second from the first. It
 * divides total by count when the deviation test passes, writes the average to FieldBiaoDuanExt20
 * and returns it as text. Both queries use the same quote-doubled GUID.
 */
using System;
using System.Data;
using Alvorio.FuZhu.PingBiao.Core.DB.DBHelper;
using Alvorio.FuZhu.PingBiao.Core.Global;
using Alvorio.FuZhu.PingBiao.Core.DB;

namespace Alvorio.FuZhu.PingBiao.DQLiaoNing.Bizlogic2
{
    /// <summary>
    /// 辽宁地区子类文件
    /// 报价单及分布价格逐条评估DB类，存放至DQLiaoNing文件夹
    /// </summary>
    public class DB_PingBiao_Tb_QingDanItem_LiaoNing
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
            // The ratio is written before any query runs, so it stays stored even when a later
            // read or conversion throws.
            try
            {
                //设置标段扩展表修改参数
                PingBiaoBiaoDuan.SetBiaoDuanExtValue(BiaoDuanGuid, Core.BaseDB.DB_PingBiao_BiaoDuan.FieldBiaoDuanExt12, BphCuoShiBJRatio.ToString());
                string sql = "";
                // Single quotes are doubled so the GUID stays inside the quoted SQL literal, and a
                // null GUID becomes an empty string.
                string SafeBiaoDuanGuid = (BiaoDuanGuid ?? "").Replace("'", "''");
                if (GlobalContent.DBType == Core.DB.DBCommon.ProviderType.Access2007)
                {
                    sql = " SELECT Total,Count FROM TB8_QingDanTongJi_ZiFuChuan WHERE ProjectGuid='" + SafeBiaoDuanGuid + "' ";
                }
                else if (GlobalContent.DBType == Core.DB.DBCommon.ProviderType.Sqlite)
                {
                    sql = " SELECT Total,Count FROM Tb8_QingDanTongJi_ZiFuChuan WHERE ProjectGuid='" + SafeBiaoDuanGuid + "' ";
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
                // CountAll starts at 1, so when the row or its Count cell is missing the divisor
                // stays 1 rather than 0.
                if (DvTotal.Count > 0)
                {
                    if (DvTotal[0][1].ToString() != "")
                    {
                        CountAll = Convert.ToDecimal(DvTotal[0][1].ToString());
                    }
                }

                //获取报价单的程度为0的个数
                if (GlobalContent.DBType == Core.DB.DBCommon.ProviderType.Access2007)
                {
                    sql = " SELECT Total,Count FROM QingDanItem_TongJiZeroZiFuChuan WHERE ProjectGuid='" + SafeBiaoDuanGuid + "' ";
                }
                else if (GlobalContent.DBType == Core.DB.DBCommon.ProviderType.Sqlite)
                {
                    sql = " SELECT Total,Count FROM QingDanItem_TongJiZeroZiFuChuan WHERE ProjectGuid='" + SafeBiaoDuanGuid + "' ";
                }
                DataView DvZero = DB.ExecuteDataView(sql);
                // The source already holds only the zero statistics of the section: its Total
                // comes off the price total and its Count off the count.
                if (DvZero.Count>0)
                {
                    // Example: an overall Total of 1000 and Count of 5, with a zero row of Total 0
                    // and Count 1, leave PriceAll at 1000 and CountAll at 4, so the average below
                    // is 250 instead of 200.
                    if (DvZero[0][0].ToString()!="")
                    {
                        PriceAll = PriceAll - Convert.ToDecimal(DvZero[0][0].ToString());
                    }
                }
                if (DvZero.Count > 0)
                {
                    if (DvZero[0][1].ToString() != "")
                    {
                        CountAll = CountAll - Convert.ToDecimal(DvZero[0][1].ToString());
                    }
                }

                //没有为0情况下的平均值
                decimal AvgPrice = 0;
                //正负偏差率（没有报价单时不计算）；结果为报价总计除以个数的平均值
                if (CountAll != 0 && Math.Abs(CountAll - PriceAll) / CountAll > BphCuoShiBJRatio)
                {
                    // If the subtraction makes CountAll negative, the quotient is zero or less, so
                    // for a non-negative ratio this line is skipped and AvgPrice stays 0.
                    AvgPrice += PriceAll / CountAll;
                }
                // The average is written only after every read has succeeded, so an earlier throw
                // leaves FieldBiaoDuanExt20 unchanged while FieldBiaoDuanExt12 already holds the
                // new ratio.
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
