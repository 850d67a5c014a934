/*
 * Ways of loading data: none, or from calendar, shifts or work reports, summed or per day.
 */
namespace Alvilia.Aplikace
{
    public enum zpusobNacteniMDenum
    {
        Zadne = 0,
        KalendarSumarne = 1,
        KalendarPoDnech = 2,
        SmenyPoDnech = 3,
        SmenySumarne = 4,
        VykazyPraceSumarne = 5,
        VykazyPracePoDnech = 6
    }
}
