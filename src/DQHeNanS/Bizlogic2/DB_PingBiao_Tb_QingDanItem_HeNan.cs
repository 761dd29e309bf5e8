/*
 * Computes the format-error screening amount for one bid section and records both its input ratio
 * and its result as extended values of that section. The method saves the ratio, reads the
 * section's ConstVar.BDanWeiGC amount and the total of its ConstVar.BDanWeiGCZS rows from
 * Tb_PingBiao_DWGCHuiZongBG1, and compares the two. The database helper and the section store are
 * created per instance, and SqlText quotes the section GUID for the SQL text.
 */
using Alvorio.FuZhu.PingBiao.Bizlogic2.Eco.XiangXiPS;
using Alvorio.FuZhu.PingBiao.Core.BaseDB;
using Alvorio.FuZhu.PingBiao.Core.DB;
using Alvorio.FuZhu.PingBiao.Core.DB.DBHelper;
using Alvorio.FuZhu.PingBiao.Core.Global;
using QBTool.Bizlogic.QingBiaoModel;
using System;
using System.Data;

namespace Alvorio.FuZhu.PingBiao.DQHeNanS.Bizlogic2
{
    public class DB_PingBiao_Tb_QingDanItem_HeNan
    {
        DBOperateBase DB;
        DB_PingBiao_BiaoDuan PingBiaoBiaoDuan;

        public DB_PingBiao_Tb_QingDanItem_HeNan()
        {
            DB = new DBOperateBase();
            PingBiaoBiaoDuan = new DB_PingBiao_BiaoDuan();
        }

        /// <summary>
        /// 计算报价格式错误筛查比值
        /// </summary>
        /// <param name="BphCuoShiBJRatio">与平均值比较浮动比例</param>
        public string GetBphCuoShiCalcuate(string BiaoDuanGuid, Decimal BphCuoShiBJRatio)
        {
            try
            {
                // The ratio is saved before any query runs, so it stays stored even if a later
                // step throws.
                PingBiaoBiaoDuan.SetBiaoDuanExtValue(BiaoDuanGuid, "BphCuoShiBJRatio", BphCuoShiBJRatio.ToString());
                //投标函大写 1000
                string BdG = "";
                // Access and SQLite get identical query text here and for the sum query below.
                if (Core.Global.GlobalContent.DBType == DBCommon.ProviderType.Access2007)
                {
                    BdG = "Select distinct JinE,DanWeiGCNO from [Tb_PingBiao_DWGCHuiZongBG1] where BiaoDuanGuid='" + SqlText(BiaoDuanGuid) + "' and DanWeiGCNO='" + ConstVar.BDanWeiGC + "'";
                }
                else if (Core.Global.GlobalContent.DBType == DBCommon.ProviderType.Sqlite)
                {
                    BdG = "Select distinct JinE,DanWeiGCNO from [Tb_PingBiao_DWGCHuiZongBG1] where BiaoDuanGuid='" + SqlText(BiaoDuanGuid) + "' and DanWeiGCNO='" + ConstVar.BDanWeiGC + "'";

                }
                DataView dtBD = DB.ExecuteDataView(BdG);
                // BDG starts as the BDanWeiGC amount and later has the BDanWeiGCZS total taken
                // off; it stays 0 when no row or an empty JinE comes back.
                Decimal BDG = 0.0M;
                if (dtBD.Count > 0)
                {
                    if (dtBD[0][0].ToString() != "")
                    {
                        BDG = Convert.ToDecimal(dtBD[0][0].ToString());
                    }
                }
                // Defaults to 1, keeping the denominator below non-zero when no row exists. It is
                // the 1000 row's JinE (column 0; column 1 is only its unit code).
                Decimal BDGxiugai = 1.0M;
                if (dtBD.Count > 0)
                {
                    if (dtBD[0][0].ToString() != "")
                    {
                        BDGxiugai = Convert.ToDecimal(dtBD[0][0].ToString());
                    }
                }
                if (Core.Global.GlobalContent.DBType == DBCommon.ProviderType.Access2007)
                {
                    BdG = "Select sum(JinE) from [Tb_PingBiao_DWGCHuiZongBG1] where BiaoDuanGuid='" + SqlText(BiaoDuanGuid) + "' and DanWeiGCNO='" + ConstVar.BDanWeiGCZS + "'";
                }
                else if (Core.Global.GlobalContent.DBType == DBCommon.ProviderType.Sqlite)
                {
                    BdG = "Select sum(JinE) from [Tb_PingBiao_DWGCHuiZongBG1] where BiaoDuanGuid='" + SqlText(BiaoDuanGuid) + "' and DanWeiGCNO='" + ConstVar.BDanWeiGCZS + "'";

                }
                // The query already holds only the BDanWeiGCZS sum of the section.
                DataView dtWeiSui = DB.ExecuteDataView(BdG);
                // sum() returns one row holding an empty value when nothing matches, so that case
                // leaves BDG unchanged.
                if (dtWeiSui.Count != 0)
                {
                    if (dtWeiSui[0][0].ToString() != "")
                    {
                        BDG -= Convert.ToDecimal(dtWeiSui[0][0].ToString());
                    }
                }

                Decimal Result = 0.0M;
                // Since BDG is the amount minus the total, |BDGxiugai − BDG| equals |total|, so
                // the test is |total| / amount > ratio. Example: amount 1000, total 50, ratio 0.03
                // gives 0.05 > 0.03, so Result is 950; a total of 20 gives 0.02 and Result stays
                // 0.
                if (Math.Abs(BDGxiugai - BDG) / BDGxiugai > BphCuoShiBJRatio)
                {
                    Result += BDG;
                }
                // The stored BphCuoShiBJ is the same string the method returns, and it is 0 when
                // the test fails.
                PingBiaoBiaoDuan.SetBiaoDuanExtValue(BiaoDuanGuid, "BphCuoShiBJ", Result.ToString());
                return Result.ToString();
            }
            catch (Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal; null stays null,
        /// which string concatenation then treats as empty.
        /// </summary>
        static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
