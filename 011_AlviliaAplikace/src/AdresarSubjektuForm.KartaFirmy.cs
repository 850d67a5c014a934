/*
 * Registers tasks that each build a form for one data type: directory forms for Firma and Osoba,
 * and detail cards for Pobocka, Osoba and Firma. FormKartaFirmy extends the Firma card with a
 * credit-check toolbar button. The button's icon is redrawn from the focused company's CreditCheck
 * value when the menu is generated and again on every menu update. Clicking the button runs the
 * "SemaforCreditcheck" action. ObnovKontaktniOsoby pulls a person's stored links into the
 * company's Podsubjekty collection, then restores the focus and selection of the viewers bound to
 * that collection.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraLayout;
using Alvilia.Aplikace.Core;
using Alvilia.Aplikace.Forms;
using Alvilia.Komunikace.Core;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
    // Form for contact files
    public class FirmaCollectionFormTask : Uloha
    {
        public FirmaCollectionFormTask()
        {
            Name = "FirmaCollectionFormTask";
            Caption = "Firmy";
        }

        /// <summary>
        /// Each call builds a new form and passes this task to its constructor, as the other tasks
        /// here do.
        /// </summary>
        protected override object GetFormInternal()
        {
            return new AdresarSubjektuForm<Firma>(this);
        }
    }

    public class OsobaCollectionFormTask : Uloha
    {
        public OsobaCollectionFormTask()
        {
            Name = "OsobaCollectionFormTask";
            Caption = "Osoby";
        }

        protected override object GetFormInternal()
        {
            return new AdresarSubjektuForm<Osoba>(this);
        }
    }

    public class PobockaDetailFormTask : Uloha
    {
        public PobockaDetailFormTask()
        {
            Name = "PobockaDetailFormTask";
            Caption = "Pobočka";
        }

        protected override object GetFormInternal()
        {
            return new FormKarta<Pobocka>(this);
        }
    }

    public class FirmaDetailFormTask : Uloha
    {
        public FirmaDetailFormTask()
        {
            Name = "FirmaDetailFormTask";
            Caption = "Firma";
        }

        protected override object GetFormInternal()
        {
            return new FormKartaFirmy(this);
        }
    }

    public class OsobaDetailFormTask : Uloha
    {
        public OsobaDetailFormTask()
        {
            Name = "OsobaDetailFormTask";
            Caption = "Osoba";
        }

        protected override object GetFormInternal()
        {
            return new FormKarta<Osoba>(this);
        }
    }

    public class FormKartaFirmy : FormKarta<Firma>
    {
        /// <summary>
        /// Created in GenerujMenu; updatecreditimage dereferences it, so that method must not run
        /// before GenerujMenu.
        /// </summary>
        private AXMenuButton TlacitkoCreditCheck;
        public FormKartaFirmy(AXFormTask task = null) : base(task)
        { }

        /// <summary>
        /// Adds to the focused company's Podsubjekty every stored VazbaOsoby between that company
        /// and the given person that the list still lacks. It returns early when the form is
        /// disposed, no company is focused, the company is unsaved, or the person's Firma is null
        /// or a different company.
        /// </summary>
        internal void ObnovKontaktniOsoby(Osoba osoba)
        {
            Firma firma = FocusedDataObject;
            if (IsDisposed || firma == null || firma.IsNew || osoba.Firma?.Oid != firma.Oid) return;

            // get views in viewers -> subjekt == firma
            var kontakty = firma.Podsubjekty;
            // Focus and selection are captured before Podsubjekty changes, so they can be
            // reapplied to each matching view once the list has grown.
            var selectedViewStates = this.Components.OfType<AXViewerControl>()
                .Select(viewer => viewer.FocusedView)
                .Where(view => view != null && view.Data == kontakty)
                .Select(view => (view, view.FocusedObject, view.SelectedObjects.Cast<object>().ToList()))
                .ToList();
            // ToList materialises the query before the loop, so adding to kontakty never alters a
            // sequence that is being enumerated.
            foreach (var vazba in firma.Session.Query<VazbaOsoby>().Where(vazba => vazba.Nadsubjekt.Oid == firma.Oid && vazba.Podsubjekt.Oid == osoba.Oid).ToList())
            {
                // Skips links that are deleted or pending deletion and links whose Nadsubjekt is
                // not this exact firma instance. Also skips links already in the list, so repeated
                // calls add no duplicates.
                if (vazba.IsDeleted || vazba.ToBeDeleted || vazba.Nadsubjekt != firma || kontakty.Contains(vazba)) continue;
                kontakty.Add(vazba);
            }

            var kontaktyLookup = kontakty.Cast<object>().ToList();
            foreach (var changes in selectedViewStates)
            {
                // Focus is restored only when the previously focused object is still in the list.
                if (changes.FocusedObject != null && kontaktyLookup.Contains(changes.FocusedObject))
                {
                    changes.Item1.FocusedObject = changes.FocusedObject;
                }
                // Selection is cut down to objects still in the list. Anything that is no longer a
                // contact drops out of the selection.
                changes.Item1.SelectedObjects = changes.Item3.Where(kontaktyLookup.Contains).ToList();
            }
        }

        protected override void Init()
        {
            base.Init();
        }

        public override void GenerujMenu()
        {
            base.GenerujMenu();
            TlacitkoCreditCheck = new AXMenuButton(this, "TlacitkoCreditCheck");
            TlacitkoCreditCheck.Caption = "Creditcheck";
            TlacitkoCreditCheck.Enabled = true;
            TlacitkoCreditCheck.BeginGroup = true;
            TlacitkoCreditCheck.Clicked += TlacitkoCreditCheck_Clicked;
            updatecreditimage();
            ToolbarEditace.Items.Add(TlacitkoCreditCheck);
        }

        private void updatecreditimage()
        {
            // 1 gives a green ring, 2 orange, 3 red, and null (or no focused company) a
            // transparent ring. Any other value leaves the previous image in place.
            int? risk = FocusedDataObject?.CreditCheck;
            switch (risk)
            {
                case 1: TlacitkoCreditCheck.LargeImage = DrawIcon(SkiaSharp.SKColors.Green); break;
                case 2: TlacitkoCreditCheck.LargeImage = DrawIcon(SkiaSharp.SKColors.Orange); break;
                case 3: TlacitkoCreditCheck.LargeImage = DrawIcon(SkiaSharp.SKColors.Red); break;
                case null: TlacitkoCreditCheck.LargeImage = DrawIcon(SkiaSharp.SKColors.Transparent); break;


            }
            TlacitkoCreditCheck.Update();
        }


        /// <summary>
        /// Draws a 48×48 image: a stroked ring in the given colour with the SVG resource centred on
        /// top. The result is encoded as PNG and loaded back as a GDI+ bitmap. Any exception yields
        /// null, which leaves the button without an image.
        /// </summary>
        private System.Drawing.Image DrawIcon(SkiaSharp.SKColor color)
        {
            try
            {
                using (var stream = new MemoryStream(Alvilia.Aplikace.Properties.Resources.creditCheckIcon))
                {
                    var svg = new Svg.Skia.SKSvg();
                    svg.Load(stream);

                    var bitmap = new SkiaSharp.SKBitmap(48, 48);
                    using (var canvas = new SkiaSharp.SKCanvas(bitmap))
                    {
                        int centerX = bitmap.Width / 2;
                        int centerY = bitmap.Height / 2;
                        // Example: 48/2 = 24, minus 3 gives a radius of 21. The 5-pixel stroke
                        // then reaches out to 23.5, just inside the 48-pixel bitmap.
                        int circleRadius = Math.Min(centerX, centerY) - 3;

                        using (var circlePaint = new SkiaSharp.SKPaint
                        {
                            Color = color,
                            StrokeWidth = 5,
                            IsAntialias = true,
                            Style = SkiaSharp.SKPaintStyle.Stroke
                        })
                        {
                            canvas.DrawCircle(centerX, centerY, circleRadius, circlePaint);

                        }


                        // Offsets the picture by half its cull rectangle so it sits centred; a
                        // 24-wide picture is drawn at x = 12.
                        canvas.DrawPicture(svg.Picture, new SkiaSharp.SKPoint(centerX - svg.Picture.CullRect.Width / 2f, centerY - svg.Picture.CullRect.Height / 2f));
                        canvas.Flush();
                    }

                    using (var image = SkiaSharp.SKImage.FromBitmap(bitmap))
                    using (var data = image.Encode(SkiaSharp.SKEncodedImageFormat.Png, 100))
                    using (var outputStream = new MemoryStream(data.ToArray()))
                    using (var loaded = System.Drawing.Image.FromStream(outputStream))
                    {
                        // The image is copied into a new Bitmap, because an Image from FromStream
                        // needs its stream open, and both are disposed here.
                        return new System.Drawing.Bitmap(loaded);
                    }
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// An async void event handler. It passes the focused company, which may be null, to the
        /// "SemaforCreditcheck" action, and acts only when the sender is an AXMenuItem.
        /// </summary>
        private async void TlacitkoCreditCheck_Clicked(object sender, EventArgs e)
        {
            if (sender is AXMenuItem)
            {
                await Torravio.Framework.SupervisorCore.PlatformSuperVisor.RunAction("SemaforCreditcheck", FocusedDataObject);
            }
        }

        /// <summary>
        /// Redrawing on every menu update keeps the icon in step with whichever company is
        /// currently focused.
        /// </summary>
        public override void PriAktualizaciMenu()
        {
            base.PriAktualizaciMenu();
            updatecreditimage();
        }
    }
}
