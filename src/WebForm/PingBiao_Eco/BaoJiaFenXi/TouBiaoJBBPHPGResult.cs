/*
 * Serves the quote-score result component by delegating to DB_PingBiao_Tb_QingDanItem. Each
 * component method creates a new instance and passes the inherited PingBiaoGuid; it returns the
 * string that comes back or, in SetBphBJRatio, forwards a form value. GetObjectByJson hands the
 * JSON and this class's full name to GetObjectByJsonBase. GetBphBJPrice adds the measure and
 * distribution quotes into one total. All component methods are virtual, but GetObjectByJson is
 * not.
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
	//投标函价格评估砍标-报价得分结果父类
    public class TouBiaoJBBPHPGResult:IFactoryBase
	{
        /// <summary>
        /// 从XML中获取JSON（投标函价格评估砍标-报价得分结果父类）
        /// </summary>
        /// <param name="JsonObject">XML文件Node节点的Json串</param>
        /// <returns>DataRow业务类</returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public object GetObjectByJson(string JsonObject)
		{
            //委托实现
            object o = this.GetObjectByJsonBase(JsonObject, MethodBase.GetCurrentMethod().DeclaringType.FullName);
			// DeclaringType names the class that declares GetObjectByJson, so a derived instance
			// still passes this class's full name. NoInlining keeps GetCurrentMethod reporting
			// this method and not a caller.
			return o;
		}

        #region 组件方法集
        /// <summary>
        /// 响应顺序0主方法（报价清单高度调整系数）
        /// </summary>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual string GetBphBJTotalHeightPercent(string JsonObject)
        {
            try
            {
                DB_PingBiao_Tb_QingDanItem DbQingDanItem = new DB_PingBiao_Tb_QingDanItem();
                // The height adjustment value is returned exactly as the DB class formats it, with
                // no parsing here.
                string Result= DbQingDanItem.GetBphBJTotalHeightPercent(PingBiaoGuid);
                return Result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            
        }

        /// <summary>
        /// 措施报价与分布报价合计-主方法
        /// </summary>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual string GetBphBJPrice(string JsonObject)
        {
            try
            {
                DB_PingBiao_Tb_QingDanItem DbQingDanItem = new DB_PingBiao_Tb_QingDanItem();
                //查询参数
                string CuoShiPrice = DbQingDanItem.GetBphCuoShiBJ(PingBiaoGuid);
                string FenBuPrice = DbQingDanItem.GetBphFenBuBJ(PingBiaoGuid);

                // Convert.ToDecimal(string) gives 0 for null but throws on "" or non-numeric text.
                // For example, "120.5" and "79.5" add up to 200.0, which is returned through
                // decimal.ToString in the current culture.
                decimal BphAll = Convert.ToDecimal(CuoShiPrice)+Convert.ToDecimal(FenBuPrice);
                return BphAll.ToString();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 响应顺序(快捷设置)-设置报价评估方式-报价清单快捷设置系数-主方法
        /// </summary>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void SetBphBJRatio(string JsonObject)
        {
            // JsonToDataRow runs outside the try, but its exceptions reach the caller either way,
            // because the catch only rethrows.
            DataRow FormData = JsonHelper.JsonToDataRow(JsonObject);
            try
            {
                //参数获取
                string BphBJ = FormData[FieldRatio].ToString();

                DB_PingBiao_Tb_QingDanItem DbQingDanItem = new DB_PingBiao_Tb_QingDanItem();
                // The ratio is forwarded as the raw field string with no conversion, so no format
                // error can arise inside this method.
                DbQingDanItem.SetBphBJCompareRatio(PingBiaoGuid, BphBJ);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 响应顺序(快捷设置)-获取报价评估系数
        /// </summary>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual string GetBphBJRatio(string JsonObject)
        {
            try
            {
                DB_PingBiao_Tb_QingDanItem DbQingDanItem = new DB_PingBiao_Tb_QingDanItem();
                // Returns the comparison ratio string for the section as the DB class gives it.
                string Result= DbQingDanItem.GetBphBJCompareRatio(PingBiaoGuid);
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
