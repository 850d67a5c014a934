/*
 * Checks that a rule class marked with AXProxy for TestPlatba, once added to the proxy, is the
 * rules object returned for that type. It also checks that its Validate follows what OnChanged
 * cancels: a payment of 100 passes, and the same payment set to -5 fails.
 */
using DevExpress.Xpo;
using Torravio.Framework;
using Xunit;

namespace Torravio.Tests.Framework
{
    public class TestPlatba : AXDataObject
    {
        private decimal _Castka;

        public TestPlatba(Session session) : base(session) { }

        [Key(true)]
        public int Oid { get; set; }

        [AXBindable("Částka", "n2")]
        public decimal Castka { get { return GetMemberValue<decimal>("Castka", ref _Castka); } set { SetMemberValue<decimal>("Castka", value, ref _Castka); } }
    }

    [AXProxy(typeof(TestPlatba))]
    public class TestPlatbaValidace : AXDataRule<TestPlatba>
    {
        public TestPlatbaValidace(AXSpace dataSpace) : base(dataSpace) { }

        // A payment of a negative amount is refused.
        public override void OnChanged(TestPlatba data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            // Only validation calls are refused, and only below zero, so an amount of 0 passes.
            // base.OnChanged runs first, so the base rule's own handling precedes the cancel.
            if (e.Reason == IAXObjectChangedReasonEnum.Validation && data.Castka < 0)
                e.Cancel = true;
        }
    }

    /// <summary>A typed rule class the proxy collects validates the objects of its type.</summary>
    [Collection("SupervisorCore")]
    public class AXDataRuleTests
    {
        [Fact]
        public void TheTypedRuleTheProxyRegisteredRefusesAnObjectItsOnChangedCancels()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            SupervisorCore.Proxy.AddType(typeof(TestPlatbaValidace));

            AXDataRule rules = AXExtensionsCore.GetIAXObjectRules(typeof(TestPlatba), null);

            Assert.IsType<TestPlatbaValidace>(rules);
            using (var session = SupervisorCore.GetSession())
            {
                var platba = new TestPlatba(session) { Castka = 100m };
                Assert.True(rules.Validate(platba));

                platba.Castka = -5m;
                // The cancel set in OnChanged is expected to come back from Validate as false.
                Assert.False(rules.Validate(platba));
            }
        }
    }
}
