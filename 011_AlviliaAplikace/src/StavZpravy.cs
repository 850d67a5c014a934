/*
 * Data message states, numbered 1 to 4 from submission to delivery.
 */
namespace Alvilia.Aplikace;

public enum StavZpravy : int
{
    Datová_zpráva_byla_podána = 1,
    Datová_zpráva_včetně_písemností_podepsána_podacím_časovým_razítkem = 2,
    Datová_zpráva_neprošla_AV_kontrolou_zpráva_není_ani_dodána_konečný_stav_zprávy_před_smazáním = 3,
    Datová_zpráva_je_dodána_do_schránky_adresáta = 4
}
