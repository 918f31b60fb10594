// Stand-in for Unity's WWW: there is no network, so every request is done at once with an error.
using System.Collections.Generic;

namespace UnityEngine
{
	public class WWW
	{
		readonly string _url;

		public WWW(string url, byte[] postData) : this(url, postData, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			_url = url;
		}

		public bool isDone { get { return true; } }
		public string error { get { return "Cannot connect to " + _url + ": no network"; } }
		public string text { get { return ""; } }
		public byte[] bytes { get { return new byte[0]; } }
		public Dictionary<string, string> responseHeaders { get { return new Dictionary<string, string>(); } }
	}
}
