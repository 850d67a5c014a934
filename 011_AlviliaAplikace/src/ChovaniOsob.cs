/*
 * Behaviour hooks for Osoba data, registered through the AXProxy attribute and built on
 * ChovaniSubjektu. A new person is prefilled from the zDat object: a Zakazka, Doklad or
 * ServisniZakazka supplies the company, branch, name or contacts. The Pobocka lookup is restricted
 * to the person's company. The action menu gains items for merging selected persons, issuing a
 * Vydejka, importing persons from a spreadsheet and attaching a signature image. Merge and import
 * each work in their own DatovyProstor and save once at the end, then reload the form. Merging
 * goes through SlucOsoby and ZkopirujVazbu.
 */
using DevExpress.Data.Filtering;
using Alvilia.Aplikace.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using System.Windows.Forms;








namespace Alvilia.Aplikace;

[AXProxy(typeof(Osoba))]
public class ChovaniOsob : ChovaniSubjektu
{
    public ChovaniOsob() : base()
    {
    }

    /// <summary>
    /// Only new Osoba records are prefilled; existing ones pass straight to the base. The base runs
    /// last, so it sees the prefilled values.
    /// </summary>
    public override void PoNacteniDat(DatovyObjekt data, AXForm doFormu, IAXDataDescription zDat, AXForm veFormu, AXInteraction vInterakci)
    {
        if (data.IsNew)
        {
            if (data is Osoba osoba)
            {
                // The two Odberatel checks are independent: a Firma customer sets only Firma, and
                // a Pobocka customer sets only Pobocka.
                if (zDat is Zakazka zak)
                {
                    if (zak.Odberatel is Firma odb1)
                    {
                        osoba.Firma = odb1;
                    }

                    if (zak.Odberatel is Pobocka odb2)
                    {
                        osoba.Pobocka = odb2;
                    }
                }

                if (zDat is Doklad dokl)
                {
                    osoba.CeleJmeno = dokl.PravniSubjektJmeno;
                    // A missing default link is created as a VazbaOsoby whose Nadsubjekt and
                    // Podsubjekt are both the person. The same instance becomes both VychoziVazba
                    // and SoukromaVazba, so contacts written below appear through either property.
                    var vaz = osoba.VychoziVazba;
                    if (vaz == null)
                    {
                        vaz = new VazbaOsoby(osoba.Session)
                        {
                            Nadsubjekt = osoba,
                            Podsubjekt = osoba
                        };
                        osoba.VychoziVazba = vaz;
                        osoba.SoukromaVazba = vaz;
                    }
                    if (vaz != null)
                    {
                        // Blank phone or email values on the document leave the existing contact
                        // untouched. Non-blank ones reuse an existing Telefon1 or Email object and
                        // overwrite its value.
                        if (!string.IsNullOrWhiteSpace(dokl.ProvozovnaKontaktniTelefon))
                        {
                            if (vaz.Telefon1 == null)
                            {
                                vaz.Telefon1 = new Telefon(data.Session);
                            }
                            vaz.Telefon1.Cislo = dokl.ProvozovnaKontaktniTelefon;
                        }
                        if (!string.IsNullOrWhiteSpace(dokl.ProvozovnaKontaktniEmail))
                        {
                            if (vaz.Email == null)
                            {
                                vaz.Email = new ElektronickaAdresa(data.Session);
                            }
                            vaz.Email.Email = dokl.ProvozovnaKontaktniEmail;
                        }
                        // The address is copied field by field into the person's own Sidlo instead
                        // of sharing the document's PostovniAdresa object. Zeme is fetched by Oid
                        // through data.Session, so the assigned country is the instance from the
                        // person's session.
                        if (dokl.ProvozovnaAdresa is PostovniAdresa adu)
                        {
                            if (vaz.Sidlo == null)
                            {
                                vaz.Sidlo = new PostovniAdresa(data.Session);
                            }
                            vaz.Sidlo.Ulice = adu.Ulice;
                            vaz.Sidlo.PSC = adu.PSC;
                            vaz.Sidlo.Obec = adu.Obec;
                            if (adu.Zeme is Zeme zemeAdu)
                            {
                                vaz.Sidlo.Zeme = data.Session.GetObjectByKey<Zeme>(zemeAdu.Oid);
                            }
                        }
                    }
                }
                else if (zDat is ServisniZakazka servZak)
                {
                    // The name is taken from NazevOdberatele only when the customer is neither a
                    // Firma nor a Pobocka, which includes a null Odberatel. A default link is
                    // ensured just as for a Doklad.
                    if (servZak.Odberatel is not Firma and not Pobocka)
                    {
                        osoba.CeleJmeno = servZak.NazevOdberatele;
                    }

                    var vaz = osoba.VychoziVazba;
                    if (vaz == null)
                    {
                        vaz = new VazbaOsoby(osoba.Session)
                        {
                            Nadsubjekt = osoba,
                            Podsubjekt = osoba
                        };
                        osoba.VychoziVazba = vaz;
                        osoba.SoukromaVazba = vaz;
                    }
                }
            }
        }
        base.PoNacteniDat(data, doFormu, zDat, veFormu, vInterakci);
    }

