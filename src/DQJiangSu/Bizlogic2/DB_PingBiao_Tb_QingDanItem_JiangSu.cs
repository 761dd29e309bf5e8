/*
 * Computes a deviation-based sum for one BiaoDuanGuid and records both the input ratio and the
 * result through DB_PingBiao_BiaoDuan.SetBiaoDuanExtValue. GetBphCuoShiCalcuate reads RealSum and
 * RealSL from the first row of a Tb_QingDan join. It then subtracts the BaojiaPingbiaoGYRZH of the
 * first unpriced 人工费 row of Tb_Qingdan from each of them. It returns RealSum when |RealSL -
 * RealSum| / RealSL exceeds the ratio, and 0 otherwise. GlobalContent.DBType picks the SQL text.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SQLite;
using Alvorio.FuZhu.PingBiao.Core.BaseDB;
using Alvorio.FuZhu.PingBiao.Core.DB;
using Alvorio.FuZhu.PingBiao.Core.DB.DBHelper;
using Alvorio.FuZhu.PingBiao.Core.Global;

namespace Alvorio.FuZhu.PingBiao.DQJiangSu.Bizlogic2
{
    public class DB_PingBiao_Tb_QingDanItem_JiangSu
    {
        /// <summary>
        /// Each instance owns its own DBOperateBase and DB_PingBiao_BiaoDuan, and every query and
        /// both writes in GetBphCuoShiCalcuate go through these two fields.
        /// </summary>
        private DBOperateBase DB = new DBOperateBase();
        private DB_PingBiao_BiaoDuan PingBiaoBiaoDuan = new DB_PingBiao_BiaoDuan();

        public string GetBphCuoShiCalcuate(string BiaoDuanGuid, decimal BphCuoShiBJRatio)
        {
            try
            {
                // This call comes before any query, so it is made even when a later step throws.
                PingBiaoBiaoDuan.SetBiaoDuanExtValue(BiaoDuanGuid, "BphCuoShiBJRatio", BphCuoShiBJRatio.ToString());
                string Sql = "";
                // Doubling single quotes keeps a quote inside the GUID from closing the SQL string
                // literal, and a null GUID becomes an empty string.
                string SafeBiaoDuanGuid = (BiaoDuanGuid ?? "").Replace("'", "''");
                if (GlobalContent.DBType == DBCommon.ProviderType.Access2007)
                {
                    // The Access2007 and Sqlite texts differ only in the key column, ID versus
                    // _id, which becomes the alias wuweimiaoshu.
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
                        Sql = @"select Tb_QingDan.BaojiaPingbiao as BaojiaPingbiao,Tb_QingDan._id as wuweimiaoshu,Tb_QingDanItem.Danjia as Danjia
                                 from Tb_QingDan
                                 inner join Tb_QingDanItem
                                 on Tb_QingDan.QingDanID=Tb_QingDanItem.QingDanID
                                 inner join Tb_Gys
                                 on Tb_QingDan.GysBH=Tb_Gys.item
                                 where Tb_QingDan.BiaoDuanGuid='" + SafeBiaoDuanGuid + "' and (Tb_Qingdan.IsIgnored<>1 or Tb_Qingdan.IsIgnored is null)";
                    }
                }


                // Only the first row is read below, by column position: 0 is BaojiaPingbiao and 1
                // is wuweimiaoshu, so reordering the select list changes both values.
                DataView DT = DB.ExecuteDataView(Sql);
                decimal RealSum = 0;
                if (DT.Count != 0)
                {
                    // A DBNull value gives an empty string from ToString, so a null column leaves
                    // RealSum at 0.
                    if (DT[0][0].ToString() != "")
                    {
                        RealSum = Convert.ToDecimal(DT[0][0].ToString());//清单汇总金额
                    }
                }
                // Defaulting to 1 gives the division below a nonzero divisor when there are no
                // rows or column 1 is null.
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
                    Sql = @"select Danjia,BaojiaPingbiaoGYRZH
                                 from Tb_Qingdan
                                 where BiaoDuanGuid='" + SafeBiaoDuanGuid + "' and (Tb_Qingdan.IsIgnored<>1 or Tb_Qingdan.IsIgnored is null) and GuiGeXingHaoChengBenDanWei = '人工费'";
                }
                else
                {
                    if (GlobalContent.DBType == DBCommon.ProviderType.Sqlite)
                    {
                        Sql = @"select Danjia,BaojiaPingbiaoGYRZH
                                 from Tb_Qingdan
                                 where BiaoDuanGuid='" + SafeBiaoDuanGuid + "' and (Tb_Qingdan.IsIgnored<>1 or Tb_Qingdan.IsIgnored is null) and GuiGeXingHaoChengBenDanWei = '人工费'";
                    }
                }
                DataView DTGRZSum = DB.ExecuteDataView(Sql);
                // The filter keeps only labour rows whose Danjia matches one of three zero
                // spellings; priced rows drop out.
                DTGRZSum.RowFilter = "Danjia='0.0000' or Danjia='0.00000' or Danjia='0'";//筛选未报价的
                if (DTGRZSum.Count != 0)
                {
                    if (DTGRZSum[0][1].ToString() != "")
                    {
                        // Only the first unpriced labour row (its BaojiaPingbiaoGYRZH, column 1) is
                        // subtracted, not the sum of all of them.
                        RealSum -= Convert.ToDecimal(DTGRZSum[0][1].ToString());//如果有未报价的工日，则从总的汇总金额里减去
                    }
                }
                // The same filter is set again, so the row read here is the one already taken off
                // RealSum. Subtracting one amount from both values leaves RealSL - RealSum
                // unchanged and only shrinks the divisor.
                DTGRZSum.RowFilter = "Danjia='0.0000' or Danjia='0.00000' or Danjia='0'";//筛选未报价的
                if (DTGRZSum.Count != 0)
                {
                    if (DTGRZSum[0][1].ToString() != "")
                    {
                        RealSL -= Convert.ToDecimal(DTGRZSum[0][1].ToString());//同理
                    }
                }
                decimal UnitSum = 0;//单价总和要按条计算的
                // Example: RealSum 90, RealSL 100 and a labour amount of 10 give 80 and 90, so
                // PianChaLv = |90 - 80| / 90 ≈ 0.111. A ratio of 0.1 makes UnitSum 80, and a ratio
                // of 0.2 leaves it 0.
                decimal PianChaLv = Math.Abs(RealSL - RealSum) / RealSL;
                if (PianChaLv > BphCuoShiBJRatio)
                {
                    UnitSum += RealSum;
                }
                // The result is stored under BphCuoShiSum, and the same string, formatted by
                // decimal.ToString in the current culture, is returned.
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
