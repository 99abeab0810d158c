using System.Text;

namespace MD5 {
	/// <summary>
	/// MD5 digest used to sign the requests: init, update with the characters, md5final, then
	/// toHexString gives the lower-case hex digest. The digest itself is .NET's.
	/// </summary>
	public class MD5 {
		private StringBuilder data = new StringBuilder();
		private byte[] digest;

		public void init() {
			// Must run before each digest, because text left from an earlier use would be hashed
			// with the new text.
			data.Length = 0;
			digest = null;
		}

		// The characters are hashed as UTF-8.
		public void update(char[] data, ulong length) {
			// Takes the first length characters; the parameter hides the field, so this.data is
			// the buffer.
			this.data.Append(data, 0, (int)length);
		}

		public void md5final() {
			digest = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(data.ToString()));
		}

		public string toHexString() {
			return System.Convert.ToHexStringLower(digest);
		}
	}
}
