/*
 * Works out two stored figures for one tender section. GetBphCuoShiCalcuate saves the ratio in
 * ExtText4 and sums the section's COL6 with and without its tb_ExpenseRate markup. It then takes
 * the COL3-grouped 系统费 totals off those sums. It writes the marked-up sum to ExtText5 when its
 * relative gap from the plain sum exceeds the ratio, and 0 otherwise. SetBphBJCompareRatio stores
 * a reference price from the shared GlobalQingBiao quote list under BphBJCompareRatio, and stores
 * GetBphFenBuBJ divided by that price in ExtText6.
 */
using System;
using System.Data;
using System.Linq;
using Alvorio.FuZhu.PingBiao.Core.DB.DBHelper;
using QBTool.Bizlogic.QingBiaoModel;
using Alvorio.FuZhu.PingBiao.Core.Global;
using Alvorio.FuZhu.PingBiao.Core.DB;
using Alvorio.FuZhu.PingBiao.Core.BaseDB;
using Alvorio.FuZhu.PingBiao.Bizlogic2.Eco.XiangXiPS;

namespace Alvorio.FuZhu.PingBiao.DQNingXia.Bizlogic2
{
    /// <summary>
    /// 标段清单相关业务逻辑
    /// </summary>
    public class DB_PingBiao_Tb_QingDanItem_NingXia
    {
        DBOperateBase DB = new DBOperateBase();

        /// <summary>
        /// Writes the section's ExtText and BphBJCompareRatio extension values.
        /// </summary>
        DB_PingBiao_BiaoDuan PingBiaoBiaoDuan = new DB_PingBiao_BiaoDuan();

