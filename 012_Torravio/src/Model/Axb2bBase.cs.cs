/*
 * Shared base that gives model entities an integer Oid and an attachable store.
 */
namespace Torravio.Model
{
    public class Axb2bBase
    {
        private IAxb2bStore _store;

        public int Oid { get; set; }

        public void SetStore(IAxb2bStore store) => _store = store;
    }
}
