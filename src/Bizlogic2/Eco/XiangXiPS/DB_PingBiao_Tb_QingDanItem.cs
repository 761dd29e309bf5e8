/*
 * Computes and records unbalanced-bid figures for one 标段, identified by its GUID, against either
 * an Access 2007 or a SQLite store. GlobalContent.DBType chooses the store, and each query is
 * written once per dialect. The calculation methods build SQL and run it through the shared
 * DBOperateBase, then reduce the rows to a decimal. They save both their input ratio and their
 * result as named extension values of the 标段 through DB_PingBiao_BiaoDuan, and the Get methods
 * read those names back. SetBphBJCompareRatio reads the stored "BphCuoShiBJ" and "BphFenBuBJ", so
 * those values exist only after GetBphCuoShiCalcuate and GetBphFenBuCalcuate have stored them.
 */
using System;
using System.Data;
using System.Linq;
using System.Data.OleDb;
using Alvorio.FuZhu.PingBiao.Core.BaseDB;
using Alvorio.FuZhu.PingBiao.Core.DB.DBHelper;
using QBTool.Bizlogic.QingBiaoModel;
using System.Data.SQLite;
using Alvorio.FuZhu.PingBiao.Core.DB;
using Alvorio.FuZhu.PingBiao.Core.Global;

namespace Alvorio.FuZhu.PingBiao.Bizlogic2.Eco.XiangXiPS
{
    public class DB_PingBiao_Tb_QingDanItem
    {
        //实例化DBHelper，用于操作数据库。
        private DBOperateBase DB = new DBOperateBase();

        /// <summary>
        /// Extension-value store shared by every method. The keys written here ("BphFenBuBJRatio",
        /// "BphFenBuBJ", "BphCuoShiBJRatio", "BphCuoShiBJ", "BphBJTotalHeightPercent",
        /// "BphBJCompareRatio", "PercentFenBuToBJ") are the same strings the Get methods read back,
        /// so renaming a key means changing both sides.
        /// </summary>
        private DB_PingBiao_BiaoDuan PingBiaoBiaoDuan = new DB_PingBiao_BiaoDuan();

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; for example
        /// a'b becomes a''b. A null input returns null, and concatenating null into the query text
        /// yields an empty literal ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        //获取相同清单段同一个名称，根据工程量，允许范围导致的出入结果用计算式计算--Begin
        public DataView GetQingDanCompareByBD(string BiaoDuanGuid)
        {
            try
            {
                string strSql = "";
                
                // Both branches return the same columns: Name, BJ, gcl, YunXuFanWei. The Access
                // text uses iif and True where the SQLite text uses case and 1, so a change to the
                // query must be made in both.
                if (GlobalContent.DBType == DBCommon.ProviderType.Access2007)
                {
                    // Only valid Tr/Tb pairs under 分部 of this 标段 are kept, and only when their 清单
                    // sits under '清单项目文件' with a parent code equal to the 分部 QDCode. The left join
                    // keeps 清单 that have no '主清单' definition, leaving gcl and YunXuFanWei NULL.
                    // Within each group of name, type, gcl and range, BJ sums MoneyOneMeasureFee
                    // for '措施项目费' items and BJTotalMoney for all others.
                    strSql = @"select QingDan.Name, iif(QingDan.QDType='措施项目费',sum(MoneyOneMeasureFee), sum(BJTotalMoney)) as BJ, QDDefined.gcl, QDDefined.YunXuFanWei
                                    from (((Tb_PingBiao_FB_Tr FBTr inner join Tb_PingBiao_FB_Tb FBTb on FBTr.FBTbGuid = FBTb.Id and FBTr.isValid = True and FBTb.isValid = True)
                                        inner join Tb_PingBiao_FB_FenBu FenBu on FBTb.FenBuGuid = FenBu.Id and FenBu.BDGuid = '" + EscapeSql(BiaoDuanGuid) + @"')
                                        inner join Tb_PingBiao_Sb_ProjectTree QingDan on FBTb.ItemGuid = QingDan.Id and QingDan.ParentTreeType = '清单项目文件' and QingDan.ParentCode = FenBu.QDCode and QingDan.isDelete = 0)
                                        left join Tb_Sb_StrDefined QDDefined on QingDan.Guid = QDDefined.ItemGuid and QDDefined.isDelete = 0 and QDDefined.isValid = true and QDDefined.ItemType = '主清单'
                                   group by QingDan.Name, QingDan.QDType, QDDefined.gcl, QDDefined.YunXuFanWei";
                }
                else if (GlobalContent.DBType == DBCommon.ProviderType.Sqlite)
                {
                    strSql = @"select QingDan.Name, case when QingDan.QDType = '措施项目费' then sum(MoneyOneMeasureFee) else sum(BJTotalMoney) end as BJ, QDDefined.gcl, QDDefined.YunXuFanWei
                                from (((Tb_PingBiao_FB_Tr FBTr inner join Tb_PingBiao_FB_Tb FBTb on FBTr.FBTbGuid = FBTb.Id and FBTr.isValid = 1 and FBTb.isValid = 1)
                                    inner join Tb_PingBiao_FB_FenBu FenBu on FBTb.FenBuGuid = FenBu.Id and FenBu.BDGuid = '" + EscapeSql(BiaoDuanGuid) + @"')
                                    inner join Tb_PingBiao_Sb_ProjectTree QingDan on FBTb.ItemGuid = QingDan.Id and QingDan.ParentTreeType = '清单项目文件' and QingDan.ParentCode = FenBu.QDCode and QingDan.isDelete = 0)
                                    left join Tb_Sb_StrDefined QDDefined on QingDan.Guid = QDDefined.ItemGuid and QDDefined.isDelete = 0 and QDDefined.isValid = 1 and QDDefined.ItemType = '主清单'
                                    group by QingDan.Name, QingDan.QDType, QDDefined.gcl, QDDefined.YunXuFanWei";
                    // Only the SQLite result is sorted by BJ, and only when the project's city
                    // code starts with "4545" and its type is "西安市房建项目". Otherwise the rows come
                    // back in whatever order the database returns them.
                    if (GlobalQingBiao.gPro.CityCode.StartsWith("4545") && GlobalQingBiao.gPro.ProjectType == "西安市房建项目")
                    {
                        strSql = strSql + " order by BJ";
                    }
                }

                DataView dv = DB.ExecuteDataView(strSql);

                return dv;
            }
            catch (Exception E)
            {
                throw E;
            }
        }
        //获取相同清单段同一个名称，根据工程量，允许范围导致的出入结果用计算式计算--End


