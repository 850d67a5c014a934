using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    /// <summary>Akce pro vytvoření nového objektu a hned po jeho vytvoření se přechází na kartu tohoto objektu</summary>
    public class AkceZalozeniKarty<T> : AkceKarty
    where T : DatovyObjekt
    {

        public AkceZalozeniKarty()
        {
            TypDat = typeof(T);
            VeStavu = TypPraceSDatyEnum.Zalozeni;
        }

        /// <summary>Jestliže jsou data volajícího formuláře typu <typeparamref name="T"/>, je s editovanými daty 
        /// volána metoda <see cref="PoZalozeniDat"/></summary>
        protected override void PoNacteniDat(object editovanychDat, object? zDatVolajicihoFormu, object? zaPouzitiVybranychDat)
        {
            base.PoNacteniDat(editovanychDat, zDatVolajicihoFormu, zaPouzitiVybranychDat);
            // The test is on the calling form's data, not on the new record; the cast assumes
            // editovanychDat is a T, which TypDat being typeof(T) is meant to ensure.
            if (zDatVolajicihoFormu is T)
            {
                // Runs after base, so overrides see the record as already loaded by base.
                PoZalozeniDat((T)editovanychDat, zDatVolajicihoFormu, zaPouzitiVybranychDat);
            }
        }

        /// <summary>
        /// Empty by default; override to copy values from the calling form's data into the new
        /// record.
        /// </summary>
        public virtual void PoZalozeniDat(T noveData, object? zDatVolajicihoFormu, object? zaPouzitiVybranychDat)
        {
        }
    }
}
