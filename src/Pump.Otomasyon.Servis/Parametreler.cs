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
        public void InsertUpdateFiyatTazele(byte deger1, byte deger2, byte deger3, byte deger4,byte deger5,byte deger6, byte deger7, byte deger8, byte deger9, byte deger10, byte deger11, byte deger12, byte deger13)
        {
            DBLocal.SelectSQLCalistir("Update Parametreler set FiyatTazele=" + deger1 + ",IndirimliFiyatGor=" + deger2 + ",TotalVardiyaAl=" + deger3 + ",OtoIrsEsleme=" + deger4 + ",SifreliVardiya=" + deger5 + ",FiloAktif="+deger6+",OtoDolum="+deger7+",OtoEndeks="+deger8+",Kablosuz="+deger9+",LpgGonderilmesin="+deger10+",SifreliRapor="+deger11+",Kablosuz2="+deger12+",VardiyaDosyasi="+deger13+"");
        }
        public DataTable ParametreleriCek()
        {
            return DBLocal.SelectSQLCalistir("Select * from Parametreler");
        }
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
