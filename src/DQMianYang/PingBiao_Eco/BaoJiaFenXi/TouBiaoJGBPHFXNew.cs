/*
 * Overrides for the MianYang price-analysis page, both using the inherited BiaoDuanGUID.
 * GetBphFenBuList returns the section's comparison view from the MianYang data class.
 * BtnBphFenBuCalcuate reads a ratio from the posted JSON and returns the text result that the same
 * class computes with that ratio.
 */
using System;
using System.Data;
using Alvorio.FuZhu.PingBiao.WebForm.PingBiao_Eco.BaoJiaFenXi;
using Alvorio.FuZhu.PingBiao.Core.Json;
using Alvorio.FuZhu.PingBiao.DQGuangAn.Bizlogic2;

namespace Alvorio.FuZhu.PingBiao.DQMianYang.PingBiao_Eco.BaoJiaFenXi
{
    /// <summary>
    /// 投标的报价评估的结果
    /// </summary>
    public class TouBiaoJGBPHFXNew : TouBiaoJGBPHFX
    {
        /// <summary>
        /// 获取分布费车价格列表
        /// </summary>
        /// <param name="JsonObject"></param>
        /// <returns></returns>
        public override System.Data.DataView GetBphFenBuList(string JsonObject)
        {
            try
            {
                DataView dt = new DB_PingBiao_Tb_QingDanItem_MianYang().GetQingDanCompareByBD(BiaoDuanGUID);

                return dt;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        
        public override string BtnBphFenBuCalcuate(string JsonObject)
        {
            // The JSON is parsed before the try, and it must carry a BphFenBuBJRatio field, or the
            // DataRow indexer below throws.
            DataRow drObj = JsonHelper.JsonToDataRow(JsonObject);
            try
            {
                decimal BphFenBuBJRatio = Convert.ToDecimal(drObj["BphFenBuBJRatio"].ToString());

                // The ratio is passed through unchanged, and the section comes from the inherited
                // BiaoDuanGUID.
                string FenBuBJ = new DB_PingBiao_Tb_QingDanItem_MianYang().GetBphFenBuCalcuate(BiaoDuanGUID, BphFenBuBJRatio);

                return FenBuBJ;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
