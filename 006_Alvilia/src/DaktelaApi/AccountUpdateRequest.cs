using System.Text.Json.Serialization;

namespace DaktelaApi;

/// <summary>
/// Request pro aktualizaci účtu - používá stejnou strukturu jako Create
/// </summary>
public class AccountUpdateRequest : AccountCreateRequest
{
    // Dědí všechny vlastnosti z AccountCreateRequest
    public AccountUpdateRequest()
    {
    }
}
