using Alvorio.FuZhu.PingBiao.WebForm.PingBiao_Eco.BaoJiaFenXi;
using Xunit;

namespace BaoJiaFenXi.Tests
{
    /// <summary>
    /// The start: the page factory hands back the region's subclass where it has one.
    /// </summary>
    public class FactoryTests : PageTest
    {
        [Fact]
        public void FactoryGivesTheRegionalSubclassOrElseTheBasePage()
        {
            Assert.IsType<Alvorio.FuZhu.PingBiao.DQHuBeiSheng.PingBiao_Eco.BaoJiaFenXi.TouBiaoJGBPHFXNew>(FX("DQHuBeiSheng"));
            Assert.IsType<Alvorio.FuZhu.PingBiao.DQMianYang.PingBiao_Eco.BaoJiaFenXi.TouBiaoJBBPHPGResultNew>(Result("DQMianYang"));
            Assert.IsType<TouBiaoJGBPHFX>(FX(""));
            Assert.IsType<TouBiaoJBBPHPGResult>(Result("DQHeNanS"));
            Assert.IsType<TouBiaoJGBPHParam>(Param("DQHuBeiSheng"));
        }
    }
}
