/*
 * Reads, inserts, updates and deletes card reader rows in the KartOkuyucu table, each through a
 * DataBaseConnection created in the constructor. Instances carry one reader's address, type and
 * port and are passed into the save and update methods. Methods that take an id as a string parse
 * it as a Guid first and do nothing when parsing fails.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Pump.Otomasyon.Data;

namespace Pump.Otomasyon.Servis
{
    public class PetrolKartOkuyucu
    {
        DataBaseConnection DBLocal;
        public PetrolKartOkuyucu()
        {
            DBLocal = new DataBaseConnection();
        }
        public Guid KartOkuyucuID { get; set; }
        public int Adres { get; set; }
        public int Tip { get; set; }
        public Guid PortID { get; set; }
        /// <summary>
        /// Returns the raw rows ordered by Adres, with Tip still numeric and PortID unresolved.
        /// </summary>
        public DataTable KartOkuyucuGetir()
        {
            return DBLocal.MyReader("SELECT KartOkuyucuID,Adres,Tip,PortID from KartOkuyucu Order By Adres");
        }
        public int KartOkuyucuKaydet(PetrolKartOkuyucu k)
        {
            int result = 0;
            SqlParameter[] param = { 
                                    DBLocal.CreateParameter("@Adres",SqlDbType.Int,k.Adres),
                                   DBLocal.CreateParameter("@Tip",SqlDbType.Int,k.Tip),
                                   DBLocal.CreateParameter("@PortID",SqlDbType.UniqueIdentifier,k.PortID)};
            // KartOkuyucuID is not supplied, so its value is left to the table definition. The row
            // count from SQLCalistir is returned as is.
            result = DBLocal.SQLCalistir("Insert into KartOkuyucu (Adres,Tip,PortID) values(@Adres,@Tip,@PortID)", param);
            return result;
        }
        public int KartOkuyucuGuncelle(PetrolKartOkuyucu k)
        {
            int result = 0;
            SqlParameter[] param = { 
                                DBLocal.CreateParameter("@KartOkuyucuID",SqlDbType.UniqueIdentifier,k.KartOkuyucuID),
                                    DBLocal.CreateParameter("@Adres",SqlDbType.Int,k.Adres),
                                   DBLocal.CreateParameter("@Tip",SqlDbType.Int,k.Tip),
                                   DBLocal.CreateParameter("@PortID",SqlDbType.UniqueIdentifier,k.PortID)};
            // Rewrites all three fields of the row matching KartOkuyucuID. A result of 0 means no
            // row had that id.
            result = DBLocal.SQLCalistir("Update KartOkuyucu set Adres=@Adres,Tip=@Tip,PortID=@PortID where KartOkuyucuID=@KartOkuyucuID", param);
            return result;
        }
        public bool KartOkuyucuKontrol(string kartokuyucuid)
        {
            Guid kartOkuyucuGuid;
            // Text that is not a valid Guid returns false without querying, so only parsed Guid
            // text reaches the SQL string.
            if (!Guid.TryParse(kartokuyucuid, out kartOkuyucuGuid)) return false;
            DataTable dt = DBLocal.GetDataTable("Select Adres from KartOkuyucu where KartOkuyucuID='" + kartOkuyucuGuid + "'");

            // Any matching row means the reader exists.
            if (dt.Rows.Count > 0) return true;
            else
                return false;
        }
        public void KartOkuyucuSil(string id)
        {
            Guid kartOkuyucuGuid;
            // Invalid id text returns silently with nothing deleted and no error.
            if (!Guid.TryParse(id, out kartOkuyucuGuid)) return;
            DBLocal.MyScalar("Delete from KartOkuyucu where KartOkuyucuID='" + kartOkuyucuGuid + "'");
        }

        public DataTable KartOkuyucuListesiGetir()
        {
            // Translates Tip codes 1 to 7 into display names, and any other code gives a NULL
            // Tipi. The left join keeps readers whose PortID matches no port, with a NULL Port
            // column.
            return DBLocal.MyReader("SELECT K.Adres,case K.Tip when 1 then 'Orbus Reader'  when 2 then 'ARFID10 Reader'  when 3 then 'RFID Reader'  when 4 then 'RFID Reader 2'  when 5 then 'Ely Reader'  when 6 then 'Tuva Reader'  when 7 then 'Tuva Reader 13.56' end as Tipi,P.PortAdi as Port  from KartOkuyucu K Left Join Port P on K.PortID=P.PortID order by Adres");
        }
    }
}
