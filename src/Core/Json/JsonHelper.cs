/*
 * Turns one flat JSON object into a single-row DataTable with a string column per property, so
 * form fields can be read by name. A null property leaves its cell DBNull, and a nested value is
 * stored as its JSON text. Asking the row for an absent column throws.
 */
using System.Data;
using Newtonsoft.Json.Linq;

namespace Alvorio.FuZhu.PingBiao.Core.Json
{
    /// <summary>
    /// 表单JSON转换
    /// </summary>
    public class JsonHelper
    {
        /// <summary>
        /// 把JSON对象转成一行：每个属性一列（文本），没有的字段取值时抛出异常
        /// </summary>
        public static DataRow JsonToDataRow(string JsonObject)
        {
            JObject Obj = JObject.Parse(JsonObject);
            DataTable dt = new DataTable();
            foreach (JProperty Prop in Obj.Properties())
            {
                dt.Columns.Add(Prop.Name, typeof(string));
            }
            DataRow dr = dt.NewRow();
            foreach (JProperty Prop in Obj.Properties())
            {
                if (Prop.Value.Type != JTokenType.Null)
                {
                    dr[Prop.Name] = Prop.Value.ToString();
                }
            }
            dt.Rows.Add(dr);
            return dr;
        }
    }
}
