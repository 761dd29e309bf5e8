/*
 * Computes a deviation-based sum for one BiaoDuanGuid and stores the ratio and the result through
 * DB_PingBiao_BiaoDuan.SetBiaoDuanExtValue. GetBphCuoShiCalcuate takes RealSum and RealSL from row
 * 0 of a Tb_QingDan join. It returns RealSum only when their relative gap, |RealSL - RealSum| /
 * RealSL, is above the ratio. Otherwise it returns 0.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SQLite;
using Alvorio.FuZhu.PingBiao.Core.BaseDB;
using Alvorio.FuZhu.PingBiao.Core.DB;
using Alvorio.FuZhu.PingBiao.Core.DB.DBHelper;
using Alvorio.FuZhu.PingBiao.Core.Global;

namespace Alvorio.FuZhu.PingBiao.DQZheJiangS.Bizlogic2
{
    public class DB_PingBiao_Tb_QingDanItem_ZheJiang
    {
        private DBOperateBase DB = new DBOperateBase();
        private DB_PingBiao_BiaoDuan PingBiaoBiaoDuan = new DB_PingBiao_BiaoDuan();

        public string GetBphCuoShiCalcuate(string BiaoDuanGuid, decimal BphCuoShiBJRatio)
        {
            try
            {
                // Called before any query, so the ratio is passed on even if a query or conversion
                // later throws.
                PingBiaoBiaoDuan.SetBiaoDuanExtValue(BiaoDuanGuid, "BphCuoShiBJRatio", BphCuoShiBJRatio.ToString());
                string Sql = "";
                // Single quotes are doubled so the GUID stays inside its SQL literal; a null GUID
                // becomes empty.
                string SafeBiaoDuanGuid = (BiaoDuanGuid ?? "").Replace("'", "''");
                if (GlobalContent.DBType == DBCommon.ProviderType.Access2007)
                {
                    Sql = @"select Tb_QingDan.BaojiaPingbiao as BaojiaPingbiao,Tb_QingDan.ID as wuweimiaoshu,Tb_QingDanItem.Danjia as Danjia
                                 from Tb_QingDan
                                 inner join Tb_QingDanItem
                                 on Tb_QingDan.QingDanID=Tb_QingDanItem.QingDanID
                                 inner join Tb_Gys
                                 on Tb_QingDan.GysBH=Tb_Gys.item
                                 where Tb_QingDan.BiaoDuanGuid='" + SafeBiaoDuanGuid + "' and (Tb_Qingdan.IsIgnored<>1 or Tb_Qingdan.IsIgnored is null)";
                }
                else
                {
                    if (GlobalContent.DBType == DBCommon.ProviderType.Sqlite)
                    {
                        // Same text as the Access2007 branch except the wuweimiaoshu alias reads
                        // _id instead of ID.
                        Sql = @"select Tb_QingDan.BaojiaPingbiao as BaojiaPingbiao,Tb_QingDan._id as wuweimiaoshu,Tb_QingDanItem.Danjia as Danjia
                                 from Tb_QingDan
                                 inner join Tb_QingDanItem
                                 on Tb_QingDan.QingDanID=Tb_QingDanItem.QingDanID
                                 inner join Tb_Gys
                                 on Tb_QingDan.GysBH=Tb_Gys.item
                                 where Tb_QingDan.BiaoDuanGuid='" + SafeBiaoDuanGuid + "' and (Tb_Qingdan.IsIgnored<>1 or Tb_Qingdan.IsIgnored is null)";
                    }
                }


                // Values are read from row 0 by column index, so the select list order fixes which
                // column feeds RealSum (0) and RealSL (1).
                DataView DT = DB.ExecuteDataView(Sql);
                decimal RealSum = 0;
                if (DT.Count != 0)
                {
                    if (DT[0][0].ToString() != "")
                    {
                        RealSum = Convert.ToDecimal(DT[0][0].ToString());//清单汇总金额
                    }
                }
                // A default of 1 keeps the division below defined when no rows come back or column
                // 1 is DBNull.
                decimal RealSL = 1;
                if (DT.Count != 0)
                {
                    if (DT[0][1].ToString() != "")
                    {
                        RealSL = Convert.ToDecimal(DT[0][1].ToString());//清单未按材料汇总金额
                    }
                }
                decimal UnitSum = 0;//单价总和要按条计算的
                // Example: RealSum 120 and RealSL 100 give |100 - 120| / 100 = 0.2. A ratio of
                // 0.15 makes UnitSum 120, and a ratio of 0.2 leaves it 0.
                decimal PianChaLv = Math.Abs(RealSL - RealSum) / RealSL;
                if (PianChaLv > BphCuoShiBJRatio)
                {
                    UnitSum += RealSum;
                }
                // BphCuoShiSum receives the same culture-formatted string that is returned.
                PingBiaoBiaoDuan.SetBiaoDuanExtValue(BiaoDuanGuid, "BphCuoShiSum", UnitSum.ToString());
                return UnitSum.ToString();
            }
            catch (Exception E)
            {
                throw E;
            }

        }
    }
}