        /// <summary>
        /// Doubles single quotes so the value fits inside a quoted SQL literal; null stays null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 获取分布车时差错数量
        /// </summary>
        /// <param name="BiaoDuanGuid">标段GUID</param>
        /// <param name="BphCuoShiBJRatio">比较比率</param>
        /// <returns></returns>
        public string GetBphCuoShiCalcuate(string BiaoDuanGuid, decimal BphCuoShiBJRatio)
        {
            // The ratio is written before any query runs, so it stays saved even when a later step
            // throws.
            try
            {
                //保存上浮或下浮的比率
                PingBiaoBiaoDuan.SetBiaoDuanExtValue(BiaoDuanGuid, "ExtText4", BphCuoShiBJRatio.ToString());
                
                string strSqlStr = "";

                //查询非办公生活用房的
                if (GlobalContent.DBType == DBCommon.ProviderType.Access2007)
                {
                    // BPHBJ raises each COL6 by its ValueByUser percent, and QDBJ adds the plain
                    // COL6. The inner join counts only items that have a tb_ExpenseRate row.
                    // Example: COL6 200 with ValueByUser 10 adds 220 and 200.
                    strSqlStr = @"
                        select	
	                        sum(
		                        cint(Tb_QingDanItem.COL6)*(val(tb_ExpenseRate.ValueByUser)/100+1)
	                        ) as BPHBJ
	                        ,SUM(cint(tb_QingDanItem.Col6) ) as QDBJ
                        from Tb_QingDanItem INNER JOIN tb_ExpenseRate 
                        on	Tb_QingDanItem.guid=tb_ExpenseRate.TableGuid 
                        where 
	                        Tb_QingDanItem.BiaoDuanGuid='" + SqlText(BiaoDuanGuid) + @"' 
                        ";

                }
                else if (GlobalContent.DBType == DBCommon.ProviderType.Sqlite)
                {
                    strSqlStr = @"
                        select	
	                        sum(
		                        Tb_QingDanItem.COL6*(tb_ExpenseRate.ValueByUser/100+1)
	                        ) as BPHBJ
	                        ,SUM(Tb_QingDanItem.Col6) as QDBJ
                        from Tb_QingDanItem INNER JOIN tb_ExpenseRate 
                        on	Tb_QingDanItem.guid=tb_ExpenseRate.TableGuid 
                        where 
	                        Tb_QingDanItem.BiaoDuanGuid='" + SqlText(BiaoDuanGuid) + @"' 
                        ";

                }

                //获取afbphprice时  Col7变量已经赋值为分布车报价
                DataView dtHaveChild = DB.ExecuteDataView(strSqlStr);
                decimal BphBJHeJi = 0;

                if (dtHaveChild.Count > 0)
                {
                    if (dtHaveChild[0][0].ToString() != "")
                    {
                        BphBJHeJi = Convert.ToDecimal(dtHaveChild[0][0].ToString());
                    }
                }

                // QDBJ falls back to 1, so with no items the test below sees |1 - 0| / 1 = 1 and
                // still stores 0.
                decimal QDBJ = 1;
                if (dtHaveChild.Count > 0)
                {
                    if (dtHaveChild[0][1].ToString() != "")
                    {
                        QDBJ = Convert.ToDecimal(dtHaveChild[0][1].ToString());
                    }
                }



                // The second query returns one row per COL3 for the section's items whose Remark
                // contains 系统费. It sums Col9 where COL3 is '100000000' and Col11 otherwise.
                if (GlobalContent.DBType == DBCommon.ProviderType.Access2007)
                {
                    strSqlStr = @"
                        Select sum(iif(COL3='100000000',cint(Col9),cint(Col11))) as HeJi,COL3 from Tb_QingDanItem 
                        where BiaoDuanGuid='" + SqlText(BiaoDuanGuid) + @"' and  dbo.InStr(Remark,'系统费')>0 group by COL3
                        ";
                }
                else if (GlobalContent.DBType == DBCommon.ProviderType.Sqlite)
                {
                    strSqlStr = @"
                        Select sum(case when COL3='100000000' then Col9 else Col11 end) as HeJi,COL3 from Tb_QingDanItem 
                        where BiaoDuanGuid='" + SqlText(BiaoDuanGuid) + @"' and  Remark like '%系统费%' group by COL3
                        ";
                }
                DataView dtHaveChild2 = DB.ExecuteDataView(strSqlStr);

                // RowFilter selects one group row of the same view; if that group is missing, the
                // sum is left unchanged.
                dtHaveChild2.RowFilter = "COL3='100000000'";
                if (dtHaveChild2.Count > 0)
                {
                    if (dtHaveChild2[0][0].ToString() != "")
                    {
                        BphBJHeJi = BphBJHeJi - Convert.ToDecimal(dtHaveChild2[0][0].ToString());
                    }
                }

                // The '100000001' group comes off QDBJ, and other COL3 values are not used.
                // Example: BPHBJ 1100 less 100 and QDBJ 1000 less 50 give 1000 and 950.
                dtHaveChild2.RowFilter = "COL3='100000001'";
                if (dtHaveChild2.Count > 0)
                {
                    if (dtHaveChild2[0][0].ToString() != "")
                    {
                        QDBJ = QDBJ - Convert.ToDecimal(dtHaveChild2[0][0].ToString());
                    }
                }






                decimal cuoshiBJ = 0;

                // If the relative deviation is above the ratio, the adjusted sum is recorded;
                // otherwise 0, and also 0 when QDBJ is 0.
                if (QDBJ != 0 && Math.Abs(QDBJ - BphBJHeJi) / QDBJ > BphCuoShiBJRatio)
                {
                    // Example: 1000 against 950 with ratio 0.05 gives 50/950 ≈ 0.053, which is
                    // above 0.05, so 1000 is stored.
                    cuoshiBJ += BphBJHeJi;
                }

                PingBiaoBiaoDuan.SetBiaoDuanExtValue(BiaoDuanGuid, "ExtText5", cuoshiBJ.ToString());


                return cuoshiBJ.ToString();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Reads the static GlobalQingBiao.gDate.listKzjBj_TbZj, so that list must be filled before
        /// this call.
        /// </summary>
        public void SetBphBJCompareRatio(string BiaoDuanGuid)
        {
            try
            {

                #region 宁夏 单前提计算公式 

                //最低价格
                string BphZuiDiF = "";

                // The first entry is taken only when the list holds more than two items; otherwise
                // the empty string is stored.
                if (QBTool.Bizlogic.QingBiaoModel.GlobalQingBiao.gDate.listKzjBj_TbZj.Count > 2)
                {
                    BphZuiDiF = QBTool.Bizlogic.QingBiaoModel.GlobalQingBiao.gDate.listKzjBj_TbZj[0];
                }

                // Kept where GetBphBJCompareRatio reads it, apart from the measure result in ExtText5.
                PingBiaoBiaoDuan.SetBiaoDuanExtValue(BiaoDuanGuid, "BphBJCompareRatio", BphZuiDiF); //分布车报价的价格为最低价
                #endregion

                decimal BFjF = Convert.ToDecimal(new DB_PingBiao_Tb_QingDanItem().GetBphFenBuBJ(BiaoDuanGuid));

                // An empty reference makes Convert.ToDecimal throw FormatException, and a
                // reference of 0 throws DivideByZeroException. Both happen after BphBJCompareRatio
                // is written. Example: 95000 / 100000 stores 0.95.
                decimal A1F = BFjF / Convert.ToDecimal(BphZuiDiF);

                //保存差异系数

                PingBiaoBiaoDuan.SetBiaoDuanExtValue(BiaoDuanGuid, "ExtText6", A1F.ToString());

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
