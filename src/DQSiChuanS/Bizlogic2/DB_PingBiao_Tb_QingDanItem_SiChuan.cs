/*
 * Computes and stores the SiChuan price figures for one tender section. GetBphCuoShiCalcuate saves
 * the ratio in ExtText4 and sums COL6 of the section's items with and without their tb_ExpenseRate
 * markup. It then adjusts both totals by project type. For any type other than OfficeLife it adds
 * the section's 特殊工料机 items and takes off grouped 系统材料费 and 系统机械费 amounts; for OfficeLife it takes
 * off grouped 办公生活用房 amounts. The marked-up total goes to ExtText5 when its relative gap exceeds
 * the ratio, and 0 otherwise. SetBphBJCompareRatio picks a reference price from the
 * PingBiao_BiaoDuan row and stores GetBphFenBuBJ divided by it in ExtText6.
 */
using System;
using System.Data;
using System.Linq;
using Alvorio.FuZhu.PingBiao.Core.Global;
using Alvorio.FuZhu.PingBiao.Core.DB.DBHelper;
using QBTool.Bizlogic.QingBiaoModel;
using Alvorio.FuZhu.PingBiao.Core.DB;
using Alvorio.FuZhu.PingBiao.Core.BaseDB;
using Alvorio.FuZhu.PingBiao.Bizlogic2.Eco.XiangXiPS;

namespace Alvorio.FuZhu.PingBiao.DQSiChuanS.Bizlogic2
{
    /// <summary>
    /// 标段清单相关业务逻辑
    /// </summary>
    public class DB_PingBiao_Tb_QingDanItem_SiChuan
    {
        /// <summary>
        /// Runs every query of this class, either as plain text or with the GUID as a parameter.
        /// </summary>
        DBOperateBase DB = new DBOperateBase();

        /// <summary>
        /// Writes the section's ExtText and BphBJCompareRatio extension values.
        /// </summary>
        DB_PingBiao_BiaoDuan PingBiaoBiaoDuan = new DB_PingBiao_BiaoDuan();

        /// <summary>
        /// Doubles single quotes so the GUID fits inside a quoted SQL literal; null stays null.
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
        public string GetBphCuoShiCalcuate(string BiaoDuanGuid, decimal BphCuoShiBJRatio, string projectType)
        {
            // The ratio is stored before any query runs, so it stays saved even if a later step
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
                    // COL6. Only items with a tb_ExpenseRate row are joined. Example: COL6 400
                    // with ValueByUser 10 adds 440 and 400.
                    strSqlStr = @"
                        select	
	                        sum(
		                        cint(Tb_QingDanItem.COL6)*(val(tb_ExpenseRate.ValueByUser)/100+1)
	                        ) as BPHBJ
	                        ,SUM(cint(tb_QingDanItem.Col6) ) as QDBJ
                        from Tb_QingDanItem INNER JOIN tb_ExpenseRate 
                        on	Tb_QingDanItem.guid=tb_ExpenseRate.TableGuid 
                        where 
	                        Tb_QingDanItem.BiaoDuanGuid='" + SqlText(BiaoDuanGuid) + "' ";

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
	                        Tb_QingDanItem.BiaoDuanGuid='" + SqlText(BiaoDuanGuid) + "' ";

                }

                //获取afbphprice时  Col6变量已经赋值为分布车报价
                DataView dtHaveChild = DB.ExecuteDataView(strSqlStr);
                // An empty SUM reads as an empty string and leaves the total at 0.
                decimal BphBJHeJi =  0;

                if (dtHaveChild.Count > 0)
                {
                    if (dtHaveChild[0][0].ToString() != "")
                    {
                        BphBJHeJi = Convert.ToDecimal(dtHaveChild[0][0].ToString());
                    }
                }

                // QDBJ falls back to 1, so the division at the end has a non-zero divisor when the
                // section has no items.
                decimal QDBJ = 1;
                if (dtHaveChild.Count > 0)
                {
                    if (dtHaveChild[0][1].ToString() != "")
                    {
                        QDBJ = Convert.ToDecimal(dtHaveChild[0][1].ToString());
                    }
                }



