/*
 * Early-termination reasons; unnamed members follow Nezadano as 1, 2 and 3.
 */
namespace Alvilia.Aplikace;
public enum DuvodPredcasnehoUkonceniZamestnaniEnum
{
    Nezadano = 0,
    Výpověď_z_některého_z_důvodů_uvedených_v_par_52_písm_a_až_e_zákoníku_práce_nebo_dohodou_z_týchž_důvodů,
    Okamžitým_zrušením_podle_par_56_zákoníku_práce,
    Z_jiného_důvodu
}
