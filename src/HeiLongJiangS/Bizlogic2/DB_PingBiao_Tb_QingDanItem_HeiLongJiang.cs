/*
 * Computes a deviation-based sum for one BiaoDuanGuid and records the ratio and the result through
 * DB_PingBiao_BiaoDuan.SetBiaoDuanExtValue. GetBphCuoShiCalcuate reads RealSum and RealSL from row
 * 0 of a Tb_QingDan join. It then subtracts the BaojiaPingbiaoGYRZH of the first unpriced 人工费 row,
 * taken from Tb_QingdanItem, from both. It returns RealSum when |RealSL - RealSum| / RealSL
 * exceeds the ratio, and 0 otherwise.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SQLite;
using Alvorio.FuZhu.PingBiao.Core.BaseDB;
using Alvorio.FuZhu.PingBiao.Core.DB;
using Alvorio.FuZhu.PingBiao.Core.DB.DBHelper;
using Alvorio.FuZhu.PingBiao.Core.Global;

namespace Alvorio.FuZhu.PingBiao.HeiLongJiangS.Bizlogic2
{
    public class DB_PingBiao_Tb_QingDanItem_HeiLongJiang
    {
        /// <summary>
        /// These two instances serve every query and both SetBiaoDuanExtValue calls of this object.
        /// </summary>
        private DBOperateBase DB = new DBOperateBase();
        private DB_PingBiao_BiaoDuan PingBiaoBiaoDuan = new DB_PingBiao_BiaoDuan();

        public string GetBphCuoShiCalcuate(string BiaoDuanGuid, decimal BphCuoShiBJRatio)
        {
            try
            {
                // This runs before any query, so the ratio is passed on even if a later step
                // throws.
                PingBiaoBiaoDuan.SetBiaoDuanExtValue(BiaoDuanGuid, "BphCuoShiBJRatio", BphCuoShiBJRatio.ToString());
                string Sql = "";
                // Doubling single quotes keeps the GUID inside its SQL literal, and a null GUID
                // becomes an empty string.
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
                        // Only the key column differs from the Access2007 text: _id here, ID
                        // there.
                        Sql = @"select Tb_QingDan.BaojiaPingbiao as BaojiaPingbiao,Tb_QingDan._id as wuweimiaoshu,Tb_QingDanItem.Danjia as Danjia
                                 from Tb_QingDan
                                 inner join Tb_QingDanItem
                                 on Tb_QingDan.QingDanID=Tb_QingDanItem.QingDanID
                                 inner join Tb_Gys
                                 on Tb_QingDan.GysBH=Tb_Gys.item
                                 where Tb_QingDan.BiaoDuanGuid='" + SafeBiaoDuanGuid + "' and (Tb_Qingdan.IsIgnored<>1 or Tb_Qingdan.IsIgnored is null)";
                    }
                }


                // Row 0 alone is read, by position: column 0 (BaojiaPingbiao) feeds RealSum and
                // column 1 (wuweimiaoshu) feeds RealSL.
                DataView DT = DB.ExecuteDataView(Sql);
                decimal RealSum = 0;
                if (DT.Count != 0)
                {
                    // DBNull.ToString returns an empty string, so a null column keeps the default.
                    if (DT[0][0].ToString() != "")
                    {
                        RealSum = Convert.ToDecimal(DT[0][0].ToString());//清单汇总金额
                    }
                }
                // Starting at 1 keeps the divisor nonzero when no row is returned or column 1 is
                // null.
                decimal RealSL = 1;
                if (DT.Count != 0)
                {
                    if (DT[0][1].ToString() != "")
                    {
                        RealSL = Convert.ToDecimal(DT[0][1].ToString());//清单未按材料汇总金额
                    }
                }



                //工日合计

                if (GlobalContent.DBType == DBCommon.ProviderType.Access2007)
                {
                    // The labour rows come from Tb_QingdanItem, and IsIgnored is checked on that
                    // table.
                    Sql = @"select Danjia,BaojiaPingbiaoGYRZH
                                 from Tb_QingdanItem
                                 where BiaoDuanGuid='" + SafeBiaoDuanGuid + "' and (Tb_QingdanItem.IsIgnored<>1 or Tb_QingdanItem.IsIgnored is null) and GuiGeXingHaoChengBenDanWei = '人工费'";
                }
                else
                {
                    if (GlobalContent.DBType == DBCommon.ProviderType.Sqlite)
                    {
                        Sql = @"select Danjia,BaojiaPingbiaoGYRZH
                                 from Tb_QingdanItem
                                 where BiaoDuanGuid='" + SafeBiaoDuanGuid + "' and (Tb_QingdanItem.IsIgnored<>1 or Tb_QingdanItem.IsIgnored is null) and GuiGeXingHaoChengBenDanWei = '人工费'";
                    }
                }
                DataView DTGRZSum = DB.ExecuteDataView(Sql);
                // Only labour rows whose Danjia matches one of three zero spellings remain
                // visible.
                DTGRZSum.RowFilter = "Danjia='0.0000' or Danjia='0.00000' or Danjia='0'";//筛选未报价的
                if (DTGRZSum.Count != 0)
                {
                    if (DTGRZSum[0][1].ToString() != "")
                    {
                        // Only the first unpriced labour row (its BaojiaPingbiaoGYRZH, column 1) is
                        // subtracted from RealSum.
                        RealSum -= Convert.ToDecimal(DTGRZSum[0][1].ToString());//如果有未报价的工日，则从总的汇总金额里减去
                    }
                }
                // Setting the same filter again yields the same first row, so RealSL loses the
                // amount RealSum lost. The gap RealSL - RealSum stays the same and only the
                // divisor shrinks.
                DTGRZSum.RowFilter = "Danjia='0.0000' or Danjia='0.00000' or Danjia='0'";//筛选未报价的
                if (DTGRZSum.Count != 0)
                {
                    if (DTGRZSum[0][1].ToString() != "")
                    {
                        RealSL -= Convert.ToDecimal(DTGRZSum[0][1].ToString());//同理
                    }
                }
                decimal UnitSum = 0;//单价总和要按条计算的
                // Example: RealSum 50, RealSL 60 and a labour amount of 10 give 40 and 50, so
                // PianChaLv = 10 / 50 = 0.2. A ratio of 0.15 makes UnitSum 40, and a ratio of 0.25
                // leaves it 0.
                decimal PianChaLv = Math.Abs(RealSL - RealSum) / RealSL;
                if (PianChaLv > BphCuoShiBJRatio)
                {
                    UnitSum += RealSum;
                }
                // BphCuoShiSum gets the same current-culture decimal string that is returned.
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
