/*
 * Handles the format-error screening action for this region: reads BphCuoShiBJRatio from the
 * posted JSON as a decimal and passes it with the inherited section GUID to
 * DB_PingBiao_Tb_QingDanItem_HeNan, whose stored and returned screening amount comes back as the
 * result.
 */
using Alvorio.FuZhu.PingBiao.Core.DB;
using Alvorio.FuZhu.PingBiao.Core.Json;
using Alvorio.FuZhu.PingBiao.WebForm.PingBiao_Eco.BaoJiaFenXi;
using System;
using System.Data;


namespace Alvorio.FuZhu.PingBiao.DQHeNanS.PingBiao_Eco.BaoJiaFenXi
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
                decimal BphCuoShiBJRatio = Convert.ToDecimal(rowLoc["BphCuoShiBJRatio"].ToString());
                string result = new Bizlogic2.DB_PingBiao_Tb_QingDanItem_HeNan().GetBphCuoShiCalcuate(BiaoDuanGUID, BphCuoShiBJRatio);
                return result;
            }
            catch (Exception err)
            {
                throw err;
            }
        }


    }

}
