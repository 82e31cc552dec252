/*
 * Carries one stage of an asynchronous HTTP exchange through its Begin/End callbacks: the stage,
 * body, callbacks, request, open request stream and caller state, plus an Aborted flag set on
 * timeout.
 */
using System;
using System.IO;
using System.Net;

namespace ProjectN.Client.Network.Struct
{
	public class HttpAsyncParams
	{
		public enum AsyncTypes
		{
			Request,
			RequestWrite,
			Response
		}

		public AsyncTypes AsyncType { get; set; }
		public string RequestData { get; set; }
		public Action<string, object> SuccessCallback { get; set; }
		public Action<Exception, object> ExceptionCallback { get; set; }
		public HttpWebRequest WebRequest { get; set; }
        public Stream RequestStream { get; set; }
		public object State { get; set; }
		public bool Aborted { get; set; }
	}
}
