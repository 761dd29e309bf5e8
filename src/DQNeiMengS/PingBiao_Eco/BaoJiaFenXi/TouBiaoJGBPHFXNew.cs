/*
 * Overrides TouBiaoJGBPHFX.BtnBphCuoShiCalcuate so the ratio sent from the page goes to the
 * NeiMeng calculator. The method reads BjZfbCuoShiBJRatio from the JSON object, pairs it with
 * Config.BiaoDuanGuid, and returns the calculator's string result unchanged.
 */
using System;
using System.Data;
using Alvorio.FuZhu.PingBiao.Core.BaseDB;
using Alvorio.FuZhu.PingBiao.Core.DB.DBHelper;
using Alvorio.FuZhu.PingBiao.Core.Global;
using Alvorio.FuZhu.PingBiao.Core.Json;
using Alvorio.FuZhu.PingBiao.DQNeiMengS.Bizlogic2;
using Alvorio.FuZhu.PingBiao.WebForm.PingBiao_Eco.TouBiaoFuWu.ShenPi;
using Alvorio.FuZhu.PingBiao.WebForm.PingBiao_Eco.BaoJiaFenXi;

namespace Alvorio.FuZhu.PingBiao.DQNeiMengS.PingBiao_Eco.BaoJiaFenXi
{
    public class TouBiaoJGBPHFXNew : TouBiaoJGBPHFX
    {
        /// <summary>
        /// 异常偏差修正，非正式投标
        /// 避免内蒙“瘦身”方案的类型与父类型冲突，新建子类型，继续工作
        /// </summary>
        public override string BtnBphCuoShiCalcuate(string JsonObject)
        {
            // Parsing runs outside the try, but neither path handles errors, so any failure
            // reaches the caller.
            DataRow DR = JsonHelper.JsonToDataRow(JsonObject);
            try
            {
                // The JSON field BjZfbCuoShiBJRatio becomes the BphCuoShiBJRatio argument; a
                // missing column or non-numeric text throws here.
                decimal BphCuoShiBJRatio = Convert.ToDecimal(DR["BjZfbCuoShiBJRatio"].ToString());
                DB_PingBiao_Tb_QingDanItem_NeiMeng DB_PingBiao_Tb_QingDanItem_NeiMeng = new DB_PingBiao_Tb_QingDanItem_NeiMeng();
                // The GUID comes from Config, not from the JSON object.
                string Sum = DB_PingBiao_Tb_QingDanItem_NeiMeng.GetBphCuoShiCalcuate(Config.BiaoDuanGuid, BphCuoShiBJRatio);
                return Sum;
            }
            catch (Exception e)
            {

                throw e;
            }
        }
    }
}
