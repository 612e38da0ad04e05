/*
 * Loads waybill and invoice documents from the IrsaliyeFatura table into IrsaliyeFatura objects,
 * each with its stock movements fetched through StokHareketleri.StokHareketleriList. The class is
 * both the data object and the loader. Every instance creates its own DataBaseConnection and
 * StokHareketleri through field initializers, and the list methods create a new instance for each
 * row. IrsaliyeFaturaAcikListe narrows the set to documents with BelgeTurID 8 and BelgeTipID 2
 * from the last two months. It then keeps only those whose remaining quantity, as reported by a
 * procedure, is above zero.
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
    public class IrsaliyeFatura
    {
        /// <summary>
        /// Initialised for every instance, including each object created inside the list loops. A
        /// list of n documents therefore creates n+1 connection objects.
        /// </summary>
        private DataBaseConnection DBLocal = new DataBaseConnection();
        /// <summary>
        /// Used only to load the stock movement list of each document by its BelgeID.
        /// </summary>
        private StokHareketleri st = new StokHareketleri();
        private Guid _BelgeID;

        public Guid BelgeID
        {
            get { return _BelgeID; }
            set { _BelgeID = value; }
        }
        private string _BelgeSeri;

        public string BelgeSeri
        {
            get { return _BelgeSeri; }
            set { _BelgeSeri = value; }
        }
        private string _BelgeNo;

        public string BelgeNo
        {
            get { return _BelgeNo; }
            set { _BelgeNo = value; }
        }
        private DateTime _BelgeTarihi;

        public DateTime BelgeTarihi
        {
            get { return _BelgeTarihi; }
            set { _BelgeTarihi = value; }
        }
        private Guid _CariID;

        public Guid CariID
        {
            get { return _CariID; }
            set { _CariID = value; }
        }
        private DateTime _FiiliSevkTarihi;

        public DateTime FiiliSevkTarihi
        {
            get { return _FiiliSevkTarihi; }
            set { _FiiliSevkTarihi = value; }
        }
        private bool _Faturali;

        public bool Faturali
        {
            get { return _Faturali; }
            set { _Faturali = value; }
        }
        private string _KDVDurumu;

        public string KDVDurumu
        {
            get { return _KDVDurumu; }
            set { _KDVDurumu = value; }
        }
        private decimal _BelgeToplami;

        public decimal BelgeToplami
        {
            get { return _BelgeToplami; }
            set { _BelgeToplami = value; }
        }
        private decimal _KDVToplami;

        public decimal KDVToplami
        {
            get { return _KDVToplami; }
            set { _KDVToplami = value; }
        }
        private decimal _GenelToplam;

        public decimal GenelToplam
        {
            get { return _GenelToplam; }
            set { _GenelToplam = value; }
        }
        private decimal _IskontoToplami;

        public decimal IskontoToplami
        {
            get { return _IskontoToplami; }
            set { _IskontoToplami = value; }
        }
        private decimal _KesafetToplami;

        public decimal KesafetToplami
        {
            get { return _KesafetToplami; }
            set { _KesafetToplami = value; }
        }
        private bool _Iptal;

        public bool Iptal
        {
            get { return _Iptal; }
            set { _Iptal = value; }
        }
        private Guid _FaturaID;

        public Guid FaturaID
        {
            get { return _FaturaID; }
            set { _FaturaID = value; }
        }
        private int _BelgeTipiID;

        public int BelgeTipiID
        {
            get { return _BelgeTipiID; }
            set { _BelgeTipiID = value; }
        }
        private int _BelgeTurID;

        public int BelgeTurID
        {
            get { return _BelgeTurID; }
            set { _BelgeTurID = value; }
        }
        private bool _BelgeDurumu;

        public bool BelgeDurumu
        {
            get { return _BelgeDurumu; }
            set { _BelgeDurumu = value; }
        }
        private string _CariAdi;

        public string CariAdi
        {
            get { return _CariAdi; }
            set { _CariAdi = value; }
        }
        private string _BelgeTurAdi;

        public string BelgeTurAdi
        {
            get { return _BelgeTurAdi; }
            set { _BelgeTurAdi = value; }
        }
        private int _KalemSayisi;

        public int KalemSayisi
        {
            get { return _KalemSayisi; }
            set { _KalemSayisi = value; }
        }
        private decimal _IslemToplam;

        public decimal IslemToplam
        {
            get { return _IslemToplam; }
            set { _IslemToplam = value; }
        }
        private int _Kontrol;

        public int Kontrol
        {
            get { return _Kontrol; }
            set { _Kontrol = value; }
        }
        /// <summary>
        /// This is the property the loaders fill from the BelgeFiiliTarihi column; FiiliSevkTarihi
        /// is not set by any method here.
        /// </summary>
        private DateTime _BelgeFiiliSevkTarihi;

        public DateTime BelgeFiiliSevkTarihi
        {
            get { return _BelgeFiiliSevkTarihi; }
            set { _BelgeFiiliSevkTarihi = value; }
        }
        /// <summary>
        /// Separate from BelgeTipiID. The loaders write the BelgeTipID column into BelgeTipiID and
        /// leave this property at 0.
        /// </summary>
        private int _BelgeTipID;

        public int BelgeTipID
        {
            get { return _BelgeTipID; }
            set { _BelgeTipID = value; }
        }
        private Guid subeID;

        public Guid SubeID
        {
            get { return subeID; }
            set { subeID = value; }
        }
        /// <summary>
        /// Holds this document's stock movements and stays null until a loader assigns it.
        /// </summary>
        private List<StokHareketleri> sthareketList;

        public List<StokHareketleri> STHareketList
        {
            get { return sthareketList; }
            set { sthareketList = value; }
        }

        /// <summary>
        /// The body is empty, but the field initializers still create the connection and the
        /// StokHareketleri for every new instance.
        /// </summary>
        public IrsaliyeFatura()
        {

        }

        public List<IrsaliyeFatura> IrsaliyeFaturaListe()
        {
            List<IrsaliyeFatura> iFList = new List<IrsaliyeFatura>();
            // Reads every row without a filter and runs one more query per row through
            // StokHareketleriList, so the number of queries grows with the table size.
            DataTable dt = DBLocal.GetDataTable("Select * from IrsaliyeFatura");
            foreach (DataRow dr in dt.Rows)
            {
                IrsaliyeFatura i = new IrsaliyeFatura();
                // The Guid parsing and the direct int unboxing throw if a column is null or of
                // another type. Convert.ToDateTime parses the string form using the current
                // culture.
                i.BelgeID = new Guid(dr["BelgeID"].ToString());
                i.BelgeSeri = dr["BelgeSeri"].ToString();
                i.BelgeNo = dr["BelgeNo"].ToString();
                i.BelgeTarihi = Convert.ToDateTime(dr["BelgeTarihi"].ToString());
                i.CariID = new Guid(dr["CariID"].ToString());
                i.BelgeFiiliSevkTarihi = Convert.ToDateTime(dr["BelgeFiiliTarihi"].ToString());
                i.BelgeTurID = (int)dr["BelgeTurID"];
                i.BelgeTipiID = (int)dr["BelgeTipID"];
                i.STHareketList = st.StokHareketleriList(dr["BelgeID"].ToString());
                iFList.Add(i);
            }
            return iFList;
        }

        public IrsaliyeFatura Irsaliye(string belgeID)
        {
            // Quotes are doubled, and null becomes an empty string. If no row matches, the loop
            // never runs and an object with default values (Guid.Empty, null strings) is returned
            // instead of null.
            DataTable dt = DBLocal.GetDataTable("Select * from IrsaliyeFatura where BelgeID='" + (belgeID ?? "").Replace("'", "''") + "'");
            IrsaliyeFatura i = new IrsaliyeFatura();
            foreach (DataRow dr in dt.Rows)
            {
                i.BelgeID = new Guid(dr["BelgeID"].ToString());
                i.BelgeSeri = dr["BelgeSeri"].ToString();
                i.BelgeNo = dr["BelgeNo"].ToString();
                i.BelgeTarihi = Convert.ToDateTime(dr["BelgeTarihi"].ToString());
                i.CariID = new Guid(dr["CariID"].ToString());
                i.BelgeFiiliSevkTarihi = Convert.ToDateTime(dr["BelgeFiiliTarihi"].ToString());
                i.BelgeTurID = (int)dr["BelgeTurID"];
                i.BelgeTipiID = (int)dr["BelgeTipID"];
                // If several rows share the id, each pass overwrites the same object, so the
                // values of the last row are kept.
                i.STHareketList = st.StokHareketleriList(belgeID);
            }
            return i;
        }

        public List<IrsaliyeFatura> IrsaliyeFaturaAcikListe()
        {
            List<DataRow> acikLists = new List<DataRow>();
            List<IrsaliyeFatura> iFAcikList = new List<IrsaliyeFatura>();
            DataTable dt1;
            // set dateformat dmy makes SQL Server read the date literals as day-month-year, which
            // matches ToShortDateString only when the current culture writes dates in that order.
            // The window runs from two months before today up to today; for example, a run on the
            // 20th starts on the 20th of the month two months back.
            DataTable dt = DBLocal.MyReader("set dateformat dmy; Select BelgeID from IrsaliyeFatura WHERE BelgeTurID=8 and BelgeTipID=2 and BelgeTarihi between '" + System.DateTime.Now.AddMonths(-2).ToShortDateString() +"' and '" + System.DateTime.Now.ToShortDateString() + "'");
            foreach (DataRow row1 in dt.Rows)
            {
                SqlParameter[] parameters2 = new SqlParameter[1];
                // Each candidate document is checked on its own through IrsaliyeKapatilanMiktar,
                // one procedure call per document.
                parameters2[0] = DBLocal.CreateParameter("@IrsaliyeID", SqlDbType.UniqueIdentifier, new Guid(row1.ItemArray[0].ToString()));
                dt1 = DBLocal.GetDataTableByStoredProcedure("IrsaliyeKapatilanMiktar", parameters2);
                if (dt1.Rows.Count > 0)
                {
                    // Only the first row of the procedure result counts, and a document is kept
                    // only when KalanMiktar is strictly above 0. A document with no result row or
                    // with nothing remaining is skipped.
                    if (Convert.ToDecimal(dt1.Rows[0]["KalanMiktar"]) > 0)
                    {
                        acikLists.Add(dt1.Rows[0]);
                    }
                }
            }
            foreach (DataRow dr in acikLists)
            {
                IrsaliyeFatura i = new IrsaliyeFatura();
                // These column names come from the procedure's result row, not from the
                // IrsaliyeFatura table. That procedure must therefore return BelgeID, BelgeSeri,
                // BelgeNo and BelgeTarihi.
                i.BelgeID = new Guid(dr["BelgeID"].ToString());
                i.BelgeSeri = dr["BelgeSeri"].ToString();
                i.BelgeNo = dr["BelgeNo"].ToString();
                i.BelgeTarihi = Convert.ToDateTime(dr["BelgeTarihi"].ToString());
                // The type ids are set from the constants in the query filter rather than read
                // back. CariID and the shipment date are not filled on this path.
                i.BelgeTurID = 8;
                i.BelgeTipiID = 2;
                i.STHareketList = st.StokHareketleriList(dr["BelgeID"].ToString());
                iFAcikList.Add(i);
            }
            return iFAcikList;
        }

    }
}
