/*
 * Computes the ShanDong measure figure for one tender section. GetBphCuoShiCalcuate stores the
 * ratio in ExtText4. It sums COL6 of the section's items whose Col2 is '分布费', with and without
 * their tb_ExpenseRate markup. It writes the marked-up sum to ExtText5 when its relative gap from
 * the plain sum exceeds the ratio, and 0 otherwise. No deductions follow the sums. The SQL text is
 * picked by GlobalContent.DBType, either Access2007 or Sqlite.
 */
using System;
using System.Data;
using System.Linq;
using Alvorio.FuZhu.PingBiao.Core.Global;
using Alvorio.FuZhu.PingBiao.Core.DB.DBHelper;
using QBTool.Bizlogic.QingBiaoModel;
using Alvorio.FuZhu.PingBiao.Core.DB;
using Alvorio.FuZhu.PingBiao.Core.BaseDB;

namespace Alvorio.FuZhu.PingBiao.DQShanDongS.Bizlogic2
{
    /// <summary>
    /// 标段清单相关业务逻辑
    /// </summary>
    public class DB_PingBiao_Tb_QingDanItem_ShanDong
    {
        /// <summary>
        /// Runs the SQL text built below.
        /// </summary>
        DBOperateBase DB = new DBOperateBase();

        DB_PingBiao_BiaoDuan PingBiaoBiaoDuan = new DB_PingBiao_BiaoDuan();

        /// <summary>
        /// Doubles single quotes so the GUID fits inside the quoted SQL literal; null stays null.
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
            // The ratio is saved before the query runs, so it remains stored even if the query or
            // a conversion fails.
            try
            {
                //保存上浮或下浮的比率
                PingBiaoBiaoDuan.SetBiaoDuanExtValue(BiaoDuanGuid, "ExtText4", BphCuoShiBJRatio.ToString());
                string strSqlStr = "";

                //查询非办公生活用房的
                if (GlobalContent.DBType == DBCommon.ProviderType.Access2007)
                {
                    // Only rows with Col2 '分布费' and a joined tb_ExpenseRate row count. Example:
                    // COL6 300 with ValueByUser 5 adds 315 to BPHBJ and 300 to QDBJ.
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
                            and Tb_QingDanItem.Col2='分布费'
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
                            and Tb_QingDanItem.Col2='分布费'
                        ";

                }

                DataView dtHaveChild = DB.ExecuteDataView(strSqlStr);
                decimal BphBJHeJi =  0;

                // When no item matches, the SUM comes back empty, reads as an empty string and
                // leaves the total at 0.
                if (dtHaveChild.Count > 0)
                {
                    if (dtHaveChild[0][0].ToString() != "")
                    {
                        BphBJHeJi = Convert.ToDecimal(dtHaveChild[0][0].ToString());
                    }
                }

                // QDBJ falls back to 1, so the division below has a non-zero divisor when nothing
                // matches; the stored result is then 0.
                decimal QDBJ = 1;
                if (dtHaveChild.Count > 0)
                {
                    if (dtHaveChild[0][1].ToString() != "")
                    {
                        QDBJ = Convert.ToDecimal(dtHaveChild[0][1].ToString());
                    }
                }


                decimal cuoshiBJ = 0;

                // Example: QDBJ 500, BphBJHeJi 450, ratio 0.2 gives 50/500 = 0.1, which is not
                // above 0.2, so 0 is stored; 0 is also stored when QDBJ is 0.
                if (QDBJ != 0 && Math.Abs(QDBJ - BphBJHeJi) / QDBJ > BphCuoShiBJRatio)
                {
                    cuoshiBJ += BphBJHeJi;
                }

                // ExtText5 is overwritten on each call, including with 0.
                PingBiaoBiaoDuan.SetBiaoDuanExtValue(BiaoDuanGuid, "ExtText5", cuoshiBJ.ToString());

                return cuoshiBJ.ToString();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }



    }
}
