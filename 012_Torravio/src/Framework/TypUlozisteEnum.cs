/*
 * Storage targets numbered 0 to 3: Lokalni, LokalniAPI, Azure and Office365.
 */
namespace Torravio.Framework
{
    public enum TypUlozisteEnum
    {
        Lokalni,LokalniAPI,Azure,Office365
    }
}
