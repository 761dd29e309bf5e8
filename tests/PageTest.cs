/*
 * Gives every test a fresh SQLite file built from the schema embedded beside IFactoryBase, with
 * section BD1 current, no region and empty 清标 values, and deletes the file on Dispose. The helpers
 * set the region and then create pages through GetObjectByJson, as the form engine does. Other
 * helpers seed rows with raw SQL and read stored per-section values. All of this state is static,
 * so tests in the assembly are run one at a time.
 */
using System;
using System.IO;
using Alvorio.FuZhu.PingBiao.Core.BaseDB;
using Alvorio.FuZhu.PingBiao.Core.DB;
using Alvorio.FuZhu.PingBiao.Core.DB.DBHelper;
using Alvorio.FuZhu.PingBiao.Core.Global;
using Alvorio.FuZhu.PingBiao.Core.IFactory;
using Alvorio.FuZhu.PingBiao.WebForm.PingBiao_Eco.BaoJiaFenXi;
using QBTool.Bizlogic.QingBiaoModel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BaoJiaFenXi.Tests
{
    /// <summary>
    /// Each test gets a new SQLite database made from the shipped schema, section BD1, and the
    /// pages as the form engine creates them: through GetObjectByJson for the current region.
    /// </summary>
    public abstract class PageTest : IDisposable
    {
        protected const string Section = "BD1";

        protected PageTest()
        {
            GlobalContent.DBType = DBCommon.ProviderType.Sqlite;
            // A new GUID-named path for each test keeps one test's rows out of the next.
            GlobalContent.DBPath = Path.Combine(Path.GetTempPath(), "bjfx-" + Guid.NewGuid().ToString("N") + ".db");
            GlobalContent.DiQu = "";
            GlobalContent.BiaoDuanGuid = Section;
            GlobalQingBiao.gPro.CityCode = "";
            GlobalQingBiao.gPro.ProjectType = "";
            // The list is static and outlives each test, so it is emptied here.
            GlobalQingBiao.gDate.listKzjBj_TbZj.Clear();
            using (Stream Schema = typeof(IFactoryBase).Assembly.GetManifestResourceStream("Schema.sql"))
            using (StreamReader Reader = new StreamReader(Schema))
            {
                Sql(Reader.ReadToEnd());
            }
        }

        public void Dispose()
        {
            File.Delete(GlobalContent.DBPath);
        }

        protected static void Sql(string Text, params object[] Values)
        {
            new DBOperateBase().ExecuteNonQuery(Text, Values);
        }

        protected static string Stored(string Name)
        {
            // Always reads section BD1, even after a test switches BiaoDuanGuid; other sections
            // are read with DB_PingBiao_BiaoDuan directly.
            return new DB_PingBiao_BiaoDuan().GetBiaoDuanExtValue(Section, Name);
        }

        protected static void Prices(params string[] List)
        {
            GlobalQingBiao.gDate.listKzjBj_TbZj.Clear();
            GlobalQingBiao.gDate.listKzjBj_TbZj.AddRange(List);
        }

        protected static TouBiaoJGBPHFX FX(string Region = "")
        {
            // The region must be set before GetObjectByJson, and it stays set for every later call
            // until it is changed.
            GlobalContent.DiQu = Region;
            // The cast holds for the base page or for any regional subclass of it.
            return (TouBiaoJGBPHFX)new TouBiaoJGBPHFX().GetObjectByJson("{}");
        }

        protected static TouBiaoJGBPHParam Param(string Region = "")
        {
            GlobalContent.DiQu = Region;
            return (TouBiaoJGBPHParam)new TouBiaoJGBPHParam().GetObjectByJson("{}");
        }

        protected static TouBiaoJBBPHPGResult Result(string Region = "")
        {
            GlobalContent.DiQu = Region;
            return (TouBiaoJBBPHPGResult)new TouBiaoJBBPHPGResult().GetObjectByJson("{}");
        }

        /// <summary>
        /// Three items of section BD1: 挖土方 (120 against 100), 混凝土 (95 against 100) and the
        /// measure item 安全文明施工 (10, measure fee 50, against 40).
        /// </summary>
        protected static void SeedItems()
        {
            // Rows chain by their keys. FenBu FB1 ties the section to QD01, and Tb rows tie FB1 to
            // items I1–I3. Tr rows hold each item's quote and measure fee, and StrDefined gives
            // G1–G3 their defined value and 0.1.
            Sql("INSERT INTO Tb_PingBiao_FB_FenBu VALUES ('FB1', @p0, 'QD01')", Section);
            Sql(@"INSERT INTO Tb_PingBiao_Sb_ProjectTree VALUES ('I1','G1','挖土方','分部分项','清单项目文件','QD01',0),
                ('I2','G2','混凝土','分部分项','清单项目文件','QD01',0), ('I3','G3','安全文明施工','措施项目费','清单项目文件','QD01',0)");
            Sql("INSERT INTO Tb_PingBiao_FB_Tb VALUES ('T1','FB1','I1',1), ('T2','FB1','I2',1), ('T3','FB1','I3',1)");
            Sql("INSERT INTO Tb_PingBiao_FB_Tr VALUES ('R1','T1',1,120,0), ('R2','T2',1,95,0), ('R3','T3',1,10,50)");
            Sql("INSERT INTO Tb_Sb_StrDefined VALUES ('G1','主清单',100,0.1,0,1), ('G2','主清单',100,0.1,0,1), ('G3','主清单',40,0.1,0,1)");
        }
    }
}
