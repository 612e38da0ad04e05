/*
 * Manages user groups in the local database. Each Grup instance owns one DataBaseConnection
 * created in its constructor and also serves as the row object returned by the list methods.
 * Inserts and deletes build SQL text and run it through MyScalar. The listings map DataTable rows
 * to new Grup objects by column position, and the update goes through the GrupUpdate procedure.
 */
using Pump.Otomasyon.Data;
using System.Collections.Generic;
using System.Data;
using System;
using System.Data.SqlClient;

namespace Pump.Otomasyon.Servis
{
    public class Grup
    {
        /// <summary>
        /// Created once per instance in the constructor, so every Grup built inside the list loops
        /// also creates its own connection object.
        /// </summary>
        private DataBaseConnection DBLocal;

        #region Constructor

        public Grup()
        {
            DBLocal = new DataBaseConnection();
        }

        #endregion

        #region Property

        public string GrupAdi { get; set; }

        public int GrupID { get; set; }
  
        public string KullaniciAdi { get; set; }
   
        public Guid KullaniciID { get; set; }

        public int YetkiID { get; set; }

        public string SubeAdi { get; set; }

        #endregion

        #region Metod

        public object GrupEkle(Grup g)
        {
            // The INSERT and SELECT @@IDENTITY run as one batch, so the returned object is the
            // identity value generated by that insert. Quotes in GrupAdi are doubled, and a null
            // name is stored as an empty string.
            object values =DBLocal.MyScalar(string.Format("INSERT INTO Gruplar (GrupAdi) values ('{0}') SELECT @@IDENTITY ",(g.GrupAdi ?? "").Replace("'", "''")));
    
            return values;
        }


        public List <Grup> GrupListByStoredProcedure()
        {
           // Columns are read by position: 0 is the group name, 1 the user name and 2 the branch
           // name. The procedure's column order must therefore stay the same.
           DataTable d = DBLocal.GetDataTableByStoredProcedure("GrupKullaniciList");
           List<Grup> grupList = new List<Grup>();
           foreach (DataRow dr in d.Rows)
           {
               Grup group = new Grup();
               group.KullaniciAdi = dr.ItemArray[1].ToString();
               group.GrupAdi = dr.ItemArray[0].ToString();
               group.SubeAdi = dr.ItemArray[2].ToString();
               grupList.Add(group);
           }
           return grupList;
        }

        public List<Grup> GrupListesi()
        {
            DataTable d = DBLocal.GetDataTable("Select * from Gruplar");
            List<Grup> grupList = new List<Grup>();
            foreach (DataRow dr in d.Rows)
            {
                Grup group = new Grup();
                // The first column is unboxed directly to int, so Gruplar's first column must be
                // an int; any other type throws InvalidCastException.
                group.GrupID = (int)dr.ItemArray[0];
                group.GrupAdi = dr.ItemArray[1].ToString();
                grupList.Add(group);
            }
            return grupList;
        }


        public void GrupKullaniciEkle(Grup g)
        {
          // GrupID is written into the SQL text as a number, and the Guid's string form is written
          // inside quotes.
          DBLocal.MyScalar(string.Format( "INSERT INTO GrupKullanicilari (GrupID,KullaniciID) values ({0},'{1}')",g.GrupID, g.KullaniciID));
        }


        public List<Grup> GrupSil(int GrupID)
        {
            // Returns the group list as re-read after the delete.
            DBLocal.MyScalar("Delete from Gruplar where Gruplar.GrupID='" + GrupID + "'");

            return GrupListesi();
        }

        public void GrupGuncelle(Grup g)
        {
            SqlParameter[] Parameters = new SqlParameter[3];

            Parameters[0] = DBLocal.CreateParameter("@GrupID", SqlDbType.Int, g.GrupID);
            Parameters[1] = DBLocal.CreateParameter("@GrupAdi", SqlDbType.NVarChar, g.GrupAdi);
            Parameters[2] = DBLocal.CreateParameter("@YetkiID", SqlDbType.Int, g.YetkiID);

           DBLocal.ExecuteStoredPrecodure("GrupUpdate", Parameters);

        }


        #endregion
    }
}
