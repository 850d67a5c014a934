/*
 * Three access flags, all false in a default instance.
 */
namespace Torravio.Framework
{
  public struct ReachabilityStruct
  {
    public bool Enabled{get;set;}
    public bool ReadOnly{get;set;}
    public bool FucusableByKey{get;set;}
  }
}
