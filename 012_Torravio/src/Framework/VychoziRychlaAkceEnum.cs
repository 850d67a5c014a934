/*
 * Default quick action choice: Default, Oprava or Zobrazeni, numbered 0 to 2.
 */
namespace Torravio.Framework
{
    public enum VychoziRychlaAkceEnum
    {
        Default,
        Oprava,
        Zobrazeni
    }
}
