using System.Globalization;
using System.Threading;

namespace Pump.Otomasyon.Servis.Tests
{
    // Her test istasyon programi gibi tr-TR kulturunde calisir
    public abstract class Ortak
    {
        protected Ortak()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("tr-TR");
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("tr-TR");
        }
    }
}
