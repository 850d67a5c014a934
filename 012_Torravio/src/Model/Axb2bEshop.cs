namespace Torravio.Model
{
	/// <summary>
	/// CustomerOid is nullable, so an eshop may exist without a linked customer.
	/// </summary>
	public class Axb2bEshop : Axb2bCodeName
	{
		public int? CustomerOid { get; set; }

		public string Token { get; set; }
	}
}
