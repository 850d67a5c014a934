namespace Dotykacka;

/// <summary>
/// A customer record of the cloud.
/// </summary>
public class Customer : CloudEntity
{
}
