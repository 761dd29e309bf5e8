/*
 * Handles the format-error screening action: reads the posted JSON's BphCuoShiBJRatio field as a
 * decimal and passes it, with the inherited section GUID, to the region's list-item class,
 * returning that call's text unchanged.
 */
using Alvorio.FuZhu.PingBiao.Core.DB;
using Alvorio.FuZhu.PingBiao.Core.Json;
using Alvorio.FuZhu.PingBiao.WebForm.PingBiao_Eco.BaoJiaFenXi;
using System;
using System.Data;

namespace Alvorio.FuZhu.PingBiao.DQHeBei.PingBiao_Eco.BaoJiaFenXi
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
                // Convert.ToDecimal throws on an empty or non-numeric field, and the catch only
                // passes the exception on to the caller.
                decimal BphCuoShiBJRatio = Convert.ToDecimal(rowLoc["BphCuoShiBJRatio"].ToString());
                string result = new DQHeBei.Bizlogic2.DB_PingBiao_Tb_QingDanItem_DQHeBei().GetBphCuoShiCalcuate(BiaoDuanGUID, BphCuoShiBJRatio);
                return result;
            }
            catch (Exception err)
            {
                throw err;
            }
        }


    }

}
