/*
 * Overrides TouBiaoJGBPHFX.BtnBphCuoShiCalcuate so the ratio from the page reaches the
 * HeiLongJiang calculator. The method reads BjZfbCuoShiBJRatio from the JSON object, pairs it with
 * Config.BiaoDuanGuid, and returns the resulting string directly.
 */
using System;
using System.Data;
using Alvorio.FuZhu.PingBiao.Core.BaseDB;
using Alvorio.FuZhu.PingBiao.Core.DB.DBHelper;
using Alvorio.FuZhu.PingBiao.Core.Global;
using Alvorio.FuZhu.PingBiao.Core.Json;
using Alvorio.FuZhu.PingBiao.HeiLongJiangS.Bizlogic2;
using Alvorio.FuZhu.PingBiao.WebForm.PingBiao_Eco.TouBiaoFuWu.ShenPi;
using Alvorio.FuZhu.PingBiao.WebForm.PingBiao_Eco.BaoJiaFenXi;

namespace Alvorio.FuZhu.PingBiao.HeiLongJiangS.PingBiao_Eco.BaoJiaFenXi
{
    public class TouBiaoJGBPHFXNew : TouBiaoJGBPHFX
    {
        /// <summary>
        /// 异常偏差修正，非正式投标
        /// 避免 “瘦身”方案的类型与父类型冲突，新建子类型，继续工作
        /// </summary>
        public override string BtnBphCuoShiCalcuate(string JsonObject)
        {
            // Parsing sits outside the try, but the catch only rethrows, so errors reach the
            // caller on both paths.
            DataRow DR = JsonHelper.JsonToDataRow(JsonObject);
            try
            {
                // The JSON field name BjZfbCuoShiBJRatio differs from the parameter it feeds; a
                // missing field or non-numeric text throws here.
                decimal BphCuoShiBJRatio = Convert.ToDecimal(DR["BjZfbCuoShiBJRatio"].ToString());
                DB_PingBiao_Tb_QingDanItem_HeiLongJiang DB_PingBiao_Tb_QingDanItem_HeiLongJiang = new DB_PingBiao_Tb_QingDanItem_HeiLongJiang();
                // The GUID is taken from Config, not from the JSON object.
                string Sum = DB_PingBiao_Tb_QingDanItem_HeiLongJiang.GetBphCuoShiCalcuate(Config.BiaoDuanGuid, BphCuoShiBJRatio);
                return Sum;
            }
            catch (Exception e)
            {

                throw e;
            }
        }
    }
}
