/*
 * Works out the unbalanced-bid figures of one bid section from its rows in
 * Tb_PingBiao_DWGCHuiZongBG1 and writes inputs and results as extended values of the section.
 * GetDWGC and GetOther split those rows by whether DanWeiGCNO is in ConstVar.DanWeiGC.
 * GetDistinctDWGC lists the unit numbers of the first set, and GetDicPrice derives two adjusted
 * amounts per unit from both views. GetQingDanCompareByBD turns these into a detail table, while
 * GetBphFenBuCalcuate sums the flagged units. SetBphBJCompareRatio and GetBphCuoShiCalcuate each
 * work on a single total.
 */
using Alvorio.FuZhu.PingBiao.Bizlogic2.Eco.XiangXiPS;
using Alvorio.FuZhu.PingBiao.Core.BaseDB;
using Alvorio.FuZhu.PingBiao.Core.DB;
using Alvorio.FuZhu.PingBiao.Core.DB.DBHelper;
using Alvorio.FuZhu.PingBiao.Core.Global;
using QBTool.Bizlogic.QingBiaoModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;

namespace Alvorio.FuZhu.PingBiao.DQHuBeiSheng.Bizlogic2
{
    public class DB_PingBiao_Tb_QingDanItem_HuBei
    {
        DBOperateBase DB;
        DB_PingBiao_BiaoDuan PingBiaoBiaoDuan;

        public DB_PingBiao_Tb_QingDanItem_HuBei()
        {
            DB = new DBOperateBase();
            PingBiaoBiaoDuan = new DB_PingBiao_BiaoDuan();
        }

