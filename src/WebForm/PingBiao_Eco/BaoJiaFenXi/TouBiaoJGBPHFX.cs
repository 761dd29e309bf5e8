/*
 * Base component for the quote-score analysis. Every method except GetObjectByJson is virtual and
 * forwards to a new DB_PingBiao_Tb_QingDanItem using the inherited PingBiaoGuid. The two
 * Btn…Calcuate methods first parse the FieldQiTaBiLi form value as a decimal ratio. The getters
 * return ratio strings, a comparison DataView or a table-check string unchanged. The regional
 * TouBiaoJGBPHFXNew subclasses override only BtnBphCuoShiCalcuate to use their own DB classes, so
 * the other methods run here for them too.
 */
using System;
using System.Data;
using Alvorio.FuZhu.PingBiao.Core.IFactory;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using Alvorio.FuZhu.PingBiao.Core.Json;
using Alvorio.FuZhu.PingBiao.Core.Global;
using Alvorio.FuZhu.PingBiao.Bizlogic2.Eco.XiangXiPS;
using Alvorio.FuZhu.PingBiao.Core.DB.DBHelper;
using Alvorio.FuZhu.PingBiao.Core.BaseDB;

namespace Alvorio.FuZhu.PingBiao.WebForm.PingBiao_Eco.BaoJiaFenXi
{
	//投标函价格评估偏高-报价得分分析父类
    public class TouBiaoJGBPHFX:IFactoryBase
	{
        /// <summary>
        /// 从XML中获取JSON（投标函价格评估偏高-报价得分分析父类）
        /// </summary>
        /// <param name="JsonObject">XML文件Node节点的Json串</param>
        /// <returns>DataRow业务类</returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public object GetObjectByJson(string JsonObject)
		{
            //委托实现
            object o = this.GetObjectByJsonBase(JsonObject, MethodBase.GetCurrentMethod().DeclaringType.FullName);
			// Because of NoInlining, GetCurrentMethod is this method, and its DeclaringType is
			// TouBiaoJGBPHFX even when called on a regional subclass.
			return o;
		}

        #region 组件方法集
        /// <summary>
        /// 计算按报价单位与平均单位控制值相比
        /// </summary>
        /// <param name="JsonObject"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual string BtnBphCuoShiCalcuate(string JsonObject)
        {
            DataRow FormData = JsonHelper.JsonToDataRow(JsonObject);
            try
            {
                // A blank or non-numeric ratio throws FormatException here, before any DB call is
                // made.
                decimal QiTaBiLi= Convert.ToDecimal(FormData[FieldQiTaBiLi].ToString());
                // The regional overrides keep this parse and swap in their own DB class for this
                // call.
                string QingDanCompareList = new DB_PingBiao_Tb_QingDanItem().GetBphCuoShiCalcuate(PingBiaoGuid, QiTaBiLi);
                return QingDanCompareList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 获取措施单位控制下浮
        /// </summary>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual string GetBphCuoShiRatio(string JsonObject)
        {
            try
            {
                string Result= new DB_PingBiao_Tb_QingDanItem().GetBphCuoShiRatio(PingBiaoGuid);
                return Result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 获取标段清单比较列表
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual DataView GetBphFenBuList(string JsonObject)
        {
            try
            {
                // The DataView is returned as GetQingDanCompareByBD builds it, with no sorting or
                // filtering applied here.
                DataView Result = new DB_PingBiao_Tb_QingDanItem().GetQingDanCompareByBD(PingBiaoGuid);
                return Result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 计算按报价单位与平均单位控制值相比
        /// </summary>
        /// <param name="JsonObject"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual string BtnBphFenBuCalcuate(string JsonObject)
        {
            DataRow FormData = JsonHelper.JsonToDataRow(JsonObject);
            try
            {
                // The same ratio parse as above, but the value feeds GetBphFenBuCalcuate, which
                // the regional subclasses do not override.
                decimal QiTaBiLi = Convert.ToDecimal(FormData[FieldQiTaBiLi].ToString());
                string QingDanCompareList = new DB_PingBiao_Tb_QingDanItem().GetBphFenBuCalcuate(PingBiaoGuid,QiTaBiLi);
                return QingDanCompareList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 获取价格严重不均单位控制下浮
        /// </summary>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual string GetBphFenBuRatio(string JsonObject)
        {
            try
            {
                // Returns the distribution control ratio string for the section unchanged.
                string Result = new DB_PingBiao_Tb_QingDanItem().GetBphFenBuRatio(PingBiaoGuid);
                return Result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 检查表的存在
        /// </summary>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual string TableCheck(string JsonObject)
        {
            try
            {
                // The string from CheckTableExist for the section GUID is passed back as is.
                string Result = new DB_PingBiao_Tb_QingDanItem().CheckTableExist(PingBiaoGuid);
                return Result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}
