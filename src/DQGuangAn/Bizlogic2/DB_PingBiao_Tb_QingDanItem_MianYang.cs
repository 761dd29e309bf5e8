/*
 * Runs the bid price distribution analysis for one section (BiaoDuan). It reads ratio rows from
 * Tb_PingBiao_CommonRatioDice and keeps inputs and results as section extension values through
 * DB_PingBiao_BiaoDuan. GetQingDanCompareByBD returns those rows with Chinese captions for
 * display. GetBphFenBuCalcuate saves the chosen ratio, sums weighted rates over the rows whose
 * deviation exceeds it, and saves the sum under BphFenBuBJ. SetBphBJCompareRatio saves a price
 * limit taken from a global list, then saves the ratio to that limit of an average fetched through
 * DB_PingBiao_Tb_QingDanItem. The two query methods choose their SQL by GlobalContent.DBType, and
 * on SQLite a GuiZhouZhuJianLaomin project keeps only rows of Type FenBu.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.Common;
using Alvorio.FuZhu.PingBiao.Core.DB.DBHelper;
using Alvorio.FuZhu.PingBiao.Core.BaseDB;

using Alvorio.FuZhu.PingBiao.Core.Global;
using QBTool.Bizlogic.QingBiaoModel;
using Alvorio.FuZhu.PingBiao.Bizlogic2.Eco.XiangXiPS;

namespace Alvorio.FuZhu.PingBiao.DQGuangAn.Bizlogic2
{
    /// <summary>
    /// 表tb_PingBiao_Tb_QingDanItem的数据访问层
    /// </summary>
    public class DB_PingBiao_Tb_QingDanItem_MianYang
    {
        /// <summary>
        /// Executes the SQL text built by GetQingDanCompareByBD and GetBphFenBuCalcuate.
        /// </summary>
        DBOperateBase DB;
        /// <summary>
        /// Used only to save named extension values of the section, never to read them.
        /// </summary>
        DB_PingBiao_BiaoDuan PingBiaoBiaoDuan;
        /// <summary>
        /// 构造函数
        /// </summary>
        public DB_PingBiao_Tb_QingDanItem_MianYang()
        {
            this.DB = new DBOperateBase();
            PingBiaoBiaoDuan = new DB_PingBiao_BiaoDuan();
        }

        /// <summary>
        /// 设置投标偏离清单均值计算设置之后报价分布比较结果
        /// </summary>
        /// <param name="BiaoDuanGuid"></param>
        public void SetBphBJCompareRatio(string BiaoDuanGuid)
        {
            // Stays empty unless the global list holds more than two entries. The ratio below
            // needs a value that parses as a decimal, or its conversion throws and the exception
            // reaches the caller.
            string sZhaoBiaoZJMax = "";
            try
            {
                #region 投标报价分布设置最高投标限价、标段计算偏离投标报价分析结果

                //查询标段招标限价
                if (GlobalQingBiao.gDate.listKzjBj_TbZj.Count > 2)
                {
                    // Only the first entry is taken as the limit; the other entries are not read
                    // here.
                    sZhaoBiaoZJMax = GlobalQingBiao.gDate.listKzjBj_TbZj[0];
                }

                //设置最高投标限价
                PingBiaoBiaoDuan.SetBiaoDuanExtValue(BiaoDuanGuid,
                    "BphBaoJiaFenXiZBZJ", sZhaoBiaoZJMax);

                //查询三种方式计算出来的平均值
                decimal dAVGZJ = Convert.ToDecimal(new DB_PingBiao_Tb_QingDanItem().GetBphFenBuBJ(BiaoDuanGuid));

                //计算
                decimal dRet = dAVGZJ / Convert.ToDecimal(sZhaoBiaoZJMax);
                // The limit was already saved by the earlier call, so it persists even when this
                // ratio fails. Example: an average of 950000 and a limit of 1000000 give 0.95,
                // while a limit of 0 throws DivideByZeroException.
                PingBiaoBiaoDuan.SetBiaoDuanExtValue(BiaoDuanGuid,
                    "BphBaoJiaFenXiAVGZJRatio", dRet.ToString());

                #endregion
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 根据标段计算工程收费比较结果 2012.6.30
        /// </summary>
        /// <param name="BiaoDuanGuid"></param>
        /// <returns></returns>
        public DataView GetQingDanCompareByBD(string BiaoDuanGuid)
        {
            try
            {
                string sql = "";
                // Single quotes are doubled so the GUID stays inside the SQL string literal.
                string sqlBiaoDuanGuid = (BiaoDuanGuid ?? "").Replace("'", "''");
                // The Access and SQLite queries select the same ratio columns under display
                // captions, and only the SQLite one also returns Type.
                if (GlobalContent.DBType
                                == Core.DB.DBCommon.ProviderType.Access2007)
                {
                    sql = @"select BianMa as '三种方式计算',
                                                ContractorRateMax as 一固定系数合理区间最大值,
                                                ContractorRateMin as 一固定系数合理区间最小值,
                                                QingDanRateMax as '二工程量比例范围最大值',
                                                QingDanRateMin as '二工程量比例范围最小值',
                                                AVGRatioMax as '三固定系数均值比例最大值',
                                                AVGRatioMin as '三固定系数均值比例最小值'
                     from Tb_PingBiao_CommonRatioDice where Tb_PingBiao_CommonRatioDice.BiaoDuan_Guid='" + sqlBiaoDuanGuid + @"' ";
                }
                else if (GlobalContent.DBType
                                == Core.DB.DBCommon.ProviderType.Sqlite)
                {
                    sql = @"select BianMa as '三种方式计算',
                                            Type,
                                ContractorRateMax as '一固定系数合理区间最大值',
                                ContractorRateMin as '一固定系数合理区间最小值',
                                QingDanRateMax as '二工程量比例范围最大值',
                                QingDanRateMin as '二工程量比例范围最小值',
                                AVGRatioMax as '三固定系数均值比例最大值',
                                AVGRatioMin as '三固定系数均值比例最小值'
                                 from Tb_PingBiao_CommonRatioDice where Tb_PingBiao_CommonRatioDice.BiaoDuan_Guid='" + sqlBiaoDuanGuid + @"' ";
                    // The FenBu filter is appended only in the SQLite branch, so an Access
                    // database returns every row of the section.
                    if (GlobalQingBiao.gPro.ProjectType == "GuiZhouZhuJianLaomin")
                    {
                        sql += " and Type='FenBu' ";
                    }
                }
                DataView dv = DB.ExecuteDataView(sql);
                return dv;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 计算三种方式的区间值分布结果
        /// </summary>
        /// <param name="BiaoDuanGuid"></param>
        /// <param name="BphFenBuBJRatio"></param>
        /// <returns></returns>
        public string GetBphFenBuCalcuate(string BiaoDuanGuid, decimal BphFenBuBJRatio)
        {
            try
            {
                // The ratio is saved before the query, so it persists even if a row fails to parse
                // below.
                PingBiaoBiaoDuan.SetBiaoDuanExtValue(BiaoDuanGuid, "BphBaoJiaFenXiFBBJRatio", BphFenBuBJRatio.ToString());

                string sql = "";
                string sqlBiaoDuanGuid = (BiaoDuanGuid ?? "").Replace("'", "''");
                if (GlobalContent.DBType
                                == Core.DB.DBCommon.ProviderType.Access2007)
                {
                    // The loop reads these columns by position, so their order matters: 0 is
                    // ContractorRateMin, 1 is ContractorRateMax, 2 is AverageOfRate and 3 is
                    // WhetherOrNot.
                    sql = @"select ContractorRateMin,
                                                    ContractorRateMax,
                                                    AverageOfRate,WhetherOrNot
                     from Tb_PingBiao_CommonRatioDice where Tb_PingBiao_CommonRatioDice.BiaoDuan_Guid='" + sqlBiaoDuanGuid + @"' ";
                }
                else if (GlobalContent.DBType
                                == Core.DB.DBCommon.ProviderType.Sqlite)
                {
                    sql = @"select ContractorRateMin,
                                                    ContractorRateMax,
                                                    AverageOfRate,WhetherOrNot
                     from Tb_PingBiao_CommonRatioDice where Tb_PingBiao_CommonRatioDice.BiaoDuan_Guid='" + sqlBiaoDuanGuid + @"' ";
                    if (GlobalQingBiao.gPro.ProjectType == "GuiZhouZhuJianLaomin")
                    {
                        sql += " and Type='FenBu' ";
                    }
                }
                DataView dv = DB.ExecuteDataView(sql);
                // Accumulates over the qualifying rows. With no rows, or none qualifying, the
                // saved and returned result is 0.
                decimal dRet = 0;
                DataTable dt = dv.Table;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // dMin is ContractorRateMin, dMax is AverageOfRate and dWeight is
                    // ContractorRateMax. Each must hold a number, since a null cell gives empty
                    // text and decimal.Parse throws. NumberStyles.Float also accepts exponent form
                    // such as 1E-2.
                    decimal dMin = decimal.Parse(dt.Rows[i][0].ToString(), System.Globalization.NumberStyles.Float);
                    decimal dMax = decimal.Parse(dt.Rows[i][2].ToString(), System.Globalization.NumberStyles.Float);
                    decimal dWeight = decimal.Parse(dt.Rows[i][1].ToString(), System.Globalization.NumberStyles.Float);
                    // Convert.ToString turns a null cell into empty text, which takes the
                    // undivided branch below.
                    string WhetherOrNot = Convert.ToString(dt.Rows[i][3]);

                    // Rows with a zero AverageOfRate are skipped, which keeps the next line from
                    // dividing by zero.
                    if (dMax != 0)
                    {

                        // Relative deviation from AverageOfRate, compared strictly. Example: 0.9
                        // against 1.0 gives 0.1, so a ratio of 0.05 includes the row and a ratio
                        // of 0.1 does not.
                        if (Math.Abs((dMin - dMax) / dMax) > BphFenBuBJRatio)
                        {
                            // A WhetherOrNot containing 否 divides the product by 100. Example: 0.9
                            // with weight 50 adds 0.45 here but 45 in the other branch.
                            if (!string.IsNullOrEmpty(WhetherOrNot) && WhetherOrNot.Contains("否"))
                            {
                                dRet += dMin * dWeight / 100;
                            }
                            else
                            {
                                dRet += dMin * dWeight;
                            }
                        }
                    }
                }

                //将计算结果保存到标段中（GetBphFenBuBJ 读取的名称）
                PingBiaoBiaoDuan.SetBiaoDuanExtValue(BiaoDuanGuid,
                        "BphFenBuBJ", dRet.ToString());
                // Returns the same text that was saved.
                return dRet.ToString();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