        /// <summary>
        /// 设置不平衡报价和备选限价的比值
        /// </summary>
        public void SetBphBJCompareRatio(string BiaoDuanGuid)
        {
            string OPrice = "";
            try
            {
                // Element 0 of the list is used only when the list has more than two entries;
                // otherwise OPrice stays empty and is stored that way.
                if ((QBTool.Bizlogic.QingBiaoModel.GlobalQingBiao.gDate.listKzjBj_TbZj.Count > 2))
                {
                    OPrice = QBTool.Bizlogic.QingBiaoModel.GlobalQingBiao.gDate.listKzjBj_TbZj[0];
                }
                // The base price is saved before the ratio is computed, so it remains stored if
                // the conversion or division below throws.
                PingBiaoBiaoDuan.SetBiaoDuanExtValue(BiaoDuanGuid, "BphBJCompareRatio", OPrice);
                Decimal BphBJPrice = Convert.ToDecimal(new DB_PingBiao_Tb_QingDanItem().GetBphFenBuBJ(BiaoDuanGuid));
                // An empty OPrice makes Convert.ToDecimal throw FormatException, and a zero one
                // makes the division throw DivideByZeroException. Example: a price of 450000
                // against 500000 stores 0.9.
                Decimal TheRatio = BphBJPrice / Convert.ToDecimal(OPrice);
                PingBiaoBiaoDuan.SetBiaoDuanExtValue(BiaoDuanGuid, "CompareBphRatio", TheRatio.ToString());
            }
            catch (Exception err)
            {
                throw err;
            }
        }
        /// <summary>
        /// 计算报价格式错误筛查比值
        /// </summary>
        /// <param name="BphCuoShiBJRatio">与平均值比较浮动比例</param>
        public string GetBphCuoShiCalcuate(string BiaoDuanGuid, Decimal BphCuoShiBJRatio)
        {
            try
            {
                // Saved first, so the ratio stays stored even if a later step throws.
                PingBiaoBiaoDuan.SetBiaoDuanExtValue(BiaoDuanGuid, "BphCuoShiBJRatio", BphCuoShiBJRatio.ToString());
                //投标函大写 1000
                string BdG = "";
                // Both providers receive identical SQL text here and for the sum query below.
                if (Core.Global.GlobalContent.DBType == DBCommon.ProviderType.Access2007)
                {
                    BdG = "Select distinct JinE,DanWeiGCNO from [Tb_PingBiao_DWGCHuiZongBG1] where BiaoDuanGuid='" + SqlText(BiaoDuanGuid) + "' and DanWeiGCNO='" + ConstVar.BDanWeiGC + "'";
                }
                else if (Core.Global.GlobalContent.DBType == DBCommon.ProviderType.Sqlite)
                {
                    BdG = "Select distinct JinE,DanWeiGCNO from [Tb_PingBiao_DWGCHuiZongBG1] where BiaoDuanGuid='" + SqlText(BiaoDuanGuid) + "' and DanWeiGCNO='" + ConstVar.BDanWeiGC + "'";

                }
                DataView dtBD = DB.ExecuteDataView(BdG);
                // BDG starts as the BDanWeiGC amount and is later reduced by the BDanWeiGCZS
                // total; it stays 0 when no row or an empty JinE comes back.
                Decimal BDG = 0.0M;
                if (dtBD.Count > 0)
                {
                    if (dtBD[0][0].ToString() != "")
                    {
                        BDG = Convert.ToDecimal(dtBD[0][0].ToString());
                    }
                }
                // Defaults to 1, so that the division below has a non-zero denominator when no row
                // is found. It is the 1000 row's JinE (column 0; column 1 is only its unit code).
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
                // sum() returns one row with an empty value when nothing matches, so that case
                // skips the subtraction.
                if (dtWeiSui.Count != 0)
                {
                    if (dtWeiSui[0][0].ToString() != "")
                    {
                        BDG -= Convert.ToDecimal(dtWeiSui[0][0].ToString());
                    }
                }

                Decimal Result = 0.0M;
                // With BDG equal to the amount minus the total, the test is |total| / amount >
                // ratio. Example: amount 2000, total 100, ratio 0.04 gives 0.05, so Result becomes
                // 1900.
                if (Math.Abs(BDGxiugai - BDG) / BDGxiugai > BphCuoShiBJRatio)
                {
                    Result += BDG;
                }
                // The stored value matches the returned string and is 0 when the test fails.
                PingBiaoBiaoDuan.SetBiaoDuanExtValue(BiaoDuanGuid, "BphCuoShiBJ", Result.ToString());
                return Result.ToString();
            }
            catch (Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// 不平衡筛查 明细表
        /// </summary>
        public DataView GetQingDanCompareByBD(string BiaoDuanGuid)
        {
            try
            {
                // The detail table is built in memory with four string columns and returned as a
                // view over it; nothing here is written back to the database.
                DataView dataV = new DataView();
                DataTable dtLoc = new DataTable();
                dtLoc.TableName = "Tb_PingBiao_QingDanBphBJRatio";
                dtLoc.Columns.Add("BDG_GcfBJ", typeof(string));
                dtLoc.Columns.Add("BDG_DWGC", typeof(string));
                dtLoc.Columns.Add("OtherBJ", typeof(string));
                dtLoc.Columns.Add("CompareBphRatio", typeof(string));
                //获取标段下不平衡报价单位工程
                DataView dvDWGC = GetDWGC(BiaoDuanGuid);
                //单位工程组数  工程量清单报价
                DataTable dtDwgcGroup = GetDistinctDWGC(dvDWGC, ConstVar.BDanWeiGCColumnName);

                //获取评标报价错误数据
                DataView dvOther = GetOther(BiaoDuanGuid);

                //对每个单位工程进行计算
                string danWeiGCNO = string.Empty;
                // Produces one row per distinct unit number, so a section with no units yields an
                // empty table.
                for (int i = 0; i < dtDwgcGroup.Rows.Count; i++)
                {
                    danWeiGCNO = string.IsNullOrEmpty(Convert.ToString(dtDwgcGroup.Rows[i][0])) ? "" : Convert.ToString(dtDwgcGroup.Rows[i][0]);
                    Dictionary<string, decimal> diPrice = GetDicPrice(dvDWGC, dvOther, danWeiGCNO);

                    decimal GCLBJ = diPrice[ConstVar.BDFenBu];
                    decimal BFenBuBJ = diPrice[ConstVar.BDFenBuHJ];
                    //计算分部报价

                    DataRow dr = dtLoc.NewRow();
                    dr["BDG_DWGC"] = danWeiGCNO;
                    // GetDicPrice left dvDWGC filtered to this unit's QingDanNO '02' row, so
                    // column 2 here is that row's JinE and the two calls must stay in this order;
                    // without such a row the index access throws.
                    dr["BDG_GcfBJ"] = string.IsNullOrEmpty(Convert.ToString(dvDWGC[0][2])) ? "" : Convert.ToString(dvDWGC[0][2]);    //单位工程金额
                    // OtherBJ gets the adjusted BDFenBu amount, and CompareBphRatio gets the
                    // adjusted BDFenBuHJ amount rather than a ratio.
                    dr["OtherBJ"] = GCLBJ.ToString();     //工料机金额
                    dr["CompareBphRatio"] = BFenBuBJ.ToString();
                    dtLoc.Rows.Add(dr);
                }

                dataV.Table = dtLoc;
                return dataV;
            }
            catch (Exception err)
            {
                throw err;
            }
        }
        /// <summary>
        ///  计算不平衡报价分部报价
        /// </summary>
        /// <param name="BphFenBuBJRatio">不平衡报价筛查比值</param>
        public string GetBphFenBuCalcuate(string BiaoDuanGuid, Decimal BphFenBuBJRatio)
        {
            try
            {
                // The ratio is saved before the loop, so it remains stored even if parsing a
                // unit's amounts throws.
                PingBiaoBiaoDuan.SetBiaoDuanExtValue(BiaoDuanGuid, "BphFenBuBJRatio", BphFenBuBJRatio.ToString());
                DataView dvDWGC = GetDWGC(BiaoDuanGuid);
                DataTable dtDwgcGroup = GetDistinctDWGC(dvDWGC, ConstVar.BDanWeiGCColumnName);
                DataView dvOther = GetOther(BiaoDuanGuid);

                // Stays 0 for a section with no units or none flagged, and that 0 is stored and
                // returned.
                Decimal BphFenBuBJSum = 0.0M;
                string danWeiGCNO = string.Empty;
                for (int i = 0; i < dtDwgcGroup.Rows.Count; i++)
                {
                    danWeiGCNO = string.IsNullOrEmpty(Convert.ToString(dtDwgcGroup.Rows[i][0])) ? "" : Convert.ToString(dtDwgcGroup.Rows[i][0]);
                    Dictionary<string, decimal> diPrice = GetDicPrice(dvDWGC, dvOther, danWeiGCNO);
                    decimal GCLBJ = diPrice[ConstVar.BDFenBu];
                    decimal BFenBuBJ = diPrice[ConstVar.BDFenBuHJ];

                    // Units whose adjusted BDFenBuHJ amount is 0 are skipped, which keeps the
                    // division below from failing.
                    if (BFenBuBJ != 0)
                    {
                        // Example: adjusted amounts 1150 and 1000 with ratio 0.1 give |150 / 1000|
                        // = 0.15 > 0.1, so 1150 is added; 1050 would give 0.05 and add nothing.
                        if (Math.Abs((GCLBJ - BFenBuBJ) / BFenBuBJ) > BphFenBuBJRatio)
                        {
                            BphFenBuBJSum += GCLBJ;
                        }
                    }

                }

                PingBiaoBiaoDuan.SetBiaoDuanExtValue(BiaoDuanGuid, "BphFenBuBJ", BphFenBuBJSum.ToString());
                return BphFenBuBJSum.ToString();
            }
            catch (Exception err)
            {
                throw err;
            }
        }


        /// <summary>
        /// 获取评标清单报价表明细
        /// </summary>
        DataView GetDWGC(string biaoDuanGuid)
        {
            // Takes each row of the section whose DanWeiGCNO is outside ConstVar.DanWeiGC. The
            // constant is pasted into the IN list as is, so it must already be valid SQL list
            // text. Column 2 is JinE, which GetDicPrice reads by position.
            string str = "select DanWeiGCNO, QingDanNO,JinE from [Tb_PingBiao_DWGCHuiZongBG1] where BiaoDuanGuid='"
                             + SqlText(biaoDuanGuid) + "'and DanWeiGCNO not in(" + ConstVar.DanWeiGC + ")";
            DataView dvDWGC = DB.ExecuteDataView(str);

            return dvDWGC;
        }

        /// <summary>
        /// 根据集合列获取DataTable
        /// </summary>
        DataTable GetDistinctDWGC(DataView dv, string distinctColumnName)
        {
            DataTable dtLocRet = null;
            // With the column present, ToTable(true, ...) gives one row per distinct value.
            // Otherwise the whole underlying table comes back, ignoring any RowFilter, and callers
            // read its column 0, which in the GetDWGC query is DanWeiGCNO.
            if (dv.Table.Columns.Contains(distinctColumnName))
            {
                dtLocRet = dv.ToTable(true, distinctColumnName);  //根据工程单位过滤
            }
            else
            {
                dtLocRet = dv.Table;
            }
            return dtLocRet;
        }

        /// <summary>
        /// 获取评标清单中工料机一些数据
        /// </summary>
        DataView GetOther(string biaoDuanGuid)
        {
            // The complement of GetDWGC: the same section's rows whose DanWeiGCNO is in
            // ConstVar.DanWeiGC, in the same column order.
            string sqlStr = "select DanWeiGCNO, QingDanNO, JinE from [Tb_PingBiao_DWGCHuiZongBG1] where BiaoDuanGuid='"
                            + SqlText(biaoDuanGuid) + "' and DanWeiGCNO in(" + ConstVar.DanWeiGC +")";
            DataView dvOther = DB.ExecuteDataView(sqlStr);
            return dvOther;
        }

        /// <summary>
        /// 从集合中获取需要值使用。
        /// </summary>
        /// <param name="dvDWGCSelect">单位工程汇总集合</param>
        /// <param name="dvOtherSelect">其他集合</param>
        /// <param name="danWeiGCNO">单位工程编号</param>
        Dictionary<string, decimal> GetDicPrice(DataView dvDWGCSelect, DataView dvOtherSelect, string danWeiGCNO)
        {
            Dictionary<string, decimal> dictRet = new Dictionary<string, decimal>();

            //分部金额Decimal
            dvDWGCSelect.RowFilter = "DanWeiGCNO='" + danWeiGCNO + "' and QingDanNO='01'";//工料
            // Each amount is the JinE of the first row matching the unit and QingDanNO, or 0 when
            // none match. An empty JinE makes Decimal.Parse throw FormatException, and
            // NumberStyles.Float accepts exponents but not group separators.
            Decimal GCLBJ = dvDWGCSelect.Count > 0 ? Decimal.Parse(dvDWGCSelect[0][2].ToString(), System.Globalization.NumberStyles.Float) : Decimal.Parse("0.0");


            dvOtherSelect.RowFilter = "DanWeiGCNO='" + danWeiGCNO + "' and QingDanNO='03'";//暂估价
            Decimal ZGJ = dvOtherSelect.Count > 0 ? Decimal.Parse(dvOtherSelect[0][2].ToString(), System.Globalization.NumberStyles.Float) : Decimal.Parse("0.0");

            dvOtherSelect.RowFilter = "DanWeiGCNO='" + danWeiGCNO + "' and QingDanNO='05'";//规费
            Decimal GF = dvOtherSelect.Count > 0 ? Decimal.Parse(dvOtherSelect[0][2].ToString(), System.Globalization.NumberStyles.Float) : Decimal.Parse("0.0");
            //去除暂估价和规费后的工程量清单为分部金额进行计算
            Decimal GCLBJCount = GCLBJ - ZGJ - GF;

            // Example: 01 = 1200, 03 = 100 and 05 = 50 store 1050 under ConstVar.BDFenBu.
            dictRet.Add(ConstVar.BDFenBu, GCLBJCount);

            //分部合计Decimal
            dvDWGCSelect.RowFilter = "DanWeiGCNO='" + danWeiGCNO + "' and QingDanNO='02'";//分部合计
            // Both views keep the RowFilter last set here after return; GetQingDanCompareByBD
            // reads dvDWGC while it still shows this 02 row.
            Decimal BFenBuBJ = dvDWGCSelect.Count > 0 ? Decimal.Parse(dvDWGCSelect[0][2].ToString(), System.Globalization.NumberStyles.Float) : Decimal.Parse("0.0");


            // The subtotal amount has the 05 and 07 amounts from the other view taken off before
            // it is stored under ConstVar.BDFenBuHJ.
            dvOtherSelect.RowFilter = "DanWeiGCNO='" + danWeiGCNO + "' and QingDanNO='05'";//暂估价
            Decimal ZGJ1 = dvOtherSelect.Count > 0 ? Decimal.Parse(dvOtherSelect[0][2].ToString(), System.Globalization.NumberStyles.Float) : Decimal.Parse("0.0");

            dvOtherSelect.RowFilter = "DanWeiGCNO='" + danWeiGCNO + "' and QingDanNO='07'";//规费
            Decimal GF1 = dvOtherSelect.Count > 0 ? Decimal.Parse(dvOtherSelect[0][2].ToString(), System.Globalization.NumberStyles.Float) : Decimal.Parse("0.0");
            //去除暂估价和规费后的工程量清单为分部合计进行计算
            Decimal BFenBuBJCount = BFenBuBJ - ZGJ1 - GF1;

            dictRet.Add(ConstVar.BDFenBuHJ, BFenBuBJCount);

            return dictRet;
        }

        /// <summary>
        /// Doubles single quotes for use inside a quoted SQL literal; a null value stays null.
        /// </summary>
        static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
