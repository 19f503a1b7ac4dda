using System;

namespace JALNEDOR.Json2
{
	/// <summary>
	/// サーバーの応答の共通部分です. eof はサーバーが処理を終えたとき true になります.
	/// </summary>
	[Serializable]
	public class JsonBase
	{
		public bool eof;
	}
}
