/*
 * Overrides TouBiaoJGBPHFX.BtnBphCuoShiCalcuate to route the page's ratio to the ZheJiang
 * calculator. The method reads BjZfbCuoShiBJRatio from the JSON object, uses Config.BiaoDuanGuid
 * as the key, and returns the calculator's string as is.
 */
using System;
using System.Data;
using Alvorio.FuZhu.PingBiao.Core.BaseDB;
using Alvorio.FuZhu.PingBiao.Core.DB.DBHelper;
using Alvorio.FuZhu.PingBiao.Core.Global;
using Alvorio.FuZhu.PingBiao.Core.Json;
using Alvorio.FuZhu.PingBiao.DQZheJiangS.Bizlogic2;
using Alvorio.FuZhu.PingBiao.WebForm.PingBiao_Eco.TouBiaoFuWu.ShenPi;
using Alvorio.FuZhu.PingBiao.WebForm.PingBiao_Eco.BaoJiaFenXi;

namespace Alvorio.FuZhu.PingBiao.DQZheJiangS.PingBiao_Eco.BaoJiaFenXi
{
    public class TouBiaoJGBPHFXNew : TouBiaoJGBPHFX
    {
            /// <summary>
            /// 异常偏差修正，非正式投标
            /// 避免浙江某些区域的类型与父类型冲突，新建子类型，继续工作
            /// </summary>
            public override string BtnBphCuoShiCalcuate(string JsonObject)
        {
            // This conversion sits before the try, though the catch only rethrows, so every
            // failure reaches the caller either way.
            DataRow DR = JsonHelper.JsonToDataRow(JsonObject);
            try
            {
                // A missing BjZfbCuoShiBJRatio column or text that Convert.ToDecimal cannot parse
                // throws here.
                decimal BphCuoShiBJRatio = Convert.ToDecimal(DR["BjZfbCuoShiBJRatio"].ToString());
                DB_PingBiao_Tb_QingDanItem_ZheJiang DB_PingBiao_Tb_QingDanItem_ZheJiang = new DB_PingBiao_Tb_QingDanItem_ZheJiang();
                // The GUID comes from Config; the JSON object supplies only the ratio.
                string Sum = DB_PingBiao_Tb_QingDanItem_ZheJiang.GetBphCuoShiCalcuate(Config.BiaoDuanGuid, BphCuoShiBJRatio);
                return Sum;
            }
            catch (Exception e)
            {

                throw e;
            }
        }
    }
}
