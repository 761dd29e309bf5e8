/*
 * SiChuan price-evaluation result page, working on the inherited BiaoDuanGUID. SetBphBJRatio has
 * the SiChuan data class pick the section's reference price and store the price ratio.
 * GetBphBJPrice returns the shared GetBphFenBuBJ price.
 */
using System;
using Alvorio.FuZhu.PingBiao.WebForm.PingBiao_Eco.BaoJiaFenXi;
using Alvorio.FuZhu.PingBiao.DQSiChuanS.Bizlogic2;
using Alvorio.FuZhu.PingBiao.Core.Json;
using Alvorio.FuZhu.PingBiao.Bizlogic2.Eco.XiangXiPS;

namespace Alvorio.FuZhu.PingBiao.DQSiChuanS.PingBiao_Eco.BaoJiaFenXi
{
    /// <summary>
    /// 投标的报价评估的结果
    /// </summary>
    public class TouBiaoJBBPHPGResultNew : TouBiaoJBBPHPGResult
    {
        //保存系数
        public override void SetBphBJRatio(string JsonObject)
        {
            try
            {
                // Writes BphBJCompareRatio and then ExtText6 for the section.
                new DB_PingBiao_Tb_QingDanItem_SiChuan().SetBphBJCompareRatio(BiaoDuanGUID);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        //主要用于单一清单查看

        public override string GetBphBJPrice(string JsonObject)
        {
            try
            {
                return new DB_PingBiao_Tb_QingDanItem().GetBphFenBuBJ(BiaoDuanGUID);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
