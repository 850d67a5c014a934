/*
 * Control whose caption source is chosen by LabelType: the base caption, the display name from the
 * bound member's metadata, or the bound data's ToString text.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;
using System;
using Torravio.Framework.Business;
using DevExpress.Xpo.Metadata;

namespace Torravio.Framework.Application
{
    [System.ComponentModel.DisplayName("Popis")]
    public class AXCaptionDataField : AXControl
    {
        
        public AXCaptionDataField(AXForm form, String name = null)
            : base(form, name)
        {
            
            
        }

        /// <summary>
        /// Whenever the chosen source is null, the switch breaks and the base caption is returned.
        /// For example, DataToString with Data null gives the base caption, just as Label does
        /// directly.
        /// </summary>
        public override string GetCaptionInternal()
        {

            switch (LabelType)
            {
                case LabelTypeEnum.Label:
                    {
                        return base.GetCaptionInternal();
                    }
                case LabelTypeEnum.DataType:
                    {
                        if (DataSourceMetadata != null)
                            return DataSourceMetadata.DisplayName;
                        break;
                    }
                case LabelTypeEnum.DataToString:
                    {
                        if (Data != null)
                            return Data.ToString();
                        break;
                    }


            }
            return base.GetCaptionInternal();
        }

        /// <summary>
        /// The backing field starts at Label, the enum's first and zero value, so the base caption
        /// is used until LabelType is set.
        /// </summary>
        private LabelTypeEnum _LabelType;
        [AXEnumSerializable]
        [AXBindable("LabelType")]
        public LabelTypeEnum LabelType
        {

            get
            {

                return GetMemberValue<LabelTypeEnum>("LabelType", ref _LabelType);
            }
            set
            {
                SetMemberValue<LabelTypeEnum>("LabelType", value, ref _LabelType);
            }

        }

        public enum LabelTypeEnum
        {
            Label,
            DataType,
            DataToString

        }
    }
}
