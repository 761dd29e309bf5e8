/*
 * Creates form pages for the current region. Given a base page type name, it swaps in the region's
 * subclass when GlobalContent.DiQu names one, and otherwise creates the base type. PingBiaoGuid
 * and BiaoDuanGUID both read GlobalContent.BiaoDuanGuid at the moment of each read.
 */
using System;
using Alvorio.FuZhu.PingBiao.Core.Global;

namespace Alvorio.FuZhu.PingBiao.Core.IFactory
{
    /// <summary>
    /// 页面工厂基类：按当前地区创建页面（地区子类 XNew，没有子类时用基类 X），
    /// 并给页面提供当前标段和表单字段名。
    /// </summary>
    public class IFactoryBase
    {
        /// <summary>
        /// 表单字段名：比较地区
        /// </summary>
        public const string FieldRatio = "Ratio";

        /// <summary>
        /// 表单字段名：控制比例
        /// </summary>
        public const string FieldQiTaBiLi = "QiTaBiLi";

        /// <summary>
        /// 表单字段名：高度占比
        /// </summary>
        public const string FieldBiLi = "BiLi";

        /// <summary>
        /// 当前标段
        /// </summary>
        public string PingBiaoGuid
        {
            get { return GlobalContent.BiaoDuanGuid; }
        }

        /// <summary>
        /// 当前标段（同 PingBiaoGuid）
        /// </summary>
        public string BiaoDuanGUID
        {
            get { return GlobalContent.BiaoDuanGuid; }
        }

        /// <summary>
        /// 工厂：Alvorio.FuZhu.PingBiao.WebForm.A.X 在地区 R 下创建 Alvorio.FuZhu.PingBiao.R.A.XNew，没有时创建 X
        /// </summary>
        /// <param name="JsonObject">XML文件Node节点的Json串</param>
        /// <param name="TypeFullName">页面基类全名</param>
        public object GetObjectByJsonBase(string JsonObject, string TypeFullName)
        {
            string WebFormName = "Alvorio.FuZhu.PingBiao.WebForm.";
            // Types are searched for only in the assembly that holds this class; a missing base
            // type throws.
            Type PageType = GetType().Assembly.GetType(TypeFullName, true);
            if (!string.IsNullOrEmpty(GlobalContent.DiQu) && TypeFullName.StartsWith(WebFormName))
            {
                // For example, DiQu DQHuBeiSheng turns
                // Alvorio.FuZhu.PingBiao.WebForm.PingBiao_Eco.BaoJiaFenXi.TouBiaoJGBPHFX into
                // Alvorio.FuZhu.PingBiao.DQHuBeiSheng.PingBiao_Eco.BaoJiaFenXi.TouBiaoJGBPHFXNew.
                string DiQuName = "Alvorio.FuZhu.PingBiao." + GlobalContent.DiQu + "." + TypeFullName.Substring(WebFormName.Length) + "New";
                Type DiQuType = GetType().Assembly.GetType(DiQuName);
                // A regional type that does not derive from the base type is ignored, so a cast of
                // the result to the base type holds.
                if (DiQuType != null && PageType.IsAssignableFrom(DiQuType))
                {
                    PageType = DiQuType;
                }
            }
            return Activator.CreateInstance(PageType);
        }
    }
}
