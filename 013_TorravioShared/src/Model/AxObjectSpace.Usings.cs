using System.Web;
using Torravio.Shared.WinERP;

namespace Torravio.Shared.Model;
