/*
 * Computes a measures-price deviation result for one section from its WJHZ bill items with
 * ZhuangTai '1' in tb_PingBiao_Tb_QingDanItem_DQHeBei, and stores the chosen ratio and the result
 * as section extension values. GetBphCuoShiCalcuate first saves the ratio, then reads the minimum
 * and average item total. It then reads the minimum and maximum of the ZGGCS provisional items and
 * subtracts them from the first pair. It returns the adjusted minimum when its deviation from the
 * adjusted average exceeds the ratio, and 0 otherwise. The Access and SQLite SQL differ only in nz
 * and bracketed names versus ifnull.
 */
using System;
using System.Linq;
using System.Data;

namespace Alvorio.FuZhu.PingBiao.DQHeBei.Bizlogic2
{
    public class DB_PingBiao_Tb_QingDanItem_DQHeBei
    {
        /// <summary>
        /// Runs the two aggregate queries.
        /// </summary>
        Alvorio.FuZhu.PingBiao.Core.DB.DBHelper.DBOperateBase DB;
        /// <summary>
        /// Saves the ratio and the result under keys with the Bph prefix and CS in the name.
        /// </summary>
        Alvorio.FuZhu.PingBiao.Core.BaseDB.DB_PingBiao_BiaoDuan PingBiaoBiaoDuan;

        /// <summary>
        /// Each instance creates its own query helper and section helper.
        /// </summary>
        public DB_PingBiao_Tb_QingDanItem_DQHeBei()
        {
            this.DB = new Alvorio.FuZhu.PingBiao.Core.DB.DBHelper.DBOperateBase();
            PingBiaoBiaoDuan = new Core.BaseDB.DB_PingBiao_BiaoDuan();
        }