                //特殊工料机中办公生活用房的
                if (projectType != "OfficeLife")//不是办公生活用房
                {

                    // Adds the special labour, material and machinery items of this section to both
                    // totals: the Remark filter below is narrowed to the section as a parameter.
                    if (GlobalContent.DBType == DBCommon.ProviderType.Access2007)
                    {
                        // Access text for the 特殊工料机 items; the section condition is appended after
                        // this branch.
                        strSqlStr = @"
                        select	
	                        sum(
		                        cint(Tb_QingDanItem.COL6)*(val(tb_ExpenseRate.ValueByUser)/100+1)
	                        ) as BPHBJ
	                        ,SUM(cint(tb_QingDanItem.Col6) ) as QDBJ
                        from Tb_QingDanItem INNER JOIN tb_ExpenseRate 
                        on	Tb_QingDanItem.guid=tb_ExpenseRate.TableGuid 
                        where 
	                        dbo.InStr(Tb_QingDanItem.Remark,'特殊工料机')>0 ";
                    }
                    else if (GlobalContent.DBType == DBCommon.ProviderType.Sqlite)
                    {
                        // Sqlite text for the same special items, matched with LIKE.
                        strSqlStr = @"
                        select	
	                        sum(
		                        Tb_QingDanItem.COL6*(tb_ExpenseRate.ValueByUser/100+1)
	                        ) as BPHBJ
	                        ,SUM(Tb_QingDanItem.Col6) as QDBJ
                        from Tb_QingDanItem INNER JOIN tb_ExpenseRate 
                        on	Tb_QingDanItem.guid=tb_ExpenseRate.TableGuid 
                        where 
	                        Tb_QingDanItem.Remark like '%特殊工料机%' ";
                    }
                    // The GUID is passed as the value for @p0 instead of being spliced into the
                    // text, and the condition applies to whichever variant was chosen above.
                    strSqlStr += " and Tb_QingDanItem.BiaoDuanGuid=@p0 ";
                    DataView dtHaveChild2 = DB.ExecuteDataView(strSqlStr, BiaoDuanGuid);

                    // Both totals grow by the special items. Example: totals 1000 and 950 plus
                    // special sums 220 and 200 give 1220 and 1150.
                    if (dtHaveChild2.Count > 0)
                    {
                        if (dtHaveChild2[0][0].ToString() != "")
                        {
                            BphBJHeJi = BphBJHeJi + Convert.ToDecimal(dtHaveChild2[0][0].ToString());
                        }
                    }

                    // The special QDBJ sum is read from column 1 of the same row.
                    if (dtHaveChild2.Count > 0)
                    {
                        if (dtHaveChild2[0][1].ToString() != "")
                        {
                            QDBJ = QDBJ + Convert.ToDecimal(dtHaveChild2[0][1].ToString());
                        }
                    }


                    // The third query returns one row per COL3 for the section's 系统材料费 or 系统机械费
                    // items. It sums Col8 where COL3 is '材料费' and Col11 otherwise.
                    if (GlobalContent.DBType == DBCommon.ProviderType.Access2007)
                    {
                        strSqlStr = @"
                        Select sum(iif(COL3='材料费',cint(Col8),cint(Col11))) as HeJi,COL3 from Tb_QingDanItem 
                        where BiaoDuanGuid='" + SqlText(BiaoDuanGuid) + @"' and  (dbo.InStr(Remark,'系统材料费')>0 or dbo.InStr(Remark,'系统机械费')>0) group by COL3 
                        ";
                    }
                    else if (GlobalContent.DBType == DBCommon.ProviderType.Sqlite)
                    {
                        // Sqlite form of the same grouping, using CASE in place of iif.
                        strSqlStr = @"
                        Select sum(case when COL3='材料费' then Col8 else Col11 end) as HeJi,COL3 from Tb_QingDanItem 
                        where BiaoDuanGuid='" + SqlText(BiaoDuanGuid) + @"' and  (Remark like '%系统材料费%' or Remark like '%系统机械费%') group by COL3 
                        ";
                    }
                    DataView dtHaveChild3 = DB.ExecuteDataView(strSqlStr);

                    // The '材料费' group comes off the marked-up total, and RowFilter reuses the same
                    // view for each group. Example: 1220 less 120 gives 1100.
                    dtHaveChild3.RowFilter = "COL3='材料费'";
                    if (dtHaveChild3.Count > 0)
                    {
                        if (dtHaveChild3[0][0].ToString() != "")
                        {
                            BphBJHeJi = BphBJHeJi - Convert.ToDecimal(dtHaveChild3[0][0].ToString());
                        }
                    }

                    // The '机械费' group, summed from Col11, comes off QDBJ, and rows with any other
                    // COL3 are not used. Example: 1150 less 50 gives 1100.
                    dtHaveChild3.RowFilter = "COL3='机械费'";
                    if (dtHaveChild3.Count > 0)
                    {
                        if (dtHaveChild3[0][0].ToString() != "")
                        {
                            QDBJ = QDBJ - Convert.ToDecimal(dtHaveChild3[0][0].ToString());
                        }
                    }



                }
                else
                {
                    // In the OfficeLife branch no special items are added. The '材料费' and '机械费'
                    // groups are taken from items whose Remark contains 办公生活用房.
                    if (GlobalContent.DBType == DBCommon.ProviderType.Access2007)
                    {
                        strSqlStr = @"
                        Select sum(iif(COL3='材料费',cint(Col8),cint(Col11))) as HeJi,COL3 from Tb_QingDanItem 
                        where BiaoDuanGuid='" + SqlText(BiaoDuanGuid) + @"' and  dbo.InStr(Remark,'办公生活用房')>0 group by COL3 
                        ";
                    }
                    else if (GlobalContent.DBType == DBCommon.ProviderType.Sqlite)
                    {
                        strSqlStr = @"
                        Select sum(case when COL3='材料费' then Col8 else Col11 end) as HeJi,COL3 from Tb_QingDanItem 
                        where BiaoDuanGuid='" + SqlText(BiaoDuanGuid) + @"' and  Remark like '%办公生活用房%' group by COL3 
                        ";
                    }
                    DataView dtHaveChild4 = DB.ExecuteDataView(strSqlStr);

                    // As above, '材料费' comes off the marked-up total and '机械费' comes off QDBJ; a
                    // missing group changes nothing.
                    dtHaveChild4.RowFilter = "COL3='材料费'";
                    if (dtHaveChild4.Count > 0)
                    {
                        if (dtHaveChild4[0][0].ToString() != "")
                        {
                            BphBJHeJi = BphBJHeJi - Convert.ToDecimal(dtHaveChild4[0][0].ToString());
                        }
                    }

                    dtHaveChild4.RowFilter = "COL3='机械费'";
                    if (dtHaveChild4.Count > 0)
                    {
                        if (dtHaveChild4[0][0].ToString() != "")
                        {
                            QDBJ = QDBJ - Convert.ToDecimal(dtHaveChild4[0][0].ToString());
                        }
                    }
                }

