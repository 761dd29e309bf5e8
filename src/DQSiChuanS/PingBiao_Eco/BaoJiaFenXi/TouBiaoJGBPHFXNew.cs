/*
 * SiChuan price-analysis page override. It reads the ratio and project type from the posted JSON
 * and returns the SiChuan GetBphCuoShiCalcuate result for the inherited BiaoDuanGUID.
 */
using System;
using System.Data;
using Alvorio.FuZhu.PingBiao.WebForm.PingBiao_Eco.BaoJiaFenXi;
using Alvorio.FuZhu.PingBiao.Core.Json;
using Alvorio.FuZhu.PingBiao.Bizlogic2.Eco.XiangXiPS;
using Alvorio.FuZhu.PingBiao.DQSiChuanS.Bizlogic2;

namespace Alvorio.FuZhu.PingBiao.DQSiChuanS.PingBiao_Eco.BaoJiaFenXi
{
    /// <summary>
    /// 投标的报价评估的结果
    /// </summary>
    public class TouBiaoJGBPHFXNew : TouBiaoJGBPHFX
    {
        public override string BtnBphCuoShiCalcuate(string JsonObject)
        {
            DataRow drObj = JsonHelper.JsonToDataRow(JsonObject);
            try
            {
                decimal BphCuoShiBJRatio = Convert.ToDecimal(drObj["BphCuoShiBJRatio"].ToString());

                // The JSON needs a ProjectType field. Only the exact text OfficeLife selects the
                // 办公生活用房 branch; any other value selects the special-items branch.
                string projectType = drObj["ProjectType"].ToString();

                string CuoShiBJ = new DB_PingBiao_Tb_QingDanItem_SiChuan().GetBphCuoShiCalcuate(BiaoDuanGUID, BphCuoShiBJRatio, projectType);

                return CuoShiBJ;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
