/*
 * An AXForm whose Init only runs the base setup and adds no fields of its own.
 */
using Torravio.Framework.Application;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
	public class FormUzivatelskeNastaveni : AXForm
	{
		public FormUzivatelskeNastaveni(AXFormTask task = null)
			: base(task)
		{
		}

		protected override void Init()
		{
			base.Init();
		}
	}
}
