// 示例宿主：只做表单引擎的那一部分。打开数据库（文件不存在时按 Schema.sql 新建），
// 设置地区、标段和清标值，经 GetObjectByJson 创建页面，按名称调用方法并打印返回值。
//
// dotnet run --project example -- [--city CODE] [--project-type TYPE] [--prices P1,P2,...]
//     DATABASE REGION SECTION PAGE METHOD [FORM-JSON]
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using Alvorio.FuZhu.PingBiao.Core.DB;
using Alvorio.FuZhu.PingBiao.Core.DB.DBHelper;
using Alvorio.FuZhu.PingBiao.Core.Global;
using Alvorio.FuZhu.PingBiao.Core.IFactory;
using QBTool.Bizlogic.QingBiaoModel;

List<string> Args = new List<string>(args);
// Options come first, each followed by one value; parsing stops at the first word not starting
// with "--" or when only one word is left, so a trailing option with no value is treated as a
// positional argument.
while (Args.Count > 1 && Args[0].StartsWith("--"))
{
    string Option = Args[0];
    string Value = Args[1];
    Args.RemoveRange(0, 2);
    if (Option == "--city") GlobalQingBiao.gPro.CityCode = Value;
    else if (Option == "--project-type") GlobalQingBiao.gPro.ProjectType = Value;
    else if (Option == "--prices") GlobalQingBiao.gDate.listKzjBj_TbZj.AddRange(Value.Split(','));
    else return Usage("unknown option " + Option);
}
// Five positional words are required: database, region, section, page and method. A sixth is the
// form JSON; without it "{}" is used.
if (Args.Count < 5 || Args.Count > 6)
{
    return Usage("wrong number of arguments");
}

GlobalContent.DBType = DBCommon.ProviderType.Sqlite;
GlobalContent.DBPath = Args[0];
// "-" selects the empty region, so the factory creates base pages.
GlobalContent.DiQu = Args[1] == "-" ? "" : Args[1];
GlobalContent.BiaoDuanGuid = Args[2];
string Json = Args.Count > 5 ? Args[5] : "{}";

// The schema runs only when the file is missing; an existing database is opened as it is.
if (!File.Exists(GlobalContent.DBPath))
{
    using (Stream Schema = typeof(IFactoryBase).Assembly.GetManifestResourceStream("Schema.sql"))
    using (StreamReader Reader = new StreamReader(Schema))
    {
        new DBOperateBase().ExecuteNonQuery(Reader.ReadToEnd());
    }
}

try
{
    // The page name is looked up only in the BaoJiaFenXi namespace of that assembly; an unknown
    // name throws and the run ends with exit code 1.
    Type PageType = typeof(IFactoryBase).Assembly.GetType("Alvorio.FuZhu.PingBiao.WebForm.PingBiao_Eco.BaoJiaFenXi." + Args[3], true);
    object Factory = Activator.CreateInstance(PageType);
    // The same JSON both creates the page and is passed to the method. For a region, the page
    // returned may be a subclass of PageType.
    object Page = PageType.GetMethod("GetObjectByJson").Invoke(Factory, new object[] { Json });
    MethodInfo Method = Page.GetType().GetMethod(Args[4], new Type[] { typeof(string) });
    if (Method == null)
    {
        return Usage(Args[3] + " has no method " + Args[4]);
    }
    object Result = Method.Invoke(Page, new object[] { Json });
    if (Result is DataView View)
    {
        List<string> Names = new List<string>();
        foreach (DataColumn Column in View.Table.Columns) Names.Add(Column.ColumnName);
        Console.WriteLine(string.Join("\t", Names));
        foreach (DataRowView Row in View) Console.WriteLine(string.Join("\t", Row.Row.ItemArray));
    }
    else if (Result != null)
    {
        Console.WriteLine(Result);
    }
    return 0;
}
catch (Exception ex)
{
    // Reflection wraps the method's own exception in TargetInvocationException, so the inner one
    // is printed.
    Exception Inner = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
    Console.Error.WriteLine(Inner.GetType().Name + ": " + Inner.Message);
    return 1;
}

static int Usage(string Why)
{
    Console.Error.WriteLine(Why);
    Console.Error.WriteLine("usage: [--city CODE] [--project-type TYPE] [--prices P1,P2,...] DATABASE REGION SECTION PAGE METHOD [FORM-JSON]");
    return 2;
}
