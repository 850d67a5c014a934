/*
 * Tests that a text editor bound through a form, a data object data source, a text field and a
 * layout item writes typed text into the data object, and that a check box keeps its caption in a
 * layout. BoundEditor builds that chain once per test. Each test gets the WinForms supervisor from
 * the constructor and loses it in Dispose. The archived contact type has the same shape as the
 * plain one, but a read-only right is registered for it, so the same typing leaves its value
 * unchanged.
 */
using System;
using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.Business;
using Torravio.Win;
using Torravio.Win.Controls;
using Xunit;

namespace Torravio.Tests.Win
{
    /// <summary>
    /// Writable persistent object with one bindable string member, the target of the "Jmeno" field
    /// that BoundEditor creates.
    /// </summary>
    public class TestKontakt : AXDataObject
    {
        /// <summary>
        /// Backing field that the base class reads and writes through the ref arguments of
        /// GetMemberValue and SetMemberValue.
        /// </summary>
        private string _Jmeno;

        public TestKontakt(Session session) : base(session) { }

        /// <summary>
        /// XPO key with automatic generation, so tests never set it.
        /// </summary>
        [Key(true)]
        public int Oid { get; set; }

        [AXBindable("Jméno")]
        public string Jmeno { get { return GetMemberValue<string>("Jmeno", ref _Jmeno); } set { SetMemberValue<string>("Jmeno", value, ref _Jmeno); } }
    }

    /// <summary>
    /// A copy of TestKontakt kept as a separate type so that the right registered for it through
    /// the proxy affects only this type.
    /// </summary>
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

        /// <summary>
        /// A Read default is what makes typing into its editor leave the value unchanged in
        /// AReadOnlyRightKeepsTheDataObjectUnchanged.
        /// </summary>
        public override RightEnum DefaultRight => RightEnum.Read;
    }

    /// <summary>
    /// A text field of a form bound to a data object, placed in a layout: its item gets the editor from the WinForms
    /// supervisor, and the editor is bound to the field through 015's binder.
    /// </summary>
    [Collection("SupervisorCore")]
    public class AXBaseEditBinderTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test starts with a fresh WinForms
        /// supervisor; the shared collection keeps these classes from running in parallel over this
        /// static state.
        /// </summary>
        public AXBaseEditBinderTests() { SupervisorCore.PlatformSuperVisor = new SupervisorWin(); }

        public void Dispose() { SupervisorCore.PlatformSuperVisor = null; }

        /// <summary>
        /// Creates the form with its data space, a source holding the object, a text field named
        /// and bound to "Jmeno", and a layout sited on the form. It then adds an item named after
        /// the field and gives it the field. With validateAfterValueChanged true the tests expect
        /// each text change to be written at once; with false they call DoValidate first.
        /// </summary>
        private static AXTextEdit BoundEditor(AXSpace space, AXDataObject data, bool validateAfterValueChanged = true)
        {
            var form = new AXForm { DataSpace = space };
            var source = new AXDataObjectDataSource(form) { Data = data };
            var field = new AXTextDataField(form) { Name = "Jmeno", FieldName = "Jmeno", DataSource = source, ValidateAfterVauleChanged = validateAfterValueChanged };
            var layout = new LayoutKlasik { AXSite = form };
            var item = new AXLayoutItemControl { Name = AXLayoutItemControl.GetLayoutItemName(field) };
            layout.Root.AddItem(item);
            // The editor is read from item.Control only after the item is in the layout and has
            // its field.
            item.DataField = field;
            // IsType both checks and casts, so a test fails here if the item produced any other
            // control.
            return Assert.IsType<AXTextEdit>(item.Control);
        }

        [Fact]
        public void TextTypedIntoTheEditorReachesTheDataObject()
        {
            // Set before GetSession, as in every test in this file that opens a session.
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var kontakt = new TestKontakt(session) { Jmeno = "Jan" };
                var edit = BoundEditor(new AXBusinessObject(session), kontakt);

                // Setting the mask box text stands in for typing; no further call is made before
                // the assertion.
                edit.MaskBox.MaskBoxText = "Jana Nováková";

                Assert.Equal("Jana Nováková", kontakt.Jmeno);
            }
        }

        [Fact]
        public void TextTypedIntoTheEditorReachesTheDataObjectWhenTheFocusLeaves()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var kontakt = new TestKontakt(session) { Jmeno = "Jan" };
                var edit = BoundEditor(new AXBusinessObject(session), kontakt, validateAfterValueChanged: false);

                edit.MaskBox.MaskBoxText = "Jana Nováková";
                // Stands in for focus leaving the editor, which this test needs because writing
                // after every change is off.
                edit.DoValidate();

                Assert.Equal("Jana Nováková", kontakt.Jmeno);
            }
        }

        [Fact]
        public void ACheckBoxShowingItsOwnLabelKeepsItsCaptionInALayout()
        {
            // This form has no data space or data source; the check box shows only its own
            // caption.
            var form = new AXForm();
            var zaplaceno = new AXCheckBoxControl(form) { Name = "Zaplaceno", Caption = "Zaplaceno", ShowLabel = true };
            // Run comes before the layout is built, in the same order the form container uses.
            form.Run(); // as its form container does
            var layout = new LayoutKlasik { AXSite = form };
            var item = new AXLayoutItemControl { Name = AXLayoutItemControl.GetLayoutItemName(zaplaceno) };
            layout.Root.AddItem(item);
            item.DataField = zaplaceno;

            // Checks both the caption of the created check box and that the field's own caption
            // stays unchanged.
            Assert.Equal("Zaplaceno", Assert.IsType<AXCheckBox>(item.Control).Text);
            Assert.Equal("Zaplaceno", zaplaceno.Caption);
        }

        [Fact]
        public void AReadOnlyRightKeepsTheDataObjectUnchanged()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            // Registers the right class so that the proxy for TestArchivniKontakt applies the Read
            // default.
            SupervisorCore.Proxy.AddType(typeof(TestArchivniKontaktPrava));
            using (var session = SupervisorCore.GetSession())
            {
                var kontakt = new TestArchivniKontakt(session) { Jmeno = "Jan" };
                var edit = BoundEditor(new AXBusinessObject(session), kontakt);

                edit.MaskBox.MaskBoxText = "Jana Nováková";

                // Still the value set at construction, although the editor received new text.
                Assert.Equal("Jan", kontakt.Jmeno);
            }
        }

        [Fact]
        public void AnUpdateThatWritesNothingKeepsTheTextTypedSinceTheLastUpdate()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var kontakt = new TestKontakt(session) { Jmeno = "Jan" };
                var edit = BoundEditor(new AXBusinessObject(session), kontakt);
                // The first update pair sets a value inside an update, making it the last written
                // value.
                edit.BeginDataUpdate();
                edit.EditValue = "Petr";
                edit.EndDataUpdate();

                // Text typed after that update and followed by an update pair that sets nothing
                // must not be replaced by the earlier value.
                edit.MaskBox.MaskBoxText = "Jana Nováková";
                edit.BeginDataUpdate();
                edit.EndDataUpdate();

                Assert.Equal("Jana Nováková", edit.EditValue);
                // The typed text also reaches the data object, not only the editor.
                Assert.Equal("Jana Nováková", kontakt.Jmeno);
            }
        }
    }
}
