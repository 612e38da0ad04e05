/*
 * Holds one fuel's fields as plain properties and lists the active fuels from the yakit table. The
 * two parts are independent: callers set and read the properties, and aktifYakitlar does not use
 * them.
 */
using System;
using System.Data;
using Pump.Otomasyon.Data;

namespace Pump.Otomasyon.Servis
{
    public class Yakitlar
    {
        /// <summary>
        /// Stays null until aktifYakitlar runs, which creates a new connection on each call.
        /// </summary>
        private DataBaseConnection DBLocal;
        private Guid _yakitID;
        private string _yakitAdi;
        private string _yakitAdi2;
        private int _yakitKodu;
        private decimal _yakitBirimFiyati;
        private bool _yakitDurum;
                        

        public Yakitlar() { }
        public bool YakitDurum
        {
            get { return _yakitDurum; }
            set { _yakitDurum = value; }
        }
     

        public Guid YakitID
        {
            get { return _yakitID; }
            set { _yakitID = value; }
        }
        public string YakitAdi
        {
            get { return _yakitAdi; }
            set { _yakitAdi = value; }
        }
        public string YakitAdi2
        {
            get { return _yakitAdi2; }
            set { _yakitAdi2 = value; }
        }
         public int YakitKodu
        {
            get { return _yakitKodu; }
            set { _yakitKodu = value; }
        }
        public decimal YakitBirimFiyati
        {
            get { return _yakitBirimFiyati; }
            set { _yakitBirimFiyati = value; }
        }

         public DataTable aktifYakitlar()
         {
             DBLocal = new DataBaseConnection();
             // Returns every column of the rows whose yakitdurum is 1, in the table's own column
             // order.
             return DBLocal.GetDataTable("select * from yakit where yakitdurum=1");
         }

    }
}
