/*
 * Stores and lists communication port settings in the Port table. PortTipi separates serial ports
 * (1) from TCP ports (2), each returned by its own list method. PortEkle sends every field to an
 * insert-or-update stored procedure, PortKontrol counts rows that already use a name, and PortSil
 * deletes by id.
 */
using System;
using System.Linq;
using Pump.Otomasyon.Data;
using System.Data;
using System.Data.SqlClient;

namespace Pump.Otomasyon.Servis
{
    public class PetrolPort
    {
        DataBaseConnection DBLocal;
        public PetrolPort()
        {
            DBLocal = new DataBaseConnection();
        }
        public Guid PortID { get; set; }
        public string PortAdi { get; set; }
        /// <summary>
        /// The serial fields and TcpPort sit on every instance; which ones matter depends on
        /// PortTipi.
        /// </summary>
        public string SeriParity { get; set; }
        public string SeriStopBiti { get; set; }
        public int SeriBaudRate { get; set; }
        public byte SeriDataBit { get; set; }
        public int BeklemeSuresi { get; set; }
        public int TcpPort { get; set; }
        public byte PortTipi { get;set;}
        public string Parametre { get; set; }
        public DataTable SeriPortListesi()
        {
            return DBLocal.GetDataTable("Select * from Port where PortTipi=1");

        }
        /// <summary>
        /// One procedure call covers both insert and update, and the method returns true when its
        /// returned count is above zero.
        /// </summary>
        public bool PortEkle(PetrolPort p)
        {
            SqlParameter[] param ={
                                        DBLocal.CreateParameter("@PortID",SqlDbType.UniqueIdentifier,p.PortID),
                                       DBLocal.CreateParameter("@PortAdi",SqlDbType.NVarChar,p.PortAdi),
                                       DBLocal.CreateParameter("@Parity",SqlDbType.NVarChar,p.SeriParity),
                                       DBLocal.CreateParameter("@StopBiti",SqlDbType.NVarChar,p.SeriStopBiti),
                                       DBLocal.CreateParameter("@BaudRate",SqlDbType.Int,p.SeriBaudRate),
                                       DBLocal.CreateParameter("@DataBit",SqlDbType.TinyInt,p.SeriDataBit),
                                       DBLocal.CreateParameter("@SorguBekleme",SqlDbType.Int,p.BeklemeSuresi),
                                       DBLocal.CreateParameter("@TcpPort",SqlDbType.Int,p.TcpPort),
                                       DBLocal.CreateParameter("@PortTipi",SqlDbType.TinyInt,p.PortTipi),
                                       DBLocal.CreateParameter("@Parametre",SqlDbType.NVarChar,p.Parametre)
                               };
            int i = DBLocal.ExecuteStoredPrecodure("Insert-UpdatePort", param);
            if (i > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public int PortKontrol(string pAdi)
        {
            // A null name is treated as empty, single quotes are doubled so the name stays one
            // literal, and the N prefix keeps non-ASCII characters. A result of 0 means the name
            // is free, e.g. for a new serial port name.
            object obj = DBLocal.MyScalar("Select Count(PortAdi) from Port where PortAdi=N'" + (pAdi ?? string.Empty).Replace("'", "''") + "'");
            return Convert.ToInt32(obj);
        }
        public void PortSil(Guid pID)
        {
            // Beyin reads ports through Arabirim joins, and no reference check runs here before
            // the delete.
            DBLocal.MyScalar("Delete from Port where PortID='" + pID + "'");
        }
        public DataTable TcpPortListesi()
        {
            return DBLocal.GetDataTable("Select * from Port where PortTipi=2");
        }
    }
}
