/*
 * Exposes two unbalanced-bid actions for this region, both working on the inherited section GUID.
 * GetBphBJPrice returns the text from DB_PingBiao_Tb_QingDanItem.GetBphFenBuBJ. SetBphBJRatio has
 * DB_PingBiao_Tb_QingDanItem_HuBei store the base price and the ratio of that same GetBphFenBuBJ
 * value to it.
 */
using Alvorio.FuZhu.PingBiao.Bizlogic2.Eco.XiangXiPS;
using Alvorio.FuZhu.PingBiao.Core.BaseDB;
using Alvorio.FuZhu.PingBiao.DQHuBeiSheng.Bizlogic2;
using Alvorio.FuZhu.PingBiao.WebForm.PingBiao_Eco.BaoJiaFenXi;
using System;


namespace Alvorio.FuZhu.PingBiao.DQHuBeiSheng.PingBiao_Eco.BaoJiaFenXi
{
    public class TouBiaoJBBPHPGResultNew : TouBiaoJBBPHPGResult
    {
        /// <summary>
        /// 获取不平衡报价
        /// </summary>
        public override string GetBphBJPrice(string JsonObject)
        {
            try
            {
                return new DB_PingBiao_Tb_QingDanItem().GetBphFenBuBJ(BiaoDuanGUID);
            }
            catch (Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// 设置不平衡报价和备选限价的比值
        /// </summary>
        public override void SetBphBJRatio(string JsonObject)
        {
            try
            {
                DB_PingBiao_Tb_QingDanItem_HuBei DbQingDanItem = new DB_PingBiao_Tb_QingDanItem_HuBei();
                // Any conversion or division failure inside propagates through the catch to the
                // caller, possibly after the base price was already stored.
                DbQingDanItem.SetBphBJCompareRatio(BiaoDuanGUID);
            }
            catch (Exception err)
            {
                throw err;
            }
        }
    }
}
