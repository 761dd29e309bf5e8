using System.Collections.Generic;

namespace QBTool.Bizlogic.QingBiaoModel
{
    /// <summary>
    /// 清标全局值：完整程序中由清标部分填写，这里由宿主程序填写
    /// </summary>
    public class GlobalQingBiao
    {
        /// <summary>
        /// 项目
        /// </summary>
        public static ProjectInfo gPro = new ProjectInfo();

        /// <summary>
        /// 清标数据
        /// </summary>
        public static QingBiaoDate gDate = new QingBiaoDate();

        public class ProjectInfo
        {
            /// <summary>
            /// 城市编码
            /// </summary>
            public string CityCode = "";

            /// <summary>
            /// 项目类型
            /// </summary>
            public string ProjectType = "";
        }

        public class QingBiaoDate
        {
            /// <summary>
            /// 控制价（文本）
            /// </summary>
            public List<string> listKzjBj_TbZj = new List<string>();
        }
    }
}
