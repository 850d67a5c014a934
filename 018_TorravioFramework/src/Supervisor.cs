/*
 * Static entry point for platform services: each public static method casts
 * SupervisorCore.PlatformSuperVisor, or for dashboards and navigation ApplicationSupervisor, to
 * Supervisor and calls a virtual Internal method that a subclass overrides. When the cast fails,
 * it falls back to null, Color.Black, Cancel, false or no action, and the base virtual methods
 * return the same kind of empty defaults. The class also keeps shared static state: the active
 * form, a counter of running async operations, cached text heights, the image sets chosen by
 * ImageType, and test logging switched on by TestBinding.
 */
using System.Drawing;
using System.Xml.Serialization;
using Torravio.Framework.Application;
using System.Windows.Forms;
using System.Collections;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Exceptions;
using DevExpress.Utils;
using System.Collections.Generic;
using Torravio.Model;
using Torravio.Framework.Classes;
using Torravio.Framework.Business;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using Torravio.Graphics;
using Images = Torravio.Graphics.Images;
using DevExpress.Utils.Svg;
using System;
using System.IO;
using System.Threading.Tasks;
using DevExpress.Xpo.Helpers;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.LookAndFeel;

namespace Torravio.Framework
{
    public class Supervisor : SupervisorCore
    {
    
		/// <summary>
		/// The default gives no icon; GetAppIcon returns whatever an override supplies.
		/// </summary>
		protected virtual Icon GetAppIconInternal()
        {
            return null;
        }
        /// <summary>
        /// Returns null both when PlatformSuperVisor is not a Supervisor and when
        /// GetAppIconInternal is not overridden.
        /// </summary>
        public static Icon GetAppIcon()
        {
            Supervisor super = SupervisorCore.PlatformSuperVisor as Supervisor;
            if (super != null) return super.GetAppIconInternal();

            return null;
        }

        protected virtual Image GetAppImageInternal()
        {
            return null;
        }
        /// <summary>
        /// Same delegation as GetAppIcon, applied to the application image.
        /// </summary>
        public static  Image GetAppImage()
        {
            Supervisor super = SupervisorCore.PlatformSuperVisor as Supervisor;
            if (super != null) return super.GetAppImageInternal();

            return null;
        }
        /// <summary>
        /// Backing stores for LargeImages and SmallImages; they stay null until first read or until
        /// SetImages assigns a set.
        /// </summary>
        private static  Images _LargeImages;
        private static  Images _SmallImages;



        /// <summary>
        /// Form reported by ActiveForm; the setter clears Active on the form it replaces.
        /// </summary>
        private static AXForm _ActiveForm;

        /// <summary>
        /// Cached result of GetAsyncProgress, filled by the first read of AsyncOperation that finds
        /// a Supervisor.
        /// </summary>
        private static AXAsyncProgressBase _AsyncOperation;


        /// <summary>
        /// Number of registered async operations; RegisterAsyncOperation and
        /// UnRegisterAsyncOperation must be called in pairs for IsAnAsynProcessRunning to drop back
        /// to false.
        /// </summary>
        protected static int IsAnAsynProcessRunningCounter; 

        public static void RegisterAsyncOperation()
        {

            IsAnAsynProcessRunningCounter++;
        }

        /// <summary>
        /// Stops at zero, so an extra unregister leaves the counter at 0 instead of going negative.
        /// </summary>
        public static void UnRegisterAsyncOperation()
        {
            if(IsAnAsynProcessRunningCounter>0)
                IsAnAsynProcessRunningCounter--;
        }


        public static bool IsAnAsynProcessRunning { get { return IsAnAsynProcessRunningCounter != 0; } }

        /// <summary>
        /// Measured once and then reused, so a later change to the default font does not change the
        /// cached value.
        /// </summary>
        private static int? textheight;
        public static int TextHeight
        {
            get
            {
                if (!textheight.HasValue)
                {

                    // The sample holds accented capitals and letters with descenders, so the
                    // height covers the full line.
                    textheight = MeasureString("ÁŘQgÝyjq").Height;
                }
                return textheight.Value;
            }
        }   

        private static int? textCaptionHeight;

        public static int TextCaptionHeight
        {
            get
            {
                if (!textCaptionHeight.HasValue)
                {

                    // Same sample measured in bold at 4 points above the default size.
                    textCaptionHeight =  MeasureString("ÁŘQgÝyjq", 4, FontStyle.Bold).Height;
                }
                return textCaptionHeight.Value;
            }
        }



        /// <summary>
        /// A null font falls back to AppearanceObject.DefaultFont.
        /// </summary>
        public static Size MeasureString(string s, Font font = null)
        {
            if (font == null) font = AppearanceObject.DefaultFont;

            // Measure string.
            return TextRenderer.MeasureText(s, font);
        }

