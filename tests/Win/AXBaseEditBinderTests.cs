using DevExpress.Xpo;
using DevExpress.XtraEditors;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.Business;
using Torravio.Win;
using Xunit;

namespace Torravio.Tests.Win
{
    public class TestKontakt : AXDataObject
    {
        private string _Jmeno;

        public TestKontakt(Session session) : base(session) { }

        [Key(true)]
        public int Oid { get; set; }

        [AXBindable("Jméno")]
        public string Jmeno { get { return GetMemberValue<string>("Jmeno", ref _Jmeno); } set { SetMemberValue<string>("Jmeno", value, ref _Jmeno); } }
    }

    public class TestArchivniKontakt : AXDataObject
    {
        private string _Jmeno;

        public TestArchivniKontakt(Session session) : base(session) { }

        [Key(true)]
        public int Oid { get; set; }

        [AXBindable("Jméno")]
        public string Jmeno { get { return GetMemberValue<string>("Jmeno", ref _Jmeno); } set { SetMemberValue<string>("Jmeno", value, ref _Jmeno); } }
    }

    /// <summary>An archived contact may only be read.</summary>
    [AXProxy(typeof(TestArchivniKontakt))]
    public class TestArchivniKontaktPrava : AXDataRight
    {
        public TestArchivniKontaktPrava(AXSpace dataSpace) : base(dataSpace) { }

        public override RightEnum DefaultRight => RightEnum.Read;
    }

    /// <summary>A text field of a form bound to a data object shows in an editor through 015's binder.</summary>
    [Collection("SupervisorCore")]
    public class AXBaseEditBinderTests
    {
        private static TextEdit BoundEditor(AXSpace space, AXDataObject data)
        {
            var form = new AXForm { DataSpace = space };
            var source = new AXDataObjectDataSource(form) { Data = data };
            var field = new AXTextDataField(form) { FieldName = "Jmeno", DataSource = source, ValidateAfterVauleChanged = true };
            var edit = new TextEdit();
            new AXBaseEditBinder(edit, field);
            return edit;
        }

        [Fact]
        public void TextTypedIntoTheEditorReachesTheDataObject()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var kontakt = new TestKontakt(session) { Jmeno = "Jan" };
                var edit = BoundEditor(new AXBusinessObject(session), kontakt);

                edit.MaskBox.MaskBoxText = "Jana Nováková";

                Assert.Equal("Jana Nováková", kontakt.Jmeno);
            }
        }

        [Fact]
        public void AReadOnlyRightKeepsTheDataObjectUnchanged()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            SupervisorCore.Proxy.AddType(typeof(TestArchivniKontaktPrava));
            using (var session = SupervisorCore.GetSession())
            {
                var kontakt = new TestArchivniKontakt(session) { Jmeno = "Jan" };
                var edit = BoundEditor(new AXBusinessObject(session), kontakt);

                edit.MaskBox.MaskBoxText = "Jana Nováková";

                Assert.Equal("Jan", kontakt.Jmeno);
            }
        }
    }
}
