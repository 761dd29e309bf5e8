namespace Alvorio.FuZhu.PingBiao.Core.Global
{
    /// <summary>
    /// 常量
    /// </summary>
    public class ConstVar
    {
        /// <summary>
        /// 投标函大写（单位工程汇总表中的编号）
        /// </summary>
        public const string BDanWeiGC = "1000";

        /// <summary>
        /// 投标函暂时数
        /// </summary>
        public const string BDanWeiGCZS = "1001";

        /// <summary>
        /// 投标函暂时数修改
        /// </summary>
        public const string BDanWeiGCZSXiuGai = "1002";

        /// <summary>
        /// 单位工程编号列
        /// </summary>
        public const string BDanWeiGCColumnName = "DanWeiGCNO";

        /// <summary>
        /// 非单位工程的编号（SQL in 列表）
        /// </summary>
        public const string DanWeiGC = "'" + BDanWeiGC + "','" + BDanWeiGCZS + "','" + BDanWeiGCZSXiuGai + "'";

        /// <summary>
        /// 分部金额
        /// </summary>
        public const string BDFenBu = "FenBu";

        /// <summary>
        /// 分部合计
        /// </summary>
        public const string BDFenBuHJ = "FenBuHJ";
    }
}
