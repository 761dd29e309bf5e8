/*
 * Runs each region's pages, as the factory creates them from the region name, against tables
 * seeded for that region, and checks the returned and stored values. The measure checks differ by
 * region in which tables they read and in what they take off both sides before comparing the gap
 * with the form ratio. Several result pages compare against the first control price set through
 * Prices, or against the section's amounts in PingBiao_BiaoDuan. The seed helpers are shared
 * across tests, and each comment traces the expected number.
 */
using System;
using System.Data;
using Alvorio.FuZhu.PingBiao.Core.BaseDB;
using Alvorio.FuZhu.PingBiao.Core.Global;
using QBTool.Bizlogic.QingBiaoModel;
using Xunit;

namespace BaoJiaFenXi.Tests
{
    /// <summary>
    /// The regional pages, created by the factory for their region.
    /// </summary>
    public class RegionalPageTests : PageTest
    {
        /// <summary>
        /// The BD2 row must be ignored: with it, 1200 would lose 600 instead of 100.
        /// </summary>
        static void SeedUnitProjects()
        {
            // 投标函 1000 less 1001: 1200 - 100; unit projects DW1 (01 500, 02 400) and DW2 (01 300, 02 290).
            Sql(@"INSERT INTO Tb_PingBiao_DWGCHuiZongBG1 VALUES ('BD1','1000','00',1200), ('BD1','1001','00',100), ('BD2','1001','00',500),
                ('BD1','DW1','01',500), ('BD1','DW1','02',400), ('BD1','DW2','01',300), ('BD1','DW2','02',290)");
        }

        static void SeedQingDan()
        {
            // First bill: quote 1200, key 1000; unpriced labour: 100 on the bill, 40 on its item.
            Sql("INSERT INTO Tb_Gys VALUES ('G1')");
            Sql(@"INSERT INTO Tb_QingDan VALUES (1000,'Q1','BD1','G1',1200,'35',0,'材料费',0), (1001,'Q2','BD1','G1',0,'0',100,'人工费',0),
                (1002,'Q3','BD1','G1',0,'28',50,'人工费',0)");
            Sql(@"INSERT INTO Tb_QingDanItem (guid,BiaoDuanGuid,QingDanID,Danjia,BaojiaPingbiaoGYRZH,GuiGeXingHaoChengBenDanWei,IsIgnored)
                VALUES ('i1','BD1','Q1','35',0,'材料费',0), ('i2','BD1','Q2','0',40,'人工费',0)");
        }

        static void SeedFeeItems()
        {
            // tb_ExpenseRate raises Col6 by a percentage: n1 1000 + 10% = 1100, n2 500 + 20% =
            // 600, n9 200 + 50% = 300. These are the quote-side amounts of the NingXia, ShanDong
            // and SiChuan checks.
            Sql(@"INSERT INTO Tb_QingDanItem (guid,BiaoDuanGuid,Col2,COL3,Col6,Col8,Col9,Col11,Remark) VALUES
                ('n1','BD1','分布费','',1000,0,0,0,''), ('n2','BD1','分布费','',500,0,0,0,''),
                ('n3','BD1','','100000000',0,0,100,0,'系统费'), ('n4','BD1','','100000001',0,0,0,50,'系统费'),
                ('n5','BD1','','材料费',0,80,0,0,'系统材料费'), ('n6','BD1','','机械费',0,0,0,30,'系统机械费'),
                ('n7','BD1','','材料费',0,60,0,0,'办公生活用房'), ('n8','BD1','','机械费',0,0,0,20,'办公生活用房'),
                ('n9','BD1','其他','',200,0,0,0,'特殊工料机')");
            Sql("INSERT INTO tb_ExpenseRate VALUES ('n1',10), ('n2',20), ('n9',50)");
        }

        static void SeedRatioDice()
        {
            // 一: |0.9-1.2|/1.2 = 0.25, weight 80 as a percentage (否); 二: 0.5, weight 10; 三: no gap.
            Sql(@"INSERT INTO Tb_PingBiao_CommonRatioDice VALUES ('BD1','一','FenBu',80,0.9,1,1,1,1,1.2,'否'),
                ('BD1','二','CuoShi',10,0.5,1,1,1,1,1.0,'是'), ('BD1','三','FenBu',5,1.0,1,1,1,1,1.0,'')");
        }

        [Fact]
        public void GuangDongMeasureCheckTakesTheMinimumWhenItStraysFromTheAverage()
        {
            // Only WJHZ rows flagged '1' count, giving a minimum of 1000 and an average of 1500.
            // The QT row and the '0' row would change both.
            Sql(@"INSERT INTO tb_PingBiao_Tb_QingDanItem_GuangDong VALUES ('BD1','WJHZ','','1',1000), ('BD1','WJHZ','','1',1500),
                ('BD1','WJHZ','','1',2000), ('BD1','QT','','1',10), ('BD1','WJHZ','','0',10)");

            // |1500-1000|/1500 = 0.33 > 0.3
            Assert.Equal("1000", FX("DQGuangDong").BtnBphCuoShiCalcuate("{\"BphCuoShiBJRatio\":\"0.3\"}"));
            Assert.Equal("1000", Stored("GdpBaoJiaFenXiCSAfterJune"));
        }

        [Fact]
        public void Rules_RegionalItemTablesTakeTheProvisionalMinimumOffTheMinimumAndItsMaximumOffTheAverage()
        {
            // Each pair gives the region folder and the suffix of its item table; HeBei's suffix
            // is its folder name.
            string[][] Regions = { new[] { "DQGuangDong", "GuangDong" }, new[] { "DQGuangXiS", "GuangXi" }, new[] { "DQGuiZhouS", "GuiZhou" }, new[] { "DQHeBei", "DQHeBei" } };
            foreach (string[] Region in Regions)
            {
                // A section with no items has an average of 0: no deviation, result 0.
                GlobalContent.BiaoDuanGuid = "BD0";
                Assert.Equal("0", FX(Region[0]).BtnBphCuoShiCalcuate("{\"BphCuoShiBJRatio\":\"0.3\"}"));

                // min 100, avg 1000, provisional 400..600: (100-400) against (1000-600) is 1.75 off
                GlobalContent.BiaoDuanGuid = Section;
                Sql("INSERT INTO tb_PingBiao_Tb_QingDanItem_" + Region[1] + @" VALUES ('BD1','WJHZ','','1',100), ('BD1','WJHZ','','1',1900),
                    ('BD1','WJHZ','','1',2000), ('BD1','WJHZ','ZGGCS','1',400), ('BD1','WJHZ','ZGGCS','1',600)");
                // The average of all five rows is 5000 / 5 = 1000, and 400 and 600 are the ZGGCS
                // rows. |-300 - 400| / 400 = 1.75 exceeds 1.6, so the adjusted minimum -300 is
                // returned.
                Assert.Equal("-300", FX(Region[0]).BtnBphCuoShiCalcuate("{\"BphCuoShiBJRatio\":\"1.6\"}"));
            }
        }

        [Fact]
        public void HeNanMeasureCheckIsReadByTheBaseResultPage()
        {
            SeedUnitProjects();

            // 1200 - 100 against the 投标函 amount 1200 is 0.083 off
            Assert.Equal(0m, decimal.Parse(FX("DQHeNanS").BtnBphCuoShiCalcuate("{\"BphCuoShiBJRatio\":\"0.09\"}")));
            // 0.083 is under 0.09 but over 0.05, so only this call returns 1100 and stores it for
            // the result page.
            Assert.Equal(1100m, decimal.Parse(FX("DQHeNanS").BtnBphCuoShiCalcuate("{\"BphCuoShiBJRatio\":\"0.05\"}")));
            FX("DQHeNanS").BtnBphFenBuCalcuate("{\"QiTaBiLi\":\"0.1\"}");
            // 1100 means the distribution check, with nothing seeded for it, added 0 to the stored
            // measure result.
            Assert.Equal(1100m, decimal.Parse(Result("DQHeNanS").GetBphBJPrice("{}")));
        }

        [Fact]
        public void HuBeiWorksAUnitProjectAtATime()
        {
            SeedUnitProjects();
            // 2000 of these prices is the one the result page compares with.
            Prices("2000", "1800", "1600");

            Assert.Equal(0m, decimal.Parse(FX("DQHuBeiSheng").BtnBphCuoShiCalcuate("{\"BphCuoShiBJRatio\":\"0.09\"}")));
            Assert.Equal(1100m, decimal.Parse(FX("DQHuBeiSheng").BtnBphCuoShiCalcuate("{\"BphCuoShiBJRatio\":\"0.05\"}")));

            DataView List = FX("DQHuBeiSheng").GetBphFenBuList("{}");
            // The rows numbered 1000 and 1001 are not unit projects, so only DW1 and DW2 are
            // listed.
            Assert.Equal(2, List.Count);
            // DW1's row carries its 01 value 500 and its 02 value 400.
            Assert.Equal(new object[] { "400", "DW1", "500.0", "400.0" }, List.Table.Rows[0].ItemArray);

            // DW1: |500-400|/400 = 0.25 > 0.15; DW2: 10/290
            Assert.Equal(500m, decimal.Parse(FX("DQHuBeiSheng").BtnBphFenBuCalcuate("{\"BphFenBuBJRatio\":\"0.15\"}")));
            Assert.Equal("0.15", FX("DQHuBeiSheng").GetBphFenBuRatio("{}"));
            // The price is the distribution result 500 alone; the measure check's 1100 is not
            // added.
            Assert.Equal(500m, decimal.Parse(Result("DQHuBeiSheng").GetBphBJPrice("{}")));

            Result("DQHuBeiSheng").SetBphBJRatio("{}");
            Assert.Equal("2000", Result("DQHuBeiSheng").GetBphBJRatio("{}"));
            // 500 / 2000 = 0.25.
            Assert.Equal(0.25m, decimal.Parse(Stored("CompareBphRatio")));
        }

        [Fact]
        public void JiangSuAndHeiLongJiangTakeOffUnpricedLabour()
        {
            // Only Q2's unpriced 100 is taken off in JiangSu; Q3's 50 of labour is not.
            // |1100-900|/900 = 0.22 and |1160-960|/960 = 0.21 both exceed 0.1.
            SeedQingDan();

            // 1200 - 100 against key 1000 - 100; 1200 - 40 against 1000 - 40
            Assert.Equal("1100", FX("DQJiangSu").BtnBphCuoShiCalcuate("{\"QiTaBiLi\":\"0.1\"}"));
            // Each region reads its ratio from a different form field.
            Assert.Equal("1160", FX("HeiLongJiangS").BtnBphCuoShiCalcuate("{\"BjZfbCuoShiBJRatio\":\"0.1\"}"));
            Assert.Equal("1160", Stored("BphCuoShiSum"));
        }

        [Fact]
        public void NeiMengAndZheJiangKeepUnpricedLabour()
        {
            SeedQingDan();

            // |1200-1000|/1000 = 0.2 exceeds 0.1, so the full quote is kept.
            Assert.Equal("1200", FX("DQNeiMengS").BtnBphCuoShiCalcuate("{\"BjZfbCuoShiBJRatio\":\"0.1\"}"));
            Assert.Equal("1200", FX("DQZheJiangS").BtnBphCuoShiCalcuate("{\"BjZfbCuoShiBJRatio\":\"0.1\"}"));
            Assert.Equal("0.1", Stored("BphCuoShiBJRatio"));
        }

        [Fact]
        public void StatisticsMeasureCheckLessTheZeroStatistics()
        {
            // The numbers show which tables each region reads. JiangXi reads
            // QingDanTongJiZiFuChuan. LiaoNing reads Tb8_QingDanTongJi_ZiFuChuan less
            // QingDanItem_TongJiZeroZiFuChuan. ShanXi reads Tb6_QingDanTongJi less
            // QingDanItem_TongJiZero, the last two holding rows only for BD2 and BD3.
            Sql("INSERT INTO QingDanTongJiZiFuChuan VALUES ('BD1',900,30)");
            Sql("INSERT INTO Tb8_QingDanTongJi_ZiFuChuan VALUES ('BD1',1000,30)");
            Sql("INSERT INTO QingDanItem_TongJiZeroZiFuChuan VALUES ('BD1',100,5)");
            Sql("INSERT INTO Tb6_QingDanTongJi VALUES ('BD2',1000,30), ('BD3',100,5)");
            Sql("INSERT INTO QingDanItem_TongJiZero VALUES ('BD2',100,5), ('BD3',100,5)");

            // the average: 900 / 30
            Assert.Equal("30", FX("DQJiangXi").BtnBphCuoShiCalcuate("{\"QiTaBiLi\":\"0.2\"}"));
            Assert.Equal("30", Stored("ExtText20"));
            // (1000-100) / (30-5)
            Assert.Equal("36", FX("DQLiaoNing").BtnBphCuoShiCalcuate("{\"QiTaBiLi\":\"0.2\"}"));
            Assert.Equal("36", Stored("ExtText20"));
            GlobalContent.BiaoDuanGuid = "BD2";
            // ShanXi's BD2 gives (1000-100)/(30-5) = 36, stored under ExtText16 with the ratio
            // under ExtText12 of BD2, which Stored cannot read.
            Assert.Equal("36", FX("DQShanXiS").BtnBphCuoShiCalcuate("{\"QiTaBiLi\":\"0.2\"}"));
            Assert.Equal("36", new DB_PingBiao_BiaoDuan().GetBiaoDuanExtValue("BD2", "ExtText16"));
            Assert.Equal("0.2", new DB_PingBiao_BiaoDuan().GetBiaoDuanExtValue("BD2", "ExtText12"));
            // every item is a zero item: no count left, no average
            GlobalContent.BiaoDuanGuid = "BD3";
            // BD3's zero rows equal its totals, 100 and 5.
            Assert.Equal("0", FX("DQShanXiS").BtnBphCuoShiCalcuate("{\"QiTaBiLi\":\"0.2\"}"));
        }

        [Fact]
        public void MianYangListDistributionPriceAndRatio()
        {
            SeedRatioDice();
            Prices("2000", "1800", "1600");

            // All three rows are listed, covering both types.
            Assert.Equal(3, FX("DQMianYang").GetBphFenBuList("{}").Count);
            // 0.9 * 80 / 100 + 0.5 * 10
            Assert.Equal("5.72", FX("DQMianYang").BtnBphFenBuCalcuate("{\"BphFenBuBJRatio\":\"0.1\"}"));
            Assert.Equal("5.72", Result("DQMianYang").GetBphBJPrice("{}"));

            Result("DQMianYang").SetBphBJRatio("{}");
            Assert.Equal("2000", Stored("BphBaoJiaFenXiZBZJ"));
            // 5.72 / 2000 = 0.00286.
            Assert.Equal(0.00286m, decimal.Parse(Stored("BphBaoJiaFenXiAVGZJRatio")));
        }

        [Fact]
        public void NingXiaMeasureCheckPriceAndRatio()
        {
            SeedFeeItems();
            SeedItems();
            Prices("2000", "1800", "1600");

            // 1100 + 600 + 300 - 100 against 1000 + 500 + 200 - 50
            Assert.Equal("1900", FX("DQNingXia").BtnBphCuoShiCalcuate("{\"BphCuoShiBJRatio\":\"0.05\"}"));
            Assert.Equal("1900", Stored("ExtText5"));
            FX("DQNingXia").BtnBphFenBuCalcuate("{\"QiTaBiLi\":\"0.15\"}");
            // The price is the distribution result 14500 alone; the stored measure result 1900 is
            // not added.
            Assert.Equal("14500", Result("DQNingXia").GetBphBJPrice("{}"));

            Result("DQNingXia").SetBphBJRatio("{}");
            Assert.Equal("2000", Result("DQNingXia").GetBphBJRatio("{}"));
            Assert.Equal("1900", Stored("ExtText5"));
            // 14500 / 2000 = 7.25, and ExtText5 keeps 1900.
            Assert.Equal(7.25m, decimal.Parse(Stored("ExtText6")));
        }

        [Fact]
        public void ShanDongMeasureCheckOverDistributionFeeRows()
        {
            SeedFeeItems();

            // 1100 + 600 against 1000 + 500
            Assert.Equal("1700", FX("DQShanDongS").BtnBphCuoShiCalcuate("{\"BphCuoShiBJRatio\":\"0.1\"}"));
            Assert.Equal("1700", Stored("ExtText5"));
        }

        [Fact]
        public void SiChuanMeasureCheckPriceAndRatio()
        {
            SeedFeeItems();
            SeedItems();
            // As the later updates show, the four amounts are KongZhiJia, BiaoDi, ZuiGaoXianJia
            // and YuSuanJia, in that order. Here KongZhiJia is 0, so 5000 is used.
            Sql("INSERT INTO PingBiao_BiaoDuan VALUES ('BD1',0,5000,6000,0)");

            // 2000 - 60 against 1700 - 20
            Assert.Equal("1940", FX("DQSiChuanS").BtnBphCuoShiCalcuate("{\"BphCuoShiBJRatio\":\"0.05\",\"ProjectType\":\"OfficeLife\"}"));
            FX("DQSiChuanS").BtnBphFenBuCalcuate("{\"QiTaBiLi\":\"0.15\"}");
            Assert.Equal("14500", Result("DQSiChuanS").GetBphBJPrice("{}"));

            Result("DQSiChuanS").SetBphBJRatio("{}");
            Assert.Equal("5000", Result("DQSiChuanS").GetBphBJRatio("{}"));
            Assert.Equal("1940", Stored("ExtText5"));
            // 14500 / 5000 = 2.9.
            Assert.Equal(2.9m, decimal.Parse(Stored("ExtText6")));
        }

        /// <summary>
        /// Here the 80 and 30 are the 系统材料费 and 系统机械费 rows n5 (Col8) and n6 (Col11);
        /// |2220-1870|/1870 = 0.19 exceeds 0.05.
        /// </summary>
        [Fact]
        public void Branches_SiChuanOtherProjectTypesAddSpecialItemsAndTakeOffSystemCosts()
        {
            SeedFeeItems();
            // another section's special item does not count
            Sql("INSERT INTO Tb_QingDanItem (guid,BiaoDuanGuid,Col2,COL3,Col6,Col8,Col9,Col11,Remark) VALUES ('m9','BD2','其他','',5000,0,0,0,'特殊工料机')");
            Sql("INSERT INTO tb_ExpenseRate VALUES ('m9',50)");

            // 2000 + 300 - 80 against 1700 + 200 - 30
            Assert.Equal("2220", FX("DQSiChuanS").BtnBphCuoShiCalcuate("{\"BphCuoShiBJRatio\":\"0.05\",\"ProjectType\":\"Other\"}"));
        }

        [Fact]
        public void Branches_SiChuanReferencePriceIsTheFirstNonZeroElseOne()
        {
            Sql("INSERT INTO Tb_PingBiao_FB_FenBu VALUES ('FB1','BD1','QD01')");
            FX("DQSiChuanS").BtnBphFenBuCalcuate("{\"QiTaBiLi\":\"0.1\"}");
            Sql("INSERT INTO PingBiao_BiaoDuan VALUES ('BD1',4000,5000,6000,7000)");

            // Each step blanks the amount in use, and the next non-zero one is taken; NULL and 0
            // are both skipped.
            Result("DQSiChuanS").SetBphBJRatio("{}");
            Assert.Equal("4000", Stored("BphBJCompareRatio"));
            Sql("UPDATE PingBiao_BiaoDuan SET KongZhiJia = NULL");
            Result("DQSiChuanS").SetBphBJRatio("{}");
            Assert.Equal("5000", Stored("BphBJCompareRatio"));
            Sql("UPDATE PingBiao_BiaoDuan SET BiaoDi = 0");
            Result("DQSiChuanS").SetBphBJRatio("{}");
            Assert.Equal("6000", Stored("BphBJCompareRatio"));
            Sql("UPDATE PingBiao_BiaoDuan SET ZuiGaoXianJia = 0");
            Result("DQSiChuanS").SetBphBJRatio("{}");
            Assert.Equal("7000", Stored("BphBJCompareRatio"));
            Sql("UPDATE PingBiao_BiaoDuan SET YuSuanJia = 0");
            Result("DQSiChuanS").SetBphBJRatio("{}");
            // With none of the four amounts left, the reference falls back to 1.
            Assert.Equal("1", Stored("BphBJCompareRatio"));
        }

        [Fact]
        public void Branches_TwoControlPricesOrFewerStoreEmptyAndThrow()
        {
            Sql("INSERT INTO Tb_PingBiao_FB_FenBu VALUES ('FB1','BD1','QD01')");
            string[][] Cases =
            {
                new[] { "DQHuBeiSheng", "BphBJCompareRatio" },
                new[] { "DQMianYang", "BphBaoJiaFenXiZBZJ" },
                new[] { "DQNingXia", "BphBJCompareRatio" },
            };
            foreach (string[] Case in Cases)
            {
                // The JSON carries both ratio field names, because these regions read their ratio
                // from different fields.
                FX(Case[0]).BtnBphFenBuCalcuate("{\"BphFenBuBJRatio\":\"0.1\",\"QiTaBiLi\":\"0.1\"}");
                // Prices is set after the check and before each ratio call, and it replaces the
                // list each time.
                Prices("2000", "1800", "1600");
                Result(Case[0]).SetBphBJRatio("{}");
                Assert.Equal("2000", Stored(Case[1]));

                Prices("2000", "1800");
                // With two prices the call throws FormatException, yet the 2000 stored before is
                // emptied.
                Assert.Throws<FormatException>(() => Result(Case[0]).SetBphBJRatio("{}"));
                Assert.Equal("", Stored(Case[1]));
            }
        }

        [Fact]
        public void Branches_MianYangGuiZhouLaominKeepsFenBuRowsAndWeighsNoAsPercent()
        {
            SeedRatioDice();
            // This project type limits the list to FenBu rows, dropping the CuoShi row 二.
            GlobalQingBiao.gPro.ProjectType = "GuiZhouZhuJianLaomin";

            DataView List = FX("DQMianYang").GetBphFenBuList("{}");
            Assert.Equal(2, List.Count);
            Assert.All(new[] { List[0]["Type"], List[1]["Type"] }, Type => Assert.Equal("FenBu", Type));
            // only 一 differs: 0.9 * 80 / 100
            Assert.Equal("0.72", FX("DQMianYang").BtnBphFenBuCalcuate("{\"BphFenBuBJRatio\":\"0.1\"}"));
        }
    }
}
