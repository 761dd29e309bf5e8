/*
 * Runs the pages that the factory gives for an empty region against seeded BD1 rows, and checks
 * the numbers they return and store. Each check returns a result and also saves it with its ratio
 * per section, so later page objects, even of another page class, read the same values back. The
 * result page then adds the stored measure and distribution results and divides them by a
 * comparison base.
 */
using System;
using System.Data;
using Alvorio.FuZhu.PingBiao.WebForm.PingBiao_Eco.BaoJiaFenXi;
using QBTool.Bizlogic.QingBiaoModel;
using Xunit;

namespace BaoJiaFenXi.Tests
{
    /// <summary>
    /// The base pages, with no region.
    /// </summary>
    public class BasePageTests : PageTest
    {
        /// <summary>
        /// The two 999 rows, one with a 0 flag and one for section BD2, must be left out, or the
        /// expected 600 would change.
        /// </summary>
        static void SeedErrors()
        {
            // The sums less the 废标 row: CuoShiBDZ 1000 - 400 = 600, HQBJ 1500 - 100 = 1400.
            Sql(@"INSERT INTO Tb_PingBiao_Sz_Error VALUES ('BD1','计算错误',800,1000,1,1), ('BD1','漏项',200,500,1,1),
                ('BD1','废标',400,100,1,1), ('BD1','计算错误',999,999,0,1), ('BD2','计算错误',999,999,1,1)");
        }

        [Fact]
        public void MeasureCheckStoresRatioAndResultThatThePagesReadBack()
        {
            SeedErrors();

            // |1400 - 600| / 1400 = 0.57 > 0.5
            Assert.Equal("600", FX().BtnBphCuoShiCalcuate("{\"QiTaBiLi\":\"0.5\"}"));

            // Page objects share no instance state, so these reads come from the values the check
            // stored.
            Assert.Equal("0.5", FX().GetBphCuoShiRatio("{}"));
            Assert.Equal("0.5", Param().GetBphCuoShiRatio("{}"));
            Assert.Equal("600", Param().GetBphCuoShiCalcuate("{}"));
        }

        [Fact]
        public void ComparisonListSumsMeasureFeeForMeasureItems()
        {
            SeedItems();

            // The list includes measure items too, and for 安全文明施工 it shows the measure fee 50
            // rather than the quote 10.
            DataView List = FX().GetBphFenBuList("{}");

            Assert.Equal(3, List.Count);
            // Sorting by name makes the asserted order independent of the query's row order.
            List.Sort = "Name";
            Assert.Equal(new object[] { "安全文明施工", 50.0, 40.0, 0.1 }, List[0].Row.ItemArray);
            Assert.Equal(new object[] { "挖土方", 120.0, 100.0, 0.1 }, List[1].Row.ItemArray);
        }

        [Fact]
        public void DistributionCheckStoresRatioAndResultThatThePagesReadBack()
        {
            // Here 安全文明施工 is checked on its quote 10, not on the fee 50 that the list shows. 混凝土
            // (|95-100|/100 = 0.05) stays under 0.15.
            SeedItems();
            // An item with no defined quantity (gcl NULL) is skipped.
            Sql("INSERT INTO Tb_PingBiao_Sb_ProjectTree VALUES ('I4','G4','无定义','分部分项','清单项目文件','QD01',0)");
            Sql("INSERT INTO Tb_PingBiao_FB_Tb VALUES ('T4','FB1','I4',1)");
            Sql("INSERT INTO Tb_PingBiao_FB_Tr VALUES ('R4','T4',1,70,0)");

            // 挖土方 |120-100|/100 = 0.2 and 安全文明施工 |10-40|/40 = 0.75 exceed 0.15: 120*120 + 10*10
            Assert.Equal("14500", FX().BtnBphFenBuCalcuate("{\"QiTaBiLi\":\"0.15\"}"));

            Assert.Equal("0.15", FX().GetBphFenBuRatio("{}"));
            Assert.Equal("0.15", Param().GetBphFenBuRatio("{}"));
            Assert.Equal("14500", Param().GetBphFenBuCalcuate("{}"));
        }

        [Fact]
        public void TableCheckCreatesTheSectionTableOnceAndThenFindsIt()
        {
            // Each test has a new database, so the first call must create the table and answer
            // "0"; the second call finds it.
            Assert.Equal("0", FX().TableCheck("{}"));
            Assert.Equal("1", FX().TableCheck("{}"));
        }

        [Fact]
        public void HeightPercentSavedOnTheParameterPageIsReadOnBothPages()
        {
            Param().SetBphBJTotalHeightPercent("{\"BiLi\":\"0.35\"}");

            Assert.Equal("0.35", Param().GetBphBJTotalHeightPercent("{}"));
            // The result page reads the value that the parameter page saved.
            Assert.Equal("0.35", Result().GetBphBJTotalHeightPercent("{}"));
        }

        [Fact]
        public void ResultPriceAddsMeasureAndDistributionResults()
        {
            SeedErrors();
            SeedItems();
            FX().BtnBphCuoShiCalcuate("{\"QiTaBiLi\":\"0.5\"}");
            FX().BtnBphFenBuCalcuate("{\"QiTaBiLi\":\"0.15\"}");

            // 600 from the measure check plus 14500 from the distribution check.
            Assert.Equal("15100", Result().GetBphBJPrice("{}"));
        }

        [Fact]
        public void ResultRatioDividesBothResultsByTheComparisonBase()
        {
            SeedErrors();
            SeedItems();
            // Only the flagged row counts as the base, giving 20000 rather than 25000.
            Sql("INSERT INTO Tb_PingBiao_FB_FB VALUES ('BD1',20000,1), ('BD1',5000,0)");
            FX().BtnBphCuoShiCalcuate("{\"QiTaBiLi\":\"0.5\"}");
            FX().BtnBphFenBuCalcuate("{\"QiTaBiLi\":\"0.15\"}");

            Result().SetBphBJRatio("{\"Ratio\":\"西安\"}");

            Assert.Equal("20000", Result().GetBphBJRatio("{}"));
            // 15100 / 20000 = 0.755.
            Assert.Equal(0.755m, decimal.Parse(Stored("PercentFenBuToBJ")));
        }

        [Fact]
        public void Rules_GapEqualToTheRatioAddsNothing()
        {
            Sql("INSERT INTO Tb_PingBiao_Sz_Error VALUES ('BD1','计算错误',800,1000,1,1)");
            SeedItems();

            // |1000-800|/1000 = 0.2 equals the ratio, and only a larger gap adds the value.
            Assert.Equal("0", FX().BtnBphCuoShiCalcuate("{\"QiTaBiLi\":\"0.2\"}"));
            // 挖土方 is exactly 0.2 off; only 安全文明施工 counts.
            Assert.Equal("100", FX().BtnBphFenBuCalcuate("{\"QiTaBiLi\":\"0.2\"}"));
        }

        [Fact]
        public void Rules_ComparisonBaseIsTheFirstNonEmptySumInBothAreasAndWithoutOneTheRatioIsNotCalculated()
        {
            Sql("INSERT INTO Tb_PingBiao_Sz_Error VALUES ('BD1','计算错误',800,1000,1,1)");
            FX().BtnBphCuoShiCalcuate("{\"QiTaBiLi\":\"0.1\"}");
            Sql("INSERT INTO Tb_PingBiao_FB_FenBu VALUES ('FB1','BD1','QD01')");
            FX().BtnBphFenBuCalcuate("{\"QiTaBiLi\":\"0.1\"}");

            // No base table has rows yet, so both the returned value and the stored value are 未计算.
            Result().SetBphBJRatio("{\"Ratio\":\"其他地区\"}");
            Assert.Equal("未计算", Result().GetBphBJRatio("{}"));
            Assert.Equal("未计算", Stored("PercentFenBuToBJ"));

            Sql("INSERT INTO Tb_PingBiao_Bph_FenBu VALUES ('BD1',4000,'清单项缺漏',1), ('BD1',1000,'其他',1)");

            foreach (string Area in new[] { "天津滨海新区", "其他地区" })
            {
                Result().SetBphBJRatio("{\"Ratio\":\"" + Area + "\"}");
                Assert.Equal("5000", Result().GetBphBJRatio("{}"));
                // 0.16 = 800 / 5000. The measure check stored 800, and the distribution check,
                // with no items, added nothing.
                Assert.Equal(0.16m, decimal.Parse(Stored("PercentFenBuToBJ")));
            }

            // Once Bph_CuoShi has a row, 天津滨海新区 takes its 2000 ahead of the Bph_FenBu sum.
            Sql("INSERT INTO Tb_PingBiao_Bph_CuoShi VALUES ('BD1',2000,1)");
            Result().SetBphBJRatio("{\"Ratio\":\"天津滨海新区\"}");
            Assert.Equal("2000", Result().GetBphBJRatio("{}"));

            // An FB_FB sum of 0 still counts as a base and takes precedence, but no division by it
            // is made, so the percent is 未计算.
            Sql("INSERT INTO Tb_PingBiao_FB_FB VALUES ('BD1',0,1)");
            Result().SetBphBJRatio("{\"Ratio\":\"天津滨海新区\"}");
            Assert.Equal("0", Result().GetBphBJRatio("{}"));
            Assert.Equal("未计算", Stored("PercentFenBuToBJ"));
        }

        [Fact]
        public void Rules_XiAnHousingListIsSortedByQuote()
        {
            SeedItems();
            // Only with both this city code and this project type is the list sorted by quote: 50,
            // 95, 120.
            GlobalQingBiao.gPro.CityCode = "454501";
            GlobalQingBiao.gPro.ProjectType = "西安市房建项目";

            DataView List = FX().GetBphFenBuList("{}");

            Assert.Equal(new object[] { 50.0, 95.0, 120.0 }, new object[] { List[0]["BJ"], List[1]["BJ"], List[2]["BJ"] });
        }

        [Fact]
        public void Errors_EmptyRatioFieldThrowsBeforeAnythingIsStored()
        {
            Sql("INSERT INTO Tb_PingBiao_Sz_Error VALUES ('BD1','计算错误',800,1000,1,1)");

            Assert.Throws<FormatException>(() => FX().BtnBphCuoShiCalcuate("{\"QiTaBiLi\":\"\"}"));
            Assert.Throws<FormatException>(() => Param().SetBphBJTotalHeightPercent("{\"BiLi\":\"\"}"));
            // The failed calls stored nothing, so the readers get "" for the unset values.
            Assert.Equal("", FX().GetBphCuoShiRatio("{}"));
            Assert.Equal("", Param().GetBphBJTotalHeightPercent("{}"));
        }
    }
}