    /// <summary>
    /// For the "Pobocka" member of a Subjekt that has a Firma, the lookup criteria are replaced
    /// with Firma.Oid equal to that company's Oid. The base is called afterwards in every case.
    /// </summary>
    public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
    {
        if (jakoClen == "Pobocka" && data is Subjekt sub)
        {
            if (sub.Firma != null)
            {
                info.Criteria = new BinaryOperator("Firma.Oid", sub.Firma.Oid);
            }
        }
        base.NastavHledacek(info, zPrvku, jakoClen, data);
    }

    /// <summary>
    /// The merge and import items are added on every form. Issuing aids and the signature item
    /// depend on the form type.
    /// </summary>
    public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
    {
        var mis = base.DejMenuAkci(proPrvek);
        var mi = new AXMenuButton(proPrvek.Form, "slouceni")
        {
            Caption = "Sloučení osob",
            BeginGroup = true,
            ImageName = "Team",
            Enabled = true,
            ForControl = proPrvek
        };
        mi.Clicked += Mi_Clicked;
        mis.Add(mi);

        // && binds tighter than ||, so this reads as (FormKniha not opened as a lookup) or (task
        // is OsobaDetailFormTask).
        if (proPrvek.Form is FormKniha && !((FormData)proPrvek.Form).FormJakoHledacek || proPrvek.Form.Task is OsobaDetailFormTask)
        {
            var mi2 = new AXMenuButton(proPrvek.Form, "vytvorVydejkuNaPomucky")
            {
                Caption = "Výdej pomůcek",
                Enabled = true,
                ImageName = "Tag"
            };
            mi2.Clicked += VytvorVydejkuNaPomucky_Clicked;
            mis.Add(mi2);
        }

        var mi3 = new AXMenuButton(proPrvek.Form, "import")
        {
            Caption = "Import osob",
            BeginGroup = true,
            ImageName = "Import",
            Enabled = true,
            ForControl = proPrvek
        };
        mi3.Clicked += Import_Clicked;
        mis.Add(mi3);

        if (proPrvek.Form is FormKarta)
        {
            var mi4 = new AXMenuButton(proPrvek.Form, "podpis")
            {
                Caption = "Podpis osoby",
                Enabled = true,
                ImageName = "icon%20builder/security_fingerprint"
            };
            mi4.Clicked += PodepisOsobu_Clicked;
            mis.Add(mi4);

        }

        return mis;
    }