        //获取不平衡分摊的分摊比例标段扩展值--Begin
        public string GetBphFenBuCalcuate(string BiaoDuanGuid, decimal BphFenBuBJRatio)
        {
            try
            {
                // The ratio is saved before any query runs, so GetBphFenBuRatio returns it even if
                // the calculation below throws.
                PingBiaoBiaoDuan.SetBiaoDuanExtValue(BiaoDuanGuid, "BphFenBuBJRatio", BphFenBuBJRatio.ToString());
                string strSql = "";
                if (GlobalContent.DBType == DBCommon.ProviderType.Access2007)
                {
                    // Uses the same joins as GetQingDanCompareByBD, but BJ always sums
                    // BJTotalMoney and the grouping is only by name and gcl. That yields the three
                    // positional columns the loop reads.
                    strSql = @"select QingDan.Name,sum(BJTotalMoney) as BJ,QDDefined.gcl
                                    from (((Tb_PingBiao_FB_Tr FBTr inner join Tb_PingBiao_FB_Tb FBTb on FBTr.FBTbGuid = FBTb.Id and FBTr.isValid = True and FBTb.isValid = True)
                                        inner join Tb_PingBiao_FB_FenBu FenBu on FBTb.FenBuGuid = FenBu.Id and FenBu.BDGuid = '" + EscapeSql(BiaoDuanGuid) + @"')
                                        inner join Tb_PingBiao_Sb_ProjectTree QingDan on FBTb.ItemGuid = QingDan.Id and QingDan.ParentTreeType = '清单项目文件' and QingDan.ParentCode = FenBu.QDCode and QingDan.isDelete = 0)
                                        left join Tb_Sb_StrDefined QDDefined on QingDan.Guid = QDDefined.ItemGuid and QDDefined.isDelete = 0 and QDDefined.isValid = true and QDDefined.ItemType = '主清单'
                                   group by QingDan.Name, QDDefined.gcl";
                }
                else if (GlobalContent.DBType == DBCommon.ProviderType.Sqlite)
                {
                    strSql = @"select QingDan.Name,sum(BJTotalMoney) as BJ,QDDefined.gcl
                                    from (((Tb_PingBiao_FB_Tr FBTr inner join Tb_PingBiao_FB_Tb FBTb on FBTr.FBTbGuid = FBTb.Id and FBTr.isValid = 1 and FBTb.isValid = 1)
                                        inner join Tb_PingBiao_FB_FenBu FenBu on FBTb.FenBuGuid = FenBu.Id and FenBu.BDGuid = '" + EscapeSql(BiaoDuanGuid) + @"')
                                        inner join Tb_PingBiao_Sb_ProjectTree QingDan on FBTb.ItemGuid = QingDan.Id and QingDan.ParentTreeType = '清单项目文件' and QingDan.ParentCode = FenBu.QDCode and QingDan.isDelete = 0)
                                        left join Tb_Sb_StrDefined QDDefined on QingDan.Guid = QDDefined.ItemGuid and QDDefined.isDelete = 0 and QDDefined.isValid = true and QDDefined.ItemType = '主清单'
                                        group by QingDan.Name, QDDefined.gcl";
                    // The same city-code and project-type rule as in GetQingDanCompareByBD adds
                    // the sort on SQLite. Order does not change the total, since addition is
                    // order-free.
                    if (GlobalQingBiao.gPro.CityCode.StartsWith("4545") && GlobalQingBiao.gPro.ProjectType == "西安市房建项目")
                    {
                        strSql = strSql + " order by BJ";
                    }
                }

                DataView dv = DB.ExecuteDataView(strSql);

                // The running total starts at zero, so a 标段 with no rows, or with no item outside
                // the ratio, stores and returns "0".
                decimal BphCal = 0;
                System.Data.DataTable dt = dv.Table;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // The columns are read by position, in the select order Name, BJ, gcl: BJ is
                    // column 1, and each number is parsed as a float-style decimal. An item with no
                    // defined quantity (gcl NULL from the left join) counts as a zero reference.
                    decimal BJ = decimal.Parse(dt.Rows[i][1].ToString(), System.Globalization.NumberStyles.Float);
                    decimal ReferGCL = dt.Rows[i][2] == DBNull.Value ? 0 : decimal.Parse(dt.Rows[i][2].ToString(), System.Globalization.NumberStyles.Float);
                    // AvgBJ reads the same column 1 as BJ, so the amount added below is BJ
                    // multiplied by itself.
                    decimal AvgBJ = decimal.Parse(dt.Rows[i][1].ToString(), System.Globalization.NumberStyles.Float);
                    // Items whose reference quantity is zero or missing are skipped. This also
                    // keeps the division on the next line from dividing by zero.
                    if (ReferGCL != 0)
                    {
                        // The relative gap between the summed amount and the reference quantity is
                        // compared strictly. With BJ 120, gcl 100 and ratio 0.1, |20 / 100| = 0.2
                        // > 0.1, so 120 × 120 = 14400 is added. With BJ 105 the gap is 0.05 and
                        // nothing is added.
                        if (Math.Abs((BJ - ReferGCL) / ReferGCL) > BphFenBuBJRatio)
                        {
                            BphCal = BphCal + BJ * AvgBJ;
                        }
                    }
                }

                // The total is stored under "BphFenBuBJ", where GetBphFenBuBJ reads it, with the
                // culture's default decimal format, and the same text is returned.
                PingBiaoBiaoDuan.SetBiaoDuanExtValue(BiaoDuanGuid, "BphFenBuBJ", BphCal.ToString());

                return BphCal.ToString();
            }
            catch (Exception E)
            {
                throw E;
            }
        }