        public string GetBphCuoShiCalcuate(string BiaoDuanGuid, decimal BphCuoShiBJRatio)
        {
            try
            {
                // The ratio is saved before any query, so it persists even when a later step
                // throws.
                PingBiaoBiaoDuan.SetBiaoDuanExtValue(BiaoDuanGuid, "BphBaoJiaFenXiCSBJRatio", BphCuoShiBJRatio.ToString());

                string sql = "";
                // Single quotes are doubled so the GUID stays inside the SQL string literal.
                string sqlBiaoDuanGuid = (BiaoDuanGuid ?? "").Replace("'", "''");
                // nz and ifnull turn a null average into 0, but the minimum is not wrapped and is
                // null when no item matches.
                if (Alvorio.FuZhu.PingBiao.Core.Global.GlobalContent.DBType
                                == Core.DB.DBCommon.ProviderType.Access2007)
                {
                    sql = @"select min([QingDanItemBQTotalPice]),nz(avg([QingDanItemBQTotalPice]),0) from  tb_PingBiao_Tb_QingDanItem_DQHeBei
                                    where QingDanType='WJHZ' and BiaoDuan_Guid='" + sqlBiaoDuanGuid + @"' and ZhuangTai='1'";
                }
                else if (Alvorio.FuZhu.PingBiao.Core.Global.GlobalContent.DBType
                                == Core.DB.DBCommon.ProviderType.Sqlite)
                {
                    sql = @"select min(QingDanItemBQTotalPice),ifnull(avg(QingDanItemBQTotalPice),0) from  tb_PingBiao_Tb_QingDanItem_DQHeBei
                                    where QingDanType='WJHZ' and BiaoDuan_Guid='" + sqlBiaoDuanGuid + @"' and ZhuangTai='1'";
                }
                // An aggregate without GROUP BY returns one row, so Count is 1 even when no item
                // matches.
                DataView dvMinAvgJune = DB.ExecuteDataView(sql);

                // dMin stays 0 when the minimum is null, that is, when the section has no matching
                // items.
                decimal dMin = 0;
                if (dvMinAvgJune.Count != 0)
                {
                    if (dvMinAvgJune[0][0].ToString() != "")
                    {
                        dMin = Convert.ToDecimal(dvMinAvgJune[0][0].ToString());
                    }
                }
                // dAvg keeps its starting value of 1 only when the view has no rows or the average
                // is null. A section with no items reads an average of 0, which the check below
                // skips.
                decimal dAvg = 1;
                if (dvMinAvgJune.Count != 0)
                {
                    if (dvMinAvgJune[0][1].ToString() != "")
                    {
                        dAvg = Convert.ToDecimal(dvMinAvgJune[0][1].ToString());
                    }
                }

                //暂估材料报价去除暂估材料最低最高，重新求平均值
                if (Alvorio.FuZhu.PingBiao.Core.Global.GlobalContent.DBType
                                == Core.DB.DBCommon.ProviderType.Access2007)
                {
                    // Same section and status as the first query but limited to ZhanGuJiaType
                    // 'ZGGCS', so these rows are a subset of the first query's rows.
                    sql = @" select min([QingDanItemBQTotalPice]),max([QingDanItemBQTotalPice]) from tb_PingBiao_Tb_QingDanItem_DQHeBei
                                                            where QingDanType='WJHZ' 
                                                            and ZhanGuJiaType='ZGGCS' 
                                                            and BiaoDuan_Guid='" + sqlBiaoDuanGuid + @"' and ZhuangTai='1'";
                }
                else if (Alvorio.FuZhu.PingBiao.Core.Global.GlobalContent.DBType
                                == Core.DB.DBCommon.ProviderType.Sqlite)
                {
                    sql = @" select min(QingDanItemBQTotalPice),max(QingDanItemBQTotalPice) from tb_PingBiao_Tb_QingDanItem_DQHeBei
                                                            where QingDanType='WJHZ' 
                                                            and ZhanGuJiaType='ZGGCS' 
                                                            and BiaoDuan_Guid='" + sqlBiaoDuanGuid + @"' and ZhuangTai='1'";
                }
                // Both columns are null when there are no provisional items, and then dMin and
                // dAvg keep their first-query values.
                DataView dvZGMinMaxJune = DB.ExecuteDataView(sql);

                if (dvZGMinMaxJune.Count != 0)
                {
                    if (dvZGMinMaxJune[0][0].ToString() != "")
                    {
                        // dMin is reduced by column 0, the provisional-material minimum, and dAvg
                        // by column 1, its maximum. Example: min 1000, avg 1500, provisional min
                        // 200 and max 300 give 800 and 1200.
                        dMin = dMin - Convert.ToDecimal(dvZGMinMaxJune[0][0].ToString());
                    }
                }
                if (dvZGMinMaxJune.Count != 0)
                {
                    if (dvZGMinMaxJune[0][1].ToString() != "")
                    {
                        dAvg = dAvg - Convert.ToDecimal(dvZGMinMaxJune[0][1].ToString());
                    }
                }

                // The result is either 0 or the adjusted minimum. A negative adjusted average,
                // such as 100 minus a provisional maximum of 300 giving -200, makes the quotient
                // negative, so any ratio of 0 or more yields 0.
                decimal dRet = 0;
                // The deviation is taken relative to the adjusted average. Example: 1200 and 800
                // give 400/1200 ≈ 0.333, so a ratio of 0.3 yields 800, while a ratio of 0.4 yields
                // 0. An adjusted average of 0 has no deviation and yields 0.
                if (dAvg != 0 && Math.Abs(dAvg - dMin) / dAvg > BphCuoShiBJRatio)
                {
                    //如果偏离较大，使用最低价
                    dRet = dRet + dMin;
                }

                // The result key pairs with the BphBaoJiaFenXiCSBJRatio key saved at the start.
                PingBiaoBiaoDuan.SetBiaoDuanExtValue(BiaoDuanGuid, 
                    "BphBaoJiaFenXiCSAfterJune", dRet.ToString());
                // Returns the same text that was saved; decimal.ToString uses the current culture.
                return dRet.ToString();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
