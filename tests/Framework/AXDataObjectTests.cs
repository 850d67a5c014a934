/*
 * Tests the framework's data objects over the in-memory store. Each test saves or builds a
 * TestZakazka (or its failing variant) through its own session and checks one behaviour: change
 * tracking, calculated members, value conversion, case-insensitive lookup, mask lookup through a
 * collection member, retry of a failed save and column filters. A second class checks the rights
 * registered for the type. SavedZakazka commits in a separate unit of work and returns the
 * generated key, so a later session loads the record as stored rather than as new. The
 * SupervisorCore collection runs these tests one after another, since they switch shared static
 * state such as the store and the proxy registrations.
 */
using System;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Torravio.Framework;
using Torravio.Framework.Business;
using Xunit;

namespace Torravio.Tests.Framework
{
    /// <summary>
    /// Its properties store through GetMemberValue and SetMemberValue under the member name, and
    /// the change-tracking test expects that same name back as PropertyName.
    /// </summary>
    public class TestZakazka : AXDataObject
    {
        private string _Nazev;
        private decimal _Cena;

        public TestZakazka(Session session) : base(session) { }

        /// <summary>
        /// Key(true) lets XPO generate Oid on commit, which SavedZakazka then reads back through
        /// GetKeyValue.
        /// </summary>
        [Key(true)]
        public int Oid { get; set; }

        [AXBindable("Název")]
        public string Nazev { get { return GetMemberValue<string>("Nazev", ref _Nazev); } set { SetMemberValue<string>("Nazev", value, ref _Nazev); } }

        /// <summary>
        /// The second AXBindable argument is the mask n2, which the mask test expects to reach
        /// through TestSmlouva.Zakazky.
        /// </summary>
        [AXBindable("Cena", "n2")]
        public decimal Cena { get { return GetMemberValue<decimal>("Cena", ref _Cena); } set { SetMemberValue<decimal>("Cena", value, ref _Cena); } }

        /// <summary>
        /// Not stored. AXCalculated names Cena as its source, so a change of Cena is expected to
        /// list this member for recalculation. For example, a Cena of 1000 gives 1210.
        /// </summary>
        [NonPersistent, AXBindable("Cena s DPH"), AXCalculated(nameof(Cena))]
        public decimal CenaSDph => Cena * 1.21m;
    }

    /// <summary>
    /// A plain class, not a data object; its list member only gives the item type through which the
    /// mask of Zakazky.Cena is looked up.
    /// </summary>
    public class TestSmlouva
    {
        [AXBindable("Zakázky")]
        public System.Collections.Generic.List<TestZakazka> Zakazky { get; } = new();
    }

    /// <summary>
    /// The three overrides return null. The mask test uses this class both as TestZakazka's
    /// registered metadata and as the metadata of TestSmlouva.
    /// </summary>
    public class TestMetadata : AXMetadata
    {
        public TestMetadata(System.Type type) : base(type) { }
        public override string KeywordsProperty => null;
        public override System.Collections.Generic.List<PersistentAliasInfo> GetPersistentAliases() => null;
        public override string LookupSerializationName => null;
    }

    public class TestZakazkaSVypadkem : AXDataObject
    {
        private string _Nazev;

        public TestZakazkaSVypadkem(Session session) : base(session) { }

        [Key(true)]
        public int Oid { get; set; }

        [AXBindable("Název")]
        public string Nazev { get { return GetMemberValue<string>("Nazev", ref _Nazev); } set { SetMemberValue<string>("Nazev", value, ref _Nazev); } }

        // The first write fails, as when the connection drops for a moment.
        [NonPersistent]
        public bool Vypadek { get; set; }

        /// <summary>
        /// Vypadek is cleared before the throw, so the first save attempt fails and a retry reaches
        /// base.OnSaving; if the flag stayed set, every attempt would throw.
        /// </summary>
        protected override void OnSaving()
        {
            if (Vypadek)
            {
                Vypadek = false;
                throw new InvalidOperationException("Spojení bylo přerušeno.");
            }
            base.OnSaving();
        }
    }