        //获取不平衡分摊的分摊比例标段扩展值--End


        //获取不平衡分摊的分摊比例标段扩展值--Begin
        public string GetBphFenBuRatio(string BiaoDuanGuid)
        {
            try
            {
                // Returns the text that GetBphFenBuCalcuate stored under "BphFenBuBJRatio",
                // written with decimal.ToString in the culture current at that time.
                string val = PingBiaoBiaoDuan.GetBiaoDuanExtValue(BiaoDuanGuid, "BphFenBuBJRatio");
                return val;
            }
            catch (Exception E)
            {
                throw E;
            }
        }

        //获取不平衡分摊的分摊比例标段扩展值--End



        //获取不平衡错失的错失比例标段扩展值--Begin
        public string GetBphCuoShiRatio(string BiaoDuanGuid)
        {
            try
            {
                // Reads the ratio that GetBphCuoShiCalcuate stores under "BphCuoShiBJRatio".
                string val = PingBiaoBiaoDuan.GetBiaoDuanExtValue(BiaoDuanGuid, "BphCuoShiBJRatio");
                return val;
            }
            catch (Exception E)
            {
                throw E;
            }
        }

        //获取不平衡错失的错失比例标段扩展值--End


        //获取不平衡错失的金额标段扩展值--Begin
        public string GetBphCuoShiBJ(string BiaoDuanGuid)
        {
            try
            {
                // Reads the value that GetBphCuoShiCalcuate stores under "BphCuoShiBJ".
                string val = PingBiaoBiaoDuan.GetBiaoDuanExtValue(BiaoDuanGuid, "BphCuoShiBJ");
                return val;
            }
            catch (Exception E)
            {
                throw E;
            }
        }

