/*
 * For SMTP objects, runs the base change handling and then, if ValidaceEmailu.MaOrezat accepts the
 * event for Email, rewrites Email with ValidaceEmailu.Orez of its value; PropertiesToValidate
 * lists just that one name.
 */
using Torravio.Framework;
using System.Collections.ObjectModel;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(SMTP))]
    public class SMTPValidace : Validace<SMTP>
    {
        public SMTPValidace(AXSpace dataSpace)
            : base(dataSpace)
        {
        }

        public override void OnChanged(SMTP data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            if (ValidaceEmailu.MaOrezat(e, nameof(data.Email)))
            {
                data.Email = ValidaceEmailu.Orez(data.Email);
            }
        }

        public override Collection<string> PropertiesToValidate
        {
            get
            {
                return new Collection<string>() { nameof(SMTP.Email) };
            }
        }
    }
}