    /// <summary>A data object of the framework tracks the changes of a loaded object against its stored values.</summary>
    [Collection("SupervisorCore")]
    public class AXDataObjectTests
    {
        private sealed class TestFiltr : AXBindableObjectBase
        {
            public decimal? Castka { get; set; }
        }

        private static int SavedZakazka(string nazev, decimal cena)
        {
            // AutoCreateOption.DatabaseAndSchema lets the store create the table for the type on
            // first use.
            using (var uow = SupervisorCore.GetSession2(null, DevExpress.Xpo.DB.AutoCreateOption.DatabaseAndSchema, null, true))
            {
                var zakazka = new TestZakazka(uow) { Nazev = nazev, Cena = cena };
                uow.CommitChanges();
                // The key is read after the commit, once the generated Oid exists.
                return (int)uow.GetKeyValue(zakazka);
            }
        }

        [Fact]
        public void ChangeOfALoadedObjectIsTrackedAgainstTheStoredValueUntilItIsSetBack()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            int oid = SavedZakazka("Oprava střechy", 1000m);

            using (var session = SupervisorCore.GetSession())
            {
                var zakazka = session.GetObjectByKey<TestZakazka>(oid);
                Assert.False(zakazka.IsChanged);

                // Stored 1000, set to 1250: one changed value is expected, with original 1000 and
                // value 1250.
                zakazka.Cena = 1250m;

                var zmena = Assert.Single(zakazka.Values.GetChangedValues());
                Assert.Equal("Cena", zmena.PropertyName);
                Assert.Equal(1000m, zmena.OriginalValue);
                Assert.Equal(1250m, zmena.Value);
                Assert.True(zakazka.IsChanged);
                Assert.Equal(1000m, zakazka.GetOriginalValue("Cena"));

                // Setting the stored value back clears the change instead of recording a second
                // one.
                zakazka.Cena = 1000m;

                Assert.Empty(zakazka.Values.GetChangedValues());
                Assert.False(zakazka.IsChanged);
            }
        }

        [Fact]
        public void ACalculatedMemberIsKnownFromTheMembersItIsCalculatedFrom()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var zakazka = new TestZakazka(session);