        //获取不平衡错失的金额标段扩展值--End


        //获取分布值金额计算差异--Begin
        public string GetBphFenBuBJ(string BiaoDuanGuid)
        {
            try
            {
                // Reads the total that GetBphFenBuCalcuate stores under "BphFenBuBJ".
                string val = PingBiaoBiaoDuan.GetBiaoDuanExtValue(BiaoDuanGuid, "BphFenBuBJ");
                return val;
            }
            catch (Exception E)
            {
                throw E;
            }
        }
        //获取分布值金额计算差异--End

        //获取标高总高度占比--Begin
        public string GetBphBJTotalHeightPercent(string BiaoDuanGuid)
        {
            try
            {
                // Reads the value that SetBphBJTotalHeightPercent writes. No other method here
                // uses "BphBJTotalHeightPercent".
                string val = PingBiaoBiaoDuan.GetBiaoDuanExtValue(BiaoDuanGuid, "BphBJTotalHeightPercent");
                return val;
            }
            catch (Exception E)
            {
                throw E;
            }
        }
        //获取标高总高度占比--End

        //设置标高总高度占比--Begin
        public void SetBphBJTotalHeightPercent(string BiaoDuanGuid, decimal BphBJTotalHeightPercent)
        {
            try
            {
                // Stored as decimal.ToString text; for example 0.35m becomes "0.35" under a
                // culture that uses a dot separator.
                PingBiaoBiaoDuan.SetBiaoDuanExtValue(BiaoDuanGuid, "BphBJTotalHeightPercent", BphBJTotalHeightPercent.ToString());
            }
            catch (Exception E)
            {
                throw E;
            }
        }

        ////设置标高总高度占比--End

