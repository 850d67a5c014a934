using System.Text.Json.Serialization;

namespace DaktelaApi;

/// <summary>
/// Request pro aktualizaci ticketu - používá stejnou strukturu jako Create
/// </summary>
public class TicketUpdateRequest : TicketCreateRequest
{
    // Dědí všechny vlastnosti z TicketCreateRequest
    public TicketUpdateRequest()
    {
    }
}
