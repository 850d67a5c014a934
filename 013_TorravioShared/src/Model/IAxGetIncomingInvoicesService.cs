using System.Threading.Tasks;
using System.ServiceModel;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// Definuje rozhrani pro služby získávajících přijaté faktury.
    /// </summary>
    [ServiceContract]
    public interface IAxGetIncomingInvoicesService
    {
        /// <summary>
        /// Returns incoming invoices as a list result and offers no cancellation token.
        /// </summary>
        Task<AxGetListResult<AxIncomingInvoice>> GetInvoices(AxGetListParameters parameters);
    }
}
