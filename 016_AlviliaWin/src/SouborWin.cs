/*
 * Holds one entry of a file listing: an item description whose data type tells Slozka from Soubor,
 * a flag for the upward-navigation entry, and display attributes. The small icon is chosen by
 * kind. The large preview is read from the database on first access through a short-lived session
 * and cached until Dispose.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using System;
using System.Drawing;
using System.Linq;
namespace Alvilia.Win
{
    public class SouborWin :
        IDisposable
    {
        internal IAXDataDescription SouborNeboSlozka;
        private Image _VelkyObrazek = null;
        #region Constructor, Destructor
        public SouborWin()
        {
        }
        #endregion
        #region Public Properties
        public bool JeCestaNahoru { get; set; }
        public bool JeSlozka
        {
            get
            {
                // Exact type equality is used, so a subclass of Slozka or Soubor matches neither
                // property.
                return (SouborNeboSlozka != null && SouborNeboSlozka.DataType == typeof(Slozka));
            }
        }
        public bool JeSoubor
        {
            get
            {
                return (SouborNeboSlozka != null && SouborNeboSlozka.DataType == typeof(Soubor));
            }
        }
        public bool? JeKNahrati { get; set; }
        public bool? JeNahran { get; set; }
        public Guid AktualniVerze { get; set; }
        public string Url
        {
            get
            {
                return AplikaceHelper.DejCestuKSouboru(AktualniVerze);
            }
        }
        public string Nazev { get; set; }
        public Int64 Velikost { get; set; }
        public string Pripona { get; set; }
        public DateTime? Zmenen { get; set; }
        public DateTime? Vytvoren { get; set; }
        public Image MalyObrazek
        {
            get
            {
                // The upward entry is checked first and wins even when SouborNeboSlozka is set. An
                // item of neither kind gets null.
                if (JeCestaNahoru)
                    return Supervisor.GetSmallImage("MoveUp");
                else if (JeSoubor)
                    return Supervisor.GetSmallImage("New");
                else if (JeSlozka)
                    return Supervisor.GetSmallImage("Open");
                return null;
            }
        }
        public Image VelkyObrazek
        {
            get
            {
                if (_VelkyObrazek == null)
                {
                    using (var session = SupervisorCore.GetSession())
                    {
                        // Key must be a boxed int for the cast. Only Nahled of the matching Soubor
                        // is selected.
                        _VelkyObrazek = session.Query<Soubor>().Where(x => x.Oid == (int)SouborNeboSlozka.Key).Select(x => x.Nahled).FirstOrDefault().ToImage();
                    }
                    // A missing preview becomes a 1×1 bitmap, so later reads don't query again.
                    if (_VelkyObrazek == null)
                        _VelkyObrazek = new Bitmap(1, 1);
                }
                return _VelkyObrazek;
            }
        }
        #endregion
        #region IDisposable
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // After disposal the next VelkyObrazek read queries the database again.
                if (_VelkyObrazek != null)
                {
                    _VelkyObrazek.Dispose();
                    _VelkyObrazek = null;
                }
            }
        }
        #endregion
    }
}
