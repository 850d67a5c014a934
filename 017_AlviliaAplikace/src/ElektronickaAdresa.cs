/*
 * Models an e-mail contact with an optional name that is linked to meeting-person records and can
 * send a message to its address. Deleting it first clears each meeting's link to it. Its change
 * rule trims the address and, for a newly created contact, links every matching stored e-mail
 * message to the contact's Vazba.
 */
using DevExpress.Xpo;
using Torravio.Framework;
using System.Collections.ObjectModel;
using System.Linq;
namespace Alvilia.Aplikace
{
    [DataInfo("Elektronická adresa")]
    public class ElektronickaAdresa : KontakBase
    {
        public ElektronickaAdresa(Session session) : base(session) { }

        [Association("Email-VazbaOsobaSchuzka")]
        public XPCollection<VazbaSchuzkaOsoba> Schuzky { get { return GetCollection<VazbaSchuzkaOsoba>(nameof(Schuzky)); } }

        string? _Jmeno;
        [AXBindable(nameof(Jmeno))]
        public string? Jmeno
        {
            get { return GetMemberValue(ref _Jmeno); }
            set { SetMemberValue(value, ref _Jmeno); }
        }

        string? _Email;
        [AXBindable(nameof(Email))]
        public string? Email
        {
            get { return GetMemberValue(ref _Email); }
            set { SetMemberValue(value, ref _Email); }
        }

        protected override void OnDeleting()
        {
            base.OnDeleting();

            // ToList takes a snapshot, because clearing EmailKontakt changes the Schuzky
            // association while it is being walked.
            foreach (var schuzka in Schuzky.ToList())
                schuzka.EmailKontakt = null;
        }

        public override string? DejKratkyPopis()
        {
            return (string.IsNullOrWhiteSpace(Jmeno) ? null : Jmeno.Trim() + " ") + Email;
        }

        /// <summary>
        /// Odešle emailovou zprávu
        /// </summary>
        public void PosliEmail(string? predmet = null, string? text = null)
        {
            // A blank address sends nothing.
            if (!string.IsNullOrWhiteSpace(Email))
            {
                SupervisorCore.SendEmail(Email!, predmet, text);
            }
        }
    }

    [AXProxy(typeof(ElektronickaAdresa))]
    public class ElektronickaAdresaMetaData : KontaktBaseMetaData<ElektronickaAdresa>
    {
        public ElektronickaAdresaMetaData()
        {
            
        }
    }


    [AXProxy(typeof(ElektronickaAdresa))]
    public class ElektronickaAdresaValidace : ValidaceKontaktuBase<ElektronickaAdresa>
    {
        public ElektronickaAdresaValidace(AXSpace dataSpace) : base(dataSpace) { }

        public override void OnChanged(ElektronickaAdresa data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            // ValidaceEmailu decides both whether to trim and how.
            if (ValidaceEmailu.MaOrezat(e, nameof(ElektronickaAdresa.Email)))
                data.Email = ValidaceEmailu.Orez(data.Email);

            // Runs on whole-object validation of a new contact and matches messages whose Prijemci
            // text contains the trimmed address.
            if (e.Reason == IAXObjectChangedReasonEnum.Validation && e.PropertyName == null && data.IsNew)
            {
                if (!string.IsNullOrWhiteSpace(data.Email))
                    foreach (var em in DataSpace.Query<EmailovaZprava>().Where(x => x.Prijemci.Contains(data.Email.Trim())))
                        em.PridejVazbuNaObjekt(data.Vazba);
            }
        }

        public override Collection<string> PropertiesToValidate
        {
            get { return new Collection<string>() { "" }; }
        }
    }
}
