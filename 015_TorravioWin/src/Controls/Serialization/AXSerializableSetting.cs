/*
 * Subclass of AXSerializableControl whose only member beyond its constructor is designer layout
 * code setting a name and size.
 */
namespace Torravio.Win.Controls.Serialization
{
    internal class AXSerializableSetting: AXSerializableControl
    {
        public AXSerializableSetting()
        {
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // AXSerializableSetting
            // 
            this.Name = "AXSerializableSetting";
            this.Size = new System.Drawing.Size(808, 497);
            this.ResumeLayout(false);

        }
    }
}
