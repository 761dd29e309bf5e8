/*
 * Overrides BtnBphCuoShiCalcuate of TouBiaoJGBPHFX so the calculation runs through
 * DB_PingBiao_Tb_QingDanItem_JiangXi. The JSON form is turned into a DataRow, the FieldQiTaBiLi
 * value is read as a decimal, and it is passed on with the inherited PingBiaoGuid as the section
 * GUID.
 */
using System;
using System.Data;
using Alvorio.FuZhu.PingBiao.Core.IFactory;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using Alvorio.FuZhu.PingBiao.Core.Json;
using Alvorio.FuZhu.PingBiao.Core.Global;
using Alvorio.FuZhu.PingBiao.Bizlogic2.Eco.XiangXiPS;
using Alvorio.FuZhu.PingBiao.Core.DB.DBHelper;
using Alvorio.FuZhu.PingBiao.Core.BaseDB;
using Alvorio.FuZhu.PingBiao.DQJiangXi.Bizlogic2;
using Alvorio.FuZhu.PingBiao.WebForm.PingBiao_Eco.BaoJiaFenXi;

namespace Alvorio.FuZhu.PingBiao.DQJiangXi.PingBiao_Eco.BaoJiaFenXi
{
    /// <summary>
    /// 江西地区子类文件
    /// 投标函价格评估偏高-报价得分分析基类更新版
    /// </summary>
	public class TouBiaoJGBPHFXNew : TouBiaoJGBPHFX
    {
        #region 组件方法集
        /// <summary>
        /// 计算按报价单位与平均单位控制值相比
        /// </summary>
        /// <param name="JsonObject"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override string BtnBphCuoShiCalcuate(string JsonObject)
        {
            DataRow FormData = JsonHelper.JsonToDataRow(JsonObject);
            try
            {
                decimal QiTaBiLi = Convert.ToDecimal(FormData[FieldQiTaBiLi].ToString());
                // This call first stores the ratio in FieldBiaoDuanExt12 and then returns the
                // computed average as text, "0" when its deviation test fails or the count is
                // zero.
                string CuoShiPrice = new DB_PingBiao_Tb_QingDanItem_JiangXi().GetBphCuoShiCalcuate(PingBiaoGuid, QiTaBiLi);
                return CuoShiPrice;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}
