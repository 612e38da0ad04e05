/*
 * Handles pumps, their interface units (Arabirim, here "Abu") and the links to brain units
 * (Beyin). Lists come from stored procedures or SELECTs. Each interface unit is filled with its
 * Beyin list through the shared PetrolBeyin instance pb. Deletes only run when nothing depends on
 * the row: a pump with no interface units, or an interface unit with no Beyin rows. The address
 * checks count other interface units that already use a given address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pump.Otomasyon.Data;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace Pump.Otomasyon.Servis
{
    public class PetrolArabirim
    {
        DataBaseConnection DBLocal;
        List<PetrolBeyin> beyinListesi;
        /// <summary>
        /// One PetrolBeyin, created with each instance, is used for every Beyin list this object
        /// loads.
        /// </summary>
        PetrolBeyin pb=new PetrolBeyin();
        public List<PetrolBeyin> BeyinListesi { get { return beyinListesi; } set { beyinListesi = value; } }
        public Guid AbuID { get; set; }
        public int AbuAdres { get; set; }
        public int AbuTipi { get; set; }
        public Guid PortID { get; set; }
        public byte PortTipi { get; set; }
        public string PortAdi { get; set; }

        /// <summary>
        /// Loads the Beyin list of the given interface unit at construction. The parameterless
        /// constructor leaves BeyinListesi null.
        /// </summary>
        public PetrolArabirim(Guid abuID)
        {
            DBLocal = new DataBaseConnection();
            this.beyinListesi = pb.BeyinListesi(abuID);
        }

        public PetrolArabirim()
        {
            DBLocal = new DataBaseConnection();
        }


        /// <summary>
        /// Maps procedure columns by position: 0 ID, 1 address (int), 2 type and 4 port type (both
        /// tinyint, read as byte), 3 port ID, 5 and 6 the port name parts. Port type 2 joins
        /// columns 5 and 6 as "X:Y". Any other type uses column 5 alone.
        /// </summary>
        public List<PetrolArabirim> ArabirimListesi(Guid pompaID)
        {

            SqlParameter[] Parameters = 
            {      
                 DBLocal.CreateParameter("@PompaID",SqlDbType.UniqueIdentifier,pompaID),
            };
            DataTable dtList = DBLocal.GetDataTableByStoredProcedure("AbuListForPompaID", Parameters);
            List<PetrolArabirim> abuList = new List<PetrolArabirim>();
            foreach (DataRow drList in dtList.Rows)
            {
                PetrolArabirim abu = new PetrolArabirim();
                abu.AbuID = (Guid)drList.ItemArray[0];
                abu.AbuAdres = (int)drList.ItemArray[1];
                abu.AbuTipi = (byte)drList.ItemArray[2];
                abu.PortID = (Guid)drList.ItemArray[3];
                abu.PortTipi = (byte)drList.ItemArray[4];
                if ((byte)drList.ItemArray[4] == 2)
                {
                   abu.PortAdi=drList.ItemArray[5].ToString() + ":" + drList.ItemArray[6].ToString();
                }
                else
                {
                    abu.PortAdi = drList.ItemArray[5].ToString();
                }
                // Runs one more Beyin query per interface unit, so a pump with N units costs N+1
                // round trips.
                abu.BeyinListesi =pb.BeyinListesi((Guid)drList.ItemArray[0]);
                abuList.Add(abu);      
            }
            return abuList;
        }

        public DataTable PompaList()
        {
            string Sql = "Select * from PompaTanim order by PompaNo";
            return DBLocal.GetDataTable(Sql);
        }

        public int Pompa_Kaydet(Guid PompaID,byte PompaNo,string PompaKodu,byte PompaNo1)
        {
            SqlParameter[] Parameters = 
            { 
                 DBLocal.CreateParameter("@PompaID", SqlDbType.UniqueIdentifier,PompaID),
                 DBLocal.CreateParameter("@PompaNo", SqlDbType.TinyInt,PompaNo),
                 DBLocal.CreateParameter("@PompaKodu", SqlDbType.NVarChar,PompaKodu),
                 DBLocal.CreateParameter("@PompaNo1", SqlDbType.TinyInt, PompaNo1),
            };
            // Returns the procedure's integer result unchanged. Callers must interpret it
            // themselves.
            return DBLocal.ExecuteStoredPrecodure("Insert-UpdatePompa", Parameters);
        }

        public bool AbuEkle(PetrolArabirim pa,Guid pID)
        {
            SqlParameter[] Parameters = 
            { 
                 DBLocal.CreateParameter("@AbuID", SqlDbType.UniqueIdentifier,pa.AbuID),
                 DBLocal.CreateParameter("@AbuAdres", SqlDbType.Int,pa.AbuAdres),
                 DBLocal.CreateParameter("@AbuTipi", SqlDbType.TinyInt,pa.AbuTipi),
                 DBLocal.CreateParameter("@PompaID", SqlDbType.UniqueIdentifier, pID),
                 DBLocal.CreateParameter("@PortID", SqlDbType.UniqueIdentifier,pa.PortID),
            };
            // Only a positive result counts as success; zero or a negative value returns false.
            int result = DBLocal.ExecuteStoredPrecodure("Insert-UpdateAbu", Parameters);
            if (result > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// return[0] arabirime bağlı beyin sayısı
        /// return[1] bu beyinlerin toplam tabanca sayısı
        /// </summary>
        /// <param name="aID"></param>
        /// <returns></returns>
        public int[] AbuBeyinTabancaSay(Guid aID)
        {
            int[] AbuBeyinTabanca = new int[2];
            int beyinTabancaSayisi = 0;
           // Counts and sums in two separate queries. Example: three Beyin rows with TabancaSayisi
           // 2, 4 and 4 give [3, 10]. An interface unit with no Beyin gives [0, 0].
           int beyinSayisi= Convert.ToInt32(DBLocal.MyScalar("SELECT COUNT(BeyinID) from Beyin where BeyinArabirimID='"+aID+"'"));
            DataTable dtBtS=DBLocal.GetDataTable("Select TabancaSayisi from Beyin where BeyinArabirimID='"+aID+"'");
            foreach(DataRow drTabanca in dtBtS.Rows)
            {
                beyinTabancaSayisi += Convert.ToInt32(drTabanca.ItemArray[0]);
            }
            AbuBeyinTabanca[0] = beyinSayisi;
            AbuBeyinTabanca[1] = beyinTabancaSayisi;
            return AbuBeyinTabanca;
        }

        public bool PompaSil(Guid pID)
        {
            DataTable dtAbu = DBLocal.GetDataTable("Select * from Arabirim where PompaID='" + pID.ToString() + "'");
            // The delete only runs when no Arabirim row references the pump. Otherwise nothing
            // changes and false tells the caller why.
            if (dtAbu.Rows.Count == 0)
            {
                DBLocal.MyScalar("Delete from PompaTanim where PompaID='" + pID + "'");
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool AbuSil(Guid aID)
        {
            DataTable dtBeyin = DBLocal.GetDataTable("Select * from Beyin where BeyinArabirimID='" + aID.ToString() + "'");
            // Same guard one level down: the interface unit is kept while any Beyin row points at
            // it.
            if (dtBeyin.Rows.Count == 0)
            {
                DBLocal.MyScalar("Delete from Arabirim where ArabirimID='" + aID + "'");
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true when no interface unit other than AbuID uses the address. Excluding AbuID
        /// lets an existing unit keep its own address when it is edited.
        /// </summary>
        public bool AbuAdresKontrol(int abuAdres,Guid AbuID)
        {
         object  result= DBLocal.MyScalar("SELECT COUNT(ArabirimAdresi) from Arabirim where ArabirimAdresi="+abuAdres+" and ArabirimID!='"+AbuID+"'");
            if (Convert.ToInt32(result) < 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true when no interface unit uses the address at all; this overload has no ID to
        /// exclude.
        /// </summary>
        public bool AbuAdresKontrol(int abuAdres)
        {
              object  result= DBLocal.MyScalar("SELECT COUNT(ArabirimAdresi) from Arabirim where ArabirimAdresi="+abuAdres);
            if (Convert.ToInt32(result) < 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
