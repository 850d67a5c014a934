/*
 * Builds an on-screen touch keyboard inside a DevExpress table layout and turns button presses
 * into input. A layout is defined by first sizing the table (DefineKeyboardDimensions, which also
 * removes every existing item) and then placing keys in cells with DefineKey, usually via
 * DefineKeyboard and pipe-separated row strings. Every button carries its VirtualKey in Tag, and
 * one shared handler, key_Click, routes a press in this order: grid paging, the key's own Clicked
 * handlers, SendKeys for keys with a Keys value, and finally the KeyPressed event. The fields
 * pages, FixedHeight and Grid are shared state that the preset layouts set and the click path
 * reads.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using Alvilia.ZalriVel.DotykovyTerminal.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Padding = DevExpress.XtraLayout.Utils.Padding;

namespace Alvilia.ZalriVel.DotykovyTerminal
{
    public partial class Klavesnice : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// When true, numeric key captions are read as one-based grid page numbers; set by
        /// SetNumbers and cleared only by a key whose text is "Hledat".
        /// </summary>
        private bool pages = false;
        /// <summary>
        /// After the designer setup, the root group gets visible borders and zero padding so the
        /// keys fill the whole control.
        /// </summary>
        public Klavesnice() : base()
        {

            InitializeComponent();
            ((LayoutControlGroup)layoutControl1.Root).GroupBordersVisible = true;
            ((BaseLayoutItem)layoutControl1.Root).Padding = new Padding(0);
        }

        /// <summary>
        /// Null when the control is not hosted on a Form1.
        /// </summary>
        private Form1 UI { get { return ParentForm as Form1; } }

        /// <summary>
        /// Raised only for keys that have no Clicked handler, no Keys value and no special meaning
        /// in BeforeKeyClicked.
        /// </summary>
        public event VirtualKeyEventHandler KeyPressed;


        protected virtual void OnKeyPressed(object sender, VirtualKeyEventArgs e)
        {
            VirtualKeyEventHandler handler = KeyPressed;

            if (handler != null)
            {
                handler(sender, e);
            }
        }

        
        /// <summary>
        /// Maps a caption to a Keys value by comparing it with enum member names, so it is
        /// case-sensitive: "Q" gives Keys.Q, while "q", "." or "ěíů" give null. A single digit is
        /// first prefixed, so "5" becomes "NumPad5" and resolves to Keys.NumPad5; "10" has two
        /// characters, gets no prefix and resolves to null.
        /// </summary>
        internal static Keys? GetKey(string key)
        {
            if(key?.Length==1 && Char.IsNumber(key[0]))
            {
                key = "NumPad"+key;
            }
            foreach (var item in Enum.GetValues(typeof(Keys)))
            {
                if (Enum.GetName(typeof(Keys), item) == key)
                    return (Keys)item;
            }
            return null;
        }
        /// <summary>
        /// Returns true when the press was fully handled here, which stops key_Click. "Nahoru" and
        /// "Dolů" page the grid back and forward; in page mode every other caption is a page
        /// number, so "3" selects page index 2. "Hledat" leaves page mode and returns false so the
        /// key is then processed normally.
        /// </summary>
        private bool BeforeKeyClicked(VirtualKey key)
        {
            if (key?.Text == "Nahoru")
            {
                Grid.SetPrevPage();
                return true;
            }
            if (key?.Text == "Dolů")
            {
                Grid.SetNextPage();
                return true;
            }
            if (pages)
            {
                if (key?.Text == "Hledat")
                {
                    pages = false;

                }
                else
                {
                    Grid?.SetPage(Convert.ToInt32(key.Text) - 1);
                    return true;
                } 
            }
            return false;
        }
        /// <summary>
        /// At 96 DPI this gives 35 pixels; at 144 DPI it gives 52.5, which Convert.ToInt32 rounds
        /// to the even value 52. Zero means rows are sized by percentage instead.
        /// </summary>
        public int RowHeight 
        {
            get
            {
                if (FixedHeight)
                    return Convert.ToInt32(CreateGraphics().DpiX / 96f * 35f);
                else
                    return 0;
            }
        }
        public bool FixedHeight { get; set; }
        
        /// <summary>
        /// Update repaints the pressed button before any work is done.
        /// </summary>
        private void key_Click(object sender, EventArgs e)
        {
            
            if (sender is SimpleButton)
            {
                ((SimpleButton)sender).Update();
                VirtualKey key = ((SimpleButton)sender).Tag as VirtualKey;
                if (key!=null)
                {
                    if (BeforeKeyClicked(key))
                        return;
                    // Keys with Clicked subscribers, such as every key of the login keyboard, are
                    // handled entirely by those subscribers and never reach SendKeys.
                    if (key.Click())
                        return;

                    if (key.Key != null)
                    {
                        // Keys not listed below are sent by their enum name, so Keys.Q is sent as
                        // "Q"; the cases translate the rest into SendKeys characters or brace
                        // codes.
                        var sendkeys = key.Key.ToString();
                        switch (key.Key)
                        {
                            case Keys.Space:
                                sendkeys = " ";
                                break;
                            case Keys.Left:
                                sendkeys = "{LEFT}";
                                break;
                            case Keys.Right:
                                sendkeys = "{RIGHT}";
                                break;
                            case Keys.OemMinus:
                                sendkeys = "-";
                                break;
                            case Keys.OemPeriod:
                                sendkeys = ".";
                                break;
                            case Keys.Oemcomma:
                                sendkeys = ",";
                                break;
                            case Keys.Divide:
                                sendkeys = "/";
                                break;
                            case Keys.Up:
                                sendkeys = "{UP}";
                                break;
                            case Keys.Down:
                                sendkeys = "{DOWN}";
                                break;
                            case Keys.Back:
                                sendkeys = "{BACKSPACE}";
                                // Selecting all text in the focused mask box before sending
                                // backspace makes one backspace press delete the whole contents
                                // rather than one character.
                                var txtbox = GetEdit((ParentForm as Form).ActiveControl);

                                if (txtbox!=null)
                                {
                                    txtbox.MaskBoxSelectAll();
                                }
                                break;
                            case Keys.Enter:
                                sendkeys = "{ENTER}";
                                break;
                            case Keys.NumPad0:
                                sendkeys = "0";
                                break;
                            case Keys.NumPad1:
                                sendkeys = "1";
                                break;
                            case Keys.NumPad2:
                                sendkeys = "2";
                                break;
                            case Keys.NumPad3:
                                sendkeys = "3";
                                break;
                            case Keys.NumPad4:
                                sendkeys = "4";
                                break;
                            case Keys.NumPad5:
                                sendkeys = "5";
                                break;
                            case Keys.NumPad6:
                                sendkeys = "6";
                                break;
                            case Keys.NumPad7:
                                sendkeys = "7";
                                break;
                            case Keys.NumPad8:
                                sendkeys = "8";
                                break;
                            case Keys.NumPad9:
                                sendkeys = "9";
                                break;
                        }
                        
                        SendKeys.Send(sendkeys);
                    }
                    else
                    {
                        // Captions with no Keys value, such as "ěíů" or "označit vše", end up here
                        // for the host to handle.
                        OnKeyPressed(this, new VirtualKeyEventArgs(key));
                    }
                        

                }
            }
            
        }

        /// <summary>
        /// Walks down the focus chain: container controls recurse into their active control and a
        /// grid into the active in-place editor of its focused view. Anything else, including null,
        /// yields null.
        /// </summary>
        private TextBoxMaskBox GetEdit(Control control)
        {
            if (control is TextBoxMaskBox tb)
                return tb;
            else if (control is IContainerControl icon)
                return GetEdit(icon.ActiveControl);
            else if (control is GridControl grid)
            {
                return GetEdit(grid.FocusedView?.ActiveEditor);
            }
            return null;
        }

        

        public void ChangeLayout()
        {
        }
        /// <summary>
        /// A null key leaves the cell empty. The button name encodes its cell, for example
        /// "key_2_9".
        /// </summary>
        public void DefineKey(int row, int column, VirtualKey key,int rowSpan=1,int columnSpan=1)
        {
            if (key != null)
            {
                var btn = new VirtualKeykButton();
                btn.Name = "key_" + row.ToString() + "_" + column.ToString();
                // Without focus the button does not take the caret away from the control that
                // receives SendKeys.
                btn.AllowFocus = false;
                btn.Tag = key;
                btn.Text = key.Text;
                // An image replaces the caption and is drawn centered at 32×32.
                if (key.Image != null)
                {
                    btn.Text = null;
                    btn.ImageOptions.SvgImage = key.Image;
                    btn.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
                    btn.ImageOptions.SvgImageSize = new Size(32,32);
                }

                btn.Click += key_Click;
                var item = layoutControl1.AddItem("", btn);
                item.OptionsTableLayoutItem.RowIndex = row;
                item.OptionsTableLayoutItem.RowSpan = rowSpan;
                item.OptionsTableLayoutItem.ColumnIndex = column;
                item.OptionsTableLayoutItem.ColumnSpan = columnSpan;
                item.Padding = new Padding(2);
                item.SizeConstraintsType = SizeConstraintsType.Custom;
                item.MaxSize = new Size(0, 0);
                item.TrimClientAreaToControl = false;
                item.Padding = new Padding(0);
                item.Spacing = new Padding(0);
                item.ControlAlignment = ContentAlignment.MiddleCenter;
                item.TextVisible = false;
                
            }

        }
        /// <summary>
        /// Columns come from the position in the split string and empty entries are skipped, so
        /// "|Y|X|C" puts Y in column 1 and leaves column 0 free for a later DefineKey call.
        /// </summary>
        public void DefineKeyboardRow(int row, string rowdef)
        {
            layoutControl1.BeginUpdate();
            var keys = rowdef.Split('|');
            for (int i = 0; i < keys.Length; i++)
            {
                if (!string.IsNullOrEmpty(keys[i]))
                    DefineKey(row, i, keys[i]);
            }
            layoutControl1.EndUpdate();
        }
        /// <summary>
        /// Must run before keys are placed, because it clears all layout items. Column widths are
        /// integer percentages, so 11 columns get 9 percent each and 99 percent in total.
        /// </summary>
        public void DefineKeyboardDimensions(int rowCount, int columnCount)
        {
            MinimumSize = new Size(0, 0);
            MaximumSize = new Size(0, 0);
            layoutControl1.Clear();
            keyboardlayout.OptionsTableLayoutGroup.ColumnDefinitions.Clear();
            keyboardlayout.OptionsTableLayoutGroup.RowDefinitions.Clear();
            for (int i = 0; i < columnCount; i++)
            {
                var col = keyboardlayout.OptionsTableLayoutGroup.AddColumn();
                col.SizeType = SizeType.Percent;
                col.Width = 100 / columnCount;
            }
            for (int i = 0; i < rowCount; i++)
            {
                var row = keyboardlayout.OptionsTableLayoutGroup.AddRow();
                // With FixedHeight each row gets the DPI-scaled absolute height; otherwise rows
                // share the height, 20 percent each for five rows.
                if (RowHeight > 0)
                {
                    row.SizeType = SizeType.Absolute;
                    row.Height = RowHeight;
                }
                else
                {
                    row.SizeType = SizeType.Percent;
                    row.Height = 100 / rowCount;
                }
                
            }
        }

        /// <summary>
        /// The extra 10 pixels are added to the rows' total; five rows at 96 DPI give 5 × 35 + 10 =
        /// 185.
        /// </summary>
        private int GetMinHeight()
        {
            return keyboardlayout.OptionsTableLayoutGroup.RowCount * RowHeight + 10;
        }

        /// <summary>
        /// Lays out a 5×11 letter keyboard, then places punctuation, editing and arrow keys into
        /// the gaps the row strings leave, such as the four-column space bar at row 4, columns 2–5.
        /// </summary>
        public void SetQWERTZ()
        {
            layoutControl1.BeginUpdate();
            DefineKeyboard(5, 11, new string[]
            {
                "1|2|3|4|5|6|7|8|9|0",
                "Q|W|E|R|T|Z|U|I|O|P",
                "A|S|D|F|G|H|J|K|L",
                "|Y|X|C|V|B|N|M|",
                
            });
            DefineKey(4, 2, new VirtualKey(Keys.Space), 1, 4);
            DefineKey(3, 8, new VirtualKey("-", Keys.OemMinus), 1, 1);
            DefineKey(4, 6, new VirtualKey(",", Keys.Oemcomma), 1, 1);
            DefineKey(4, 7, new VirtualKey(".", Keys.OemPeriod), 1, 1);
            DefineKey(2, 9, new VirtualKey("/", Keys.Divide), 1, 1);
            DefineKey(3, 0, new VirtualKey("ěíů"), 1, 1);
            DefineKey(4, 0, new VirtualKey("označit vše"), 1, 2);
            // With a grid attached, the up and down keys carry the captions "Nahoru" and "Dolů",
            // which BeforeKeyClicked turns into grid paging; without a grid they send {UP} and
            // {DOWN}.
            if (Grid!=null)
            {
                DefineKey(0, 10, new VirtualKey(Properties.Resources.Delete, Keys.Back), 2, 1);
                DefineKey(2, 10, new VirtualKey(Properties.Resources.enter_arrow, Keys.Enter), 2, 1);

                DefineKey(4, 8, new VirtualKey(Keys.Left) { Image=Resources.PagePreview }, 1, 1);
                DefineKey(4, 10, new VirtualKey(Keys.Right) { Image = Resources.PageNext }, 1, 1);
                DefineKey(3, 9, new VirtualKey("Nahoru") { Image = Resources.PageUp }, 1, 1);
                DefineKey(4, 9, new VirtualKey("Dolů") { Image = Resources.PageDown }, 1, 1);
                
                
            }
            else
            {
                DefineKey(0, 10, new VirtualKey(Properties.Resources.Delete, Keys.Back), 2, 1);
                DefineKey(2, 10, new VirtualKey(Properties.Resources.enter_arrow, Keys.Enter), 2, 1);
                DefineKey(4, 8, new VirtualKey(Keys.Left) { Image = Resources.PagePreview }, 1, 1);
                DefineKey(4, 10, new VirtualKey(Keys.Right) { Image = Resources.PageNext }, 1, 1);
                DefineKey(3, 9, new VirtualKey(Keys.Up) { Image = Resources.PageUp }, 1, 1);
                DefineKey(4, 9, new VirtualKey(Keys.Down) { Image = Resources.PageDown }, 1, 1);
                
            }

            // With fixed row heights the control is locked to exactly the height of its rows.
            if (RowHeight>0)
            {
                var rowHeight = GetMinHeight();
                MaximumSize = new Size(0, rowHeight);
                MinimumSize = new Size(0, rowHeight);
            }
            

            layoutControl1.EndUpdate();



        }

        /// <summary>
        /// Builds a 5×12 keyboard whose keys call the supplied delegates instead of using SendKeys.
        /// The three flags live in this closure and survive across rebuilds; each mode or case
        /// change flips them and rebuilds the whole layout.
        /// </summary>
        public void SetLoginKeyboard(Action<string> insertText, Action<Keys> command)
        {
            bool upper = false;
            bool symbols = false;
            bool accented = false;
            // Declared before assignment so the lambda can schedule itself from its own buttons.
            Action rebuild = null;
            rebuild = () =>
            {
                this.layoutControl1.BeginUpdate();
                List<Control> toRemove = new List<Control>();

                void addButton(int row, int column, string caption, Action action, int span = 1)
                {
                    var key = new VirtualKey(caption);
                    key.Clicked += (sender, e) => action();
                    DefineKey(row, column, key, 1, span);
                }

                // Collected before DefineKeyboardDimensions clears the layout, and disposed after
                // it, so no button is disposed while it is still registered in the layout.
                foreach (Control item in layoutControl1.Controls)
                {
                    if (item is VirtualKeykButton)
                    {
                        toRemove.Add(item);

                    }
                }
                FixedHeight = false;
                // Percent row heights are used here, so the five rows share the height equally.
                DefineKeyboardDimensions(5, 12);

                foreach (var item in toRemove)
                {
                    item.Dispose();
                }

                // The accented set takes precedence over symbols; with neither flag set the plain
                // letter set is used.
                var keySetDef = accented
                    ? new string[]
                      {
                        "1234567890",
                        "ěščřžýáíéú",
                        "ůóďťňäöü",
                        ".,-!?@_+=/"
                      }
                    : symbols
                      ? new string[]
                        {
                            "1234567890",
                            "@#$_&-+()/=",
                            "!?%*:;\"'[]",
                            "{}<>\\|~`^€"
                        }
                      : new string[]
                        {
                            "1234567890",
                            "qwertzuiop",
                            "asdfghjkl",
                            "yxcvbnm.,-"
                        };

                for (var row = 0; row < keySetDef.Length; row++)
                {
                    for (int column = 0; column < keySetDef[row].Length; column++)
                    {
                        var character = keySetDef[row][column].ToString();
                        // Upper case applies to letters and accented characters but never to the
                        // symbol set.
                        if (upper && !symbols)
                            character = character.ToUpperInvariant();
                        // character is declared inside the loop, so each button's lambda inserts
                        // its own character.
                        addButton(row, column, character, () => { insertText(character); });
                    }
                }

                addButton(0, 10, "⌫", () => { command(Keys.Back); }, 2);
                addButton(1, 10, "←", () => { command(Keys.Left); });
                addButton(1, 11, "→", () => { command(Keys.Right); });
                addButton(2, 10, "Další", () => { command(Keys.Tab); }, 2);
                addButton(3, 10, "Enter", () => { command(Keys.Enter); }, 2);
                // BeginInvoke runs the rebuild after this click has finished, so the button being
                // clicked is not disposed while its own Click is still running.
                addButton(4, 0, upper ? "ABC" : "abc", () => { upper = !upper; BeginInvoke(rebuild); }, 2);
                // The caption names the next mode in the cycle letters → symbols → accented →
                // letters.
                addButton(4, 2, accented ? "Písmena" : symbols ? "ěšč" : "@#$", () =>
                {
                    if (accented)
                    {
                        accented = false;
                        symbols = false;
                    }
                    else if (symbols)
                    {
                        accented = true;
                        symbols = false;
                    }
                    else
                    {
                        symbols = true;
                    }
                    BeginInvoke(rebuild);
                }, 2);
                addButton(4, 4, "Mezera", () => { insertText(" "); }, 4);
                addButton(4, 8, "Označit vše", () => { command(Keys.Control | Keys.A); }, 4);


                // Applies one large font to every key once all of them exist.
                foreach (Control item in layoutControl1.Controls)
                {
                    if (item is VirtualKeykButton btn)
                    {
                        btn.Appearance.Font = new Font("Segoe UI", 20);
                        btn.Appearance.Options.UseFont = true;
                    }
                }

                this.layoutControl1.EndUpdate();


            };
            rebuild();
        }
        /// <summary>
        /// Lays out a 4×3 numeric pad; the empty third entry of the last row leaves room for the
        /// backspace key. "." has no Keys value, so pressing it raises KeyPressed.
        /// </summary>
        public void SetNumpad()
        {
            FixedHeight = false;
            layoutControl1.BeginUpdate();
            DefineKeyboard(4, 3, new string[]
            {
                "7|8|9",
                "4|5|6",
                "1|2|3",
                "0|.|"
            });
            DefineKey(3, 2, new VirtualKey(Properties.Resources.Delete, Keys.Back), 1, 2);
            layoutControl1.EndUpdate();

        }

        /// <summary>
        /// Turns on page mode and shows page buttons 1 to 12, which BeforeKeyClicked maps to page
        /// indexes 0 to 11.
        /// </summary>
        public void SetNumbers()
        {
            pages = true;
            layoutControl1.BeginUpdate();
            DefineKeyboard(1, 12, new string[]
            {
                "1|2|3|4|5|6|7|8|9|10|11|12"
            });
            if (RowHeight > 0)
            {
                var rowHeight = GetMinHeight();
                MaximumSize = new Size(0, rowHeight);
                MinimumSize = new Size(0, rowHeight);
            }
            


            layoutControl1.EndUpdate();

        }
        

        
        private void H_Clicked(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Row strings are applied in order, so rows[0] fills table row 0; fewer strings than
        /// rowCount leave the lower rows empty.
        /// </summary>
        public void DefineKeyboard(int rowCount, int columnCount, string[] rows)
        {
            layoutControl1.BeginUpdate();
            DefineKeyboardDimensions(rowCount, columnCount);
            for (int i = 0; i < rows.Length; i++)
            {
                DefineKeyboardRow(i, rows[i]);
            }
            layoutControl1.EndUpdate();
        }

        
        /// <summary>
        /// Paging target for the up, down and page-number keys; SetQWERTZ also chooses its arrow
        /// keys by whether this is set.
        /// </summary>
        public IAXPagableView Grid { get; set; }

        public delegate void VirtualKeyEventHandler(object sender, VirtualKeyEventArgs e);
    }

    /// <summary>
    /// Carries the pressed key to KeyPressed subscribers.
    /// </summary>
    public class VirtualKeyEventArgs
    {
        public VirtualKey Key { get; set; }
        public VirtualKeyEventArgs(VirtualKey key)
        {
            Key = key;
        }
    }

    /// <summary>
    /// Describes one key: its caption, optional SVG image and optional Keys value, plus Clicked
    /// handlers that take over the whole press.
    /// </summary>
    public class VirtualKey
    {
        public Keys? Key { get; set; }
        public string Text { get; set; }

        public DevExpress.Utils.Svg.SvgImage Image { get; set; }

        public VirtualKey(string text, Keys key)
        {
            Text = text;
            Key = key;
        }
        public VirtualKey(DevExpress.Utils.Svg.SvgImage image, Keys key)
        {
            Key = key;
            Image = image;
        }
        /// <summary>
        /// The Keys value is resolved from the caption, so "Q" maps to Keys.Q and "5" to
        /// Keys.NumPad5.
        /// </summary>
        public VirtualKey(string text)
        {
            Text = text;
            Key = Klavesnice.GetKey(text);


        }
        public VirtualKey(Keys key)
        {
            Text = key.ToString();
            Key = key;
        }

        /// <summary>
        /// Returns whether any handler was subscribed, which key_Click uses to decide whether to
        /// stop.
        /// </summary>
        public bool Click()
        {
            if (Clicked != null)
            {
                Clicked(this, new EventArgs());
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lets DefineKeyboardRow pass caption strings straight to DefineKey.
        /// </summary>
        public static implicit operator VirtualKey(string text) => new VirtualKey(text);

        public event EventHandler Clicked;
    }
}
