/*
 * Models a stored file: name and extension, type, where the content lives (Umisteni), a preview
 * image, client lock details and a history of versions, one of which is current. Size, dates and
 * links are aliases read through the current version or the Verze collection. DejObrazek loads
 * image bytes from the current version on demand and keeps them in a field on the instance. Nahrat
 * links files into a folder and flattens the content of any folders passed to it. Deleting a file
 * that has a preview clears it as the picture of every object that uses it.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Alvilia.Aplikace
{
    [DataInfo("Soubor")]
    public class Soubor : SouborSlozka
    {
        public enum TypSouboruEnum
        {
            Unkown,
            Word,
            Excel,
            Image,
            Message,
            Pdf,
            Presentation,
            Video
        }

        /// <summary>
        /// Umisteni decides how DejObrazek and OdkazExtSoubor read content; URL means the current
        /// version's Url addresses it.
        /// </summary>
        public enum UmisteniSouboruEnum
        {
	        Torravio,
	        URL,
	        DiskuUzivatele
        }

		bool _Vychozi;
		int _Oblibenost;
		TypSouboruEnum _Typ;
		UmisteniSouboruEnum _Umisteni;
		byte[] _Nahled;
		/// <summary>
		/// Plain field rather than a persisted member, filled by the first successful load in
		/// DejObrazek and then returned on every later call.
		/// </summary>
		byte[] obrazek;
		bool _KVymazu;
		bool? _UdrzovatVerzeSouboru;
		DateTime _DatumBlokaceKlientem;
		string _SlozkaUKlienta;
		string _BlokovanKlientem;
		string _Popis;
		VerzeSouboru aktualniVerze;
		string _Pripona;

		protected override void OnChanged(string propertyName, object oldValue, object newValue)
        {
            base.OnChanged(propertyName, oldValue, newValue);
        }

        /// <summary>
        /// The parent is the object reached through ObjektBase, or null when no folder leads to
        /// one.
        /// </summary>
        public override DatovyObjekt DejNadrizenyObjekt()
		{
			return ObjektBase?.Objekt;
		}

        [AXBindable("Ukol")]
        public Ukol Ukol
        {
            get => GetMemberValue<Ukol>();
            set => SetMemberValue(value);
        }

        [AXBindable("Stav")]
        [PersistentAlias("Ukol.Stav")]
        public Ukol.StavEnum? Stav => Ukol?.Stav;

        /// <summary>
        /// Clears the picture reference on every AXGUID pointing at this file, but only when
        /// IsLoaded is true and a preview exists.
        /// </summary>
        private void AktualizujFotkyDatovehoObjektu()
        {
	        if (!IsLoaded || Nahled == null)
		        return;

	        foreach (var sl in Session.Query<AXGUID>().Where(x => x.Obrazek.Oid == Oid))
	        {
		        sl.Obrazek = null;
	        }
        }


        [AXBindable("Stitky"), Association("Soubor-Stitky"), PevnaVazba]
		public XPCollection<StitekSouboru> Stitky => GetCollection<StitekSouboru>();	

        /// <summary>
        /// In memory, labels are sorted by ThisString and joined with ", " (labels "B" and "A" give
        /// "A, B"), and no labels give null. The alias serves queries.
        /// </summary>
        [AXBindable("Štítky")]
        [PersistentAlias("Stitky.StringAgg(Stitek.Nazev)")]
        public string StitkyPopis => Stitky.Count == 0 ? null: Stitky.OrderBy(x=>x.Stitek.ThisString)
	        .Select(r=>r.Stitek.ThisString)
	        .Aggregate((x, y) => $"{x}, {y}");

        [AXBindable("Složky")]
        [PersistentAlias("Slozky.StringAgg(Slozka.Nazev)")]
        public string SlozkyPopis => Slozky.Count == 0 ? null: Slozky.OrderBy(x=>x.Slozka.ThisString)
	        .Select(r=>r.Slozka.ThisString)
	        .Aggregate((x, y) => $"{x}, {y}");

        /// <summary>
        /// Clears picture references to this file so no object keeps pointing at a deleted file,
        /// under the same IsLoaded and preview conditions.
        /// </summary>
        protected override void OnDeleting()
        {
	        base.OnDeleting();
	        if (!IsLoaded || Nahled == null)
		        return;

	        foreach (var sl in Session.Query<AXGUID>().Where(x => x.Obrazek.Oid == Oid))
	        {
		        sl.Obrazek = null;
	        }
        }

        [AXBindable("Pripona")]
		public string Pripona
		{
			get => GetMemberValue(ref _Pripona);
			set => SetMemberValue(ref _Pripona, value);
		}

		/// <summary>
		/// Nazev "zprava" with Pripona "pdf" gives "zprava.pdf".
		/// </summary>
		[AXBindable("Celý název")]
		[PersistentAlias("Nazev+'.'+Pripona")]
		public string CelyNazev => AXEvaluateAlias<string>();

		[AXBindable("Výchozí")]
		public bool Vychozi
		{
			get => GetMemberValue(ref _Vychozi);
			set => SetMemberValue(ref _Vychozi, value);
		}

		[AXBindable("Oblibenost")]
		public int Oblibenost
		{
			get => GetMemberValue(ref _Oblibenost);
			set => SetMemberValue(ref _Oblibenost, value);
		}

		[AXBindable("Typ")]
		public TypSouboruEnum Typ
		{
			get => GetMemberValue(ref _Typ);
			set => SetMemberValue(ref _Typ, value);
		}

		[AXBindable("Umisteni")]
		public UmisteniSouboruEnum Umisteni
		{
			get => GetMemberValue(ref _Umisteni);
			set => SetMemberValue(ref _Umisteni, value);
		}

		/// <summary>
		/// The getter returns the URL only when Umisteni is URL. The setter creates a current
		/// version if none exists but leaves Umisteni unchanged, so a URL set on a non-URL file is
		/// stored yet reads back as null.
		/// </summary>
		[AXBindable("Odkaz na externí obsah")]
		[DevExpress.Xpo.NonPersistent]
		public string OdkazExtSoubor
		{
			get => Umisteni == UmisteniSouboruEnum.URL ? AktualniVerze?.Url : null;

			set
			{
				if (AktualniVerze == null)
					AktualniVerze = new VerzeSouboru(Session) { Soubor = this};
				AktualniVerze.Url = value;
			}
		}

		[AXBindable("Náhled")]
		public byte[] Nahled
		{
			get => GetMemberValue(ref _Nahled);
			set => SetMemberValue(ref _Nahled, value);
		}
		
		[PersistentAlias("AktualniVerze.Url")]
		public string Odkaz => AXEvaluateAlias<string>();

		/// <summary>
		/// Returns the cached bytes without fetching again. On a miss with a current version, a URL
		/// file is downloaded. With document access, a version that has a Url and no
		/// MacUzivateleNahravani is downloaded, and otherwise the local upload file is read if it
		/// exists. Without access, Nahled is returned and not cached. An empty download leaves the
		/// cache empty, so the next call tries again.
		/// </summary>
		public async Task<byte[]> DejObrazek()
		{
			if (obrazek == null && AktualniVerze != null)
			{
				if (Umisteni == UmisteniSouboruEnum.URL)
				{
					var data = await AktualniVerze.Stahnout().ConfigureAwait(false);
					if(data!=null && data.Length>0)
						obrazek = data.ToByteArray();
				}
				else if (DokumentyHelperCore.Implementace.MaUzivatelPristupKDokumentum)
				{
					if (AktualniVerze.MacUzivateleNahravani == null && AktualniVerze.Url != null)
					{
						var data = await AktualniVerze.Stahnout().ConfigureAwait(false);
						if (data != null && data.Length > 0)
							obrazek = data.ToByteArray();
					}
					else if (File.Exists(AktualniVerze.LokalniNahravanySoubor))
						obrazek = File.ReadAllBytes(AktualniVerze.LokalniNahravanySoubor);
				}
				else
					return Nahled;
			}

			return obrazek;
		}

		[AXBindable("BlokovanKlientem")]
		public string BlokovanKlientem
		{
			get => GetMemberValue(ref _BlokovanKlientem);
			set => SetMemberValue(ref _BlokovanKlientem, value);
		}

		[AXBindable("SlozkaUKlienta")]
		public string SlozkaUKlienta
		{
			get => GetMemberValue(ref _SlozkaUKlienta);
			set => SetMemberValue(ref _SlozkaUKlienta, value);
		}

		[AXBindable("DatumBlokaceKlientem")]
		public DateTime DatumBlokaceKlientem
		{
			get => GetMemberValue(ref _DatumBlokaceKlientem);
			set => SetMemberValue(ref _DatumBlokaceKlientem, value);
		}

		[AXBindable("KVymazu")]
		public bool KVymazu
		{
			get => GetMemberValue(ref _KVymazu);
			set => SetMemberValue(ref _KVymazu, value);
		}

		[AXBindable("UdrzovatVerzeSouboru")]
		public bool? UdrzovatVerzeSouboru
		{
			get =>GetMemberValue(ref _UdrzovatVerzeSouboru);
			set => SetMemberValue(ref _UdrzovatVerzeSouboru, value);
		}

		/// <summary>
		/// Zero when there is no current version.
		/// </summary>
		[AXBindable("Velikost")]
		[PersistentAlias("AktualniVerze.Velikost")]
		public long Velikost => AktualniVerze?.Velikost ?? 0;

		[AXBindable("Popis")]
		[DevExpress.Xpo.Size(SizeAttribute.Unlimited)]
		public string Popis
		{
			get => GetMemberValue(ref _Popis);
			set => SetMemberValue(ref _Popis, value);
		}

		[AXBindable("Aktualní verze")]
		public VerzeSouboru AktualniVerze
		{
			get => GetMemberValue(ref aktualniVerze);
			set => SetMemberValue(ref aktualniVerze, value);
		}

		/// <summary>
		/// Earliest creation date across all versions; DatumPoslZmeny below takes the latest
		/// modification date.
		/// </summary>
		[AXBindable("Datum založení")]
		[PersistentAlias("Verze.Min(DatumVytvoreniSouboru)")]
		public DateTime DatumZalozeni => AXEvaluateAlias<DateTime>();

		[AXBindable("Datum posl. změny")]
		[PersistentAlias("Verze.Max(DatumPoslUpravySouboru)")]
		public DateTime DatumPoslZmeny => AXEvaluateAlias<DateTime>();

		[PersistentAlias("AktualniVerze.GUID.GUID")]
		public Guid GuidAktualniVerze => AXEvaluateAlias<Guid>();

		[PersistentAlias("AktualniVerze.Url")]
		public string UrlAktualniVerze => AXEvaluateAlias<string>();

		public override string DejKratkyPopis()
        {
            return CelyNazev;
        }

        public Soubor(Session session) : base(session) { }

		[AXBindable("Verze"), Association("Soubor-Verze"), PevnaVazba]
		public XPCollection<VerzeSouboru> Verze => GetCollection<VerzeSouboru>();

		[AXBindable("Složky"), Association("Soubor-Slozky"), PevnaVazba]
		public XPCollection<SouborVeSlozce> Slozky => GetCollection<SouborVeSlozce>();

		/// <summary>
		/// Links the given files into the target folder, doing nothing when doSlozky is null or not
		/// a folder. A file is skipped when the folder already links a file with the same Nazev. A
		/// passed folder is not copied as a folder: its subfolders and files are fed back into
		/// Nahrat, so its whole subtree is flattened into the target. Each recursive call saves in
		/// its own unit, and a failed save is shown, not thrown.
		/// </summary>
		public static void Nahrat(IAXDataDescription doSlozky, params IAXDataDescription[] soubory)
		{
			using (var p = new DatovyProstor<SouborVeSlozce>())
			{
				Slozka kSlozce = null;
				if (doSlozky != null)
				{
					kSlozce = doSlozky.GetDataObject(p) as Slozka;

					if (kSlozce != null)
					{
						var list = new List<SouborVeSlozce>();

						foreach (var soubor in soubory)
						{
							if (soubor.DataType == typeof(Soubor))
							{
								var s = soubor.GetDataObject(p) as Soubor;

								if (!kSlozce.Soubory.Any(x => x.Soubor != null && x.Soubor.Nazev == s.Nazev))
								{
									list.Add(new SouborVeSlozce(p.Session)
									{
										Soubor = s,
										Slozka = kSlozce
									});
								}
							}
							if (soubor.DataType == typeof(Slozka))
							{
								var slozka = soubor.GetDataObject(p) as Slozka;

								{
									Nahrat(kSlozce, slozka.Podslozky.ToArray());
									Nahrat(kSlozce, slozka.Soubory.Where(x => x.Soubor != null).Select(x=>x.Soubor).ToArray());
								}
							}
						}

						if (!p.Save(true))
							SupervisorCore.ShowException(p.Exception);
					}
				}
			}
		}

        /// <summary>
        /// The current version becomes the last item in Verze's order, or null when there are no
        /// versions.
        /// </summary>
        internal void AktualizujAktualniVerzi()
        {
	        AktualniVerze = Verze.LastOrDefault();
        }
    }
}
