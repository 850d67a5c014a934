/*
 * Persistent record of a signature attached to an object identified by a Guid, holding the signer
 * name, date, code, signature image with its type, metadata and verification type. When no image
 * is stored, the signature falls back to the signature file of the linked subject, and the
 * subject's two stamp images are also offered. All three subject images are loaded together,
 * lazily, on the first read of any of them. The load looks up the subject's GUID, downloads the
 * files named by the three constants from its folders and keeps them in private fields for the
 * life of this instance.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using Torravio.Framework;
using System.Threading.Tasks;
using System.IO;

namespace Alvilia.Aplikace
{
    [DataInfo("Podpis objektu")]
    public class PodpisObjektu : DatovyObjekt
    {
        private byte[] _ObrazekPodpisSubjektu;
        /// <summary>
        /// Set at the start of a load, not at its end, so a load runs at most once per instance
        /// even when it finds nothing or throws. A later change to SubjektOid does not reload the
        /// images.
        /// </summary>
        private bool subjektNacten = false;
        private byte[] _ObrazekRazitkoSubjektu1;
        private byte[] _ObrazekRazitkoSubjektu2;

        /// <summary>
        /// Stored file names are lowercased before they are compared with these constants, so the
        /// constants must stay lowercase to match.
        /// </summary>
        public const string NazevSouboruPodpisu = "signature";
        public const string NazevSouboruRazitka1 = "stamp1";
        public const string NazevSouboruRazitka2 = "stamp2";

        public PodpisObjektu(Session session) : base(session)
        {
        }

        /// <summary>
        /// Guid of the signed object, stored as a plain value rather than an association.
        /// </summary>
        public Guid Objekt
        {
            get
            {
                return GetMemberValue<Guid>("Objekt");
            }
            set
            {
                SetMemberValue<Guid>(value, "Objekt");
            }
        }

        public string Jmeno
        {
            get
            {
                return GetMemberValue<string>("Jmeno");
            }
            set
            {
                SetMemberValue<string>(value, "Jmeno");
            }
        }

        public DateTime Datum
        {
            get
            {
                return GetMemberValue<DateTime>("Datum");
            }
            set
            {
                SetMemberValue<DateTime>(value, "Datum");
            }
        }

        public string KodPodpisu
        {
            get
            {
                return GetMemberValue<string>("KodPodpisu");
            }
            set
            {
                SetMemberValue<string>(value, "KodPodpisu");
            }
        }

        [Torravio.Framework.AXBindable("Obrázek podpisu")]
        [DevExpress.Xpo.MemberDesignTimeVisibility(true)]
        public byte[] Data
        {
            get
            {
                //pokud není, tak se vezme podpis subjektu
                var data = GetMemberValue<byte[]>("Data");
                // A stored image always wins; only a null one triggers the subject lookup, which
                // may itself yield null.
                return data != null ? data : ObrazekPodpisSubjektu;
            }
            set
            {
                SetMemberValue<byte[]>(value, "Data");
            }
        }

        [Torravio.Framework.AXBindable("Subjekt")]
        public int? SubjektOid
        {
            get
            {
                return GetMemberValue<int?>("SubjektOid");
            }
            set
            {
                SetMemberValue<int?>(value, "SubjektOid");
            }
        }

        /// <summary>
        /// Jméno osoby podpisu podle subjektu.
        /// </summary>
        [Torravio.Framework.AXBindable("Osoba podpisu")]
        [PersistentAlias("[<Osoba>][Oid = ^.SubjektOid].Single(ThisString)")]
        public string OsobaThisString
        {
            get
            {
                // Evaluates the alias above, which finds the Osoba whose Oid equals this record's
                // SubjektOid and returns its ThisString.
                return AXEvaluateAliasCached<string>("OsobaThisString");
            }
        }

        [Torravio.Framework.AXBindable("Obrázek podpis subjektu")]
        [DevExpress.Xpo.NonPersistent]
        [DevExpress.Xpo.MemberDesignTimeVisibility(true)]
        public byte[] ObrazekPodpisSubjektu
        {
            get
            {
                // The load is asynchronous, so it runs on a thread-pool task and the getter blocks
                // until it finishes. Whichever of the three getters runs first fills all three
                // fields.
                if (!subjektNacten)
                    Task.Run(() => nactiSubjekt()).GetAwaiter().GetResult();
                return _ObrazekPodpisSubjektu;
            }
        }

        [Torravio.Framework.AXBindable("Obrázek razítko subjektu 1")]
        [DevExpress.Xpo.NonPersistent]
        [DevExpress.Xpo.MemberDesignTimeVisibility(true)]
        public byte[] ObrazekRazitkoSubjektu1
        {
            get
            {
                // Same shared, one-time load as in ObrazekPodpisSubjektu.
                if (!subjektNacten)
                    Task.Run(() => nactiSubjekt()).GetAwaiter().GetResult();
                return _ObrazekRazitkoSubjektu1;
            }
        }

        [Torravio.Framework.AXBindable("Obrázek razítko subjektu 2")]
        [DevExpress.Xpo.NonPersistent]
        [DevExpress.Xpo.MemberDesignTimeVisibility(true)]
        public byte[] ObrazekRazitkoSubjektu2
        {
            get
            {
                // Same shared, one-time load as in ObrazekPodpisSubjektu.
                if (!subjektNacten)
                    Task.Run(() => nactiSubjekt()).GetAwaiter().GetResult();
                return _ObrazekRazitkoSubjektu2;
            }
        }
        /// <summary>
        /// Fills the three image fields for the subject in SubjektOid. Each file is searched in
        /// folders whose owning object has the subject's GUID and whose lowercased name equals the
        /// constant. The file's current version is then downloaded and copied to a byte array. A
        /// missing file leaves its field null.
        /// </summary>
        private async Task nactiSubjekt()
        {
            subjektNacten = true;

            try
            {
                // Without a subject nothing is loaded, and all three images stay null.
                if (!SubjektOid.HasValue)
                    return;

                // Uses its own session from SupervisorCore rather than this object's Session, and
                // disposes it when done.
                using (var session = SupervisorCore.GetSession())
                {
                    var subjektGuid = session.Query<Subjekt>()
                        .Where(x => x.Oid == SubjektOid.Value)
                        .Select(x => x.GUID.GUID).FirstOrDefault();

                    // FirstOrDefault yields Guid.Empty when no subject has this Oid, so that value
                    // means there is no subject.
                    if (subjektGuid == System.Guid.Empty)
                        return;

                    // The three queries differ only in the file name. When several files match,
                    // FirstOrDefault takes one without a defined order.
                    var verzeRazitko1 = session.Query<SouborVeSlozce>()
                            .Where(x => x.Slozka.Objekt.GUID == subjektGuid && x.Soubor.Nazev.ToLower() == NazevSouboruRazitka1)
                            .Select(x=>x.Soubor.AktualniVerze).FirstOrDefault();
                    if (verzeRazitko1 != null)
                    {
                        // Each stream is disposed right after it is copied, so every download is
                        // fully read here.
                        using (Stream razitko = await verzeRazitko1.Stahnout())
                            _ObrazekRazitkoSubjektu1 = razitko.ToByteArray();
                    }

                    var verzeRazitko2 = session.Query<SouborVeSlozce>()
                            .Where(x => x.Slozka.Objekt.GUID == subjektGuid && x.Soubor.Nazev.ToLower() == NazevSouboruRazitka2)
                            .Select(x => x.Soubor.AktualniVerze).FirstOrDefault();
                    if (verzeRazitko2 != null)
                    {
                        using (Stream razitko = await verzeRazitko2.Stahnout())
                            _ObrazekRazitkoSubjektu2 = razitko.ToByteArray();
                    }

                    var verzePodpis = session.Query<SouborVeSlozce>()
                            .Where(x => x.Slozka.Objekt.GUID == subjektGuid && x.Soubor.Nazev.ToLower() == NazevSouboruPodpisu)
                            .Select(x => x.Soubor.AktualniVerze).FirstOrDefault();
                    if (verzePodpis != null)
                    {
                        using (Stream podpis = await verzePodpis.Stahnout())
                            _ObrazekPodpisSubjektu = podpis.ToByteArray();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, not rethrown. Images downloaded before the failure stay set
                // and the rest stay null, with no retry because subjektNacten is already true.
                SupervisorCore.LogException(ex);
            }
        }

        public TypObrazkuPodpisuEnum TypDatPodpisu
        {
            get
            {
                return GetMemberValue<TypObrazkuPodpisuEnum>("TypDatPodpisu");
            }
            set
            {
                SetMemberValue<TypObrazkuPodpisuEnum>(value, "TypDatPodpisu");
            }
        }

        /// <summary>
        /// Size -1 is XPO's unlimited length, so the metadata text is not cut to the default column
        /// size.
        /// </summary>
        [DevExpress.Xpo.Size(-1)]
        public string PodpisMetadata
        {
            get
            {
                return GetMemberValue<string>("PodpisMetadata");
            }
            set
            {
                SetMemberValue<string>(value, "PodpisMetadata");
            }
        }

        /// <summary>
        /// Nullable, so a record can have no verification type at all.
        /// </summary>
        public AxSignatureMetadata.VerifyTypeEnum? TypOvereni
        {
            get
            {
                return GetMemberValue<AxSignatureMetadata.VerifyTypeEnum?>("TypOvereni");
            }
            set
            {
                SetMemberValue<AxSignatureMetadata.VerifyTypeEnum?>(value, "TypOvereni");
            }
        }

        /// <summary>
        /// Podepíše servisní dokument.
        /// </summary>
        [GodFunction]
        public static void PodepisServis()
        {
            // Signs one fixed object with fixed file content and fixed parameters through
            // DatovyObjekt.Podepis. The file is read synchronously, and the call throws if the
            // file does not exist.
            DatovyObjekt.Podepis(new Guid("3aa1bf50-def1-46be-887c-d9076e5feb74"), System.IO.File.ReadAllBytes(@"c:\zrus\sign.svg"), "Karel Dvorak", 1, AxSignatureMetadata.VerifyTypeEnum.Other, "123", "zdravotnipojistovna", PodpisObjektu.TypObrazkuPodpisuEnum.vektor);
        }

        /// <summary>
        /// Kind of image bytes, stored in TypDatPodpisu alongside Data.
        /// </summary>
        public enum TypObrazkuPodpisuEnum
        {
            vektor = 0,
            bitmap = 1
        }
    }
}
