/*
 * Rule for Sestaveni that, when an edit is about to be applied in a space whose determining type
 * is Sestaveni, moves the object's Menu rows into its XML serialization and deletes the rows. It
 * builds a flat AXMenuTree list from them and exposes its root on data.MenuTree only while the
 * serialization is saved and listeners are notified. MenuUlozeno fires only for the signed-in
 * Sestaveni.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Sestaveni))]
    public class ValidaceSestaveni : Validace<Sestaveni>
    {
        public static event Action<Sestaveni> MenuUlozeno;

        public ValidaceSestaveni(AXSpace dataSpace) : base(dataSpace)
        {
        }

        public override void OnChanged(Sestaveni data, IAXObjectChangedEventArgs e)
        {
            if (e.Reason == IAXObjectChangedReasonEnum.BeforeApplyEditValue && this.DatovyProstor.UrcujiciTypDatLogiky == typeof(Sestaveni))
            {
                var xdoc = data.DoXml();
                // When DoXml returns null nothing is serialized or deleted, and only the base
                // handler runs.
                if (xdoc != null)
                {
                    // Menu change events stay suspended through building, saving and deletion.
                    data.Menu.SuspendChangedEvents();
                    var menuTree = new List<AXMenuTree>();
                    // Every node shares one list through Tree; a row without Rodic gets ParentOid
                    // 0, which marks it as top-level.
                    foreach (var menu in data.Menu.Select(x => new { oid = x.Oid, nazev = x.Nazev, poradi = x.Poradi, uloha = x.NazevUlohy, parametry = x.Parametry, obrazek = x.NazevMalehoObrazku, rodic = x.Rodic?.Oid ?? 0}))
                    {
                        var axmenu = new AXMenuTree();
                        axmenu.Oid = menu.oid;
                        axmenu.ParentOid = menu.rodic;
                        axmenu.Caption = menu.nazev;
                        axmenu.Order = menu.poradi;
                        axmenu.ImageName = menu.obrazek;
                        axmenu.TaskName = menu.uloha;
                        axmenu.Parameters = menu.parametry;
                        axmenu.Tree = menuTree;
                        menuTree.Add(axmenu);
                    }
                    // The first top-level row in Menu order becomes the root; with none, MenuTree
                    // is null.
                    data.MenuTree = menuTree.FirstOrDefault(x => x.ParentOid == 0);
                    Serializace.ZacniSledovatZmeny();
                    data.DejSerializaci(true).XmlSerialization = xdoc;
                    Serializace.Ulozit(true);
                    OznamUlozeniMenu(data);
                    data.MenuTree = null;
                    data.Session.Delete(data.Menu); //záznamy sestavení se stávají nepotřebnými a je nutné je smazat. V přípdě záznamů vázaných na jiné záznamy je nutné se vypořádat s vazeními
                    data.Menu.ResumeChangedEvents();
                }
            }
            base.OnChanged(data, e);
        }

        private static void OznamUlozeniMenu(Sestaveni data)
        {
            // Returns early when no Sestaveni is signed in or another one is; otherwise the cache
            // is invalidated before listeners run.
            if (Sestaveni.PrihlaseneSestaveni?.Oid != data.Oid)
            {
                return;
            }
            Sestaveni.PrihlaseneSestaveni.ZneplatniCacheMenu();
            MenuUlozeno?.Invoke(Sestaveni.PrihlaseneSestaveni);
        }
    }
}
