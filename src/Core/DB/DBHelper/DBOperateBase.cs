/*
 * Runs SQL against the database named by the GlobalContent statics, opening a new connection for
 * every call and disposing it with the command when the call returns. Each public method builds
 * its command through CreateCommand, which binds the arguments as positional parameters so SQL
 * text and values stay apart. Changing DBPath or DBType between calls switches databases with no
 * other step.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SQLite;
using Alvorio.FuZhu.PingBiao.Core.Global;

namespace Alvorio.FuZhu.PingBiao.Core.DB.DBHelper
{
    /// <summary>
    /// 数据库操作：SQLite 用 System.Data.SQLite，Access2007 用 OleDb（只在 Windows 上可用）
    /// </summary>
    public class DBOperateBase
    {
        /// <summary>
        /// 按 GlobalContent 打开当前数据库
        /// </summary>
        DbConnection OpenConnection()
        {
            DbConnection Conn;
            if (GlobalContent.DBType == DBCommon.ProviderType.Access2007)
            {
                Conn = new OleDbConnection("Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + GlobalContent.DBPath);
            }
            else
            {
                Conn = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = GlobalContent.DBPath }.ConnectionString);
            }
            Conn.Open();
            return Conn;
        }

        /// <summary>
        /// 执行SQL，带参数（值按顺序对应 @p0、@p1…）
        /// </summary>
        public int ExecuteNonQuery(string strSql, params object[] Values)
        {
            using (DbConnection Conn = OpenConnection())
            using (DbCommand Cmd = CreateCommand(Conn, strSql, Values))
            {
                return Cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 查询，返回 DataView
        /// </summary>
        public DataView ExecuteDataView(string strSql, params object[] Values)
        {
            using (DbConnection Conn = OpenConnection())
            using (DbCommand Cmd = CreateCommand(Conn, strSql, Values))
            {
                // The adapter has to match the command's provider, because each adapter type takes
                // only its own command type.
                DbDataAdapter Adapter = Cmd is OleDbCommand ? new OleDbDataAdapter((OleDbCommand)Cmd) : new SQLiteDataAdapter((SQLiteCommand)Cmd);
                DataTable dt = new DataTable();
                Adapter.Fill(dt);
                // The table is filled before the connection closes, so the returned view stays
                // readable after disposal.
                return dt.DefaultView;
            }
        }

        /// <summary>
        /// 查询第一行第一列，没有行或为 NULL 时返回 ""
        /// </summary>
        public string ExecuteToString(string strSql, params object[] Values)
        {
            using (DbConnection Conn = OpenConnection())
            using (DbCommand Cmd = CreateCommand(Conn, strSql, Values))
            {
                object Value = Cmd.ExecuteScalar();
                // ExecuteScalar gives null when there is no row and DBNull for a NULL value; both
                // become "".
                return Value == null || Value == DBNull.Value ? "" : Value.ToString();
            }
        }

        DbCommand CreateCommand(DbConnection Conn, string strSql, object[] Values)
        {
            DbCommand Cmd = Conn.CreateCommand();
            Cmd.CommandText = strSql;
            for (int i = 0; i < Values.Length; i++)
            {
                DbParameter Param = Cmd.CreateParameter();
                // Names follow argument order, so the third value binds to @p2 and the SQL must
                // use these names.
                Param.ParameterName = "@p" + i;
                // A null argument is bound as DBNull, so it reaches the database as SQL NULL.
                Param.Value = Values[i] ?? DBNull.Value;
                Cmd.Parameters.Add(Param);
            }
            return Cmd;
        }
    }
}
