/*
 * Loads permission rows, each holding read, edit, add and delete flags for an operation id. The
 * rows come either from the whole Yetkiler table or, for one group, from the GrupYetkiList stored
 * procedure. Both paths turn every result row into a new Yetki by column position, so Yetki
 * instances serve both as loaders and as the items returned.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Pump.Otomasyon.Data;

namespace Pump.Otomasyon.Servis
{
    public class Yetki
    {
        private DataBaseConnection DBLocal;
        public Yetki()
        {
            DBLocal = new DataBaseConnection();
        }
        public int YetkiID { get; set; }
        public int IslemID { get; set; }
        public bool Okuma { get; set; }
        public bool Duzeltme { get; set; }
        public bool Ekleme { get; set; }
        public bool Silme { get; set; }
        public List<Yetki> YetkiList()
        {
            DataTable DT = DBLocal.GetDataTable("SELECT * FROM Yetkiler");
            List<Yetki> list = new List<Yetki>();
            foreach (DataRow item in DT.Rows)
            {
                // Each item runs the constructor, so every row also creates a DataBaseConnection.
                Yetki d=new Yetki();
                // Columns are read by position: the first two must be int and the next four bit,
                // in this order. A NULL or any other type makes the cast throw
                // InvalidCastException.
                d.YetkiID = (int)item.ItemArray[0];
                d.IslemID = (int)item.ItemArray[1];
                d.Okuma = (bool)item.ItemArray[2];
                d.Duzeltme = (bool)item.ItemArray[3];
                d.Ekleme = (bool)item.ItemArray[4];
                d.Silme = (bool)item.ItemArray[5];
                list.Add(d);

            }
            return list;

        }
        public List<Yetki> YetkiList(int GrupID)
        {
            SqlParameter[] pr =  
                                        {
                                            DBLocal.CreateParameter("@ID", SqlDbType.Int, GrupID)
                                        };

            // The procedure must return the same six columns in the same order as Yetkiler,
            // because the loop below reads them by index.
            DataTable DT = DBLocal.GetDataTableByStoredProcedure("GrupYetkiList", pr);
            
            
            List<Yetki> list = new List<Yetki>();
            foreach (DataRow item in DT.Rows)
            {
                Yetki d = new Yetki();
                d.YetkiID = (int)item.ItemArray[0];
                d.IslemID = (int)item.ItemArray[1];
                d.Okuma = (bool)item.ItemArray[2];
                d.Duzeltme = (bool)item.ItemArray[3];
                d.Ekleme = (bool)item.ItemArray[4];
                d.Silme = (bool)item.ItemArray[5];
                list.Add(d);

            }
            return list;

        }
    }
}
