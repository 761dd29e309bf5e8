/*
 * Routes three unbalanced-bid screening actions of this region to a new
 * DB_PingBiao_Tb_QingDanItem_HuBei on the inherited section GUID: the format-error screening, the
 * per-unit detail table and the subtotal screening. The two calculating actions read their ratio
 * from the posted JSON and return the amount the called method also stores.
 */
using Alvorio.FuZhu.PingBiao.Core.BaseDB;
using Alvorio.FuZhu.PingBiao.Core.DB;
using Alvorio.FuZhu.PingBiao.Core.Global;
using Alvorio.FuZhu.PingBiao.Core.Json;
using Alvorio.FuZhu.PingBiao.DQHuBeiSheng.Bizlogic2;
using Alvorio.FuZhu.PingBiao.WebForm.PingBiao_Eco.BaoJiaFenXi;
using QBTool.Bizlogic.QingBiaoModel;
using System;
using System.Data;

namespace Alvorio.FuZhu.PingBiao.DQHuBeiSheng.PingBiao_Eco.BaoJiaFenXi
{
    public class TouBiaoJGBPHFXNew : TouBiaoJGBPHFX
    {
        /// <summary>
        /// 计算报价格式错误筛查比值
        /// </summary>
        public override string BtnBphCuoShiCalcuate(string JsonObject)
        {
            DataRow rowLoc = JsonHelper.JsonToDataRow(JsonObject);
            try
            {
                // Convert.ToDecimal throws on an empty or non-numeric BphCuoShiBJRatio, before
                // anything is stored.
                decimal BphCuoShiBJRatio = Convert.ToDecimal(rowLoc["BphCuoShiBJRatio"].ToString());
                string result = new DB_PingBiao_Tb_QingDanItem_HuBei().GetBphCuoShiCalcuate(BiaoDuanGUID, BphCuoShiBJRatio);
                return result;
            }
            catch (Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// 不平衡筛查 明细表
        /// </summary>
        public override DataView GetBphFenBuList(string JsonObject)
        {
            try
            {
                // The view wraps an in-memory table of string columns and is rebuilt on every
                // call.
                DataView dvLoc = new DB_PingBiao_Tb_QingDanItem_HuBei().GetQingDanCompareByBD(BiaoDuanGUID);
                return dvLoc;
            }
            catch (Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// 计算不平衡报价分部报价
        /// </summary>
        public override string BtnBphFenBuCalcuate(string JsonObject)
        {
            DataRow rowLoc = JsonHelper.JsonToDataRow(JsonObject);
            try
            {
                // The called method saves this ratio as the section's BphFenBuBJRatio before
                // summing, and returns the same sum it stores as BphFenBuBJ.
                decimal BphFenBuBJRatio = Convert.ToDecimal(rowLoc["BphFenBuBJRatio"].ToString());
                string result = new DB_PingBiao_Tb_QingDanItem_HuBei().GetBphFenBuCalcuate(BiaoDuanGUID, BphFenBuBJRatio);
                return result;
            }
            catch (Exception err)
            {
                throw err;
            }
        }
    }
}
