using Torravio.Framework;
using DevExpress.Xpo;
using System.Threading.Tasks;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Datový typ EmailovaZprava
    /// </summary>
    [DataInfo("Emailová zpráva")]
    public class EmailovaZprava : Aktivita
    {
        #region Construcrtor
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="session">DevExpress.Xpo.Session, ve které bude datový typ perzistován</param>
        public EmailovaZprava(Session session)
            : base(session)
        {
        }
        #endregion

        #region Vlastnosti

        #region TeloJeHtml

        /// <summary>
        /// Tělo je HTML
        /// </summary>
        private bool _TeloJeHtml;

        /// <summary>
        /// Tělo je HTML
        /// </summary>
        [AXBindable("Tělo je HTML")]
        public bool TeloJeHtml
        {
            get
            { return GetMemberValue<bool>("TeloJeHtml", ref _TeloJeHtml); }

            set
            { SetMemberValue<bool>("TeloJeHtml", value, ref _TeloJeHtml); }
        }
        #endregion

        #region Odesilatel

        /// <summary>
        /// Odesílatel emailu
        /// </summary>
        private string _Odesilatel;

        /// <summary>
        /// Odesílatel emailu
        /// </summary>
        [AXBindable("Odesílatel")]
        [Size(256)]
        public string Odesilatel
        {
            get
            { return GetMemberValue<string>("Odesilatel", ref _Odesilatel); }

            set
            { SetMemberValue<string>("Odesilatel", value, ref _Odesilatel); }
        }

        #endregion

        #region VazbaNaDokladSestavaTelo
        /// <summary>
        /// Sestava, pro vygenerování tělu dokladu
        /// </summary>
        private string _VazbaNaDokladSestavaTelo;
        /// <summary>
        /// Sestava, pro vygenerování tělu dokladu
        /// </summary>
        [AXBindable("VazbaNaDokladSestavaTelo")]
        public string VazbaNaDokladSestavaTelo
        {
            get
            { return GetMemberValue<string>("VazbaNaDokladSestavaTelo", ref _VazbaNaDokladSestavaTelo); }

            set
            { SetMemberValue<string>("VazbaNaDokladSestavaTelo", value, ref _VazbaNaDokladSestavaTelo); }
        }
        #endregion

        #region VazbaNaDokladSestavaPriloha
        /// <summary>
        /// Sestava, pro vygenerování přílohy k dokladu
        /// </summary>
        private string _VazbaNaDokladSestavaPriloha;
        /// <summary>
        /// Sestava, pro vygenerování přílohy k dokladu
        /// </summary>
        [AXBindable("VazbaNaDokladSestavaPriloha")]
        public string VazbaNaDokladSestavaPriloha
        {
            get
            { return GetMemberValue<string>("VazbaNaDokladSestavaPriloha", ref _VazbaNaDokladSestavaPriloha); }

            set
            { SetMemberValue<string>("VazbaNaDokladSestavaPriloha", value, ref _VazbaNaDokladSestavaPriloha); }
        }
        #endregion

        #region VazbaNaDoklad
        /// <summary>
        /// Vazba na doklad
        /// </summary>
        private Doklad _VazbaNaDoklad;
        /// <summary>
        /// Vazba na doklad
        /// </summary>
        [AXBindable("VazbaNaDoklad")]
        public Doklad VazbaNaDoklad
        {
            get
            { return GetMemberValue<Doklad>("VazbaNaDoklad", ref _VazbaNaDoklad); }

            set
            { SetMemberValue<Doklad>("VazbaNaDoklad", value, ref _VazbaNaDoklad); }
        }
        #endregion

        #region Odesli
        /// <summary>
        /// Odešle zprávu do fronty
        /// </summary>
        /// <returns></returns>
        public async Task<string> Odesli()
        {
            // Only mails marked for the SMTP gateway are sent; any other mail returns a message
            // and is not saved.
            if (OdeslatPresSMTPBranu)
            {
                var retValue = await AplikaceHelperCore.Implementace.OdesliEmailPresSMTP(this);
                // Saved after sending so the state set by the gateway call is kept.
                this.StrongSave();
                return retValue;
            }

            // The returned text names this mail by its GUID.
            return GUID.GUID.ToString() + " není email k odeslání";
        }
        #endregion

        #region OdesilatelZaKoho

        /// <summary>
        /// Odesílatel emailu za koho
        /// </summary>
        private string _OdesilatelZaKoho;
        /// <summary>
        /// Odesílatel emailu
        /// </summary>
        [AXBindable("OdesilatelZaKoho")]
        [Size(256)]
        public string OdesilatelZaKoho
        {
            get
            { return GetMemberValue<string>("OdesilatelZaKoho", ref _OdesilatelZaKoho); }

            set
            { SetMemberValue<string>("OdesilatelZaKoho", value, ref _OdesilatelZaKoho); }
        }
        #endregion

        #region Prijemci

        /// <summary>
        /// Emailové adresy příjemců
        /// </summary>
        private string _Prijemci;
        /// <summary>
        /// Emailové adresy příjemců
        /// </summary>
        [AXBindable("Příjemci")]
        [Size(SizeAttribute.Unlimited)]
        public string Prijemci
        {
            get
            { return GetMemberValue<string>("Prijemci", ref _Prijemci); }

            set
            { SetMemberValue<string>("Prijemci", value, ref _Prijemci); }
        }
        #endregion

        #region PrijemciKopie

        /// <summary>
        /// Emailové adresy příjemců kopie
        /// </summary>
        private string _PrijemciKopie;
        /// <summary>
        /// Emailové adresy příjemců kopie
        /// </summary>
        [AXBindable("Příjemci kopie")]
        [Size(SizeAttribute.Unlimited)]
        public string PrijemciKopie
        {
            get
            { return GetMemberValue<string>("PrijemciKopie", ref _PrijemciKopie); }

            set
            { SetMemberValue<string>("PrijemciKopie", value, ref _PrijemciKopie); }
        }
        #endregion

        #region PrijemciSkryteKopie

        /// <summary>
        /// Emailové adresy příjemců skryté kopie
        /// </summary>
        private string _PrijemciSkryteKopie;
        /// <summary>
        /// Emailové adresy příjemců skryté kopie
        /// </summary>
        [AXBindable("Příjemci skryté kopie")]
        [Size(SizeAttribute.Unlimited)]
        public string PrijemciSkryteKopie
        {
            get
            { return GetMemberValue<string>("PrijemciSkryteKopie", ref _PrijemciSkryteKopie); }

            set
            { SetMemberValue<string>("PrijemciSkryteKopie", value, ref _PrijemciSkryteKopie); }
        }
        #endregion

        #region Kontakt

        /// <summary>
        /// Pseudo vlastnost (výraz) určující ve které vlastnosti bude vyhledáván daný kontakt. U odeslaných vlastnost Prijemci, u přijatých vlastnost Odesilatel.
        /// </summary>
        [AXBindable("Kontakt"), PersistentAlias("iif(Smer=0,Odesilatel,Prijemci)")]
        public string Kontakt
        {
            get
            {
                // Evaluates the alias above, so it needs no stored field of its own.
                return AXEvaluateAlias<string>(nameof(Kontakt), true, false);
            }
        }

        #endregion

        #region Smer

        /// <summary>
        /// Směr emailu (přijatý / odeslaný)
        /// </summary>
        private SmerPostyEnum _Smer;
        /// <summary>
        /// Smer emailu (prijaty / odeslany)
        /// </summary>
        [AXBindable("Směr")]
        public SmerPostyEnum Smer
        {
            get
            { return GetMemberValue<SmerPostyEnum>("Smer", ref _Smer); }

            set
            { SetMemberValue<SmerPostyEnum>("Smer", value, ref _Smer); }
        }
        #endregion

        #region ZpatecniAdresa

        /// <summary>
        /// Zpatecni adresa odpovedi
        /// </summary>
        private string _ZpatecniAdresa;
        /// <summary>
        /// Zpatecni adresa odpovedi
        /// </summary>
        [AXBindable("ZpatecniAdresa")]
        public string ZpatecniAdresa
        {
            get
            { return GetMemberValue<string>("ZpatecniAdresa", ref _ZpatecniAdresa); }

            set
            { SetMemberValue<string>("ZpatecniAdresa", value, ref _ZpatecniAdresa); }
        }
        #endregion

        #region PrilohyStazeny

        /// <summary>
        /// Přílohy emailu byly staženy z MailServeru
        /// </summary>
        private bool _PrilohyStazeny;
        /// <summary>
        /// Přílohy emailu byly staženy z MailServeru
        /// </summary>
        [AXBindable("PrilohyStazeny")]
        public bool PrilohyStazeny
        {
            get
            { return GetMemberValue<bool>("PrilohyStazeny", ref _PrilohyStazeny); }

            set
            { SetMemberValue<bool>("PrilohyStazeny", value, ref _PrilohyStazeny); }
        }
        #endregion

        #region PotvrditPrecteniNa

        /// <summary>
        /// Potvrdit přečtení na
        /// </summary>
        private string _PotvrditPrecteniNa;

        /// <summary>
        /// Potvrdit přečtení na
        /// </summary>
        [AXBindable("PotvrditPrecteniNa")]
        public string PotvrditPrecteniNa
        {
            get
            { return GetMemberValue<string>("PotvrditPrecteniNa", ref _PotvrditPrecteniNa); }

            set
            { SetMemberValue<string>("PotvrditPrecteniNa", value, ref _PotvrditPrecteniNa); }
        }

        #endregion

        #region PotvrditPrijetiNa
        /// <summary>
        /// Potvrdit přijetí na
        /// </summary>
        private string _PotvrditPrijetiNa;

        /// <summary>
        /// Potvrdit přijetí na
        /// </summary>
        [AXBindable("PotvrditPrijetiNa")]
        public string PotvrditPrijetiNa
        {
            get
            { return GetMemberValue<string>("PotvrditPrijetiNa", ref _PotvrditPrijetiNa); }

            set
            { SetMemberValue<string>("PotvrditPrijetiNa", value, ref _PotvrditPrijetiNa); }
        }

        #endregion

        #region OdeslatPresSMTPBranu
        /// <summary>
        /// Odeslat přes SMTP bránu
        /// </summary>
        private bool _OdeslatPresSMTPBranu;
        /// <summary>
        /// Odeslat přes SMTP bránu
        /// </summary>
        [AXBindable("OdeslatPresSMTPBranu")]
        public bool OdeslatPresSMTPBranu
        {
            get
            {
                return GetMemberValue<bool>("OdeslatPresSMTPBranu", ref _OdeslatPresSMTPBranu);
            }

            set
            {
                SetMemberValue<bool>("OdeslatPresSMTPBranu", value, ref _OdeslatPresSMTPBranu);
            }
        }
        #endregion

        #endregion

        #region AfterConstruction
        /// <inheritdoc />
        public override void AfterConstruction()
        {
            // The base defaults are set first, then overridden for email.
            base.AfterConstruction();
            // Every new email counts as received until changed, which also decides which field
            // Kontakt reads.
            Smer = SmerPostyEnum.Přijatá;
            Priorita = Aktivita.PrioritaEnum.Nizká;
            TeloJeHtml = true;
        }
        #endregion
    }
}
