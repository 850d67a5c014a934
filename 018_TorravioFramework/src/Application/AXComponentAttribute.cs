/*
 * Attaches a name, display name, optional description and optional image name to a type, and
 * resolves the image from the large-image store on demand.
 */
using System;
using System.Drawing;

namespace Torravio.Framework.Application
{
  public class AXComponentAttribute : Attribute
  {
    public string Name;

    public string DisplayName;

    public string Description;

    public string ImageName;

    public AXComponentAttribute(
      string name,
      string displayName,
      string description = null,
      string imageName = null)
    {
      this.Name = name;
      this.DisplayName = displayName;
      this.ImageName = imageName;
      this.Description = description;
    }

    public Image Image
    {
      get
      {
        // A null, empty or whitespace ImageName gives no image instead of a store lookup.
        return string.IsNullOrWhiteSpace(this.ImageName) ? (Image) null : Supervisor.LargeImages[this.ImageName];
      }
    }
  }
}
