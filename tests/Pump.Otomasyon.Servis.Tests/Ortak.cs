using System.Globalization;
using System.Threading;
using Xunit;

// Every test shares the stand-in's one database and the station's open shift: run them one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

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
