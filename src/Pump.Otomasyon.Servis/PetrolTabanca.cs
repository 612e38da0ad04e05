/*
 * Maps nozzle ("Tabanca") rows to PetrolTabanca objects and writes them back. Three list methods
 * call different stored procedures (by nozzle id, by head, by interface) and copy result columns
 * by position into new instances. Only the by-head list also reads TasitID and TTS, so objects
 * from the other two lists keep null and 0 there. PetrolBeyin uses TabancaListForBeyinID to attach
 * nozzles to each head, and the TabancaSil overloads must clear a head's nozzles before
 * PetrolBeyin.BeyinSil will delete it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pump.Otomasyon.Data;
using System.Data.SqlClient;
using System.Data;

namespace Pump.Otomasyon.Servis
{
    public class PetrolTabanca
    {
        DataBaseConnection DBLocal;
        public PetrolTabanca()
        {
            DBLocal = new DataBaseConnection();
        }
        public Guid TabancaID { get; set; }
        public byte TabancaNo { get; set; }
        public byte YakitKodu { get; set; }
        public Guid BeyinID { get; set; }
        public string YakitAdi { get; set; }
        public Guid TankID { get; set; }
        public string TankAdi { get; set; }
        public decimal IlkEndeks { get; set; }
        public decimal SonEndeks { get; set; }
        public string TasitID { get; set; }
        public byte TTS { get; set; }
        /// <summary>
        /// Columns 0 and 3 are rebuilt from their text while the others are cast directly, so a
        /// DBNull in columns 1, 2, 5, 7 or 8 throws InvalidCastException. The row count check only
        /// skips the loop on an empty table, which the loop would also handle.
        /// </summary>
        public List<PetrolTabanca> TabancaList(Guid tID)
        {
            SqlParameter[] param ={
                                  DBLocal.CreateParameter("@TabancaID",SqlDbType.UniqueIdentifier,tID)
                                  };
            DataTable dt = DBLocal.GetDataTableByStoredProcedure("TabancaListbyID", param);
            List<PetrolTabanca> pList = new List<PetrolTabanca>();
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    PetrolTabanca pt = new PetrolTabanca();
                    pt.TabancaID = new Guid(dr.ItemArray[0].ToString());
                    pt.TabancaNo = (byte)dr.ItemArray[1];
                    pt.YakitKodu = (byte)dr.ItemArray[2];
                    pt.BeyinID = new Guid(dr.ItemArray[3].ToString());
                    pt.YakitAdi = dr.ItemArray[4].ToString();
                    pt.TankID = (Guid)dr.ItemArray[5];
                    pt.TankAdi = dr.ItemArray[6].ToString();
                    pt.IlkEndeks = (decimal)dr.ItemArray[7];
                    pt.SonEndeks = (decimal)dr.ItemArray[8];
                    pList.Add(pt);
                }
            }
            return pList;
        }
        /// <summary>
        /// Every instance created here opens its own DataBaseConnection object through the
        /// constructor.
        /// </summary>
        public List<PetrolTabanca> TabancaListForBeyinID(Guid beyinID)
        {
            SqlParameter[] param = {
                                 DBLocal.CreateParameter("@BeyinID",SqlDbType.UniqueIdentifier,beyinID)
                                  };
            DataTable dt = DBLocal.GetDataTableByStoredProcedure("TabancaListForBeyinID", param);
            List<PetrolTabanca> pList = new List<PetrolTabanca>();
            foreach (DataRow dr in dt.Rows)
            {
                PetrolTabanca pt = new PetrolTabanca();
                pt.TabancaID = (Guid)dr.ItemArray[0];
                pt.TabancaNo = (byte)dr.ItemArray[1];
                pt.YakitKodu = (byte)dr.ItemArray[2];
                pt.BeyinID = (Guid)dr.ItemArray[3];
                pt.YakitAdi = dr.ItemArray[4].ToString();
                pt.TankID = (Guid)dr.ItemArray[5];
                pt.TankAdi = dr.ItemArray[6].ToString();
                pt.IlkEndeks = (decimal)dr.ItemArray[7];
                pt.SonEndeks = (decimal)dr.ItemArray[8];
                pt.TasitID = dr.ItemArray[9].ToString();
                // DBNull turns into empty text and therefore TTS 0. Otherwise the value must be a
                // byte for the cast to succeed.
                pt.TTS = string.IsNullOrEmpty(dr.ItemArray[10].ToString()) ? (byte)0 : (byte)dr.ItemArray[10];
                pList.Add(pt);
            }
            return pList;
        }
        /// <summary>
        /// Returns the nozzles of every head under the interface, with TasitID left null and TTS
        /// left 0 because those columns are not read.
        /// </summary>
        public List<PetrolTabanca> TabancaListForAbuID(Guid AbuID)
        {
            SqlParameter[] param = {
                                 DBLocal.CreateParameter("@AbuID",SqlDbType.UniqueIdentifier,AbuID)
                                  };
            DataTable dt = DBLocal.GetDataTableByStoredProcedure("TabancaListForAbuID", param);
            List<PetrolTabanca> pList = new List<PetrolTabanca>();
            foreach (DataRow dr in dt.Rows)
            {
                PetrolTabanca pt = new PetrolTabanca();
                pt.TabancaID = (Guid)dr.ItemArray[0];
                pt.TabancaNo = (byte)dr.ItemArray[1];
                pt.YakitKodu = (byte)dr.ItemArray[2];
                pt.BeyinID = (Guid)dr.ItemArray[3];
                pt.YakitAdi = dr.ItemArray[4].ToString();
                pt.TankID = (Guid)dr.ItemArray[5];
                pt.TankAdi = dr.ItemArray[6].ToString();
                pt.IlkEndeks = (decimal)dr.ItemArray[7];
                pt.SonEndeks = (decimal)dr.ItemArray[8];
                pList.Add(pt);
            }
            return pList;
        }

        /// <summary>
        /// Insert-or-update through one procedure with all nine fields. TasitID goes as VarChar, so
        /// a null TasitID is passed as it stands.
        /// </summary>
        public bool TabancaEkle(PetrolTabanca pt)
        {
            SqlParameter[] param ={
                               DBLocal.CreateParameter("@TabancaID",SqlDbType.UniqueIdentifier,pt.TabancaID),
                               DBLocal.CreateParameter("@TabancaNo",SqlDbType.TinyInt,pt.TabancaNo),
                               DBLocal.CreateParameter("@TabancaYakitKodu",SqlDbType.TinyInt,pt.YakitKodu),
                               DBLocal.CreateParameter("@BeyinID",SqlDbType.UniqueIdentifier,pt.BeyinID),
                               DBLocal.CreateParameter("@TankID",SqlDbType.UniqueIdentifier,pt.TankID),
                               DBLocal.CreateParameter("@IlkEndeks",SqlDbType.Decimal,pt.IlkEndeks),
                               DBLocal.CreateParameter("@SonEndeks",SqlDbType.Decimal,pt.SonEndeks),
                               DBLocal.CreateParameter("@TasitID",SqlDbType.VarChar,pt.TasitID),
                               DBLocal.CreateParameter("@TTS",SqlDbType.TinyInt,pt.TTS)
                                   };
            int i = DBLocal.ExecuteStoredPrecodure("Insert-UpdateTabanca", param);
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
        /// Removes a single nozzle identified by head and nozzle number.
        /// </summary>
        public void TabancaSil(Guid beyinID, byte tNo)
        {
            DBLocal.MyScalar("Delete from Tabanca where BeyinID='" + beyinID + "' and TabancaNo=" + tNo + "");
        }
        /// <summary>
        /// Removes every nozzle of the head, which lets PetrolBeyin.BeyinSil(beyinID, beyinNo)
        /// succeed afterwards.
        /// </summary>
        public void TabancaSil(Guid beyinID)
        {
            DBLocal.MyScalar("Delete from Tabanca where BeyinID='" + beyinID + "'");
        }
    }
}
