/*
 * Extends the columns view with string settings AppointmentID, AllDay, Subject, Description,
 * Start, End, ResourcesMemberField, NotificationFields and REsourceCaption, plus a bool
 * CalendarVisible, each read and written through GetMemberValue and SetMemberValue.
 * GetResourceClassInfo turns ResourcesMemberField into persistent class metadata. It looks the
 * member path up in DataSourceMetadata and then asks the viewer's session for the class of that
 * member's data type.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using System;
using System.Windows.Forms;
using System.Drawing.Design;
using Torravio.Graphics;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata.Helpers;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;
using DevExpress.Utils;

namespace Torravio.Framework.Application
{
    public class AXCalendarControl : AXColumnsView
    {

        public AXCalendarControl(AXForm form, String name = null) : base(form, name)
        {

        }

 
        /// <summary>
        /// Each string property below passes its own name and its own backing field by ref to
        /// GetMemberValue and SetMemberValue; AllDay uses the field _ALLDay.
        /// </summary>
        [AXSerializable]
        public String AppointmentID
        {

            get
            {

                return GetMemberValue<String>("AppointmentID", ref _AppointmentID);
            }
            set
            {
                SetMemberValue<String>("AppointmentID", value, ref _AppointmentID);
            }

        }
        [AXSerializable]
        public String AllDay
        {

            get
            {

                return GetMemberValue<String>("AllDay", ref _ALLDay);
            }
            set
            {

                SetMemberValue<String>("AllDay", value, ref _ALLDay);
            }

        }
        [AXSerializable]
        public String Subject
        {

            get
            {

                return GetMemberValue<String>("Subject", ref _Subject);
            }
            set
            {

                SetMemberValue<String>("Subject", value, ref _Subject);
            }

        }
        [AXSerializable]
        public String Description
        {

            get
            {

                return GetMemberValue<String>("Description", ref _Description);
            }
            set
            {

                SetMemberValue<String>("Description", value, ref _Description);
            }

        }
        [AXSerializable]
        public String Start
        {

            get
            {

                return GetMemberValue<String>("Start", ref _Start);
            }
            set
            {

                SetMemberValue<String>("Start", value, ref _Start);
            }

        }
        [AXSerializable]
        public String End
        {

            get
            {

                return GetMemberValue<String>("End", ref _End);
            }
            set
            {

                SetMemberValue<String>("End", value, ref _End);
            }

        }

        [AXSerializable]
        [AXBindable("ResourcesMemberField")]
        public String ResourcesMemberField
        {

            get
            {

                return GetMemberValue<String>("ResourcesMemberField", ref _ResourcesMemberField);
            }
            set
            {

                SetMemberValue<String>("ResourcesMemberField", value, ref _ResourcesMemberField);


            }

        }

        /// <summary>
        /// Carries AXBindable but, unlike the neighbouring string settings, no AXSerializable
        /// attribute.
        /// </summary>
        [AXBindable("NotificationFields")]
        public String NotificationFields
        {

            get
            {

                return GetMemberValue<String>("NotificationFields", ref _NotificationFields);
            }
            set
            {

                SetMemberValue<String>("NotificationFields", value, ref _NotificationFields);


            }

        }

        [AXSerializable]
        [AXBindable("REsourceCaption")]
        public String REsourceCaption
        {

            get
            {

                return GetMemberValue<String>("REsourceCaption", ref _REsourceCaption);
            }
            set
            {

                SetMemberValue<String>("REsourceCaption", value, ref _REsourceCaption);


            }

        }



        /// <summary>
        /// These three are plain auto-properties without AX attributes, so they bypass
        /// GetMemberValue and SetMemberValue entirely.
        /// </summary>
        public Object IntervalDescription { get; set; }
        public DateTime IntervalStart { get; set; }
        public DateTime IntervalEnd { get; set; }
       




        String _NotificationFields;
        String _REsourceCaption;
        String _ResourcesMemberField;
        String _End;
        String _Start;
        String _Description;
        String _Subject;
        String _ALLDay;
        String _AppointmentID;

        /// <summary>
        /// Returns null unless ResourcesMemberField is non-blank and the viewer has DataMemberInfo.
        /// The last dotted segment is cut off to reach the owning member: 'Resource.Name' becomes
        /// 'Resource', while 'Name', or '.Name' with its dot at index 0, stays as it is. The
        /// metadata for that path supplies a data type, and the viewer's session gives its class
        /// info. A path with no metadata yields null.
        /// </summary>
        public XPClassInfo GetResourceClassInfo()
        {
            if (!string.IsNullOrWhiteSpace(ResourcesMemberField) && (Viewer.DataMemberInfo != null) )
            {
                var s = ResourcesMemberField;

                var i = s.LastIndexOf('.');
                if (i > 0)
                {
                    s = s.Substring(0, i);
                }
                var r = DataSourceMetadata.GetMemberMetadata(s);
                if (r != null)
                {
                    return Viewer.DataSpace.Session.GetClassInfo(r.DataType);
                }
                
            }
            return null;
        }



        /// <summary>
        /// The backing field starts as true, so CalendarVisible reads true until it is set
        /// otherwise.
        /// </summary>
        private bool _CalendarVisible = true;
        [AXBindable("CalendarVisible")]
        [AXSerializable]
        public bool CalendarVisible
        {
            get
            {
                return GetMemberValue<bool>("CalendarVisible", ref _CalendarVisible);
            }
            set
            {
                SetMemberValue("CalendarVisible", value, ref _CalendarVisible);
            }
        }
    }



}
