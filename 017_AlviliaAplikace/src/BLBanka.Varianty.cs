namespace Alvilia.Aplikace
{
    public static partial class BLBanka
    {
        /// <summary>
        /// Podoba výpisu ve formátu GPC (ABO), jak ji vybírá typ ABO bankovního účtu.
        /// <see cref="Standard"/> je věta o 128 znacích, ostatní varianty 73 znaků (ABO i 128).
        /// </summary>
        internal enum VariantaGpc
        {
            Standard,
            AboEdicni,
            AboVnitrni,
            Kb,
            Csob,
            Fio,
            AirBank,
            CeskaSporitelnaEdicni,
            CeskaSporitelnaVnitrni,
            RaiffeisenbankEdicni,
            RaiffeisenbankVnitrni,
            MonetaAboIpb,
            MonetaAboKb,
            UnicreditGemini,
        }

        /// <summary>
        /// Podoba výpisu ve formátu MT940 (STA) podle banky, která jej vydala.
        /// </summary>
        internal enum VariantaSta
        {
            IngCz,
            IngPl,
            IngPlatebniStyky,
            Unicredit,
        }

        /// <summary>
        /// Jeden import výpisu; do protokolu zapisuje, co v datech nesedí, a vrací, zda prošel.
        /// </summary>
        private delegate bool ImportFunction(ref string protokol);
    }
}
