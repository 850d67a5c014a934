/*
 * Opens the records linked to the calling element's selection through one XPO member. For a
 * collection member, the target is the collection's element type, filtered so that its associated
 * back-reference is among the selected keys, and it is opened as a book. Otherwise the target is
 * the member's owner type, filtered to the first selected key and shown in FormHTMLText. The
 * filter reaches the opened form as the named parameter filtrVazeb.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo.Metadata;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class AutomatickaAkceVazby : AkceVazby
	{
        private XPMemberInfo MemberInfo;

        public AutomatickaAkceVazby(XPMemberInfo info)
		{
            MemberInfo = info;
		}

        public override CriteriaOperator DejFiltrVazby()
        {
            if (MemberInfo.IsCollection)
            {
                return new InOperator(MemberInfo.GetAssociatedMember().Name, DejKliceVybranychDatVolajicihoPrvku());
            }
            // Non-collection members filter the owner type by its key and use only the first
            // selected key. An empty selection makes First() throw.
            return new BinaryOperator(MemberInfo.Owner.KeyProperty.Name, DejKliceVybranychDatVolajicihoPrvku().First()
                );
        }

        public override Type DejTypDat()
        {
            if (MemberInfo.IsCollection)
            {
                return MemberInfo.CollectionElementType.ClassType;
            }

            return MemberInfo.Owner.ClassType;
        }

        protected override IAXInteractive SpuseniAkce(IAXInteractive zPrvku, params object[] sParametry)
        {
            CriteriaOperator a;
            // When no selected key is a non-zero int, the always-false criteria 0=1 is passed, so
            // the opened form shows no rows rather than an unfiltered list.
            if (!DejKliceVybranychDatVolajicihoPrvku().Any((object x) => x is int && (int)x != 0))
            {
                a = CriteriaOperator.Parse("0=1", Array.Empty<object>());
            }
            else
            {
                a = DejFiltrVazby();
            }
            // Union appends the filter to the caller's parameters and drops any duplicate values.
            sParametry = sParametry.Union(new object[]
            {
                new NamedParameter
                {
                    Name = "filtrVazeb",
                    Value = a
                }
            }).ToArray();
            if (MemberInfo.IsCollection)
            {
                IAXInteractive iaxinteractive = ChovaniAplikace.OtevriKnihu(zPrvku, DejTypDat(), sParametry);
                // If no book was opened and the user's default task right is non-zero, a plain
                // FormKniha for the type is opened and run with the same parameters.
                if (iaxinteractive == null && Role.RolePrihlasenehouzivatele.VychoziPravoKUloham != 0)
                {
                    iaxinteractive = new FormKniha(DejTypDat());
                    iaxinteractive.Form.Run(sParametry);
                }
                return iaxinteractive;
            }

            FormHTMLText formHTMLText = new FormHTMLText(DejTypDat(), MemberInfo.Name);
            formHTMLText.Run(sParametry);
            return formHTMLText;
            
        }
    }
}