        //设置标底比较比例--Begin
        public void SetBphBJCompareRatio(string BiaoDuanGuid, string DQArea)
        {
            // DBSoure ends up holding one of the four sums as text, or "未计算". It is both stored
            // and used as the divisor below.
            string strSql = "";
            string DBSoure = "";
            try
            {
                if (GlobalContent.DBType == DBCommon.ProviderType.Access2007)
                {
                    // The "天津滨海新区" branch runs the same four queries and makes the same choice as
                    // the other branch in each dialect, so the result does not depend on DQArea.
                    // Making one area behave differently means editing one branch only.
                    if (DQArea == "天津滨海新区")
                    {
                        //金额分摊（标高*工程量）
                        strSql = @"select sum(BJToatalMoney) from Tb_PingBiao_FB_FB WHERE BDGuid='" + EscapeSql(BiaoDuanGuid) + @"' and isValid<>False ";
                        string SumFenBu = DB.ExecuteToString(strSql); //分摊
                        //金额废标
                        strSql = @"select sum(BPHCuoMoney) from Tb_PingBiao_Bph_CuoShi WHERE BDGuid='" + EscapeSql(BiaoDuanGuid) + @"' and isValid<>False ";
                        string SumCuoShi = DB.ExecuteToString(strSql); //错识
                        //金额缺漏
                        strSql = @"select sum(BPHFenBuMoney) from Tb_PingBiao_Bph_FenBu WHERE BDGuid='" + EscapeSql(BiaoDuanGuid) + @"' and isValid<>False ";
                        string SumFenBu2 = DB.ExecuteToString(strSql); //缺漏除废标外
                        //金额缺漏只包含废标
                        strSql = @"select sum(BPHFenBuMoney) from Tb_PingBiao_Bph_FenBu WHERE BDGuid='" + EscapeSql(BiaoDuanGuid) + @"' and isValid<>False and ItemType='清单项缺漏' ";
                        string SumFenBu3 = DB.ExecuteToString(strSql); //缺漏包括废标

                        // The first sum that is neither empty nor "未计算" wins, in the order 分摊, 错识,
                        // all 缺漏, then 缺漏 limited to '清单项缺漏'. For example, if the FB_FB sum is
                        // empty and the CuoShi sum is "3500", DBSoure becomes "3500" and the last
                        // two are ignored. All four queries run regardless.
                        if (SumFenBu != "" && SumFenBu != "未计算")
                        {
                            DBSoure = SumFenBu;
                        }
                        else if (SumCuoShi != "" && SumCuoShi != "未计算")
                        {
                            DBSoure = SumCuoShi;
                        }
                        else if (SumFenBu2 != "" && SumFenBu2 != "未计算")
                        {
                            DBSoure = SumFenBu2;
                        }
                        else if (SumFenBu3 != "" && SumFenBu3 != "未计算")
                        {
                            DBSoure = SumFenBu3;
                        }
                        else
                        {
                            DBSoure = "未计算";
                        }
                    }
                    else
                    {
                        //金额分摊（标高*工程量）
                        strSql = @"select sum(BJToatalMoney) from Tb_PingBiao_FB_FB WHERE BDGuid='" + EscapeSql(BiaoDuanGuid) + @"' and isValid<>False ";
                        string SumFenBu = DB.ExecuteToString(strSql); //分摊
                        //金额废标
                        strSql = @"select sum(BPHCuoMoney) from Tb_PingBiao_Bph_CuoShi WHERE BDGuid='" + EscapeSql(BiaoDuanGuid) + @"' and isValid<>False ";
                        string SumCuoShi = DB.ExecuteToString(strSql); //错识
                        //金额缺漏
                        strSql = @"select sum(BPHFenBuMoney) from Tb_PingBiao_Bph_FenBu WHERE BDGuid='" + EscapeSql(BiaoDuanGuid) + @"' and isValid<>False ";
                        string SumFenBu2 = DB.ExecuteToString(strSql); //缺漏除废标外
                        //金额缺漏只包含废标
                        strSql = @"select sum(BPHFenBuMoney) from Tb_PingBiao_Bph_FenBu WHERE BDGuid='" + EscapeSql(BiaoDuanGuid) + @"' and isValid<>False and ItemType='清单项缺漏' ";
                        string SumFenBu3 = DB.ExecuteToString(strSql); //缺漏包括废标

                        if (SumFenBu != "" && SumFenBu != "未计算")
                        {
                            DBSoure = SumFenBu;
                        }
                        else if (SumCuoShi != "" && SumCuoShi != "未计算")
                        {
                            DBSoure = SumCuoShi;
                        }
                        else if (SumFenBu2 != "" && SumFenBu2 != "未计算")
                        {
                            DBSoure = SumFenBu2;
                        }
                        else if (SumFenBu3 != "" && SumFenBu3 != "未计算")
                        {
                            DBSoure = SumFenBu3;
                        }
                        else
                        {
                            DBSoure = "未计算";
                        }
                    }
                }
                else if (GlobalContent.DBType == DBCommon.ProviderType.Sqlite)
                {
                    // SQLite spelling of the same four sums, with isValid<>0 in place of
                    // isValid<>False.
                    if (DQArea == "天津滨海新区")
                    {
                        //金额分摊（标高*工程量）
                        strSql = @"select sum(BJToatalMoney) from Tb_PingBiao_FB_FB WHERE BDGuid='" + EscapeSql(BiaoDuanGuid) + @"' and isValid<>0 ";
                        string SumFenBu = DB.ExecuteToString(strSql); //分摊
                        //金额废标
                        strSql = @"select sum(BPHCuoMoney) from Tb_PingBiao_Bph_CuoShi WHERE BDGuid='" + EscapeSql(BiaoDuanGuid) + @"' and isValid<>0 ";
                        string SumCuoShi = DB.ExecuteToString(strSql); //错识
                        //金额缺漏
                        strSql = @"select sum(BPHFenBuMoney) from Tb_PingBiao_Bph_FenBu WHERE BDGuid='" + EscapeSql(BiaoDuanGuid) + @"' and isValid<>0 ";
                        string SumFenBu2 = DB.ExecuteToString(strSql); //缺漏除废标外
                        //金额缺漏只包含废标
                        strSql = @"select sum(BPHFenBuMoney) from Tb_PingBiao_Bph_FenBu WHERE BDGuid='" + EscapeSql(BiaoDuanGuid) + @"' and isValid<>0 and ItemType='清单项缺漏' ";
                        string SumFenBu3 = DB.ExecuteToString(strSql); //缺漏包括废标

                        if (SumFenBu != "" && SumFenBu != "未计算")
                        {
                            DBSoure = SumFenBu;
                        }
                        else if (SumCuoShi != "" && SumCuoShi != "未计算")
                        {
                            DBSoure = SumCuoShi;
                        }
                        else if (SumFenBu2 != "" && SumFenBu2 != "未计算")
                        {
                            DBSoure = SumFenBu2;
                        }
                        else if (SumFenBu3 != "" && SumFenBu3 != "未计算")
                        {
                            DBSoure = SumFenBu3;
                        }
                        else
                        {
                            DBSoure = "未计算";
                        }
                    }
                    else
                    {
                        //金额分摊（标高*工程量）
                        strSql = @"select sum(BJToatalMoney) from Tb_PingBiao_FB_FB WHERE BDGuid='" + EscapeSql(BiaoDuanGuid) + @"' and isValid<>0 ";
                        string SumFenBu = DB.ExecuteToString(strSql); //分摊
                        //金额废标
                        strSql = @"select sum(BPHCuoMoney) from Tb_PingBiao_Bph_CuoShi WHERE BDGuid='" + EscapeSql(BiaoDuanGuid) + @"' and isValid<>0 ";
                        string SumCuoShi = DB.ExecuteToString(strSql); //错识
                        //金额缺漏
                        strSql = @"select sum(BPHFenBuMoney) from Tb_PingBiao_Bph_FenBu WHERE BDGuid='" + EscapeSql(BiaoDuanGuid) + @"' and isValid<>0 ";
                        string SumFenBu2 = DB.ExecuteToString(strSql); //缺漏除废标外
                        //金额缺漏只包含废标
                        strSql = @"select sum(BPHFenBuMoney) from Tb_PingBiao_Bph_FenBu WHERE BDGuid='" + EscapeSql(BiaoDuanGuid) + @"' and isValid<>0 and ItemType='清单项缺漏' ";
                        string SumFenBu3 = DB.ExecuteToString(strSql); //缺漏包括废标

                        if (SumFenBu != "" && SumFenBu != "未计算")
                        {
                            DBSoure = SumFenBu;
                        }
                        else if (SumCuoShi != "" && SumCuoShi != "未计算")
                        {
                            DBSoure = SumCuoShi;
                        }
                        else if (SumFenBu2 != "" && SumFenBu2 != "未计算")
                        {
                            DBSoure = SumFenBu2;
                        }
                        else if (SumFenBu3 != "" && SumFenBu3 != "未计算")
                        {
                            DBSoure = SumFenBu3;
                        }
                        else
                        {
                            DBSoure = "未计算";
                        }
                    }
                }

                // Stored before the percentage is worked out, so "BphBJCompareRatio" is saved even
                // if a conversion below throws.
                PingBiaoBiaoDuan.SetBiaoDuanExtValue(BiaoDuanGuid, "BphBJCompareRatio", DBSoure);

                //不平衡错失金额
                decimal PercentBJ = Convert.ToDecimal(GetBphCuoShiBJ(BiaoDuanGuid));
                //金额分摊（标高*工程量）
                decimal PercentFenBu = Convert.ToDecimal(GetBphFenBuBJ(BiaoDuanGuid));
                //（错失金额+分摊金额）/标底比较金额；没有比较金额（未计算或为0）时也记为未计算
                string PercentFenBuToBJ = "未计算";
                // The && stops before "未计算" is converted. For example, 错失 300, 分摊 200 and DBSoure
                // "10000" give (300 + 200) / 10000 = 0.05, stored as "0.05".
                if (DBSoure != "未计算" && Convert.ToDecimal(DBSoure) != 0)
                {
                    PercentFenBuToBJ = ((PercentBJ + PercentFenBu) / Convert.ToDecimal(DBSoure)).ToString();
                }
                // Written on every successful pass, so an earlier percentage is replaced by "未计算"
                // when there is no amount to compare against.
                PingBiaoBiaoDuan.SetBiaoDuanExtValue(BiaoDuanGuid, "PercentFenBuToBJ", PercentFenBuToBJ);
            }
            catch (Exception E)
            {
                throw E;
            }
        }

