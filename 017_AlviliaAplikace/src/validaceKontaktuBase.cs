/*
 * A contact rule base that keeps one default contact per concrete type within a Vazba, revalidates
 * the Vazba on a temporary reset, and refreshes a person's contacts when a contact is created or
 * deleted. ValidaceKontaku applies it to Telefon and ElektronickaAdresa.
 */
using Torravio.Framework;
using System.Collections.ObjectModel;

namespace Alvilia.Aplikace
{
    public class ValidaceKontaktuBase<T> : AXDataRule<T>
               where T : KontakBase
    {
        public ValidaceKontaktuBase(AXSpace dataSpace)
            : base(dataSpace)
        {
        }

        public override void OnChanged(T data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            
            // Another contact of the same concrete type loses Vychozi only when this one becomes
            // default. Cached values are reset and the description refreshed even when Vychozi
            // turns false.
            if (e.IsPropertyChanged(nameof(KontakBase.Vychozi)) && data.Vazba != null)
            {
                foreach (var kontakt in data.Vazba.Kontakty)
                {
                    if (data.Vychozi == true && kontakt.GetType() == data.GetType() && kontakt != data)
                        kontakt.Vychozi = false;
                }
                data.Vazba.ResetCachedValues();
                data.VynutitZmenuPopisu();
            }
            
            if (e.Reason == IAXObjectChangedReasonEnum.DocasnyResetKvuliValidaci)
            {
                data.Vazba?.ForceObjectValidation();
            }

            // Only a Vazba whose Podsubjekt is an Osoba triggers ZaktualizujKontakty.
            if (e.ToBeDeleted || e.IsCreated)
            {
                if (data.Vazba != null && data.Vazba.Podsubjekt is Osoba osoba)
                {                    
					osoba.ZaktualizujKontakty();                                            
                }
            }
        }

        public override Collection<string> PropertiesToValidate
        {
            get
            {
                return new Collection<string>()
				{
					nameof(KontakBase.Vychozi),
					nameof(KategorieKontaktu.SystemovaKategorie)
				};
            }
        }
    }

	[AXProxy(typeof(Telefon), typeof(ElektronickaAdresa))]
	public class ValidaceKontaku : ValidaceKontaktuBase<KontakBase>
	{
		public ValidaceKontaku(AXSpace dataSpace)
			: base(dataSpace)
		{
		}
	}
}
