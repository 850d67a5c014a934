/*
 * Explorer control that holds bindable, serialized settings: local-file mode, root path, gallery
 * flag, sort field and sort direction. It also holds a focused file and a dictionary entry as
 * plain properties. The focused file is what it reports as FocusedDataObject.
 */
using System.ComponentModel;
using System.Drawing.Design;
using DevExpress.Data;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using Torravio.Framework.Core;
using DisplayNameAttribute = System.ComponentModel.DisplayNameAttribute;

namespace Torravio.Framework.Application
{
	[DisplayName("Průzkumník")]
	public class AXExplorerControl : AXControl
	{
		bool _LocalFiles;
		string _RootPath;
		IAXDataDescription _InDictionary;
		private IAXDataDescription _FocusedFile;

		public AXExplorerControl(AXForm form, string name = null) : base(form, name)
		{
		}

		/// <summary>
		/// Whatever FocusedFile holds, including null, is exposed as the control's focused data
		/// object.
		/// </summary>
		public override IAXDataDescription FocusedDataObject => FocusedFile;

		[AXSerializable]
		[AXBindable("LocalFiles")]
		public bool LocalFiles
		{
			get { return GetMemberValue("LocalFiles", ref _LocalFiles); }
			set { SetMemberValue("LocalFiles", value, ref _LocalFiles); }
		}

	
		[AXBindable("RootPath")]
		[AXSerializable]
		public string RootPath
		{
			get { return GetMemberValue("RootPath", ref _RootPath); }
			set { SetMemberValue("RootPath", value, ref _RootPath); }
		}

		public IAXDataDescription FocusedFile
		{
			get
			{
				return _FocusedFile;
			}
			set
			{
				_FocusedFile = value;
			}
		}

		public IAXDataDescription InDictionary
		{
			get
			{
				return _InDictionary;
			}
			set
			{
				_InDictionary = value;
			}
		}

		/// <summary>
		/// Bound under "JeFotogalerie", a name different from the property's own name.
		/// </summary>
		[AXSerializable]
		[AXBindable("JeFotogalerie")]
		public bool Fotogalerie { get; set; }

		/// <summary>
		/// Stored as its integer value by AXEnumSerializableAttribute.
		/// </summary>
		[AXEnumSerializableAttribute]
		[AXBindable("Sorting")]
		public ExplorereSortEnum Sorting { get; set; }

        /// <summary>
        /// Sort direction, bound under its own name.
        /// </summary>
        [AXEnumSerializableAttribute]
        [AXBindable("SortingOrder")]
        public ColumnSortOrder SortingOrder { get; set; }

        /// <summary>
        /// The explicit values matter because the sort choice is persisted as these integers.
        /// </summary>
        public enum ExplorereSortEnum
        {
			None =0,
			Name = 1,
			Size = 2,
			LastWriteTime = 3,
			CreationTime= 4
        }
    }
}
