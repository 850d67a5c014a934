/*
 * Two choices: Outlook is 0 and any other client is 1.
 */
namespace Torravio.Framework
{
    public enum EmailKlientEnum
    {
        Outlook, Jiný
    }
}
