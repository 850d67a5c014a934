/*
 * Gives IQueryable sources, sync or async, for DatovyObjekt subtypes; applyrights defaults to
 * true.
 */
using Torravio.Framework;
using Alvilia.Aplikace;
using System.Linq;
using System.Threading.Tasks;

namespace Torravio.Mobile.Services
{
    public interface ITorravioService
    {
        Task<IQueryable<T>> QueryAsync<T>(bool applyrights = true) where T : DatovyObjekt;
        IQueryable<T> Query<T>(bool applyrights = true) where T : DatovyObjekt;
    }
}
