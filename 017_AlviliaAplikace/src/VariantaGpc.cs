namespace Alvilia.Aplikace;

/// <summary>
/// Layout of a GPC (ABO) bank statement file as each bank writes it; BLBanka picks one from the
/// account's TypABO.
/// </summary>
public enum VariantaGpc
{
    Standard,
    Kb,
    Csob,
    Fio,
    MonetaAboIpb,
    MonetaAboKb,
    UnicreditGemini,
    CeskaSporitelnaVnitrni,
    CeskaSporitelnaEdicni,
    AirBank,
    RaiffeisenbankVnitrni,
    RaiffeisenbankEdicni,
    AboVnitrni,
    AboEdicni
}
