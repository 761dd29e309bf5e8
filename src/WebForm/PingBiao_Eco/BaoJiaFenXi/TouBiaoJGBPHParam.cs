/*
 * Parameter-settings component that reads and writes a section's quote values and control ratios
 * through new DB_PingBiao_Tb_QingDanItem instances keyed by the inherited PingBiaoGuid. Its
 * GetBphCuoShiCalcuate and GetBphFenBuCalcuate call GetBphCuoShiBJ and GetBphFenBuBJ, not the DB
 * class's calculation methods. SetBphBJTotalHeightPercent is its one writer, and it parses
 * FieldBiLi as a decimal before passing it on. GetObjectByJson gives GetObjectByJsonBase this
 * class's full name.
 */
using System;
using System.Data;
using Alvorio.FuZhu.PingBiao.Core.IFactory;
using System.Reflection;
using System.Runtime.CompilerServices;
using Alvorio.FuZhu.PingBiao.Core.Json;
using Alvorio.FuZhu.PingBiao.Core.Global;
using Alvorio.FuZhu.PingBiao.Bizlogic2.Eco.XiangXiPS;
using Alvorio.FuZhu.PingBiao.Core.DB.DBHelper;
using Alvorio.FuZhu.PingBiao.Core.BaseDB;

namespace Alvorio.FuZhu.PingBiao.WebForm.PingBiao_Eco.BaoJiaFenXi
{
	//投标函价格评估偏高-报价得分分析-参数设置
    public class TouBiaoJGBPHParam:IFactoryBase
	{
        /// <summary>
        /// 从XML中获取JSON（投标函价格评估偏高-报价得分分析-参数设置）
        /// </summary>
        /// <param name="JsonObject">XML文件Node节点的Json串</param>
        /// <returns>DataRow业务类</returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public object GetObjectByJson(string JsonObject)
		{
            //委托实现
            object o = this.GetObjectByJsonBase(JsonObject, MethodBase.GetCurrentMethod().DeclaringType.FullName);
			// NoInlining keeps GetCurrentMethod on this method, so the name passed is
			// TouBiaoJGBPHParam even for a derived instance.
			return o;
		}

        #region 组件方法集
        /// <summary>
        /// 获取措施报价
        /// </summary>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual string GetBphCuoShiCalcuate(string JsonObject)
        {
            try
            {
                // Despite the method name, the value comes from GetBphCuoShiBJ, and no ratio is
                // passed, unlike the calculation in TouBiaoJGBPHFX.
                string Result = new DB_PingBiao_Tb_QingDanItem().GetBphCuoShiBJ(PingBiaoGuid);
                return Result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// 获取措施控制系数
        /// </summary>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual string GetBphCuoShiRatio(string JsonObject)
        {
            try
            {
                // Uses the same DB call as TouBiaoJGBPHFX.GetBphCuoShiRatio, so both components
                // show the same stored ratio.
                string Result = new DB_PingBiao_Tb_QingDanItem().GetBphCuoShiRatio(PingBiaoGuid);
                return Result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 获取分布报价
        /// </summary>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual string GetBphFenBuCalcuate(string JsonObject)
        {
            try
            {
                // Reads GetBphFenBuBJ, the same value that TouBiaoJBBPHPGResult.GetBphBJPrice adds
                // to the measure quote.
                string Result = new DB_PingBiao_Tb_QingDanItem().GetBphFenBuBJ(PingBiaoGuid);
                return Result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// 获取分布控制系数
        /// </summary>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual string GetBphFenBuRatio(string JsonObject)
        {
            try
            {
                // Returns the distribution control ratio unchanged, through the same DB call as
                // TouBiaoJGBPHFX.GetBphFenBuRatio.
                string Result = new DB_PingBiao_Tb_QingDanItem().GetBphFenBuRatio(PingBiaoGuid);
                return Result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 响应顺序1（报价清单高度调整系数）
        /// </summary>
        /// <param name="JsonObject"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual string GetBphBJTotalHeightPercent(string JsonObject)
        {
            try
            {
                DB_PingBiao_Tb_QingDanItem DbQingDanItem = new DB_PingBiao_Tb_QingDanItem();
                // Pairs by name with SetBphBJTotalHeightPercent below; both go through the same DB
                // class for the same section GUID.
                string Result = DbQingDanItem.GetBphBJTotalHeightPercent(PingBiaoGuid);
                return Result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// 响应顺序0-保存-报价清单高度调整系数
        /// </summary>
        /// <param name="JsonObject"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void SetBphBJTotalHeightPercent(string JsonObject)
        {
            // JsonToDataRow sits outside the try, and any exception it raises still propagates
            // unchanged.
            DataRow FormData = JsonHelper.JsonToDataRow(JsonObject);
            try
            {
                // A blank or non-numeric FieldBiLi throws here, so the DB class's
                // SetBphBJTotalHeightPercent is never reached.
                decimal BiLi = Convert.ToDecimal(FormData[FieldBiLi].ToString());
                DB_PingBiao_Tb_QingDanItem DbQingDanItem = new DB_PingBiao_Tb_QingDanItem();
                // The parsed decimal is passed on, so the DB method receives a number rather than
                // the form's string.
                DbQingDanItem.SetBphBJTotalHeightPercent(PingBiaoGuid,BiLi);
                return;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}
