using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraSplashScreen;

namespace Alvilia.Win
{
    /// <summary>
    /// The splash window shown while the system starts (connecting, loading the licence, logging in, loading the
    /// settings); the start sends it each step's message by <see cref="SplashScreenCommand.hlaska"/>.
    /// </summary>
    public class FormNabihaniSystemu : SplashScreen
    {
        public enum SplashScreenCommand
        {
            hlaska
        }

        private readonly Label labelHlaska;

        public FormNabihaniSystemu()
        {
            ClientSize = new Size(420, 90);
            labelHlaska = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Text = "Spouštím systém..." };
            Controls.Add(labelHlaska);
        }

        public override void ProcessCommand(Enum cmd, object arg)
        {
            base.ProcessCommand(cmd, arg);
            if (cmd is SplashScreenCommand command && command == SplashScreenCommand.hlaska)
            {
                labelHlaska.Text = arg as string;
            }
        }
    }
}
