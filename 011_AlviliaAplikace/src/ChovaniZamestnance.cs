/*
 * Supplies employee-specific screen behaviour, attached to the Zamestnanec type through the
 * AXProxy attribute. OdskocZDat opens nested cards from two employee fields, and NastavHledacek
 * narrows lookups for the note and monthly-data fields. DejMenuAkci builds the action menu, and
 * its click handlers run the tasks behind each item. Most handlers read the selected or focused
 * records from the FormData that owns the clicked menu item. Those handlers pass the employee Oids
 * to payroll, print or shift forms.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using Alvilia.Aplikace.Katalog.Ulohy;
using Alvilia.Aplikace.Mzdy.Ulohy;
using Alvilia.Aplikace.Mzdy.Ulohy.JMHZ;
using SkiaSharp;
using System.Data;
using System.Linq.Expressions;
using static Torravio.Framework.AXLookupInfoBase;

namespace Alvilia.Aplikace
{
  [AXProxy(typeof(Zamestnanec))]
  public partial class ChovaniZamestnance : ChovaniDatVAplikaci
  {
    /// <summary>
    /// For two specific member names this opens a nested card and returns early. Any other member,
    /// or a missing form, focused employee or UI element, falls through to the base behaviour.
    /// </summary>
    public override void OdskocZDat(object data, string jakodClen, IAXDataDescription dat, IAXInteractive zPrvku)
    {
      // The branch needs a UI element because both the hosting form and the bound field name are
      // read from it.
      if (jakodClen == nameof(Zamestnanec.ManzelkaCeleJmeno) && zPrvku != null)
      {
        // Applies only when the element sits on a FormKarta whose focused record is a Zamestnanec.
        // A book form or other focused data skips to the next check.
        if ((zPrvku.Form as FormKarta) is FormKarta fk && fk.FocusedDataObject is Zamestnanec zam)
        {
          string serializace = null;
          // Only a bound AXControl provides a field name. Otherwise serializace stays null, and
          // the concatenation below yields just "serializace=".
          if (zPrvku is AXControl axc && axc.DataSource != null)
          {
            serializace = axc.DataSource.FieldName;
          }

          // Passes the focused employee, a fresh spouse card with its delete button hidden, and
          // the serializace and IsNested named parameters.
          ChovaniAplikace.OpravData(zPrvku, typeof(Zamestnanec), new object[]
          {
                        zam,
                        new FormKartaManzelky()
                        {
                            ShowDeleteButton = false
                        },
                        new NamedParameter
                        {
                            Name = "parameters",
                            Value = "serializace=" + serializace
                        },
                        new NamedParameter
                        {
                            Name = "IsNested",
                            Value = true
                        }
          });
          // Returning here prevents the base implementation from handling the same field a second
          // time.
          return;
        }
      }

      // Same pattern as the spouse field, but it opens the education-code card for the OborVZDkod
      // member.
      if (jakodClen == nameof(Zamestnanec.OborVZDkod) && zPrvku != null)
      {
        if ((zPrvku.Form as FormKarta) is FormKarta fa && fa.FocusedDataObject is Zamestnanec zam)
        {
          string serializace = null;
          if (zPrvku is AXControl axc && axc.DataSource != null)
          {
            serializace = axc.DataSource.FieldName;
          }

          ChovaniAplikace.OpravData(zPrvku, typeof(Zamestnanec), new object[]
          {
                        zam,
                        new FormKartaKodVzdelani()
                        {
                            ShowDeleteButton = false
                        },
                        new NamedParameter
                        {
                            Name = "parameters",
                            Value = "serializace=" + serializace
                        },
                        new NamedParameter
                        {
                            Name = "IsNested",
                            Value = true
                        }
          });
          return;
        }
      }

      // Reached for every other member, and for the two special members when their conditions
      // above fail.
      base.OdskocZDat(data, jakodClen, dat, zPrvku);
    }

    public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
    {
      // The base runs first, so any Criteria set below replaces what the base assigned for these
      // three members.
      base.NastavHledacek(info, zPrvku, jakoClen, data);



      if (jakoClen == nameof(Zamestnanec.PoznamkaZahlavi) && data is Zamestnanec zam)
      {
        // Limits the note lookup to header notes whose document type Oid equals the Oid of the
        // employee's DataInfo. The two conditions are combined with AND.
        info.Criteria = new BinaryOperator(nameof(PoznamkaVDokladu.TypDokladu) + "." + nameof(DatovyObjekt.Oid), zam.DataInfo.Oid)
                & new BinaryOperator(nameof(PoznamkaVDokladu.DruhPoznamky), DruhPoznamkyVDokladuEnum.Záhlaví);
      }
      // Footer counterpart of the header filter above. It differs only in using the Zápatí note
      // kind.
      if (jakoClen == nameof(Zamestnanec.PoznamkaZapati) && data is Zamestnanec zam2)
      {
        info.Criteria = new BinaryOperator(nameof(PoznamkaVDokladu.TypDokladu) + "." + nameof(DatovyObjekt.Oid), zam2.DataInfo.Oid)
                & new BinaryOperator(nameof(PoznamkaVDokladu.DruhPoznamky), DruhPoznamkyVDokladuEnum.Zápatí);
      }
      // Shows only the monthly records that belong to this employee. Each row is displayed as
      // month/year, so month 3 of 2024 reads "3/2024". Rows are sorted by year, then month, both
      // descending, so the newest month comes first.
      if (jakoClen == nameof(Zamestnanec.AktualniMesicniUdaje) && data is Zamestnanec zam3)
      {
        info.Criteria = new BinaryOperator(nameof(ZamestnanecMesic.Zamestnanec) + "." + nameof(DatovyObjekt.Oid), zam3.Oid);
        info.NazevZobrazovanehoSloupce = "tostr(" + nameof(Zamestnanec.AktualniMesicniUdaje.Mesic) + ") +'/'+tostr(" + nameof(Zamestnanec.AktualniMesicniUdaje.Rok) + ")";
        info.Razeni = new[]
        {
                    new Tuple<string, LookupInfoSortingTypeEnum>(nameof(Zamestnanec.AktualniMesicniUdaje.Rok), LookupInfoSortingTypeEnum.Descending),
                    new Tuple<string, LookupInfoSortingTypeEnum>(nameof(Zamestnanec.AktualniMesicniUdaje.Mesic), LookupInfoSortingTypeEnum.Descending),
        };
      }
    }

    public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
    {
      // Read once, this setting decides whether the item that fills in holidays and sick leave is
      // offered.
      bool novyZpusobZadavaniMD = SupervisorKlasikCore.Nastaveni.PouzivatNoveZadavaniMzdovychDokladu;
      // True only when a role is logged in and its PravoMzdy is exactly true. A null role counts
      // as no payroll right.
      bool hasPravoMzdy = Role.RolePrihlasenehouzivatele?.PravoMzdy == true;
      var vystup = base.DejMenuAkci(proPrvek);



      // pokud je formulář použit jako hledáček nezabývat se tím
      if (proPrvek.Form is FormKniha fk && fk.FormJakoHledacek)
        return vystup;

      // The basic payroll document item appears on book forms for users with the payroll right.
      if (proPrvek.Form is FormKniha && hasPravoMzdy)
      {
        AXMenuItem mi = new AXMenuItem(proPrvek.Form, null)
        {
          Enabled = true,
          Caption = "Základní mzdový doklad",
          ImageName = "Download",
        };
        mi.Clicked += ZakladniMzdovyDoklad_Clicked;
        vystup.Add(mi);
      }

      // Needs the same conditions plus the new payroll-entry setting.
      if (proPrvek.Form is FormKniha && novyZpusobZadavaniMD && hasPravoMzdy)
      {
        AXMenuItem mi = new AXMenuItem(proPrvek.Form, null)
        {
          Enabled = true,
          Caption = "Mzdový doklad s dovolenými a neschopenkami",
          ImageName = "Download",
        };
        mi.Clicked += DoplnDovoleneANeschopenky_Clicked;
        vystup.Add(mi);
      }

      // Groups the Excel export and the Excel and CSV imports into one JMHZ submenu under the same
      // payroll-right condition.
      if (proPrvek.Form is FormKniha && hasPravoMzdy)
      {
        // Přidám menu JMHZ
        var jmhzMenu = new AXMenu(proPrvek.Form, "JMHZ")
        {
          Caption = "JMHZ",
          ImageName = "MoveDown",
          Enabled = true

        };
        AXMenuItem mi = new AXMenuItem(proPrvek.Form, null)
        {
          Enabled = true,
          Caption = "Export dat pro JMHZ do Excelu",
          ImageName = "Export",
        };
        mi.Clicked += ExportJMHZdoExcelu_Clicked;
        jmhzMenu.Items.Add(mi);
        AXMenuItem miimportjmhz = new AXMenuItem(proPrvek.Form, null)
        {
          Enabled = true,
          Caption = "Import dat pro JMHZ z Excelu",
          ImageName = "Download",
        };
        miimportjmhz.Clicked += ImportJMHZzExcelu_Clicked;
        jmhzMenu.Items.Add(miimportjmhz);
        AXMenuItem miimportjmhzz = new AXMenuItem(proPrvek.Form, null)
        {
          Enabled = true,
          Caption = "Import dat pro JMHZ z CSV",
          ImageName = "Download",
        };
        miimportjmhzz.Clicked += ImportJMHZzCSV_Clicked;
        jmhzMenu.Items.Add(miimportjmhzz);

        vystup.Add(jmhzMenu);
      }

      // The equipment-issue button depends on the form's task type, not on the form class.
      if (proPrvek.Form?.Task is KartaZamestnanec kz)
      {
        AXMenuButton mb = new AXMenuButton(proPrvek.Form, "vytvorVydejkuNaPomucky")
        {
          Caption = "Výdej pomůcek",
          Enabled = true,
          ImageName = "Tag",
        };
        mb.Clicked += VytvorVydejkuNaPomucky_Clicked;
        vystup.Add(mb);
      }

      // The bulk-print menu is added for every non-lookup form. It receives items only when the
      // task is KnihaZamestnancu, so elsewhere it is added empty.
      AXMenu menuTisky = new AXMenu(proPrvek.Form, "potvrzeni")
      {
        Caption = "Hromadné tisky",
        Enabled = true,
        ShowMode = AXMenuItem.MenuShowModeEnum.Expandable | AXMenuItem.MenuShowModeEnum.Enabled,
      };
      vystup.Add(menuTisky);

      if (proPrvek.Form?.Task is KnihaZamestnancu kz2)
      {
        AXMenuButton mb = new AXMenuButton(proPrvek.Form, "tiskprohlasenikdani")
        {
          Caption = "Prohlášení k dani",
          Enabled = true,
          ImageName = "Print",
        };
        mb.Clicked += Tiskprohlasenikdani_Clicked;
        menuTisky.Items.Add(mb);

        AXMenuButton mb2 = new AXMenuButton(proPrvek.Form, "tiskmzdovychlistu")
        {
          Caption = "Mzdové listy",
          Enabled = true,
          ImageName = "Print",
        };
        mb2.Clicked += Tiskmzdovychlistu_Clicked;
        menuTisky.Items.Add(mb2);
        AXMenuButton mb4 = new AXMenuButton(proPrvek.Form, "tiskZadostiORZD")
        {
          Caption = "Žádost o RZD",
          Enabled = true,
          ImageName = "Print",
        };
        mb4.Clicked += TiskZadostiORZD_Clicked;
        menuTisky.Items.Add(mb4);
        AXMenuButton mb5 = new AXMenuButton(proPrvek.Form, "tiskVyplatnichListku")
        {
          Caption = "Výplatní lístek",
          Enabled = true,
          ImageName = "Print",
        };
        mb5.Clicked += TiskVyplatnichListku_Clicked;
        menuTisky.Items.Add(mb5);

        AXMenuButton mb6 = new AXMenuButton(proPrvek.Form, "tiskDotaznikuJMHZ")
        {
          Caption = "Tisk dotazníku zaměstnance pro JMHZ",
          Enabled = true,
          ImageName = "Print",
        };
        mb6.Clicked += TiskDotaznikuJMHZ_Clicked;
        menuTisky.Items.Add(mb6);
      }

      // Shift scheduling is offered on both book and card forms.
      if (proPrvek.Form is FormKniha || proPrvek.Form is FormKarta)
      {
        AXMenuButton mb2 = new AXMenuButton(proPrvek.Form, "rozpisSmen")
        {
          Caption = "Rozepsat směny",
          Enabled = true,
          ImageName = "ListNumbers",
        };
        mb2.Clicked += RozpisSmen_Clicked;
        vystup.Add(mb2);
      }

      return vystup;
    }

    /// <summary>
    /// Creates a payroll document for the focused employee in the open payroll month and fills in
    /// holidays and sick leave. Every failure path writes text into vysledek, and a non-empty
    /// vysledek is shown as an error dialog at the end.
    /// </summary>
    void DoplnDovoleneANeschopenky_Clicked(object sender, EventArgs e)
    {
      var form = (sender as AXMenuItem)?.Form as FormData;
      var datinfo = form?.FocusedDataObject;
      string vysledek = "";
      var kodRady = SupervisorKlasikCore.Nastaveni.KodRadyZakladniDoklad;


      if (string.IsNullOrWhiteSpace(kodRady))
      {
        // An empty or whitespace setting falls back to series code "M1".
        kodRady = "M1"; // výchozí kód řady
      }

      if ((datinfo?.GetDataObject(form.DataSpace)) is Zamestnanec zam)
      {
        // The first UzaverkaMezd record found is treated as the month being processed.
        var zpracovavanyMesic = zam.Session.Query<UzaverkaMezd>().FirstOrDefault();

        if (zpracovavanyMesic == null)
        {
          vysledek = $"Interní chyba při zjištění měsíce zpracování" + Environment.NewLine;
        }
        else
        {
          int rok = zpracovavanyMesic.Rok;
          int mesic = zpracovavanyMesic.Mesic;

          // Computes the month's last day. For 2/2024 the steps are 2024-02-01, then 2024-03-01,
          // then back one day to 2024-02-29. This date both dates the document and selects the
          // fiscal year.
          DateTime poslednidenProMesic = new DateTime(rok, mesic, 1).AddMonths(1).AddDays(-1);

          // A closed month blocks document entry and only reports the month and year.
          if (zpracovavanyMesic.Uzavreno)
          {
            vysledek = $"Aktuální měsíc zpracování mezd {mesic}/{rok}{Environment.NewLine}je uzavřen pro zápis mzdových dokladů" + Environment.NewLine;
          }
          else
          {


            // If the detail form is not a FormMzdovyDoklad, nothing happens and vysledek stays
            // empty, so no message appears.
            if (ChovaniAplikace.DejFormDetailu(form, typeof(MzdovyDoklad)) is FormMzdovyDoklad fmd)
            {
              RadaDokladu rada = null;

              DataInfo datainfoMD = SupervisorKlasikCore.DejDataInfo(typeof(MzdovyDoklad), zam.Session);

              // Looks up the Oid of the fiscal year whose range contains the month's last day.
              var rokOid = zam.Session.Query<UcetniRok>().Where(x => x.DatumOd <= poslednidenProMesic && x.DatumDo >= poslednidenProMesic)?.FirstOrDefault()?.Oid;

              // The series must match the payroll document type, that fiscal year and the
              // configured code.
              rada = zam.Session.Query<RadaDokladu>().Where(x => x.TypDokladu != null && x.TypDokladu == datainfoMD && x.UcetniRok.Oid == rokOid && x.Rada == kodRady).FirstOrDefault();

              if (rada != null)
              {
                // The new document is created in the chosen series, then read back from the form.
                fmd.Poridit(rada);
                MzdovyDoklad d = fmd.Doklad;
                if (d != null)
                {
                  d.Datum = poslednidenProMesic;

                  // Employees with a shift template are refused with their own dialog. The early
                  // return also skips the generic error dialog.
                  if (zam.SablonaRozvrhuSmen == null)
                  {
                    // Errors from the fill-in step are appended to vysledek through the ref
                    // parameter.
                    d.DoplnDovoleneANemocenske(zam, ref vysledek);
                  }
                  else
                  {
                    vysledek = null;
                    SupervisorCore.ShowDialogMessage("Pro zaměstnance s rozpisem směn není tato funkce přístupná", "", icon: SupervisorCore.AXDialogIcons.Error);
                    return;
                  }

                  // The summary is recalculated after holidays and sick leave have been added.
                  d.AktualizujSumarDM();
                }
                // The form is shown only when filling produced no message. Otherwise it is closed
                // with the arguments (true, false).
                if (string.IsNullOrWhiteSpace(vysledek))
                {
                  fmd.Show();
                }
                else
                {
                  fmd.Close(true, false);
                }
              }
              else
              {
                vysledek = $"Nenalezena řada dokladů s kódem {kodRady} pro rok {rok}{Environment.NewLine}";
              }
            }
          }
        }
      }
      else
      {
        vysledek = "Nevybrán zaměstnanec";
      }



      if (!string.IsNullOrWhiteSpace(vysledek))
      {
        SupervisorCore.ShowDialogMessage(vysledek, "Chyba", icon: SupervisorCore.AXDialogIcons.Error);
      }

    }
    /// <summary>
    /// Opens pay slips for exactly one selected employee. Only integer keys are counted, so
    /// selecting three employees, or none with an integer key, shows the warning.
    /// </summary>
    async void TiskVyplatnichListku_Clicked(object sender, EventArgs e)
    {
      if (((sender as AXMenuItem)?.Form is FormData form) && form.SelectedDataObjects.Any())
      {
        List<int> vybraneOids = form?.SelectedDataObjects.Select(x => x.Key).OfType<int>().ToList();

        switch (vybraneOids.Count())
        {
          case 1:
            int oid = vybraneOids.FirstOrDefault();
            break;

          default:
            SupervisorCore.ShowDialogMessage("Je potřeba vybrat jen jednoho zaměstnance.", "", icon: SupervisorCore.AXDialogIcons.Warning);
            return;
        }

        // The single Oid is passed directly as the RunEx argument.
        FormVyplatniListky f = (await new VyplatniListky().RunEx(vybraneOids.FirstOrDefault()) as FormVyplatniListky);

        f.VybratData(false);
        f.Show();

      }

    }
    /// <summary>
    /// Prints the annual tax settlement request for all selected employees. RunEx creates the form
    /// with serializace "tiskzknihy". The selected Oids are assigned before Run is called with the
    /// same parameter. VybratData(false) and Show then follow.
    /// </summary>
    async void TiskZadostiORZD_Clicked(object sender, EventArgs e)
    {
      var form = (sender as AXMenuItem)?.Form;

      if (form is FormData fd && fd.SelectedDataObjects.Any())
      {
        FormZadostORocniZuctovaniZaloh f = await new ZadostORocniZuctovaniZaloh().RunEx(new NamedParameter
        {
          Name = "serializace",
          Value = "tiskzknihy"
        }) as FormZadostORocniZuctovaniZaloh;

        // Only integer keys of the selection are passed on.
        f.ZamestnanciOids = fd?.SelectedDataObjects.Select(x => x.Key).OfType<int>().ToList();

        f.Run(new NamedParameter
        {
          Name = "serializace",
          Value = "tiskzknihy"
        });
        f.VybratData(false);
        f.Show();
      }

    }

    /// <summary>
    /// Prints the JMHZ employee questionnaire for the selection. It follows the same order as the
    /// tax-request handler: RunEx, then assigning Oids, then Run, VybratData(false) and Show.
    /// </summary>
    async void TiskDotaznikuJMHZ_Clicked(object sender, EventArgs e)
    {
      var form = (sender as AXMenuItem)?.Form;

      if (form is FormData fd && fd.SelectedDataObjects.Any())
      {
        FormDotaznikZamestnanceJMHZ f = await new DotaznikZamestnanceJMHZ().RunEx(new NamedParameter
        {
          Name = "serializace",
          Value = "tiskzknihy"
        }) as FormDotaznikZamestnanceJMHZ;

        f.ZamestnanciOids = fd?.SelectedDataObjects.Select(x => x.Key).OfType<int>().ToList();

        f.Run(new NamedParameter
        {
          Name = "serializace",
          Value = "tiskzknihy"
        });
        f.VybratData(false);
        f.Show();
      }
    }


    /// <summary>
    /// Prints payroll sheets for the selected employees using the same RunEx, Oids, Run, VybratData
    /// and Show sequence.
    /// </summary>
    async void Tiskmzdovychlistu_Clicked(object sender, EventArgs e)
    {
      var form = (sender as AXMenuItem)?.Form;
      if (form is FormData fd && fd.SelectedDataObjects.Any())
      {
        FormMzdoveListy f = await new MzdoveListy().RunEx(new NamedParameter
        {
          Name = "serializace",
          Value = "tiskzknihy"
        }) as FormMzdoveListy;

        f.ZamestnanciOids = fd?.SelectedDataObjects.Select(x => x.Key).OfType<int>().ToList();

        f.Run(new NamedParameter
        {
          Name = "serializace",
          Value = "tiskzknihy"
        });
        f.VybratData(false);
        f.Show();
      }
    }

    /// <summary>
    /// Opens the shift scheduling form modally for the selected employees. The using declaration
    /// disposes the form once ShowDialog returns.
    /// </summary>
    void RozpisSmen_Clicked(object sender, EventArgs e)
    {
      if (((sender as AXMenuItem)?.Form is FormData form) && form.SelectedDataObjects.Any())
      {
        using RozpisSmenForm rozpisSmenForm = new RozpisSmenForm();
        // Integer keys of the selection become the array of employees to schedule.
        rozpisSmenForm.ZamestnanciOids = form?.SelectedDataObjects.Select(x => x.Key).OfType<int>().ToArray();
        rozpisSmenForm.IsNested = true;
        rozpisSmenForm.ShowOKButton = false;
        rozpisSmenForm.ShowDialog();

      }
    }
  }
}
