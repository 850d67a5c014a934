/*
 * Shows the selected objects in a property grid, with a header label above it and a description
 * pane below it. Rows are generated only for properties that are browsable and carry
 * AXSerializableAttribute. When exactly one selected object implements IAXSerializable, each row
 * listed in its SerializationInfo gets a check image in its header cell, drawn from frames of the
 * current skin's check box image. Clicking that image flips the property's flag and refreshes the
 * grid, which repaints the image through the custom draw handler.
 */
using System;
using System.Collections;
using System.Linq;
using DevExpress.XtraEditors;
using System.ComponentModel;
using Torravio.Framework;
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraVerticalGrid.Events;
using System.Drawing;
using DevExpress.Skins;
using DevExpress.LookAndFeel;
using System.Windows.Forms;


namespace Alvilia.Win
{
    /// <summary>
    /// XtraUserControl pro zobrazení objektu v gridu. Pokud se jedná o objekt rozšiřující IAXSerializable zobrazí se pouze serializované prvky
    /// </summary>
    public partial class IAXSerializablePropertyGrid : XtraUserControl
    {
        /// <summary>
        /// Kept alongside the grid's own copy, because the header text and both grid handlers read
        /// this list.
        /// </summary>
        private ArrayList _SelectedObjects;
        /// <summary>
        /// Stays null when the skin supplies no check box image; the grid then has no image list.
        /// </summary>
        private DevExpress.Utils.ImageCollection checkboximagecollection;

        public IAXSerializablePropertyGrid()
        {
            this.InitializeComponent();
            // Splits the skin's check box strip vertically into 15 by 15 frames. The draw handler
            // uses frame 4 for a set flag and frame 0 for a cleared one.
            Skin EditorsSkin = EditorsSkins.GetSkin(UserLookAndFeel.Default.ActiveLookAndFeel);
            propertyGridControl1.AutoGenerateRows = true;

            SkinElement ele = EditorsSkin["CheckBox"];
            if (ele.Image != null)
            {
                Image img = ele.Image.Image;
                checkboximagecollection = new DevExpress.Utils.ImageCollection() { ImageSize = new Size(15, 15) };
                checkboximagecollection.AddImageStripVertical(img);
            }
            this.propertyGridControl1.ImageList = this.checkboximagecollection;
            this.propertyGridControl1.OptionsView.ShowEmptyRowImage = true;
            this.propertyGridControl1.MouseUp += new MouseEventHandler(propertyGridControl1_MouseUp);
            this.propertyGridControl1.CustomDrawRowHeaderCell += new CustomDrawRowHeaderCellEventHandler(propertyGridControl1_CustomDrawRowHeaderCell);
            // Limits the automatically generated rows to properties that match these attributes.
            this.propertyGridControl1.BrowsableAttributes = new AttributeCollection(
            new Attribute[] { new BrowsableAttribute(true), new Torravio.Framework.Application.AXSerializableAttribute() });


        }

        /// <summary>
        /// Vybrané objekty - zobrazují se v gridu
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ArrayList SelectedObjects
        {
            get { return _SelectedObjects; }
            set
            {
                // ArrayList.ToArray hands the grid a copy, so later changes to the list show in
                // the grid only after it is assigned again.
                _SelectedObjects = value;

                if (value != null)
                {
                    propertyGridControl1.SelectedObjects = value.ToArray();
                }
                UpdateZahlavi();
            }
        }

        /// <summary>
        /// Picks the header text from the selection. Null, empty or a single null item gives an
        /// empty string. Three objects give "3 prvků". A single object gives its ToString followed
        /// by its local type name in parentheses.
        /// </summary>
        private void UpdateZahlavi()
        {
            if ((_SelectedObjects == null) || (_SelectedObjects.Count == 0))
            {
                labelZahlavi.Text = string.Empty;
                return;
            }

            if (_SelectedObjects.Count > 1)
            {
                labelZahlavi.Text = string.Format("{0} prvků", _SelectedObjects.Count);
                return;
            }

            object item = _SelectedObjects[0];
            if (item == null)
            {
                labelZahlavi.Text = string.Empty;
                return;
            }


            labelZahlavi.Text = string.Format("{0} ({1})", item.ToString(), item.GetType().GetLocalName());
        }

        #region Events

        /// <summary>
        /// Obsluha stisku myši
        /// </summary>
        /// <param name="sender">odesilatel</param>
        /// <param name="e">paramtery</param>
        private void propertyGridControl1_MouseUp(object sender, MouseEventArgs e)
        {
            // Toggling is allowed only for a single IAXSerializable selection.
            if (this.SelectedObjects != null)
                if ((this.SelectedObjects.Count == 1) && (this.SelectedObjects[0] is Torravio.Framework.Application.IAXSerializable))
                {
                    Torravio.Framework.Application.IAXSerializable item = (Torravio.Framework.Application.IAXSerializable)this.SelectedObjects[0];
                    // Maps the mouse position to the row and region under the cursor.
                    VGridHitInfo info = propertyGridControl1.CalcHitInfo(e.Location);
                    // A click on the header check image flips that property's saved flag.
                    if (info.HitInfoType == HitInfoTypeEnum.HeaderCellImage)
                    {
                        // The row's FieldName is the key into SerializationInfo.
                        item.SerializationInfo[info.Row.Properties.FieldName] = !item.SerializationInfo[info.Row.Properties.FieldName];
                        // Forces a repaint so the header image reflects the new flag.
                        propertyGridControl1.Refresh();
                    }
                }

        }

        /// <summary>
        /// Vykreslení sloupce v gridu
        /// </summary>
        /// <param name="sender">odesilatel</param>
        /// <param name="e">parametry</param>
        private void propertyGridControl1_CustomDrawRowHeaderCell(object sender, CustomDrawRowHeaderCellEventArgs e)
        {


            // Uses the same single-selection condition as the mouse handler, so check images
            // appear only where a click can toggle them.
            if (this.SelectedObjects != null && this.SelectedObjects.Count == 1)
                if (this.SelectedObjects[0] is Torravio.Framework.Application.IAXSerializable)
                {
                    Torravio.Framework.Application.IAXSerializable item = (Torravio.Framework.Application.IAXSerializable)this.SelectedObjects[0];

                    // Rows whose property is not in SerializationInfo keep the default header
                    // image.
                    if (item.SerializationInfo.ContainsPropertyName(e.Row.Properties.FieldName))
                    {
                        if (item.SerializationInfo[e.Row.Properties.FieldName])
                            e.ImageIndex = 4;
                        else
                            e.ImageIndex = 0;

                    }

                }
        }

        #endregion

        /// <summary>
        /// The handlers are removed with new delegate instances. This works because delegates
        /// compare equal by target and method.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                propertyGridControl1.MouseUp -= new MouseEventHandler(propertyGridControl1_MouseUp);
                propertyGridControl1.CustomDrawRowHeaderCell -= new CustomDrawRowHeaderCellEventHandler(propertyGridControl1_CustomDrawRowHeaderCell);

                checkboximagecollection?.Dispose();
                checkboximagecollection = null;

                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