                decimal cuoshiBJ = 0;

                // Relative deviation compared with the ratio. Example: QDBJ 1000, BphBJHeJi 1100,
                // ratio 0.05 gives 100/1000 = 0.1 > 0.05, so 1100 is recorded. A QDBJ of 0 records
                // 0.
                if (QDBJ != 0 && Math.Abs(QDBJ - BphBJHeJi) / QDBJ > BphCuoShiBJRatio)
                {
                    // The gap is taken as an absolute value, so a total that falls below QDBJ by
                    // more than the ratio is also recorded.
                    cuoshiBJ += BphBJHeJi;
                }

                // SetBphBJCompareRatio keeps its reference price apart, under BphBJCompareRatio.
                PingBiaoBiaoDuan.SetBiaoDuanExtValue(BiaoDuanGuid, "ExtText5", cuoshiBJ.ToString());

                // The returned text is the same value written to ExtText5.
                return cuoshiBJ.ToString();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 保存分布车报价与基准价的差异系数
        /// </summary>
        /// <param name="BiaoDuanGuid">标段GUID</param>
        public void SetBphBJCompareRatio(string BiaoDuanGuid)
        {
            string sqlStr = "";
            // Holds the chosen reference price, which is written as text under BphBJCompareRatio.
            string JiZhunJia = "";

            try
            {
                // Four single-column reads of the section's PingBiao_BiaoDuan row, each returned
                // as text.
                sqlStr = "select KongZhiJia from PingBiao_BiaoDuan where BiaoDuanGuid='" + SqlText(BiaoDuanGuid) + "'";
                string KongZhiJia = DB.ExecuteToString(sqlStr);

                sqlStr = "select BiaoDi from PingBiao_BiaoDuan where BiaoDuanGuid='" + SqlText(BiaoDuanGuid) + "'";
                string BiaoDi = DB.ExecuteToString(sqlStr);

                sqlStr = "select ZuiGaoXianJia from PingBiao_BiaoDuan where BiaoDuanGuid='" + SqlText(BiaoDuanGuid) + "'";
                string ZuiGaoXianJia = DB.ExecuteToString(sqlStr);

                sqlStr = "select YuSuanJia from PingBiao_BiaoDuan where BiaoDuanGuid='" + SqlText(BiaoDuanGuid) + "'";
                string YuSuanJia = DB.ExecuteToString(sqlStr);

                //依次取第一个有效的基准价
                if (KongZhiJia != "0" && KongZhiJia != "")
                {
                    JiZhunJia = KongZhiJia;
                }
                else if (BiaoDi != "0" && BiaoDi != "")
                {
                    // Example: KongZhiJia "0" with BiaoDi "480000" uses 480000.
                    JiZhunJia = BiaoDi;
                }
                else if (ZuiGaoXianJia != "0" && ZuiGaoXianJia != "")
                {
                    JiZhunJia = ZuiGaoXianJia;
                }
                else if (YuSuanJia != "0" && YuSuanJia != "")
                {
                    JiZhunJia = YuSuanJia;
                }
                else
                {
                    // With no usable price the reference is 1, so ExtText6 then holds the
                    // GetBphFenBuBJ price itself.
                    JiZhunJia = "1";
                }

                // Stores the reference price that was chosen where GetBphBJCompareRatio reads it,
                // so the measure result in ExtText5 stays.
                PingBiaoBiaoDuan.SetBiaoDuanExtValue(BiaoDuanGuid, "BphBJCompareRatio", JiZhunJia);

                // The text from GetBphFenBuBJ must parse as a decimal, or a FormatException is
                // rethrown after BphBJCompareRatio is already stored.
                decimal BFjF = Convert.ToDecimal(new DB_PingBiao_Tb_QingDanItem().GetBphFenBuBJ(BiaoDuanGuid));

                // Example: 460000 / 500000 stores 0.92 in ExtText6.
                decimal A1F = BFjF / Convert.ToDecimal(JiZhunJia);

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