        //设置标底比较比例--End

        //获取标底比较比例--Begin
        public string GetBphBJCompareRatio(string BiaoDuanGuid)
        {
            try
            {
                // Returns the chosen sum text, or "未计算", as saved by SetBphBJCompareRatio. It is
                // an amount, not a ratio.
                string val = PingBiaoBiaoDuan.GetBiaoDuanExtValue(BiaoDuanGuid, "BphBJCompareRatio");
                return val;
            }
            catch (Exception E)
            {
                throw E;
            }
        }
        //获取标底比较比例--End

        //获取不平衡错失的错失比例标段扩展值--Begin
        public string GetBphCuoShiCalcuate(string BiaoDuanGuid, decimal BphCuoShiBJRatio)
        {
            try
            {
                // As in GetBphFenBuCalcuate, the ratio is stored first and survives a later
                // failure.
                PingBiaoBiaoDuan.SetBiaoDuanExtValue(BiaoDuanGuid, "BphCuoShiBJRatio", BphCuoShiBJRatio.ToString());
                string strSql = "";
                if (GlobalContent.DBType == DBCommon.ProviderType.Access2007)
                {
                    // Sums CuoShiBDZ and HQBJ over this 标段's error rows that are flagged istury
                    // and iszidongpanding and whose type is not '废标'. An aggregate query with no
                    // matching rows still returns one row, holding NULLs.
                    strSql = @"select sum(CuoShiBDZ),sum(HQBJ) from Tb_PingBiao_Sz_Error where CuoShiType<>'废标' and BDGuid='"
                         + EscapeSql(BiaoDuanGuid) + @"' and istury=true and iszidongpanding=True";
                }
                else if (GlobalContent.DBType == DBCommon.ProviderType.Sqlite)
                {
                    strSql = @"select sum(CuoShiBDZ),sum(HQBJ) from Tb_PingBiao_Sz_Error where CuoShiType<>'废标' and BDGuid='"
                         + EscapeSql(BiaoDuanGuid) + @"' and istury=1 and iszidongpanding=1";
                }

                DataView dv = DB.ExecuteDataView(strSql);

                // The defaults are 0 for the 错失 sum and 1 for the total. An empty result therefore
                // gives |1 − 0| / 1 = 1 instead of a division by zero.
                decimal SumCuoShiBJ = 0;
                if (dv.Count != 0)
                {
                    // A NULL sum reads as "" through DBNull's ToString and keeps its default.
                    if (dv[0][0].ToString() != "")
                    {
                        SumCuoShiBJ = Convert.ToDecimal(dv[0][0].ToString());
                    }
                }

                decimal AllBJ = 1;
                if (dv.Count != 0)
                {
                    if (dv[0][1].ToString() != "")
                    {
                        AllBJ = Convert.ToDecimal(dv[0][1].ToString());
                    }
                }

                if (GlobalContent.DBType == DBCommon.ProviderType.Access2007)
                {
                    // The same two sums for '废标' rows only; they are subtracted from the first
                    // pair below.
                    strSql = @"select sum(CuoShiBDZ),sum(HQBJ) from Tb_PingBiao_Sz_Error where CuoShiType='废标' and BDGuid='"
                         + EscapeSql(BiaoDuanGuid) + @"' and istury=true and iszidongpanding=True";
                }
                else if (GlobalContent.DBType == DBCommon.ProviderType.Sqlite)
                {
                    strSql = @"select sum(CuoShiBDZ),sum(HQBJ) from Tb_PingBiao_Sz_Error where CuoShiType='废标' and BDGuid='"
                       + EscapeSql(BiaoDuanGuid) + @"' and istury=1 and iszidongpanding=1";
                }

                DataView dv2 = DB.ExecuteDataView(strSql);

                // A NULL sum reads as "" and is skipped.
                if (dv2.Count != 0)
                {
                    if (dv2[0][0].ToString() != "")
                    {
                        SumCuoShiBJ = SumCuoShiBJ - Convert.ToDecimal(dv2[0][0].ToString());
                    }
                }

                if (dv2.Count != 0)
                {
                    if (dv2[0][1].ToString() != "")
                    {
                        AllBJ = AllBJ - Convert.ToDecimal(dv2[0][1].ToString());
                    }
                }

                decimal BphCal = 0;
                // Example: the first query returns 50 and 1000 and the '废标' query returns 10 and
                // 100, so SumCuoShiBJ = 40 and AllBJ = 900. Then |900 − 40| / 900 ≈ 0.956 is above
                // a ratio of 0.1, so 40 is stored. When the test fails, 0 is stored. If the
                // subtraction leaves AllBJ at 0, the decimal division throws
                // DivideByZeroException.
                if (Math.Abs(AllBJ - SumCuoShiBJ) / AllBJ > BphCuoShiBJRatio)
                {
                    BphCal = BphCal + SumCuoShiBJ;
                }

                // Written under "BphCuoShiBJ", which GetBphCuoShiBJ and SetBphBJCompareRatio read.
                PingBiaoBiaoDuan.SetBiaoDuanExtValue(BiaoDuanGuid, "BphCuoShiBJ", BphCal.ToString());

                return BphCal.ToString();
            }
            catch (Exception E)
            {
                throw E;
            }
        }

