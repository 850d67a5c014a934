/*
 * Receipt template derived from SablonaDokladu. It holds settings for updating a sales price list,
 * namely a flag, a number of decimal places and the Cenik reference, plus a last-price flag, an FD
 * code string and the PredPrijem switch. All of them are stored through GetMemberValue or
 * SetMemberValue without logic here.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;
using Alvilia.Aplikace.Core;

namespace Alvilia.Aplikace
{
    [DataInfo("Šablona příjemka")]
    public class SablonaPrijemka : SablonaDokladu
    {
        public SablonaPrijemka(Session session) : base(session) { }

        /// <summary>
        /// This flag and ProdejniCenik are stored separately, so the flag can be true while
        /// ProdejniCenik is still null.
        /// </summary>
        bool _AktualizovatProdejniCenik;
        [AXBindable("Aktualizova prodejní ceník")]
        public bool AktualizovatProdejniCenik
        {
            get => GetMemberValue(nameof(AktualizovatProdejniCenik), ref _AktualizovatProdejniCenik);
            set => SetMemberValue(nameof(AktualizovatProdejniCenik), value, ref _AktualizovatProdejniCenik);
        }

        /// <summary>
        /// A plain int with no range check in this class. Negative values and values above 28, the
        /// maximum scale of a decimal, are all stored as given.
        /// </summary>
        int _ZaokrouhlitProdejniCenikDesMist;
        [AXBindable("Zaokr. prodejní cenu des. míst")]
        public int ZaokrouhlitProdejniCenikDesMist
        {
            get => GetMemberValue(nameof(ZaokrouhlitProdejniCenikDesMist), ref _ZaokrouhlitProdejniCenikDesMist);
            set => SetMemberValue(nameof(ZaokrouhlitProdejniCenikDesMist), value, ref _ZaokrouhlitProdejniCenikDesMist);
        }

        /// <summary>
        /// This is a reference to a Cenik object, not a key, so it reads as null until assigned.
        /// </summary>
        Cenik _ProdejniCenik;
        [AXBindable("Prodejní ceník")]
        public Cenik ProdejniCenik
        {
            get => GetMemberValue(nameof(ProdejniCenik), ref _ProdejniCenik);
            set => SetMemberValue(nameof(ProdejniCenik), value, ref _ProdejniCenik);
        }

        bool _NabizetPosledniCenu;
        [AXBindable("Nabízet posl. nákupní cenu")]
        public bool NabizetPosledniCenu
        {
            get => GetMemberValue(nameof(NabizetPosledniCenu), ref _NabizetPosledniCenu);
            set => SetMemberValue(nameof(NabizetPosledniCenu), value, ref _NabizetPosledniCenu);
        }

        /// <summary>
        /// The code is free text, not a reference, so no match against existing records is checked
        /// here.
        /// </summary>
        string _KodRadyFakturHodnota;
        [AXBindable("kód řady FD")]
        public string KodRadyFakturHodnota
        {
            get => GetMemberValue(nameof(KodRadyFakturHodnota), ref _KodRadyFakturHodnota);
            set => SetMemberValue(nameof(KodRadyFakturHodnota), value, ref _KodRadyFakturHodnota);
        }

        /// <summary>
        /// This defaults to false, and the class only stores it.
        /// </summary>
        bool _PredPrijem;
        [AXBindable("PredPrijem")]
        public bool PredPrijem
        {
            get => GetMemberValue(nameof(PredPrijem), ref _PredPrijem);
            set => SetMemberValue(nameof(PredPrijem), value, ref _PredPrijem);
        }
    }
}
