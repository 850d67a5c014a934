/*
 * Defines the application's option enumerations, each member pinned to an explicit integer, so a
 * member's number does not depend on where it sits in the list. The using directive supplies the
 * Description attribute that gives one enum's members a display text apart from their identifiers.
 */
using System.ComponentModel;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Zero is the default value of any unset field or array element of these enum types, so the
    /// member at 0, here Bez_upomínky, is what a new instance holds.
    /// </summary>
    public enum VerzeUpominkyPohledavkyEnum
    {
        Bez_upomínky = 0,
        První = 1,
        Druhá = 2,
        Třetí = 3
    }

    public enum VychoziZpusobOdeslaniEmailuFirmyEnum
    {
        /// <summary>
        /// DescriptionAttribute stores a text that can differ from the identifier and may contain
        /// spaces; it is read through reflection, not by the enum itself.
        /// </summary>
        [Description("Poštovní klient")]
        PostovniKlient = 0,
        [Description("SMTP")]
        SMTP = 1
    }

    public enum VypocetDPHShoraEnum
    {
        Koeficient = 0,
        Bez_koeficientu = 1
    }

    public enum VypocetSrazkyZeMzdyEnum
    {
        Dle_druhu_mzdy = 0,
        Měsíční_splátka = 1,
        Procenta_základu_SP = 2,
        Procenta_základu_ZP = 3,
        Procento_z_čisté_mzdy = 4,
        Zbývá_splatit = 5,
        Zbytek_čisté_mzdy = 6,
        Daňový_bonus = 7
    }

    public enum VyuctovaniDPZCvariantaS11Enum
    {
        Vyúčtovanou_částku = 0,
        Úhrady_bankou = 1
    }

    public enum ZakladZdrPojEnum
    {
        Nevstupuje = 0,
        Mzda = 1,
        DnyPlatíOba = 2,
        DnyPlatíZaměstnanec = 3,
        DnyPlatiFirma = 4,
        /// <summary>
        /// The value 9 leaves 5 to 8 unassigned; casting such an integer to this enum still
        /// succeeds but yields no named member, and Enum.IsDefined returns false for it.
        /// </summary>
        DnyKrátíMinMzdu = 9
    }

    public enum ZamestnanecHlaseniTypEnum
    {
        Neuvedeno = 0,
        JMHZ = 1,
        REGZEC = 2,
        PREZEC = 3,
        Nemocenske = 4,
        ZP = 5,
    }

    public enum ZaokrouhleniUcetnihoVykazuEnum
    {
        Tisíce = 0,
        Koruny = 1,
        Haléře = 2
    }

    public enum ZdravotniPostizeniEnum
    {
        Žádné = 0,
        Osoba_zdravotně_znevýhodněná = 1,
        Invalidita_prvního_stupně = 2,
        Invalidita_druhého_stupně = 3,
        Invalidita_třetího_stupně = 4,
        Invalidita_3_st_schopnost_výd_činnosti_za_mimořádných_podmínek = 5
    }

    public enum ZpusobDanovehoOdpisuMajetkuEnum
    {
        Neodepisovat = 0,
        Rovnoměrně_dle_skupiny = 1,
        Zrychleně_dle_skupiny = 2,
        Zadanou_částkou = 3,
        Účetní_odpisy_uznané_daňově = 4,
        Mimořádné_odpisy_par30a = 5
    }

    public enum ZpusobFakturaceDLEnum
    {
        Za_firmu = 0,
        Za_subjekt = 1,
        Každý_DL_samostaně = 2,
        Za_firmu_a_číslo_objednávky = 3,
        Za_firmu_a_zakázku_odběratele = 4
    }

    public enum ZpusobPorizeniFDEnum
    {
        Zápis_DPH = 0,
        Zápis_řádků = 1
    }

    public enum ZpusobPrepoctuJednotky
    {
        Základních_jednotek = 0,
        V_základní_jednotce = 1
    }

    public enum ZpusobUcetnihoOdpisuMajetkuEnum
    {
        Neodepisovat = 0,
        Účetní_jako_daňové = 1,
        Dle_měsíční_sazby = 2,
        Dle_roční_sazby = 3,
        Zadaný_počet_měsíců = 4,
        Zadanou_částkou = 5
    }

    public enum ZpusobUctovaniRadkuZapujckyEnum
    {
        Dny = 0,
        Opotrebeni = 1,
        Mnozstvi = 2
    }

    public enum ZpusobVypoctuCastkyZapujckyEnum
    {
        Množství_krát_cena = 0,
        Minimálně_částka = 1,
        Maximálně_částka = 2
    }

    public enum ZpusobVyrizeniReklamaceEnum
    {
        Neurčeno = 0,
        Oprava = 1,
        Výměna = 2,
        Dobropis = 3,
        /// <summary>
        /// Values jump from 3 to 9 and then 99, so a range check such as value &lt;= 3 would reject
        /// valid members.
        /// </summary>
        Neuznaná = 9,
        Jiný = 99
    }

    public enum ZpusobVyuctovaniServisniZakazkyEnum
    {
        Neurčeno = 0,
        DL_k_fakturaci = 1,
        Prodejka_hotově = 2,
        Prodejka_kartou = 3,
        Vnitrofaktura = 4
    }

    public enum statutObceEnum
    {
        Obec = 0,
        Město = 1,
        Městys = 2, 
        Statutární_Město = 3
    }
}