        /// <summary>
        /// Builds a new Font from the default family with its size raised by fontSizeDelta, e.g. a
        /// default of 8.25 points and delta 4 measure at 12.25, and measures with it.
        /// </summary>
        public static Size MeasureString(string s, int fontSizeDelta, FontStyle style)

        {

            var font = AppearanceObject.DefaultFont;

            font = new Font(font.FontFamily, font.Size + fontSizeDelta, style);

            return MeasureString(s, font);

        }

        protected virtual ICollection<IAXSerialization> GetDashBoardsInternal()
        {
            return null;
        }
        
        /// <summary>
        /// Unlike most accessors here, this one looks up ApplicationSupervisor rather than
        /// PlatformSuperVisor.
        /// </summary>
        public static ICollection<IAXSerialization> GetDashBoards()
        {
            Supervisor super = SupervisorCore.ApplicationSupervisor as Supervisor;
            if (super != null) return super.GetDashBoardsInternal();


            return null;
        }

        /// <summary>
        /// Asks the platform supervisor lazily; if the answer is null the cache stays null, so the
        /// next read asks again.
        /// </summary>
        public static AXAsyncProgressBase AsyncOperation
        {
            get
            {
                if (_AsyncOperation == null)
                {
                    Supervisor super = SupervisorCore.PlatformSuperVisor as Supervisor;
                    if (super != null) _AsyncOperation = super.GetAsyncProgress();
                }

                return _AsyncOperation;
            }
        }

        /// <summary>
        /// The base returns null, so AsyncOperation stays null unless a subclass overrides this.
        /// </summary>
        public virtual AXAsyncProgressBase GetAsyncProgress()
        {
            return null;
        }

        public virtual AXBehaviour GetDefaultBehaviour()
        {
            return null;
        }

		public virtual Color GetColorByNameInternal(string name)
        {
            return Color.Black;
        }

        public static Color GetColorByName(string name)
        {
            Supervisor super = SupervisorCore.PlatformSuperVisor as Supervisor;
            if (super != null) return super.GetColorByNameInternal(name);

            return Color.Black;
        }


        public virtual List<Color> GetColorSchemeInternal()
        {
            return new List<Color>();
        }
        /// <summary>
        /// Returns null without a Supervisor, while the base GetColorSchemeInternal returns an
        /// empty list, so callers may see either.
        /// </summary>
        public static List<Color> GetColorScheme()
        {
            Supervisor super = SupervisorCore.PlatformSuperVisor as Supervisor;
            if (super != null) return super.GetColorSchemeInternal();

            return null;
        }

        /// <summary>
        /// Computed once when the class is initialised, so every log call in one process writes to
        /// the same file; the name embeds the start time as day, month, year, then hours, minutes
        /// and seconds.
        /// </summary>
        public static string TestLogFile { get; } = @"C:\Logs\Test" + DateTime.Now.ToString("ddMMyyyyTHHmmss") + ".log";

        /// <summary>
        /// Gates both WriteSetlog and WriteGetlog; while it is false they do nothing.
        /// </summary>
        public static bool TestBinding = false;
        /// <summary>
        /// Writer used only by WriteSetlog and never opened in this class; WriteGetlog opens its
        /// own writer on TestLogFile instead.
        /// </summary>
        public static StreamWriter LogWriter; 
        public static void WriteSetlog(object sender, IAXObjectChangedEventArgs e)
        {
            if (Supervisor.TestBinding)
            {
                bool close = false;
                // Logs a failed write and gives up, so a writer that keeps throwing, including a
                // null LogWriter, does not keep this loop running.
                while (!close)
                {
                    try
                    {
                        // A Changed reason logs the property with its old and new values, e.g.
                        // 'Name = A --> B'; any other reason logs only the sender and the reason.
                        string propertyValues =
                            e.Reason==IAXObjectChangedReasonEnum.Changed?string.Format("SET {0} - {1}\r\n{2} = {3} --> {4}\r\n-----------------",
                                                                                      sender, e.Reason, e.PropertyName, e.OldValue, e.NewValue):
                            string.Format("SET {0} - {1}\r\n-----------------",
                                                                                      sender, e.Reason);

                        LogWriter.WriteLine(propertyValues);
                        close = true;

                    }
                    catch (Exception exc)
                    {
                        // Both paths set close, so the loop body runs once per call.
                        LogException(exc, LogSeverityEnum.Normal);
                        close = true;
                    }
                }
                
            }
        }


        /// <summary>
        /// Returns null without a Supervisor, while the base override returns an empty list.
        /// </summary>
        public static IEnumerable<IAXSerialization> GetNamedFilters(string serializedFor)
        {
            Supervisor super = SupervisorCore.PlatformSuperVisor as Supervisor;
            if (super != null) return super.GetNamedFiltersInternal(serializedFor);

            return null;
        }

