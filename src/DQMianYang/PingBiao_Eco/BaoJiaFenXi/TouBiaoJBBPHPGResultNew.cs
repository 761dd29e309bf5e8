/*
 * Price hooks for the MianYang price-evaluation result page. GetBphBJPrice returns the price from
 * the shared DB_PingBiao_Tb_QingDanItem.GetBphFenBuBJ. SetBphBJRatio passes the section to the
 * MianYang data class's SetBphBJCompareRatio. Both use the inherited BiaoDuanGUID.
 */
using System;
using Alvorio.FuZhu.PingBiao.WebForm.PingBiao_Eco.BaoJiaFenXi;
using Alvorio.FuZhu.PingBiao.DQGuangAn.Bizlogic2;
using Alvorio.FuZhu.PingBiao.Core.Json;
using Alvorio.FuZhu.PingBiao.Bizlogic2.Eco.XiangXiPS;

namespace Alvorio.FuZhu.PingBiao.DQMianYang.PingBiao_Eco.BaoJiaFenXi
{
    /// <summary>
    /// 投标的报价评估的结果
    /// </summary>
    public class TouBiaoJBBPHPGResultNew : TouBiaoJBBPHPGResult
    {
        //主要用于单一清单查看

        public override string GetBphBJPrice(string JsonObject)
        {
            try
            {
                return new DB_PingBiao_Tb_QingDanItem().GetBphFenBuBJ(BiaoDuanGUID);
            }
            catch (Exception ex)
            {
                // Failures are not handled here; the catch passes them on to the caller.
                throw ex;
            }
        }

        //保存差异系数
        public override void SetBphBJRatio(string JsonObject)
        {
            try
            {
                new DB_PingBiao_Tb_QingDanItem_MianYang().SetBphBJCompareRatio(BiaoDuanGUID);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
