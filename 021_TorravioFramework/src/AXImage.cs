namespace Torravio.Framework
{
	using System;
	using System.ComponentModel.DataAnnotations;
	using System.Security.AccessControl;
	using Torravio.Framework;
	using DevExpress.Xpo;
	using DevExpress.Xpo.DB;
	using DevExpress.Xpo.Metadata;
	using DevExpress.Xpo.Metadata.Helpers;
	using Microsoft.Extensions.Logging;
	using System.Text.Json;
	using System.Text.Json.Nodes;

	using System.Drawing.Imaging;
	using System.Drawing.Drawing2D;
	/// <summary>
	/// Object wrapper for image data.
	/// The image will be cashed by the framework.
	/// </summary>
	public abstract class AXImage
	{
		/// <summary>
		/// Gets the image data.
		/// It should return null if the import failed
		/// </summary>
		/// <returns></returns>
		public abstract byte[] GetImageData();

		/// <summary>
		/// Description of the data this image belongs to. Each subclass supplies it alongside the
		/// raw bytes from GetImageData.
		/// </summary>
		public abstract IAXDataDescription Data { get; }

		/// <summary>
		/// Gets or sets the optional thumbnail data.
		/// </summary>
		/// <value>The thumbnail data.</value>
		public byte[] ThumbnailData { get; set; }
	}
}