        protected virtual IEnumerable<IAXSerialization> GetNamedFiltersInternal(string serializedFor)
        {
            return new List<IAXSerialization>();
        }

        /// <summary>
        /// Opens TestLogFile in append mode on each call and disposes it at the end of the using
        /// block, so entries from many calls accumulate in one file.
        /// </summary>
        public static void WriteGetlog(object obj, string propertyName, object value)
        {
            if (TestBinding)
            {
                StreamWriter w;
                using (w = new StreamWriter(TestLogFile, true))
                {
                    w.WriteLine(string.Format("GET {0} - {1} <- {2}\r\n-----------------", obj, propertyName, value));
                    w.Close();
                }
            }
        }

        /// <summary>
        /// Ignores forType and returns a new blank 16 by 16 bitmap on each call.
        /// </summary>
        public static Image GetTypeImage(Type forType)
        {
            var img = new Bitmap(16, 16);
            return img;
        }

        public static Font DefaultFont
        {
            get { return AppearanceObject.DefaultFont; }
        }

        /// <summary>
        /// Without a Supervisor the request counts as cancelled.
        /// </summary>
        public static SupervisorCore.AXDialogResultEnum ParametersRequest(AXParametersDialogForm parameters)
        {

            var super = SupervisorCore.PlatformSuperVisor as Supervisor;
            if (super != null) return super.AskForParameters(parameters);

            return SupervisorCore.AXDialogResultEnum.Cancel;
        }

        protected  virtual SupervisorCore.AXDialogResultEnum AskForParameters(AXParametersDialogForm parameters)
        {
            return SupervisorCore.AXDialogResultEnum.Cancel;
        }
  

        public enum ImagesTypeEnum
        {
            Default, Flat, Standart
        }

        /// <summary>
        /// Does nothing unless a subclass overrides DoEventsInternal.
        /// </summary>
        public static void DoEvents()
        {
            var super = PlatformSuperVisor as Supervisor;
            if(super!=null)
                super.DoEventsInternal();
        }

        protected virtual void DoEventsInternal()
        {
           
        }

        private static ImagesTypeEnum _ImageType;
        /// <summary>
        /// Setting a value, even the current one, re-runs SetImages; reading it has no effect on
        /// the image sets.
        /// </summary>
        public static ImagesTypeEnum ImageType
        {
            get { return _ImageType; }
            set
            {
                _ImageType = value;
                SetImages(value);
            }
        }

        /// <summary>
        /// Flat always picks the office image sets, and Default picks them only when the active
        /// skin name contains '2013'; Standart, and Default with any other skin, pick the default
        /// sets. The type checks keep an existing set of the right class instead of creating a new
        /// one.
        /// </summary>
        private static void SetImages(ImagesTypeEnum type)
        {
            var skin = UserLookAndFeel.Default.ActiveSkinName;
            if ((type == ImagesTypeEnum.Flat) || ((type == ImagesTypeEnum.Default) && (skin.Contains("2013"))))
            {
                if (!(LargeImages is Torravio.ImagesOffice.OfficeLargeImages))
                    LargeImages = new Torravio.ImagesOffice.OfficeLargeImages();
                if (!(SmallImages is Torravio.ImagesOffice.OfficeSmallImages))
                    SmallImages = new Torravio.ImagesOffice.OfficeSmallImages();
            }
            else
            {
                if (!(SmallImages is DefaultSmallImages))
                    SmallImages = new DefaultSmallImages();
                if (!(LargeImages is DefaultLargeImages))
                    LargeImages = new DefaultLargeImages();

            }
        }

        /// <summary>
        /// Falls back to the default large set on first read if nothing was assigned.
        /// </summary>
        public static Images LargeImages
        {
            get
            {

                if (_LargeImages == null) _LargeImages = new Torravio.Graphics.DefaultLargeImages();
                return _LargeImages;
            }
            set { _LargeImages = value; }
        }

        public static Images SmallImages
        {
            get
            {
                if (_SmallImages == null) _SmallImages = new Torravio.Graphics.DefaultSmallImages();
                return _SmallImages;
            }
            set
            {
                _SmallImages = value;
            }
        }

        public virtual void NavigateToObjectInternal(object key, IAXSerializableComponent fromControl = null)
        { }
        /// <summary>
        /// Goes through ApplicationSupervisor; the base NavigateToObjectInternal does nothing.
        /// </summary>
        public static void NavigateToObject(object key, IAXSerializableComponent fromControl = null)
        {
            Supervisor super = SupervisorCore.ApplicationSupervisor as Supervisor;
            if (super != null) super.NavigateToObjectInternal(key, fromControl);

        }