                Assert.True(zakazka.IsCalculatedProperty(nameof(TestZakazka.CenaSDph)));
                // Only Cena is a source of CenaSDph, so Nazev is expected to yield no members to
                // recalculate.
                Assert.Equal(new[] { nameof(TestZakazka.CenaSDph) }, zakazka.GetPropertiesToBeCalculated(nameof(TestZakazka.Cena)).ToArray());
                Assert.Empty(zakazka.GetPropertiesToBeCalculated(nameof(TestZakazka.Nazev)));
            }
        }

        [Fact]
        public void ABindableObjectTakesAWholeNumberIntoItsNullableDecimal()
        {
            var filtr = new TestFiltr();

            ((IAXBindableObject)filtr).SetValue(nameof(TestFiltr.Castka), 150);

            // The int 150 is expected to land as 150m in the nullable decimal, not to fail on the
            // type mismatch.
            Assert.Equal(150m, filtr.Castka);
        }

        [Fact]
        public void TheLazyIndexFindsAStoredRecordWhateverTheCaseOfTheKey()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            SavedZakazka("Výměna oken na chatě", 800m);

            using (var session = SupervisorCore.GetSession())
            {
                // The key is the stored name in upper case, Czech letters included, and the stored
                // spelling is expected back; ?. turns a missing record into a failed assertion
                // instead of an exception.
                var zakazka = new LazyUniqueCaseInsensitiveIndex<TestZakazka>(nameof(TestZakazka.Nazev)).Find(session, "VÝMĚNA OKEN NA CHATĚ", false);

                Assert.Equal("Výměna oken na chatě", zakazka?.Nazev);
            }
        }

        [Fact]
        public void AMaskIsFoundThroughACollectionMemberInTheItemsMetadata()
        {
            // The item type's metadata is registered first. The mask of Zakazky.Cena is then
            // expected to come from TestZakazka's Cena attribute, reached through the list member.
            SupervisorCore.Proxy.AddMetaData(typeof(TestZakazka), new TestMetadata(typeof(TestZakazka)));

            Assert.Equal("n2", new TestMetadata(typeof(TestSmlouva)).GetMask("Zakazky.Cena"));
        }

        [Fact]
        public void ASaveThatSucceedsOnItsRetryReportsSuccess()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            var space = new AXBusinessObject();
            // Each saving failure is answered with a retry after an interval of 1, so the test
            // waits only briefly.
            space.SavingExceptionOccured += (_, e) => { e.TryToSaveAgain = true; e.NextSavingSpleepInterval = 1; };
            space.AddObjectToSave(new TestZakazkaSVypadkem(space.Session) { Nazev = "Oprava plotu", Vypadek = true });

            // Expected true with no stored exception, because the second attempt succeeds once
            // Vypadek has reset itself.
            Assert.True(space.Save());
            Assert.Null(space.Exception);
        }

        [Fact]
        public void AFilterOnAColumnWithAFilterFieldKeepsEveryRowShowingTheCheckedValue()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            // Both records share the price 317, so a filter on that value must keep both rows.
            SavedZakazka("Výměna okapu", 317m);
            SavedZakazka("Nátěr okapu", 317m);

            using (var session = SupervisorCore.GetSession())
            {
                var view = new AXView(session, typeof(TestZakazka));
                // The Nazev column is set to filter by the Cena field, ascending.
                view.ColumnFilters["Nazev"] = ("Cena", SortingDirection.Ascending);
                view.GetUniqueColumnValues(new OperandProperty("Nazev"), 0, null, true);

                // After the column's unique values are read, the checked value 317 is expected to
                // give criteria that match both stored rows.
                Assert.True(view.getfiltervalues("Nazev", new[] { "317" }, out var criteria));
                Assert.Equal(2, new XPCollection<TestZakazka>(session, criteria).Count);
            }
        }
    }
}

namespace Torravio.Tests.Framework
{
    /// <summary>
    /// AXProxy ties this rights class to TestZakazka, and the rights test registers it through
    /// Proxy.AddType.
    /// </summary>
    [AXProxy(typeof(TestZakazka))]
    public class TestZakazkaRights : AXDataRight
    {
        public TestZakazkaRights(AXSpace dataSpace) : base(dataSpace) { }

        // The price may only be read; the rest of the order may be read and edited, not deleted.
        protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
            => propertyName == nameof(TestZakazka.Cena) ? RightEnum.Read : RightEnum.Read | RightEnum.Edit;
    }

    /// <summary>The rights of a data type come from the rights class the proxy registered for it.</summary>
    [Collection("SupervisorCore")]
    public class AXDataRightTests
    {
        [Fact]
        public void RegisteredRightsGrantOnlyTheFlagsTheyGiveForTheObjectAndItsMembers()
        {
            SupervisorCore.Proxy.AddType(typeof(TestZakazkaRights));

            AXDataRight rights = AXExtensionsCore.GetIAXObjectRights(typeof(TestZakazka), null);

            Assert.IsType<TestZakazkaRights>(rights);
            Assert.True(rights.HasDataRight(RightEnum.Edit));
            // Edit alone is granted, but Edit together with Delete is not, since this class never
            // gives Delete; every requested flag is expected to be required.
            Assert.False(rights.HasDataRight(RightEnum.Edit | RightEnum.Delete));
            Assert.True(rights.HasDataRight(RightEnum.Read, nameof(TestZakazka.Cena)));
            // For Cena, the rights class gives only Read, so Edit on that member is refused while
            // Edit on the object holds.
            Assert.False(rights.HasDataRight(RightEnum.Edit, nameof(TestZakazka.Cena)));
        }
    }
}
