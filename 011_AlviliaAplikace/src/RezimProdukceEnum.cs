namespace Alvilia.Aplikace
{
}
