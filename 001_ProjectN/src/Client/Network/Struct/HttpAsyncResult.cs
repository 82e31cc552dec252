/*
 * Outcome of one HTTP exchange, queued from a worker thread: either the response text or the
 * exception, with its parameters.
 */
using System;

namespace ProjectN.Client.Network.Struct
{
	public class HttpAsyncResult
	{
		public enum AsyncResults
		{
			Success,
			Exception
		}

		public AsyncResults AsyncResult { get; set; }
		public HttpAsyncParams AsyncParam { get; set; }
		public Exception ExceptionData { get; set; }
		public string HttpResponseData { get; set; }
	}
}
