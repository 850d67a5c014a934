/*
 * Loads a DevExpress skin from two files under RelativePath: a ".blob" archive of images and a
 * skin XML, both named after the lowercased skin name. Load reads the blob into the images table
 * first, then marks the skin loaded and runs SkinXmlLoader over the XML. The LoadImage and
 * LoadSvgImage overrides answer image requests by name from that table. Raster streams are handed
 * to a non-public SkinImage method, which the constructor finds once by reflection.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using DevExpress.Skins;
using DevExpress.Skins.Info;
using DevExpress.Utils.Zip;
using DevExpress.Utils.Svg;

namespace Alvilia.Win;

public class SkinBlobXmlFileCreator : SkinBlobXmlCreator {
	private string sourceSkinName;

	/// <summary>
	/// Null if SkinImage has no non-public instance method named SetRawData; LoadImage then skips
	/// the hand-off.
	/// </summary>
	private MethodInfo miSetRawData;
	public SkinBlobXmlFileCreator(string skinName, string relativePath)
			: this(skinName, relativePath, null) {
	}

	private Hashtable images = new Hashtable(StringComparer.InvariantCultureIgnoreCase);

	public SkinBlobXmlFileCreator(string skinName, string relativePath, string skinXml) : base(skinName, relativePath, null,
			skinXml) {
		this.sourceSkinName = skinName;
		miSetRawData = typeof(DevExpress.Skins.SkinImage).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
				.FirstOrDefault(mi => mi.Name == "SetRawData");
	}


	/// <summary>
	/// The clone keeps the path and XML name but reads its blob and default XML under the new skin
	/// name.
	/// </summary>
	public override SkinCreator Clone(string skinName) { return new SkinBlobXmlFileCreator(skinName, RelativePath, SkinXml); }

	public override void Load() {
		// Runs before the XML loader so that image lookups made while loading can find their
		// streams.
		LoadBlob();
		SetLoaded();
		SkinXmlLoader skinXmlLoader = new SkinXmlLoader(this);
		skinXmlLoader.LoadAllSkins(RelativePath + SkinXml, SkinName);
	}


	protected override object LoadSvgImage(DevExpress.Skins.SkinImage image, string imageName) {
		var stream = images[imageName] as Stream;
		if (stream != null)
			return stream;
		return null;
	}


	private System.Drawing.Image CreateImageFromStream(Stream ms) {
		var bmlow = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(ms);
		if (object.Equals(bmlow.RawFormat, System.Drawing.Imaging.ImageFormat.Gif))
			return bmlow;
		// Alpha is kept only if the source pixel format has it (32bpp ARGB, else 24bpp RGB); GIFs
		// are returned as decoded.
		System.Drawing.Bitmap bm = new System.Drawing.Bitmap(bmlow.Width, bmlow.Height,
			((bmlow.PixelFormat & System.Drawing.Imaging.PixelFormat.Alpha) != 0
					? System.Drawing.Imaging.PixelFormat.Format32bppArgb
					: System.Drawing.Imaging.PixelFormat.Format24bppRgb));
		bm.SetResolution(bmlow.HorizontalResolution, bmlow.VerticalResolution);
		System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bm);
		g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
		g.DrawImageUnscaled(bmlow, System.Drawing.Point.Empty);
		bmlow.Dispose();
		g.Dispose();
		return bm;
	}

	protected override string DefaultSkinXml => sourceSkinName.ToLower() + ".skin.xml";

	protected override System.Drawing.Image LoadImage(DevExpress.Skins.SkinImage image, string imageName) {
		var stream = images[imageName] as Stream;
		if (stream != null) {
			// The stream goes to SetRawData and null is returned, so no decoded Image reaches the
			// caller.
			miSetRawData?.Invoke(image, [stream]);
			return null;
		} else {
			try {
				throw new InvalidOperationException("SkinEngine: " + imageName + " not found");
			} catch { }

			return null;
		}
	}

	protected override void LoadBlob() {
		// For RelativePath "Skins\" and skin "Office", this opens "Skins\office.blob".
		FileStream stream =
			new FileStream(string.Format("{0}{1}.blob", RelativePath, sourceSkinName.ToLower()), FileMode.Open);
		images = SkinBlobLoader.LoadBlob(stream, false);
	}
}
