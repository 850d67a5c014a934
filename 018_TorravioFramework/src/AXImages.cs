/*
 * An image collection that fills itself on construction, whichever constructor is used. It loads
 * every PNG file found in the folder of the assembly that holds Supervisor, each keyed by its file
 * name.
 */
using DevExpress.Utils;
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;

namespace Torravio.Framework
{
  public class AXImages: ImageCollection
  {
    public AXImages(IContainer container) : base(container)
    {      
      Initialize();            
    }
    public AXImages() : base()
    {      
      Initialize();            
    }
    public AXImages(bool allowModifyImages) : base(allowModifyImages)
    {      
      Initialize();                 
    }
           
    void Initialize()
    {      
      DirectoryInfo dir = new DirectoryInfo(Path.GetDirectoryName(Assembly.GetAssembly(typeof(Supervisor)).Location));
      
      FileInfo[] infos = dir.GetFiles();
      
      foreach (FileInfo item in infos) {
        // The extension is upper-cased first, so ".png" and ".Png" match too.
        if(item.Extension.ToUpper() == ".PNG"){
          this.AddImage(ImageFromFile(item.FullName), item.Name);
        }
      }
    }
  }
}
