/*
 * Combines several data rules into one rule. The constructors copy the given rules into a private
 * list, and change notifications and validation are passed to each of them in list order.
 */
using DevExpress.Data;
using System.Collections;
using System.Collections.Generic;

namespace Torravio.Framework
{
  public class AXDataRules : AXDataRule, IEnumerable
  {
    private List<AXDataRule> rules = new List<AXDataRule>();

    public AXDataRules(AXSpace space, params AXDataRule[] args) : base(space)
    {
      foreach (AXDataRule item in args) {
        rules.Add(item);
      }
    }

    public AXDataRules(AXSpace space, IList<AXDataRule> args) : base(space)
    {
      foreach (AXDataRule item in args) {
        rules.Add(item);
      }
    }


    public override void OnChanged(IAXObjectChangedEventArgs e)
    {
      foreach (AXDataRule rule in this.rules) {
        rule.OnChanged(e);
      }
    }

    public override bool Validate(IAXObject data)
    {      
      bool valid = true;
      
      // Uses &= so every rule still runs after one fails. The result is true only if all rules
      // pass, and an empty list gives true.
      foreach (AXDataRule rule in this.rules) {
        valid &= rule.Validate(data);
      }
      
      return valid;
    }
    
    public IEnumerator GetEnumerator()
    {
      foreach (AXDataRule rule in rules) {
        yield return rule;
      }
    }

  }
}
