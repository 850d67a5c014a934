/*
 * Defines how the application handles links between subjects (VazbaOsoby). It chooses which side
 * of a link a view shows and which types can be reached or created from a form. It also builds the
 * filter and action menus, where the new-activity, map and email buttons keep what their click
 * handlers need in their Tag. DejDetailDat builds the detail panel from one disposed session,
 * filling it with the linked subject, postal addresses, phones and email addresses. Clicking a
 * hyperlinked value in that panel goes to detail_PriOdskoku, which opens a map, an email or the
 * subject's edit form.
 */
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    [Torravio.Framework.AXProxy(new System.Type[] { typeof(VazbaOsoby) })]
    public class ChovaniVazebOsob : ChovaniDatVAplikaci
    {
        public enum NahledNaVazbyEnum
        {
            Nadsubjekt,
            Podsubjekt
        }

        // Returns Nadsubjekt only when the current form's interaction was created from a
        // FormEditovatelneData whose focused object is an Osoba. A missing Form or Interaction,
        // another kind of creator form, or any other focused object gives Podsubjekt.
        public NahledNaVazbyEnum NahledNaVazby(Torravio.Framework.IAXInteractive zPrvku)
        {
            if (zPrvku.Form != null && zPrvku.Form.Interaction != null && zPrvku.Form.Interaction.Creator.Form is Alvilia.Aplikace.Forms.FormEditovatelneData && (zPrvku.Form.Interaction.Creator.Form as Alvilia.Aplikace.Forms.FormEditovatelneData).FocusedDataObject is Osoba)
            {
                return NahledNaVazbyEnum.Nadsubjekt;
            }
            return NahledNaVazbyEnum.Podsubjekt;
        }

        // Appends one named filter, "podletypu", after the base filters. Its three options are
        // combined with Or, and each option matches links whose Podsubjekt DataInfo Oid equals the
        // data-info key of Firma, Pobocka or Osoba. Ticking Firmy and Osoby therefore lists links
        // to either kind of subject.
        public override System.Collections.Generic.IList<Torravio.Framework.Application.AXNamedFilter> DejPojmenovaneFiltry(Torravio.Framework.Application.AXNamedFilters doFiltru)
        {
            System.Collections.Generic.IList<Torravio.Framework.Application.AXNamedFilter> vysledek = base.DejPojmenovaneFiltry(doFiltru);

            Torravio.Framework.Application.AXNamedFilter podleTypu = new Torravio.Framework.Application.AXNamedFilter(doFiltru, "podletypu");
            podleTypu.Caption = "Podle typu";
            podleTypu.FilterOperation = Torravio.Framework.Application.AXFilterOperationEnum.Or;
            podleTypu.Add("firma", new DevExpress.Data.Filtering.BinaryOperator("Podsubjekt.DataInfo.Oid", SupervisorKlasikCore.DejKlicDataInfa(typeof(Firma))), false, "Firmy", true);
            podleTypu.Add("pobocka", new DevExpress.Data.Filtering.BinaryOperator("Podsubjekt.DataInfo.Oid", SupervisorKlasikCore.DejKlicDataInfa(typeof(Pobocka))), false, "Pobočky", true);
            podleTypu.Add("osoba", new DevExpress.Data.Filtering.BinaryOperator("Podsubjekt.DataInfo.Oid", SupervisorKlasikCore.DejKlicDataInfa(typeof(Osoba))), false, "Osoby", true);

            vysledek.Add(podleTypu);

            return vysledek;
        }

        // Resolves the data behind the element, turning an AXGUID into its data object first. For
        // a VazbaOsoby, the type is the one SupervisorKlasikCore.DejTypDat gives for the
        // Podsubjekt's DataInfo Oid. Null data, data of another type, or an Oid of 0 all fall back
        // to Osoba.
        public override System.Type DejTypDatDosazitelnych(Torravio.Framework.IAXInteractive zPrvku)
        {
            Torravio.Framework.IAXDataDescription dejUrceni = ChovaniDatVAplikaci.DejUrceniDataZPrvku(zPrvku);
            if (dejUrceni is AXGUID)
            {
                dejUrceni = (dejUrceni as AXGUID).DejDatovyObjekt();
            }
            if (dejUrceni != null && dejUrceni.DataType == typeof(VazbaOsoby))
            {
                // The default of 0 stands for a missing subject, so the check below sends such
                // links to the Osoba fallback.
                int oidsubjektu = dejUrceni.GetValue<int>("Podsubjekt.DataInfo.Oid", 0);
                if (oidsubjektu != 0)
                {
                    return SupervisorKlasikCore.DejTypDat(oidsubjektu);
                }
            }
            return typeof(Osoba);
        }

        // Maps the interaction that opened the form to a type: PobockyFirmyAkce gives Pobocka,
        // OsobySubjektuAkce gives Osoba, and any other interaction gives null.
        private System.Type DejTypZalozeni(Torravio.Framework.IAXInteractive zPrvku)
        {
            VazbaOsoby daData = ((Alvilia.Aplikace.Forms.FormEditovatelneData)zPrvku.Form).FocusedDataObject as VazbaOsoby;
            if (zPrvku.Form != null && zPrvku.Form.Interaction != null && zPrvku.Form.Interaction is PobockyFirmyAkce)
            {
                return typeof(Pobocka);
            }
            else if (zPrvku.Form != null && zPrvku.Form.Interaction != null && zPrvku.Form.Interaction is OsobySubjektuAkce)
            {
                return typeof(Osoba);
            }
            return null;
        }

        // Adds a creation button for activity type T only when the data space returns metadata of
        // type Metadata<T>; otherwise the menu is left unchanged. The caption and image come from
        // that metadata.
        public void PridejAktivituDoMenu<T>(Torravio.Framework.Application.AXMenu menu, Torravio.Framework.IAXInteractive proPrvek) where T : Aktivita
        {
            Torravio.Framework.AXMetadata md = menu.Form.DataSpace.GetIAXObjectMetaData(typeof(T));
            if (md is Metadata<T>)
            {
                Metadata<T> metadata = (Metadata<T>)md;
                Torravio.Framework.Application.AXMenuButton novaUdalost = new Torravio.Framework.Application.AXMenuButton(menu.Form, null)
                {
                    Caption = Cestina.DejTextZalozeniDat(metadata),
                    ImageName = metadata.GetImageName(null, null),
                    Tag = new System.Tuple<System.Type, Torravio.Framework.IAXInteractive>(typeof(T), proPrvek),
                    Enabled = true
                };
                // All activity buttons share one handler. The Tag tuple of type and element is
                // what tells the handler what to create and from where.
                novaUdalost.Clicked += novaAktivita_Clicked;
                menu.Items.Add(novaUdalost);
            }
        }
        // Ignores senders that are not an AXMenuButton or whose Tag is not the type/element tuple.
        // Otherwise it asks ChovaniAplikace.ZalozData to create the tagged type from the tagged
        // element.
        private void novaAktivita_Clicked(object sender, System.EventArgs e)
        {
            if (sender is Torravio.Framework.Application.AXMenuButton)
            {
                Torravio.Framework.Application.AXMenuButton tlacitko = (Torravio.Framework.Application.AXMenuButton)sender;
                if (tlacitko.Tag is System.Tuple<System.Type, Torravio.Framework.IAXInteractive>)
                {
                    System.Tuple<System.Type, Torravio.Framework.IAXInteractive> data =
                        (System.Tuple<System.Type, Torravio.Framework.IAXInteractive>)tlacitko.Tag;
                    ChovaniAplikace.ZalozData(data.Item2, data.Item1);
                }
            }
        }

        // Takes the base items and adds a "Nová aktivita" submenu with Udalost, TelefonniHovor and
        // Schuzka entries, each present only if its metadata matches. For elements that provide
        // focused data, it also adds a map button. When the focused object has a non-blank Email
        // value, it adds a send-email button as well.
        public override System.Collections.Generic.List<Torravio.Framework.Application.AXMenuItem> DejMenuAkci(Torravio.Framework.IAXInteractive proPrvek)
        {
            System.Collections.Generic.List<Torravio.Framework.Application.AXMenuItem> vsechnyOddeleny = base.DejMenuAkci(proPrvek);
            Torravio.Framework.Application.AXMenu novaAktivitaMenu = new Torravio.Framework.Application.AXMenu(proPrvek.Form, null)
            {
                Caption = "Nová aktivita",
                ImageName = "Add",
                Enabled = true,
                BeginGroup = true
            };
            novaAktivitaMenu.BeginGroup = true;
            vsechnyOddeleny.Add(novaAktivitaMenu);

            PridejAktivituDoMenu<Udalost>(novaAktivitaMenu, proPrvek);
            PridejAktivituDoMenu<TelefonniHovor>(novaAktivitaMenu, proPrvek);
            PridejAktivituDoMenu<Schuzka>(novaAktivitaMenu, proPrvek);

            if (proPrvek is Torravio.Framework.Application.IAXFocusedDataProvider)
            {
                Torravio.Framework.Application.IAXFocusedDataProvider fdp = (Torravio.Framework.Application.IAXFocusedDataProvider)proPrvek;
                // The Tag holds the provider itself, not an address, so the handler reads Sidlo
                // from whatever object is focused at click time.
                Torravio.Framework.Application.AXMenuButton ukazHyperlink = new Torravio.Framework.Application.AXMenuButton(proPrvek.Form, null)
                {
                    Caption = "Ukaž na mapě",
                    Enabled = true,
                    BeginGroup = true,
                    ImageName = "ViewOnWeb",
                    Tag = fdp
                };
                ukazHyperlink.Clicked += ukazSidlo_Clicked;
                vsechnyOddeleny.Add(ukazHyperlink);

                if (fdp.FocusedDataObject != null)
                {
                    Torravio.Framework.IAXDataDescription dataObject = fdp.FocusedDataObject;
                    string sidlo = dataObject.GetValue<string>("Sidlo.ThisString");
                    string mail = dataObject.GetValue<string>("Email.ThisString");
                    // The email button, unlike the map button, stores the address read now; the
                    // address is fixed when the menu is built.
                    if (!string.IsNullOrWhiteSpace(mail))
                    {
                        Torravio.Framework.Application.AXMenuButton odEmail = new Torravio.Framework.Application.AXMenuButton(proPrvek.Form, null)
                        {
                            Caption = "Odeslat email",
                            Enabled = true,
                            Tag = mail,
                            ShowMode = Torravio.Framework.Application.AXMenuItem.MenuShowModeEnum.ListBoxWithMenu
                        };
                        odEmail.Clicked += odeslatEmail_Clicked;
                        vsechnyOddeleny.Add(odEmail);
                    }
                }
            }

            return vsechnyOddeleny;
        }

        // Sends only when the Tag is a string, passing it as the address to
        // SupervisorCore.SendEmail with both other arguments null.
        private void odeslatEmail_Clicked(object sender, System.EventArgs e)
        {
            if (sender is Torravio.Framework.Application.AXMenuButton)
            {
                Torravio.Framework.Application.AXMenuButton tlacitko = (Torravio.Framework.Application.AXMenuButton)sender;
                if (tlacitko.Tag is string)
                {
                    Torravio.Framework.SupervisorCore.SendEmail(tlacitko.Tag.ToString(), null, null);
                }
            }
        }

        // Reads Sidlo from the object focused at click time and opens it on Google maps. A null
        // focused object or a blank Sidlo does nothing.
        private void ukazSidlo_Clicked(object sender, System.EventArgs e)
        {
            if (sender is Torravio.Framework.Application.AXMenuButton)
            {
                Torravio.Framework.Application.AXMenuButton tlacitko = (Torravio.Framework.Application.AXMenuButton)sender;
                if (tlacitko.Tag is Torravio.Framework.Application.IAXFocusedDataProvider)
                {
                    Torravio.Framework.IAXDataDescription vybraneData = (tlacitko.Tag as Torravio.Framework.Application.IAXFocusedDataProvider).FocusedDataObject;
                    if (vybraneData != null)
                    {
                        string sidlo = vybraneData.GetValue<string>("Sidlo.ThisString");
                        if (!string.IsNullOrWhiteSpace(sidlo))
                        {
                            Torravio.Framework.SupervisorCore.OpenOnWebMap(sidlo, Torravio.Framework.SupervisorCore.MapProviderEnum.Google);
                        }
                    }
                }
            }
        }

        // A form opened by KontaktniSubjektyFirmyAkce may create Osoba and Pobocka. One opened by
        // KontaktniSubjektyPobockyAkce may create only Osoba. A null element, form or interaction,
        // or any other interaction, uses the base list.
        public override System.Collections.Generic.IList<System.Type> DejTypyDatZalozitelnych(Torravio.Framework.IAXInteractive zPrvku)
        {
            if (zPrvku?.Form?.Interaction != null)
            {
                if (zPrvku.Form.Interaction is KontaktniSubjektyFirmyAkce)
                {
                    return new System.Collections.Generic.List<System.Type>() { typeof(Osoba), typeof(Pobocka) };
                }
                if (zPrvku.Form.Interaction is KontaktniSubjektyPobockyAkce)
                {
                    return new System.Collections.Generic.List<System.Type>() { typeof(Osoba) };
                }
            }
            return base.DejTypyDatZalozitelnych(zPrvku);
        }

        // Takes the edit action from the behaviour registered for the reachable type, which is the
        // linked subject's type. For example, a link to a Pobocka defaults to editing data through
        // the Pobocka behaviour. The base action is used only when no behaviour is found.
        public override Akce DejVychoziAkci(Torravio.Framework.IAXInteractive proPrvek, params object[] sParametry)
        {
            ChovaniDatVAplikaci ch = ChovaniAplikace.DejChovaniDatVAplikaci(DejTypDatDosazitelnych(proPrvek));
            if(ch != null)
            {
                return ch.DejAkciOpravyDat(proPrvek);
            }
            return base.DejVychoziAkci(proPrvek, sParametry);
        }

        // Always false for links, overriding the base value.
        public override bool SloucitAkcePorizeni
        {
            get
            {
                return false;
            }
        }

        // Builds the detail only for an int key, which is the link's Oid; any other key returns
        // null. One session serves all four queries and is disposed before the result is returned.
        // A section is added only when it has values. The subject section appears only when the
        // subject type is Firma, Osoba or Pobocka.
        public override DetailniNahledDat DejDetailDat(Torravio.Framework.IAXInteractive proPrvek, object klic)
        {
            if (klic is int)
            {
                DetailniNahledDat vysledek = new DetailniNahledDat(proPrvek);
                vysledek.PriOdskoku += detail_PriOdskoku;
                
                int feoid = (int)klic;
                using (DevExpress.Xpo.Session session = Torravio.Framework.SupervisorCore.GetSession())
                {
                    var queryAdresa = (from VazbaOsoby r in session.Query<VazbaOsoby>() 
                                       where r.Oid == feoid    
                                       select new { oid = r.Oid, oidSubjektu = r.Podsubjekt.Oid, jmeno = r.Podsubjekt.ThisString, typSubjektu = r.Podsubjekt.DataInfo.Oid }).FirstOrDefault();

                    // The subject's type comes from its DataInfo Oid, the same lookup
                    // DejTypDatDosazitelnych uses, and it picks the section heading below.
                    System.Type typSubjektuVazby = SupervisorKlasikCore.DejTypDat(queryAdresa.typSubjektu);
                    if(typSubjektuVazby == typeof(Firma))
                    {
                        var polozkaFirma = vysledek.PridejPolozku("Firma");
                        // The subject entry is keyed by the subject's Oid. The
                        // jump handler passes this key on when opening the subject.
                        polozkaFirma.Hodnoty.Add(new UrceniDataSHodnotou(typeof(Firma), queryAdresa.oidSubjektu)
                        {
                            PolozkaDetailu = polozkaFirma,
                            Hodnota = queryAdresa.jmeno,
                            JeHyperlink = true
                        });
                    }
                    if (typSubjektuVazby == typeof(Osoba))
                    {
                        var polozkaFirma = vysledek.PridejPolozku("Osoba");
                        polozkaFirma.Hodnoty.Add(new UrceniDataSHodnotou(typeof(Osoba), queryAdresa.oidSubjektu)
                        {
                            PolozkaDetailu = polozkaFirma,
                            Hodnota = queryAdresa.jmeno,
                            JeHyperlink = true
                        });
                    }
                    if (typSubjektuVazby == typeof(Pobocka))
                    {
                        var polozkaFirma = vysledek.PridejPolozku("Pobočka");
                        polozkaFirma.Hodnoty.Add(new UrceniDataSHodnotou(typeof(Pobocka), queryAdresa.oidSubjektu)
                        {
                            PolozkaDetailu = polozkaFirma,
                            Hodnota = queryAdresa.jmeno,
                            JeHyperlink = true
                        });
                    }

                    // Finds the postal addresses attached to this link. Each address keeps its
                    // country name in Tag, which detail_PriOdskoku later uses to choose the map
                    // provider.
                    var queryVazba = from PostovniAdresa r in session.Query<PostovniAdresa>() where r.Vazba.Oid == feoid select new { oid = r.Oid, cislo = r.ThisString, zeme = r.Zeme.Nazev };
                    var listVazba = queryVazba.ToList();
                    if(listVazba.Count > 0)
                    {
                        var polozkaAdresa = vysledek.PridejPolozku("Adresa");
                        foreach (var item in listVazba)
                        {
                            polozkaAdresa.Hodnoty.Add(new UrceniDataSHodnotou(typeof(PostovniAdresa), item.oid)
                            {
                                PolozkaDetailu = polozkaAdresa,
                                Hodnota = item.cislo,
                                Tag = item.zeme,
                                JeHyperlink = true,
                            });
                        }
                    }

                
                    var queryTelefonVazba = from Telefon r in session.Query<Telefon>() where r.Vazba.Oid == feoid select new { oid = r.Oid, cislo = r.ThisString };
                    var listTelefonVazba = queryTelefonVazba.ToList();
                    if (listTelefonVazba.Count > 0)
                    {
                        var polozkaTelefon = vysledek.PridejPolozku("Telefon");
                        foreach (var item in listTelefonVazba)
                        {
                            // Phone values are added without JeHyperlink.
                            polozkaTelefon.Hodnoty.Add(new UrceniDataSHodnotou(typeof(Telefon), item.oid)
                            {
                                PolozkaDetailu = polozkaTelefon,
                                Hodnota = item.cislo
                            });
                        }
                    }

                    var queryEmail = from ElektronickaAdresa r in session.Query<ElektronickaAdresa>() where r.Vazba.Oid == feoid select new { oid = r.Oid, email = r.ThisString };
                    var listEmail = queryEmail.ToList();
                    if (listEmail.Count > 0)
                    {
                        var polozkaEmail = vysledek.PridejPolozku("Email");
                        foreach (var item in listEmail)
                        {
                            polozkaEmail.Hodnoty.Add(new UrceniDataSHodnotou(typeof(ElektronickaAdresa), item.oid)
                            {
                                PolozkaDetailu = polozkaEmail,
                                Hodnota = item.email,
                                JeHyperlink = true
                            });
                        }
                    }
                }
                return vysledek;
            }
            return null;
        }

        // Each check runs independently. A postal address opens on Mapy when its country is blank
        // or "Česká republika", and on Google otherwise, so an address tagged "Slovensko" goes to
        // Google. An email address is sent to SendEmail. When a detail element exists, a value
        // whose type derives from Subjekt is opened with OpravData under its key. Subjekt itself
        // fails IsSubclassOf.
        private void detail_PriOdskoku(PolozkaDetailu polozka, UrceniDataSHodnotou hodnota)
        {
            if (hodnota.DataType != null)
            {
                if (hodnota.DataType == typeof(PostovniAdresa))
                {
                    string zeme = hodnota.Tag == null ? null : hodnota.Tag.ToString();
                    if (string.IsNullOrWhiteSpace(zeme) || zeme == "Česká republika")
                    {
                        Torravio.Framework.SupervisorCore.OpenOnWebMap(hodnota.Hodnota.ToString(), Torravio.Framework.SupervisorCore.MapProviderEnum.Mapy);
                    }
                    else
                    {
                        Torravio.Framework.SupervisorCore.OpenOnWebMap(hodnota.Hodnota.ToString(), Torravio.Framework.SupervisorCore.MapProviderEnum.Google);
                    }
                }
                if (hodnota.DataType == typeof(ElektronickaAdresa))
                {
                    Torravio.Framework.SupervisorCore.SendEmail(hodnota.Hodnota.ToString(), null, null);
                }
                if(polozka.Detail.ProPrvek != null && hodnota.DataType.IsSubclassOf(typeof(Subjekt)))
                {
                    ChovaniAplikace.OpravData(polozka.Detail.ProPrvek, hodnota.DataType, new object[1] { hodnota.Key });
                }
            }
        }

        // Any member whose name contains "Email" (case-sensitive) sends an email when data is a
        // string. Non-string data under such a member does nothing and is not passed to the base.
        // All other members go to the base jump.
        public override void OdskocZDat(object data, string jakodClen, Torravio.Framework.IAXDataDescription dat, Torravio.Framework.IAXInteractive zPrvku)
        {
            if (jakodClen.Contains("Email"))
            {
                if(data is string)
                {
                    Torravio.Framework.SupervisorCore.SendEmail(data as string, null, null);
                }
            }
            else
            {
                base.OdskocZDat(data, jakodClen, dat, zPrvku);
            }
        }
    }
}