    /// <summary>
    /// On a FormKarta focused on an Osoba, the chosen file's bytes are passed to
    /// DatovyObjekt.Podepis. The call uses the person's Guid, metadata with the person's name and
    /// the current UTC time, and the bitmap image type. A cancelled dialog does nothing.
    /// </summary>
    private void PodepisOsobu_Clicked(object sender, EventArgs e)
    {
        if (sender is AXMenuItem mi && mi.Form is FormKarta form)
        {
            if (form.FocusedDataObject is Osoba os)
            {
                using (var ofd = new OpenFileDialog())
                {
                    if (ofd.ShowDialog() == DialogResult.OK && ofd.FileName != null)
                    {
                        var data = File.ReadAllBytes(ofd.FileName);
                        DatovyObjekt.Podepis(os.Guid!.Value, data, new AxSignatureMetadata() { Name = os.CeleJmeno, DateTimeUTC = DateTime.UtcNow }, PodpisObjektu.TypObrazkuPodpisuEnum.bitmap);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Opens a Vydejka detail form for the focused object's int key, stored in KlicSubjektu. It
    /// then starts a new record in a document series chosen by code.
    /// </summary>
    private void VytvorVydejkuNaPomucky_Clicked(object sender, EventArgs e)
    {
        if ((sender as AXMenuItem)?.Form is FormData form)
        {
            if (form.FocusedDataObject?.Key is int oid)
            {
                if (ChovaniAplikace.DejFormDetailu(form, typeof(Vydejka)) is FormDokladVydejka df)
                {
                    df.KlicSubjektu = oid;
                    string codeVydej = SupervisorKlasikCore.Nastaveni.KodRadyVydejekPomucky;
                    // A blank setting falls back to the code "VYO".
                    if (string.IsNullOrWhiteSpace(codeVydej))
                    {
                        codeVydej = "VYO";
                    }
                    RadaDokladu radaToUse = null;

                    var datainfoVY = SupervisorKlasikCore.DejDataInfo(typeof(Vydejka), df.DatovyProstor.Session);
                    // The first RadaDokladu is used whose type is the Vydejka data info, whose
                    // Rada equals the code and whose accounting year starts in today's calendar
                    // year. If none matches, Poridit receives null.
                    radaToUse = df.DatovyProstor.Query<RadaDokladu>().Where(x => x.TypDokladu != null && x.TypDokladu == datainfoVY && x.UcetniRok.DatumOd.Year == DateTime.Today.Year && x.Rada == codeVydej).FirstOrDefault();

                    if (radaToUse != null)
                    {
                        df.Poridit(radaToUse);
                    }
                    else
                    {
                        df.Poridit(null);
                    }
                    df.Show();
                }
            }
        }
    }

    /// <summary>
    /// Persons are imported from the first worksheet of a chosen spreadsheet. Row 0 holds headers
    /// and later rows hold one person each. Cancelling the dialog returns early; the finally block
    /// still hides the wait window.
    /// </summary>
    private void Import_Clicked(object sender, EventArgs e)
    {
        try
        {
            string? filePath = null;
            using (var ofd = new OpenFileDialog() { Title = "Soubor s Osobami" })
            {
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    filePath = ofd.FileName;
                }
            }
            if (filePath == null)
            {
                return;
            }
            using var ds = new DatovyProstor();

            var wbk = new DevExpress.Spreadsheet.Workbook();
            wbk.LoadDocument(filePath);

            var shet = wbk.Worksheets[0];
            var cols = new Dictionary<string, int>();

            // Header texts are lowercased into a name-to-index map. Later lookups need the headers
            // jmeno, prijmeni, titul, email, telefon, ulice, obec, psc and cizioid. A missing
            // header throws KeyNotFoundException and a repeated header throws on Add. Either way
            // the catch shows the error and nothing is saved.
            for (int i = 0; i <= shet.Columns.LastUsedIndex; i++)
            {
                cols.Add(shet.Cells[0, i].DisplayText.ToLower(), i);
            }

            // Existing persons are indexed by trimmed default email, case-insensitively. ToArray
            // runs the blank-email filter in memory. When several persons share an email, the
            // first of the group is kept.
            var dict = ds.Session.Query<Osoba>().Where(x => x.VychoziEmail != null).ToArray().Where(x=> !string.IsNullOrWhiteSpace(x.VychoziEmail.Email)).GroupBy(x => x.VychoziEmail.Email.Trim(), StringComparer.OrdinalIgnoreCase)
                    .ToDictionary(x => x.Key, x => x.First(), StringComparer.OrdinalIgnoreCase);
            // LastUsedIndex is inclusive, so with a header and three data rows it is 3. Rows 1 to
            // 3 are processed and the wait text reads "Osoba 1/3" through "Osoba 3/3".
            int count = shet.Rows.LastUsedIndex;
            for (int r = 1; r <= count; r++)
            {
                SupervisorKlasikCore.ShowWaitWindow(SupervisorKlasikCore.Translate($"Osoba {r}/{count}"), null);
                var jmeno = shet.Cells[r, cols["jmeno"]].DisplayText;
                var prijm = shet.Cells[r, cols["prijmeni"]].DisplayText;
                var titul = shet.Cells[r, cols["titul"]].DisplayText;
                var email = shet.Cells[r, cols["email"]].DisplayText.Trim();
                var telefon = shet.Cells[r, cols["telefon"]].DisplayText;
                var ulice = shet.Cells[r, cols["ulice"]].DisplayText;
                var obec = shet.Cells[r, cols["obec"]].DisplayText;
                var psc = shet.Cells[r, cols["psc"]].DisplayText;
                var cizioid = shet.Cells[r, cols["cizioid"]].DisplayText;
                // A row whose trimmed email matches an existing default email updates that person;
                // a blank or unknown email creates a new Osoba. New persons are not added to dict,
                // so two rows with the same new email create two persons.
                if (string.IsNullOrWhiteSpace(email) || !dict.TryGetValue(email, out var prvek))
                {
                    prvek = new Osoba(ds.Session);
                }
                // Cell text overwrites every field as is, so an empty cell clears the stored
                // value.
                prvek.Jmeno = jmeno;
                prvek.Prijmeni = prijm;
                prvek.Titul = titul;
                prvek.CiziOid = cizioid;
                // SoukromaVazba and each contact object are created only when missing, so existing
                // objects are updated in place.
                prvek.CreateIfNull(nameof(prvek.SoukromaVazba));
                if (prvek.SoukromaVazba.Sidlo == null)
                {
                    prvek.SoukromaVazba.CreateIfNull(nameof(prvek.SoukromaVazba.Sidlo));
                }

                prvek.SoukromaVazba.Sidlo.Ulice = ulice;
                prvek.SoukromaVazba.Sidlo.Obec = obec;
                prvek.SoukromaVazba.Sidlo.PSC = psc;
                if (prvek.SoukromaVazba.Email == null)
                {
                    prvek.SoukromaVazba.CreateIfNull(nameof(prvek.SoukromaVazba.Email));
                }

                prvek.SoukromaVazba.Email.Email = email;
                if (prvek.SoukromaVazba.Telefon1 == null)
                {
                    prvek.SoukromaVazba.CreateIfNull(nameof(prvek.SoukromaVazba.Telefon1));
                }

                prvek.SoukromaVazba.Telefon1.Cislo = telefon;
            }

            // All rows are committed by one Save. On failure the session's exception is shown and
            // the form is not reloaded.
            SupervisorKlasikCore.ShowWaitWindow(SupervisorKlasikCore.Translate("Ukládám Číselník"), null);
            if (!ds.Save())
            {
                SupervisorKlasikCore.ShowException(ds.Exception);
                return;
            }
            (sender as AXMenuItem).Form.ReloadData();
            return;
        }
        catch (Exception ex)
        {
            SupervisorKlasikCore.ShowException(ex);
            return;
        }
        finally
        {
            SupervisorKlasikCore.HideWaitForm();
        }

    }

    /// <summary>
    /// Merges the selected persons into the focused one. This needs a column view with a focused
    /// object and more than one selected object. Keys are cast to int.
    /// </summary>
    private void Mi_Clicked(object sender, EventArgs e)
    {
        if ((sender as AXMenuItem).ForControl is AXColumnsView col)
        {
            if (col.FocusedDataObject != null)
            {
                if (col.SelectedDataObjects.Count > 1)
                {
                    using var ds = new DatovyProstor();
                    if (col.FocusedDataObject.GetDataObject(ds.Session) is Osoba prvni)
                    {
                        var lis = col.SelectedDataObjects.Where(x => (int)x.Key != (int)prvni.Key).ToList();
                        if (lis.Count > 0)
                        {
                            // The question names at most three source persons. With five selected
                            // and one focused, lis holds 4, so three names are shown followed by
                            // "...(4)".
                            var oids = lis.Select(x => (int)x.Key).Take(3);
                            var pops = ds.Session.Query<Osoba>().Where(x => oids.Contains(x.Oid)).Select(x => x.ThisString).ToList().Aggregate((x, y) => x + ", " + y);
                            var zpr = $"Přejete si sloučit osoby {pops}{(lis.Count > 3 ? $"...({lis.Count})" : null)} do osoby {prvni}?";
                            if (SupervisorKlasikCore.ShowDialogMessage(zpr, "Dotaz", SupervisorKlasikCore.AXDialogButtons.YesNo) ==
                                SupervisorKlasikCore.AXDialogResultEnum.Yes)
                            {
                                // Each source is merged and then deleted in the same session. One
                                // Save commits the whole batch, and the form reloads only if it
                                // succeeds.
                                foreach (var zOsoby in lis)
                                {
                                    if (zOsoby.GetDataObject(ds.Session) is Osoba pom)
                                    {
                                        SlucOsoby(pom, prvni);
                                        pom.Delete();
                                    }
                                }
                                if (!ds.Save())
                                {
                                    SupervisorKlasikCore.ShowException(ds.Exception);
                                }
                                else
                                {
                                    (sender as AXMenuItem).Form.ReloadData();
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Target values win: each field of doOsoby is filled from zOsoby only when blank or null. A
    /// DateTime.MinValue birth date also counts as unset.
    /// </summary>
    private void SlucOsoby(Osoba zOsoby, Osoba doOsoby)
    {
        if (string.IsNullOrWhiteSpace(doOsoby.Titul))
        {
            doOsoby.Titul = zOsoby.Titul;
        }
        if (string.IsNullOrWhiteSpace(doOsoby.Jmeno))
        {
            doOsoby.Jmeno = zOsoby.Jmeno;
        }
        if (string.IsNullOrWhiteSpace(doOsoby.Prijmeni))
        {
            doOsoby.Prijmeni = zOsoby.Prijmeni;
        }
        if (string.IsNullOrWhiteSpace(doOsoby.Zkratka))
        {
            doOsoby.Zkratka = zOsoby.Zkratka;
        }
        if (doOsoby.Firma == null)
        {
            doOsoby.Firma = zOsoby.Firma;
        }
        // Pobocka is taken over only when both persons now have the same Firma, so the branch
        // stays under the target's company.
        if (doOsoby.Firma == zOsoby.Firma && doOsoby.Pobocka == null)
        {
            doOsoby.Pobocka = zOsoby.Pobocka;
        }
        if (doOsoby.Image == null)
        {
            doOsoby.Image = zOsoby.Image;
        }
        if (doOsoby.DatumNarozeni == null || doOsoby.DatumNarozeni == DateTime.MinValue)
        {
            doOsoby.DatumNarozeni = zOsoby.DatumNarozeni;
        }
        if (doOsoby.Zdroj == null)
        {
            doOsoby.Zdroj = zOsoby.Zdroj;
        }

        // Contacts of the default links are moved only when both persons have one.
        if (zOsoby.VychoziVazba != null && doOsoby.VychoziVazba != null)
        {
            ZkopirujVazbu(zOsoby.VychoziVazba, doOsoby.VychoziVazba);
        }
        // The Oids of the target's links are captured here, before SoukromaVazba may be created
        // below. They are used to spot activities already tied to the target.
        var vazby = doOsoby.Vazby.Select(x => x.Oid).ToList();
        if (zOsoby.SoukromaVazba != null)
        {
            if (doOsoby.SoukromaVazba == null)
            {
                doOsoby.CreateIfNull(nameof(doOsoby.SoukromaVazba));
            }
            ZkopirujVazbu(zOsoby.SoukromaVazba, doOsoby.SoukromaVazba);
        }
        // Each activity link pointing at the source's link is deleted if the activity already has
        // an object whose Subjekt is one of the target's links. Otherwise it is repointed to the
        // target's SoukromaVazba, created on demand. This avoids duplicate entries for the same
        // activity.
        if (zOsoby.VychoziVazba != null)
        {
            foreach (var item in doOsoby.Session.Query<VazbaAktivityNaGUID>().Where(x => x.Subjekt.Oid == zOsoby.VychoziVazba.Oid))
            {
                bool ano = item.Aktivita.Objekty.Where(x=> x.Subjekt != null).Any(x => vazby.Contains(x.Subjekt.Oid));
                if (!ano)
                {
                    doOsoby.CreateIfNull(nameof(doOsoby.SoukromaVazba));
                    item.Subjekt = doOsoby.SoukromaVazba;
                }
                else
                {
                    item.Delete();
                }
            }
        }
        if (zOsoby.SoukromaVazba != null)
        {
            foreach (var item in doOsoby.Session.Query<VazbaAktivityNaGUID>().Where(x => x.Subjekt.Oid == zOsoby.SoukromaVazba.Oid))
            {
                bool ano = item.Aktivita.Objekty.Where(x => x.Subjekt != null).Any(x => vazby.Contains(x.Subjekt.Oid));
                if (!ano)
                {
                    item.Subjekt = doOsoby.SoukromaVazba;
                }
                else
                {
                    item.Delete();
                }
            }
        }
    }

    /// <summary>
    /// Contacts are moved rather than copied. Email, Sidlo, Telefon1, Telefon2 and Web go to the
    /// target only when its slot is empty. The object's Vazba back-reference is reassigned and the
    /// source slot cleared, so one object is never held by both links. Pozice and Funkce are copied
    /// only when empty on the target.
    /// </summary>
    private void ZkopirujVazbu(VazbaOsoby zvazby, VazbaOsoby dovazby)
    {
        if (zvazby.Email != null && dovazby.Email == null)
        {
            // The object is kept in pom before the source slot is cleared, so it can still be
            // placed on the target.
            var pom = zvazby.Email;
            zvazby.Email.Vazba = dovazby;
            zvazby.Email = null;
            dovazby.Email = pom;
        }
        if (zvazby.Sidlo != null && dovazby.Sidlo == null)
        {
            var pom = zvazby.Sidlo;
            zvazby.Sidlo.Vazba = dovazby;
            zvazby.Sidlo = null;
            dovazby.Sidlo = pom;
        }
        if (zvazby.Telefon1 != null && dovazby.Telefon1 == null)
        {
            var pom = zvazby.Telefon1;
            zvazby.Telefon1.Vazba = dovazby;
            zvazby.Telefon1 = null;
            dovazby.Telefon1 = pom;
        }
        if (zvazby.Telefon2 != null && dovazby.Telefon2 == null)
        {
            var pom = zvazby.Telefon2;
            zvazby.Telefon2.Vazba = dovazby;
            zvazby.Telefon2 = null;
            dovazby.Telefon2 = pom;
        }
        if (zvazby.Web != null && dovazby.Web == null)
        {
            var pom = zvazby.Web;
            zvazby.Web.Vazba = dovazby;
            zvazby.Web = null;
            dovazby.Web = pom;
        }
        if (string.IsNullOrWhiteSpace(dovazby.Pozice))
        {
            dovazby.Pozice = zvazby.Pozice;
        }
        if (dovazby.Funkce == null)
        {
            dovazby.Funkce = zvazby.Funkce;
        }
    }
}
