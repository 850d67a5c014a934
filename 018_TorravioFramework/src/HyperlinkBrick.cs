/*
 * A printing label brick reported under the type name "Hyperlink" and exported by
 * HyperlinkBrickExporter.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Native;

namespace Torravio.Framework
{
  [BrickExporter(typeof(HyperlinkBrickExporter))]
  public class HyperlinkBrick : LabelBrick
  {
    public static string HyperlinkBrickTypeName;
    
    /// <summary>
    /// Runs once before the class is first used, registering a factory so the brick system can
    /// create this brick from its type name.
    /// </summary>
    static HyperlinkBrick()
    {
      HyperlinkBrickTypeName = "Hyperlink";
      BrickFactory.RegisterFactory(HyperlinkBrickTypeName, new DefaultBrickFactory<Torravio.Framework.HyperlinkBrick>());            
    }

    public HyperlinkBrick()
    {
    }
    
    public HyperlinkBrick(IBrickOwner owner) : base(owner)
    {
    }
    
    public override string BrickType
    {
      get{
        return HyperlinkBrickTypeName;
      }
    }
    
  }
}
