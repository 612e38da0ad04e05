/*
 * Loads, saves and deletes pump head ("Beyin") records and works out how a head's nozzles are
 * split. Each instance holds one head's settings and also acts as the gateway for queries through
 * its own DataBaseConnection. BeyinListesi builds one populated PetrolBeyin per head of an
 * interface, filling each head's nozzles through a shared PetrolTabanca helper. BeyinEkle and
 * UpdateBeyin write different subsets of the columns. The BeyinSil overloads refuse to delete
 * while Tabanca rows still point at the head, so nozzles must be removed first.
 */
using System;
using System.Collections.Generic;
using Pump.Otomasyon.Data;
using System.Data;
using System.Data.SqlClient;
using System.IO;

namespace Pump.Otomasyon.Servis
{
    public class PetrolBeyin
    {
        DataBaseConnection DBLocal;
        private List<PetrolTabanca> tabancaListesi;
        /// <summary>
        /// Helper instance used only to call TabancaListForBeyinID; its own properties are never
        /// read here.
        /// </summary>
        PetrolTabanca pt = new PetrolTabanca();
        /// <summary>
        /// Loads the nozzles of head pID at once, but BeyinID and the other properties keep their
        /// defaults.
        /// </summary>
        public PetrolBeyin(Guid pID)
        {
            DBLocal = new DataBaseConnection();
            tabancaListesi = pt.TabancaListForBeyinID(pID);
        }
        /// <summary>
        /// TabancaListesi stays null until a caller or BeyinListesi assigns it.
        /// </summary>
        public PetrolBeyin()
        {
            DBLocal = new DataBaseConnection();
        }
        public List<PetrolTabanca> TabancaListesi
        {
            get { return tabancaListesi; }
            set { tabancaListesi = value; }
        }
        public Guid BeyinID { get; set; }
        public byte BeyinNo { get; set; }
        public Guid ArabirimID { get; set; }
        public string AbuAdres { get; set; }
        public string PortAdi { get; set; }
        public byte TabancaSayisi { get; set; }
        public string PompaNo { get; set; }
        public Guid KartOkuyucuID { get; set; }
        public Boolean KartOkuyucuAktif { get; set; }
        public int KartOkuyucuAdres { get; set; }
        public bool HaneKaydir { get; set; }
        public int HaneleriKaydir { get; set; }
        /// <summary>
        /// Counts distinct AdaNo values across every Arabirim row, not per interface; the cast
        /// expects the scalar to come back as an int.
        /// </summary>
        public int PompaSayisi()
        {
            object obj = DBLocal.MyScalar(" Select Count(Distinct AdaNo) from Arabirim");
            return (int)obj;
        }
        public DataTable PompaList(Guid pID)
        {
            return DBLocal.GetDataTable("Select * from v_Pompa where PompaID='" + pID + "'");
        }
        public List<PetrolBeyin> BeyinListesi(Guid abuID)
        {
            // The column order of this SELECT fixes the ItemArray indexes below, from 0 = BeyinID
            // to 10 = HaneleriKaydir. The left join leaves indexes 7 and 8 null for a head with no
            // card reader.
            DataTable dt = DBLocal.GetDataTable("Select BeyinID,BeyinNo,Arabirim.ArabirimAdresi,Port.PortAdi,Beyin.TabancaSayisi,Beyin.PompaNo,Beyin.KartOkuyucuAktif,Beyin.KartOkuyucuID,KartOkuyucu.Adres,Beyin.HaneKaydir,Beyin.HaneleriKaydir  from Beyin inner join Arabirim on Arabirim.ArabirimID=Beyin.BeyinArabirimID inner join Port on Port.PortID=Arabirim.PortID left join KartOkuyucu on KartOkuyucu.KartOkuyucuID=Beyin.KartOkuyucuID  where BeyinArabirimID='" + abuID.ToString() + "' order by BeyinNo");
            List<PetrolBeyin> bList = new List<PetrolBeyin>();
            foreach (DataRow dr in dt.Rows)
            {
                // Each row is converted inside its own try, so a row that fails to convert is
                // logged and skipped while the remaining rows are still returned.
                try
                {
                    PetrolBeyin pb = new PetrolBeyin();
                    pb.BeyinID = new Guid(dr.ItemArray[0].ToString());
                    pb.BeyinNo = (byte)dr.ItemArray[1];
                    pb.ArabirimID = abuID;
                    pb.AbuAdres = dr.ItemArray[2].ToString();
                    pb.PortAdi = dr.ItemArray[3].ToString();
                    pb.TabancaSayisi = (byte)dr.ItemArray[4];
                    pb.PompaNo = dr.ItemArray[5].ToString();
                    // Runs one more stored procedure call per head to attach its nozzles.
                    pb.TabancaListesi = pt.TabancaListForBeyinID(new Guid(dr.ItemArray[0].ToString()));
                    if (!(dr.ItemArray[7] == DBNull.Value))
                    {
                        pb.KartOkuyucuID = new Guid(dr.ItemArray[7].ToString());
                    }
                    if (!(dr.ItemArray[8] == DBNull.Value))
                    {
                        pb.KartOkuyucuAdres = (int)dr.ItemArray[8];
                    }
                    // Convert.ToBoolean on the text accepts "True"/"False". A DBNull becomes an
                    // empty string, which throws and sends the row to the catch.
                    pb.KartOkuyucuAktif = Convert.ToBoolean(dr.ItemArray[6].ToString());

                    if (!(dr.ItemArray[9] == DBNull.Value))
                    {
                        pb.HaneKaydir = (bool)dr.ItemArray[9];
                    }
                    else
                    {
                        pb.HaneKaydir = false;
                    }
                    // A null value and a zero both end as 0. The && short-circuit keeps the int
                    // cast from running on DBNull.
                    if (dr.ItemArray[10] != DBNull.Value && (int)dr.ItemArray[10] != 0)
                    {
                        pb.HaneleriKaydir = (int)dr.ItemArray[10];
                    }
                    else
                    {
                        pb.HaneleriKaydir = 0;
                    }
                    bList.Add(pb);
                }
                catch (Exception ex)
                {
                    string errorMesaj = "\r\n Hata- " + DateTime.Now;
                    errorMesaj += "PetrolbeyinBeyinListesi(guid AbuID)  :\n";
                    errorMesaj += "Hata Mesajı  :\n" + ex.Message;
                    // The relative path resolves against the process's current directory, and one
                    // entry is appended for each failing row.
                    File.AppendAllText("ErrorLog.txt", errorMesaj);
                }
            }
            return bList;
        }
        /// <summary>
        /// Sends only the id, number, interface, nozzle count and pump number; the card reader and
        /// digit shift fields are written only by UpdateBeyin. Returns true when the procedure's
        /// returned count is above zero.
        /// </summary>
        public bool BeyinEkle(PetrolBeyin pb)
        {
            SqlParameter[] param = {
        
            DBLocal.CreateParameter("@BeyinID",SqlDbType.UniqueIdentifier,pb.BeyinID),
            DBLocal.CreateParameter("@BeyinNo",SqlDbType.TinyInt,pb.BeyinNo),
            DBLocal.CreateParameter("@BeyinAbuID",SqlDbType.UniqueIdentifier,pb.ArabirimID),
            DBLocal.CreateParameter("@TSay",SqlDbType.TinyInt,pb.TabancaSayisi),
            DBLocal.CreateParameter("@PompaNo",SqlDbType.NVarChar,pb.PompaNo)
            };
            int i = DBLocal.ExecuteStoredPrecodure("Insert-UpdateBeyin", param);
            if (i > 0)
            {
                return true;
            }
            else
            {
                return false;
            }

        }
        public bool UpdateBeyin(PetrolBeyin pb)
        {

            SqlParameter[] sp;
            // A default Guid in KartOkuyucuID is written as SQL NULL, and any other value is
            // written as it is.
            if (pb.KartOkuyucuID == new Guid())
            {
                sp = new SqlParameter[]{
                    DBLocal.CreateParameter("@BeyinID",SqlDbType.UniqueIdentifier,pb.BeyinID),
                    DBLocal.CreateParameter("@PompaNo",SqlDbType.NVarChar,pb.PompaNo),
                    DBLocal.CreateParameter("@KartOkuyucuAktif",SqlDbType.Bit,pb.KartOkuyucuAktif),
                    DBLocal.CreateParameter("@KartOkuyucuID",SqlDbType.UniqueIdentifier,DBNull.Value),
                   DBLocal.CreateParameter("@HaneKaydir",SqlDbType.Bit,pb.HaneKaydir),
                   DBLocal.CreateParameter("@HaneleriKaydir",SqlDbType.Int,pb.HaneleriKaydir)
                };
            }
            else
            {
                sp = new SqlParameter[]{
                    DBLocal.CreateParameter("@BeyinID",SqlDbType.UniqueIdentifier,pb.BeyinID),
                    DBLocal.CreateParameter("@PompaNo",SqlDbType.NVarChar,pb.PompaNo),
                    DBLocal.CreateParameter("@KartOkuyucuAktif",SqlDbType.Bit,pb.KartOkuyucuAktif),
                    DBLocal.CreateParameter("@KartOkuyucuID",SqlDbType.UniqueIdentifier,pb.KartOkuyucuID),
                   DBLocal.CreateParameter("@HaneKaydir",SqlDbType.Bit,pb.HaneKaydir),
                   DBLocal.CreateParameter("@HaneleriKaydir",SqlDbType.Int,pb.HaneleriKaydir)
                };
            }
            // Also sets Kontrol to 0 on every update. BeyinArabirimID, BeyinNo and TabancaSayisi
            // are left unchanged.
            int i = DBLocal.SQLCalistir("Update Beyin set PompaNo=@PompaNo,KartOkuyucuAktif=@KartOkuyucuAktif,KartOkuyucuID=@KartOkuyucuID,HaneKaydir=@HaneKaydir,HaneleriKaydir=@HaneleriKaydir,Kontrol=0 where BeyinID=@BeyinID  ", sp);
            if (i > 0)
            {
                return true;
            }
            else
            {
                return false;
            }

        }
        /// <summary>
        /// Returns seven bytes: result[0] holds a status code and result[1..bsay] hold the nozzle
        /// count of each head, with the unused slots left at 0.
        /// </summary>
        public byte[] BeyinTabancaSayisi(byte bsay, byte tsay)
        {
            byte[] result = new byte[7];
            result[0] = 111;
            // Out-of-range input gives status 222 with every other slot 0.
            if (bsay < 7 && tsay < 31)
            {
                // With equal counts, each head gets one nozzle, e.g. (3,3) gives
                // {111,1,1,1,0,0,0}. The pair (0,0) also lands here and gives 111 with no entries.
                if (bsay == tsay)
                {
                    for (int i = 1; i <= bsay; i++)
                    {
                        result[i] = 1;
                    }
                }
                else if (bsay == 0)
                {
                    result[0] = 222;
                }
                else if (bsay == 1)
                {
                    result[1] = tsay;
                }
                else if (bsay == 4 && tsay == 10)
                {
                    result[1] = 3;
                    result[2] = 2;
                    result[3] = 3;
                    result[4] = 2;
                   
                }
                else
                {
                    if (tsay > bsay)
                    {
                        // This is integer division, and bsay is at least 2 here. (3,7): 7/3=2 with
                        // remainder 1, giving status 122 and {2,2,2}. (2,12): the quotient is 6,
                        // so the status is 122 with {6,6}. An even split such as (3,6) keeps 111
                        // with {2,2,2}.
                        if (tsay / bsay == 6 || tsay % bsay > 0)
                        {
                            result[0] = 122;
                        }
                        int i;
                        for (i = 1; i <= bsay; i++)
                        {
                            result[i] = Convert.ToByte(tsay / bsay);
                        }
                    }
                    else if (bsay > tsay)
                    {
                        // Fewer nozzles than heads gives status 121 with no per-head entries.
                        result[0] = 121;
                    }
                }
            }
            else
            {
                result[0] = 222;
            }
            
            return result;
        }

        /// <summary>
        /// Deletes every head of the interface only when none of them has Tabanca rows. Otherwise
        /// nothing is deleted and the method returns false.
        /// </summary>
        public bool BeyinSil(Guid AbuID)
        {
            DataTable dt = DBLocal.GetDataTable("Select * from Tabanca inner join Beyin on Beyin.BeyinID=Tabanca.BeyinID where Beyin.BeyinArabirimID='" + AbuID.ToString() + "'");
            if (dt.Rows.Count == 0)
            {
                DBLocal.MyScalar("Delete from Beyin where BeyinArabirimID='" + AbuID + "'");
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Deletes the head only when no Tabanca row references it, so the PetrolTabanca.TabancaSil
        /// calls must run first.
        /// </summary>
        public bool BeyinSil(Guid beyinID, byte beyinNo)
        {
            DataTable dt = DBLocal.GetDataTable("Select * from Tabanca where BeyinID='" + beyinID.ToString() + "'");
            if (dt.Rows.Count == 0)
            {
                DBLocal.MyScalar("Delete from Beyin where BeyinID='" + beyinID + "'");
                return true;
            }
            else { return false; }
        }
    }
}
