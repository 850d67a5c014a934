namespace Dotykacka;

/// <summary>
/// A delivery note of the cloud.
/// </summary>
public class DeliveryNote : CloudEntity
{
}