        //获取不平衡错失的错失比例标段扩展值--End

        //检查表是否存在，不存在就新建需要的表--Begin
        public string CheckTableExist(string tableName)
        {
            string strSql = "";
            // The existence flag returned as text: 1 or 0 on Access, and on SQLite the count of
            // matching rows from SQLITE_MASTER.
            int tmp = 0;

            try
            {
                // On Access, the existence probe is a plain select on the table: it succeeds only
                // when the table exists (tmp 1), and a missing table leaves tmp at 0.
                if (GlobalContent.DBType == DBCommon.ProviderType.Access2007)
                {
                    strSql = @"select count(*) from " + tableName;
                    try
                    {
                        DB.ExecuteNonQuery(strSql);
                        tmp = 1;
                    }
                    catch (OleDbException)
                    {
                    }
                }
                else if (GlobalContent.DBType == DBCommon.ProviderType.Sqlite)
                {
                    // Looks the name up in SQLite's schema table, with the name as a quoted
                    // literal, so no error is needed to detect a missing table.
                    strSql = @"select count(*) from SQLITE_MASTER where type='table' and name='" + EscapeSql(tableName) + @"'";
                    tmp = Convert.ToInt32(DB.ExecuteToString(strSql));
                    if (tmp > 0)
                    {
                        // When the table is found, it is also read once; any failure there
                        // propagates as an exception.
                        strSql = @"select count(*) from " + tableName;
                        DB.ExecuteNonQuery(strSql);
                    }
                }

                // With any other DBType neither probe runs, tmp stays 0 and the table is created.
                // A "0" return therefore means the table was not found before this call and has
                // just been created.
                if (tmp == 0)
                {
                    // Every column is CHAR, including the time and flag columns, and the column
                    // set is the same whatever tableName is.
                    strSql = @"Create Table " + tableName + @" (id CHAR(50),BDCode CHAR(200),BDContent CHAR, 
                            BDGuid CHAR(50),CreatorAgency CHAR(128),CreatorName CHAR(128), CreatorID CHAR(128),
                            CreateTime CHAR(50), DeleterAgency CHAR(128),DeleterName CHAR(128), DeleterID CHAR(128), 
                            DeleteTime CHAR(50),isDelete CHAR(50), IsValid CHAR(50), MendAgency CHAR(128), 
                            MendName CHAR(128), MendID CHAR(128), MendTime CHAR(50), SortCode CHAR(50))";
                    DB.ExecuteNonQuery(strSql);
                }
            }
            catch (Exception E)
            {
                throw E;
            }
            // Reached only when no exception escaped. The return describes whether the table
            // existed before the call, not after it.
            return tmp.ToString();
        }
        //检查表是否存在，不存在就新建需要的表--End
    }
}
