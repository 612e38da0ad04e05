/*
 * Holds the fields of one stock card and reads stock-card data. StokList returns the whole
 * StokKarti table, and StokListFromKey fetches one card through the StokBilgileriListele
 * procedure. Each instance gets its StokID from DataBaseConnection.GuidOlustur and its own
 * DataBaseConnection when constructed.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using Pump.Otomasyon.Data;

namespace Pump.Otomasyon.Servis
{
    public class Stok
    {
        DataBaseConnection DBLocal;
        public Stok()
        {
            // StokID keeps the value from GuidOlustur until a caller assigns another; DBLocal,
            // created next, serves both query methods.
            StokID = DataBaseConnection.GuidOlustur();
            DBLocal = new DataBaseConnection();
        }

        //Propetries


        public Guid StokID { get; set; }
        public Guid StokParentID { get; set; }
        public string StokKodu { get; set; }
        public string StokKisaAdi { get; set; }
        public string StokAdi1 { get; set; }
        public string StokAdi2 { get; set; }
        public decimal SiparisIhtiyacSeviyesi { get; set; }

        public string BirimAdi1 { get; set; }
        public string BirimAdi2 { get; set; }
        public string BirimAdi3 { get; set; }
        public decimal Birim2CarpanBolen { get; set; }
        public decimal Birim2Katsayi { get; set; }
        public decimal Birim3CarpanBolen { get; set; }
        public decimal Birim3Katsayi { get; set; }
        public int VarsayilanBirim { get; set; }
        public int SerbestMiktarGirisi { get; set; }
        public float AlisKdvOrani { get; set; }
        public float SatisKdvOrani { get; set; }
        public decimal AlisVadeSuresi { get; set; }
        public decimal SatisVadeSuresi { get; set; }
        public int FaturaAltiIskantoVarmi { get; set; }
        public int SatirIskantoVarmi { get; set; }
        public float IskantoOrani { get; set; }
        public int DovizID { get; set; }
        public float AlisOtvOrani { get; set; }
        public float SatisOtvOrani { get; set; }
        public string Aciklama1 { get; set; }
        public string Aciklama2 { get; set; }

        public DataTable StokList()
        {
            // select * returns whatever columns StokKarti has; the properties of this object are
            // not filled from it.
            DataTable dt = DBLocal.GetDataTable("select * from StokKarti");
            return dt;
        }

        public DataRow StokListFromKey(Guid ID)
        {
            // Returns the first row whose first column equals ID, or null when the procedure
            // yields no such row. The (Guid) cast requires that first column to hold a
            // uniqueidentifier.
            SqlParameter[] para = { DBLocal.CreateParameter("@StokID", SqlDbType.UniqueIdentifier, ID) };
            DataTable tb = DBLocal.GetDataTableByStoredProcedure("StokBilgileriListele", para);
            foreach (DataRow dr in tb.Rows)
                if ((Guid)dr.ItemArray[0] == ID)
                    return dr;
            return null;
        }
    }
}
