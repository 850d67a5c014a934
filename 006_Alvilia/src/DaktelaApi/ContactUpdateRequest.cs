namespace DaktelaApi;

/// <summary>
/// Request pro aktualizaci kontaktu - používá stejnou strukturu jako Create
/// </summary>
public class ContactUpdateRequest : ContactCreateRequest
{
    // Dědí všechny vlastnosti z ContactCreateRequest
    public ContactUpdateRequest()
    {
    }
}
