/*
 * NingXia price-analysis page override. It reads BphCuoShiBJRatio from the posted JSON and returns
 * the text result of the NingXia GetBphCuoShiCalcuate for the inherited BiaoDuanGUID.
 */
using System;
using System.Data;
using Alvorio.FuZhu.PingBiao.WebForm.PingBiao_Eco.BaoJiaFenXi;
using Alvorio.FuZhu.PingBiao.Core.Json;
using Alvorio.FuZhu.PingBiao.DQNingXia.Bizlogic2;

namespace Alvorio.FuZhu.PingBiao.DQNingXia.PingBiao_Eco.BaoJiaFenXi
{
    /// <summary>
    /// 投标的报价评估的结果
    /// </summary>
    public class TouBiaoJGBPHFXNew : TouBiaoJGBPHFX
    {
        /// <summary>
        /// 宁夏 计算错误分布车
        /// </summary>
        /// <param name="JsonObject"></param>
        /// <returns></returns>
        public override string BtnBphCuoShiCalcuate(string JsonObject)
        {
            DataRow drObj = JsonHelper.JsonToDataRow(JsonObject);
            try
            {
                // The JSON needs a BphCuoShiBJRatio field holding a number; a missing field or
                // non-numeric text throws.
                decimal BphCuoShiBJRatio = Convert.ToDecimal(drObj["BphCuoShiBJRatio"].ToString());

                // This call also writes ExtText4 and ExtText5 for the section.
                string CuoShiBJ = new DB_PingBiao_Tb_QingDanItem_NingXia().GetBphCuoShiCalcuate(BiaoDuanGUID, BphCuoShiBJRatio);

                return CuoShiBJ;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

      
    }
}