        public static Image GetSmallImage(string name)
        {

            // A name starting with 'color' carries a colour as a decimal ARGB integer. Every
            // 'color' and '#' is removed and the rest is parsed, so 'color#-16777216' gives
            // -16777216, opaque black. A remainder that is not a decimal integer makes
            // Convert.ToInt32 throw.
            if (name?.StartsWith("color") == true)
            {


                var cint = Convert.ToInt32(name.Replace("color", "").Replace("#", ""));
                return SmallImages.GetColorImage(Color.FromArgb(cint));

            }

            // Any other name, including null, goes straight to the SmallImages indexer.
            return SmallImages[name];
        }


        public static Image GetSmallImage(ImageTypeEnum imageType)
        {
            // Uses the enum member's name as the image key; an undefined value gives a null name.
            return GetSmallImage(Enum.GetName(typeof(ImageTypeEnum), imageType));
        }
        

        public static Image GetLargeImage(string name)
        {
            // Reads from LargeImages.
            return LargeImages[name];
        }

        public static Image GetLargeImage(ImageTypeEnum imageType)
        {
            return GetLargeImage(Enum.GetName(typeof(ImageTypeEnum), imageType));
        }


        /// <summary>
        /// Hands the form to the platform supervisor; nothing is saved without one or without an
        /// override.
        /// </summary>
        public static void SaveSerialization(IAXPersistentSerializable form)
        {
            Supervisor super = SupervisorCore.PlatformSuperVisor as Supervisor;
            if (super != null) super.SaveSerializationInternal(form);
        }


        protected virtual void SaveSerializationInternal(IAXPersistentSerializable form)
        { }

        public static void SaveSerializationAs(IAXPersistentSerializable form)
        {
            Supervisor super = SupervisorCore.PlatformSuperVisor as Supervisor;

            if (super != null) 
                super.SaveSerializationAsInternal(form);
        }

        protected virtual void SaveSerializationAsInternal(IAXPersistentSerializable form)
        {
        }

        public static AXForm ActiveForm { get { return _ActiveForm; }
            set
                { if (_ActiveForm == value) return;
                
                
                    // Only the previous form's Active flag is cleared; the new form's flag is not
                    // set here.
                    if (_ActiveForm != null) _ActiveForm.Active = false;
                _ActiveForm = value;
        
    }
}public static bool Blikani { get { return false;;
        }
}public static void ShowForm(AXForm form, AXForm inForm=null)
        {
            // Passes the form and optional host form to ShowFormInternal, which does nothing in
            // this class.
            Supervisor super = SupervisorCore.PlatformSuperVisor as Supervisor;
            if (super != null) super.ShowFormInternal(form, inForm);

        }

        public virtual void ShowFormInternal(AXForm form, AXForm inForm=null)
        {
        }

        public static AXForm GetForm(AXFormTask task)
        {
            Supervisor super = SupervisorCore.PlatformSuperVisor as Supervisor;
            // Null when no Supervisor is present or when GetFormInternal is not overridden.
            if (super != null) return super.GetFormInternal(task);
            return null;
        }

        protected virtual AXForm GetFormInternal(AXFormTask task)
        {
            return null;
        }

        public static SupervisorCore.AXDialogResultEnum ShowFormDialog(AXForm form)
        {
            Supervisor super = SupervisorCore.PlatformSuperVisor as Supervisor;
            // Reports Cancel when no Supervisor can show the dialog.
            if (super != null) return super.ShowFormDialogInternal(form);

            return SupervisorCore.AXDialogResultEnum.Cancel;
        }

        protected  virtual SupervisorCore.AXDialogResultEnum ShowFormDialogInternal(AXForm from)
        {
            return SupervisorCore.AXDialogResultEnum.Cancel;
        }

        /// <summary>
        /// Always returns null, whatever imageName is.
        /// </summary>
        public static SvgImage GetSVGImage(string imageName)
        {

            return null;

        }

        public static  string GetWacomSign(string path, string name, string description)
        {
            Supervisor super = SupervisorCore.PlatformSuperVisor as Supervisor;
            // Returns the override's string result, or null without a Supervisor or without an
            // override.
            if (super != null) return super.GetWacomSignInternal(path, name, description);

            return null;
        }

        protected virtual string GetWacomSignInternal(string path, string name, string description)
        {
            return null;
        }

        public static async Task<bool> GetSignotecSign(string path, string name, string description)
        {
            Supervisor super = SupervisorCore.PlatformSuperVisor as Supervisor;
            // Awaits the override's result; without a Supervisor the result is false.
            if (super != null)
                return await super.GetSignotecSignInternal(path, name, description);

            return false;
        }

        protected virtual async Task<bool> GetSignotecSignInternal(string path, string name, string description)
        {
            return false;
        }

		
    }
}
