using System;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Označuje citlivá data (typ nebo člen): přístup k nim má jen uživatel s právem k citlivým datům.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public class SensitiveAttribute : Attribute
    {
    }
}
