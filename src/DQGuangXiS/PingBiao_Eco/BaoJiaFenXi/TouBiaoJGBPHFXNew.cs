/*
 * Overrides the measures-price handler of TouBiaoJGBPHFX so it runs the GuangXi item calculation
 * for the current section.
 */
using System;
using System.Data;
using Alvorio.FuZhu.PingBiao.Core.Json;
using Alvorio.FuZhu.PingBiao.WebForm.PingBiao_Eco.BaoJiaFenXi;
using Alvorio.FuZhu.PingBiao.Core.Global.Document;
using Alvorio.FuZhu.PingBiao.DQGuangXiS.Bizlogic2;

namespace Alvorio.FuZhu.PingBiao.DQGuangXiS.PingBiao_Eco.BaoJiaFenXi
{
    public class TouBiaoJGBPHFXNew : TouBiaoJGBPHFX
    {
        #region 报价偏离分析

        /// <summary>
        /// 投标偏离清单均值计算设置
        /// </summary>
        /// <param name="JsonObject"></param>
        /// <returns></returns>
        public override string BtnBphCuoShiCalcuate(string JsonObject)
        {
            // The JSON must carry a BphCuoShiBJRatio field.
            DataRow dr = JsonHelper.JsonToDataRow(JsonObject);
            try
            {
                // Non-numeric text or a missing column throws here and is rethrown to the caller.
                decimal BphCuoShiBJRatio = Convert.ToDecimal(dr["BphCuoShiBJRatio"].ToString());
                // The section comes from CurrentGlobalvar.BiaoDuanGuid, not from the JSON, and the
                // result text is returned unchanged.
                string dRet = (new DB_PingBiao_Tb_QingDanItem_GuangXi()).
                    GetBphCuoShiCalcuate(CurrentGlobalvar.BiaoDuanGuid, BphCuoShiBJRatio);

                return dRet;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion
    }
}
