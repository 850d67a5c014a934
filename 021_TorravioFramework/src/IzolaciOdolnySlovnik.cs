using System;
using System.Collections.Generic;
using System.Diagnostics;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;

namespace Torravio.Framework
{
    /// <summary>
    /// Slovník info tříd XPO, který snese dvě inkarnace stejné assembly.
    /// Třída se dohledává podle plně kvalifikovaného jména. Když do slovníku dorazí
    /// třída z druhé kopie assembly, vrátí se již registrovaná ClassInfo,
    /// jinak by XPO skončila na svém hlášení "The assembly has been loaded twice".
    /// </summary>
    public class IzolaciOdolnySlovnik : ReflectionDictionary
    {
        /// <summary>
        /// Maps full type name to the first class info registered, so a second copy of the same
        /// type resolves to it.
        /// </summary>
        private readonly Dictionary<string, XPClassInfo> podleJmena =
            new Dictionary<string, XPClassInfo>(StringComparer.Ordinal);

        private readonly object zamek = new object();

        protected override void AddClassInfoCore(XPClassInfo classInfo)
        {
            base.AddClassInfoCore(classInfo);

            // Types without a full name are not tracked and fall back to the base behaviour.
            string jmeno = classInfo?.ClassType?.FullName;
            if (jmeno == null)
                return;

            lock (zamek)
            {
                // Jednou zaregistrovaná info se už nepřepisuje.
                if (!podleJmena.ContainsKey(jmeno))
                    podleJmena.Add(jmeno, classInfo);
            }
        }

        public override XPClassInfo QueryClassInfo(Type classType)
        {
            XPClassInfo nalezena = NajdiPodleJmena(classType);
            if (nalezena != null)
                return nalezena;

            return base.QueryClassInfo(classType);
        }

        protected override XPClassInfo ResolveClassInfoByType(Type classType)
        {
            XPClassInfo nalezena = NajdiPodleJmena(classType);
            if (nalezena != null)
                return nalezena;

            return base.ResolveClassInfoByType(classType);
        }

        private XPClassInfo NajdiPodleJmena(Type classType)
        {
            string jmeno = classType?.FullName;
            if (jmeno == null)
                return null;

            XPClassInfo zaregistrovana;
            lock (zamek)
            {
                if (!podleJmena.TryGetValue(jmeno, out zaregistrovana))
                    return null;
            }

            // The exact same type needs no redirection, so the base lookup handles it.
            if (zaregistrovana.ClassType == classType)
                return null;

            Trace.TraceWarning(
                $"Trida '{jmeno}' dorazila z jine kopie assembly " +
                $"'{classType.Assembly.GetName().Name}', nez jakou zna slovnik. Pouzije se " +
                "ta jiz registrovana - jinak by XPO skoncilo na 'assembly has been loaded twice'.");

            // The class info returned describes the type from the first copy, not the type that
            // was asked for.
            return zaregistrovana;
        }
    }
}
