/*
 * Reads a settings file into an ArrayList of trimmed, non-blank lines in file order. Because blank
 * lines are dropped, DataBaseConnection reads server, database, user and password purely by their
 * position among the remaining lines.
 */
using System.Collections;
using System.IO;

namespace Pump.Otomasyon.Data
{
    public class DosyaIslemleri
    {
        private string dosyaYolu;

        public DosyaIslemleri(string dosyaYolu)
        {
            this.dosyaYolu = dosyaYolu;
        }

        // Dosyanin bos olmayan satirlarini sirasiyla dondurur
        public ArrayList DosyaOku()
        {
            ArrayList satirlar = new ArrayList();
            foreach (string satir in File.ReadAllLines(dosyaYolu))
            {
                if (satir.Trim() != string.Empty)
                    satirlar.Add(satir.Trim());
            }
            return satirlar;
        }
    }
}
