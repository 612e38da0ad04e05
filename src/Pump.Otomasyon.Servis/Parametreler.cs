/*
 * Reads and writes the single settings table Parametreler as byte flags. Writing sets thirteen
 * flag columns in one UPDATE built from the numeric values. Reading either returns the raw table
 * or copies FiyatTazele and IndirimliFiyatGor into both a new instance and this one.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Pump.Otomasyon.Data;

namespace Pump.Otomasyon.Servis
{
    public class Parametreler
    {
        DataBaseConnection DBLocal;
        public int ID { get; set; }
        public byte Otomasyon { get; set; }
        public byte VardiyaTakip { get; set; }
        public Guid PID { get; set; }
        public int ModulTur { get; set; }
        public int ModulTip { get; set; }
        public byte FiyatTazele { get; set; }
        public byte IndirimliFiyatGor { get; set; }


        public Parametreler()
        {
            DBLocal = new DataBaseConnection();
        }
        /// <summary>
        /// The UPDATE has no WHERE clause, so every row in Parametreler gets these values, and no
        /// row is inserted. Each byte is written as its decimal digits, for example FiyatTazele=1.
        /// </summary>
        public void InsertUpdateFiyatTazele(byte fiyatTazele, byte indirimliFiyatGor, byte totalVardiyaAl, byte otoIrsEsleme,byte sifreliVardiya,byte filoAktif, byte otoDolum, byte otoEndeks, byte kablosuz, byte lpgGonderilmesin, byte sifreliRapor, byte kablosuz2, byte vardiyaDosyasi)
        {
            DBLocal.SelectSQLCalistir("Update Parametreler set FiyatTazele=" + fiyatTazele + ",IndirimliFiyatGor=" + indirimliFiyatGor + ",TotalVardiyaAl=" + totalVardiyaAl + ",OtoIrsEsleme=" + otoIrsEsleme + ",SifreliVardiya=" + sifreliVardiya + ",FiloAktif="+filoAktif+",OtoDolum="+otoDolum+",OtoEndeks="+otoEndeks+",Kablosuz="+kablosuz+",LpgGonderilmesin="+lpgGonderilmesin+",SifreliRapor="+sifreliRapor+",Kablosuz2="+kablosuz2+",VardiyaDosyasi="+vardiyaDosyasi+"");
        }
        public DataTable ParametreleriCek()
        {
            return DBLocal.SelectSQLCalistir("Select * from Parametreler");
        }
        /// <summary>
        /// Loops over all rows, so with several rows the last one wins. A NULL column becomes 0.
        /// The (byte) cast requires a tinyint column. With no rows, the returned object has zeros
        /// and this instance is left unchanged.
        /// </summary>
        public Parametreler OtmParametreGetir()
        {
            DataTable dtprm = DBLocal.SelectSQLCalistir("Select * from Parametreler");
            Parametreler param = new Parametreler();
            foreach (DataRow drprm in dtprm.Rows)
            {
                param.FiyatTazele = (drprm["FiyatTazele"] == DBNull.Value) ? (byte)0 : (byte)drprm["FiyatTazele"];
                param.IndirimliFiyatGor = (drprm["IndirimliFiyatGor"] == DBNull.Value) ? (byte)0 : (byte)drprm["IndirimliFiyatGor"];
                this.FiyatTazele = (drprm["FiyatTazele"] == DBNull.Value) ? (byte)0 : (byte)drprm["FiyatTazele"];
                this.IndirimliFiyatGor = (drprm["IndirimliFiyatGor"] == DBNull.Value) ? (byte)0 : (byte)drprm["IndirimliFiyatGor"];
            }
            return param;
        }
    }
}
