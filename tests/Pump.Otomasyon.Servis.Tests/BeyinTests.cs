using Xunit;

namespace Pump.Otomasyon.Servis.Tests
{
    public class BeyinTests : Ortak
    {
        [Fact]
        public void TabancaDizilimKodlari()
        {
            PetrolBeyin pb = new PetrolBeyin();
            Assert.Equal(new byte[] { 111, 1, 1, 1, 0, 0, 0 }, pb.BeyinTabancaSayisi(3, 3));
            Assert.Equal(new byte[] { 111, 8, 0, 0, 0, 0, 0 }, pb.BeyinTabancaSayisi(1, 8));
            Assert.Equal(new byte[] { 111, 3, 2, 3, 2, 0, 0 }, pb.BeyinTabancaSayisi(4, 10));
            Assert.Equal(new byte[] { 111, 2, 2, 0, 0, 0, 0 }, pb.BeyinTabancaSayisi(2, 4));
            Assert.Equal(new byte[] { 122, 2, 2, 2, 0, 0, 0 }, pb.BeyinTabancaSayisi(3, 7));
            Assert.Equal(new byte[] { 122, 6, 6, 0, 0, 0, 0 }, pb.BeyinTabancaSayisi(2, 12));
            Assert.Equal(new byte[] { 111, 1, 1, 1, 1, 1, 1 }, pb.BeyinTabancaSayisi(6, 6));
            Assert.Equal(new byte[] { 111, 2, 2, 2, 2, 2, 2 }, pb.BeyinTabancaSayisi(6, 12));
            Assert.Equal(121, pb.BeyinTabancaSayisi(4, 2)[0]);
            Assert.Equal(222, pb.BeyinTabancaSayisi(7, 8)[0]);
            Assert.Equal(222, pb.BeyinTabancaSayisi(2, 31)[0]);
        }
    }
}
