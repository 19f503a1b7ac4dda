namespace JALNEDOR.Purchase4
{
	/// <summary>
	/// 購入処理. 成功・失敗のコールバックに自分自身を渡す.
	/// </summary>
	public interface IPurchase
	{
	}
}
