/*
 * Sends HTTP GET and form POST requests and returns the response body as a string. Get and Post
 * can switch the URL to https and install a process-wide certificate check, then pass the work to
 * static WRequest. WRequest builds the HttpWebRequest, applies the static proxy settings and a
 * cookie store shared by every instance, and reads the body. An exception or a non-OK status gives
 * an empty string, which Get and Post report as false. OnWriteData appends incoming chunks to
 * Response and keeps a running byte count.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using System.Collections;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace ConnectOutlookAddIn
{
	class Request
	{
		private string host;
		private long port;
		private string post_data;
		private string req_type;
		private string response;
		private int iResponseCode;
		private int iSize;
		private string sCookie;
		/// <summary>
		/// Proxy settings are static, so changing them affects every later request from any
		/// instance.
		/// </summary>
		private static bool bUseProxy = false;
		private static string sProxyHost;
		private static int iProxyPort;
		private static CookieContainer cookieJar;
		private ArrayList lstHeaders = new ArrayList();
		private string url;

		public static bool UseProxy
		{
			get
			{
				return Request.bUseProxy;
			}
			set
			{
				Request.bUseProxy = value;
			}
		}

		public static string ProxyHost
		{
			get
			{
				return Request.sProxyHost;
			}
			set
			{
				Request.sProxyHost = value;
			}
		}

		public static int ProxyPort
		{
			get
			{
				return Request.iProxyPort;
			}
			set
			{
				Request.iProxyPort = value;
			}
		}

		public static CookieContainer CookieJar
		{
			get
			{
				return Request.cookieJar;
			}
			set
			{
				Request.cookieJar = value;
			}
		}

		public Request()
		{
			// The cookie store is shared: the first Request makes it and later ones keep the
			// cookies gathered so far.
			Request.cookieJar = Request.cookieJar ?? new CookieContainer();
		}

		public string Host
		{
			get { return host; }
			set { host = value; }
		}

		public string Url
		{
			get { return url; }
			set { url = value; }
		}

		public long Port
		{
			get { return port; }
			set { port = value; }
		}

		public string Post_data
		{
			get { return post_data; }
			set { post_data = value; }
		}
		public string Req_type
		{
			get { return req_type; }
			set { req_type = value; }
		}
		public string Response
		{
			get { return response; }
			set { response = value; }
		}
		public int IResponseCode
		{
			get { return iResponseCode; }
			set { iResponseCode = value; }
		}
		public string Cookie
		{
			get { return sCookie; }
			set { sCookie = value; }
		}

		public ArrayList ReqHeaders
		{
			get { return lstHeaders; }
			set { lstHeaders = value; }
		}

		/// <summary>
		/// Accepts a server certificate only when the TLS check found no policy errors at all.
		/// </summary>
		public static bool AcceptValidCertificates(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
		{
			return sslPolicyErrors == SslPolicyErrors.None;
		}

		/// <summary>
		/// Returns an empty string when the status is not 200 or when anything throws, so callers
		/// cannot tell those cases from an empty 200 body.
		/// </summary>
		public static string WRequest(String URL, string method, string postData)
		{
			string responseData = "";
			
			try
			{
				HttpWebRequest hwRequest = (HttpWebRequest)WebRequest.Create(URL);
				hwRequest.Accept = "*/*";
				hwRequest.AllowAutoRedirect = true;
				hwRequest.UserAgent = "Adobe Connect Outlook Add-in";
				// Sixty seconds, in milliseconds.
				hwRequest.Timeout = 60000;
				hwRequest.CookieContainer = cookieJar;
				hwRequest.Method = method;

				// The proxy is applied only when a proxy host name is set.
				if (UseProxy && !ProxyHost.Equals(""))
				{
					hwRequest.Proxy = new WebProxy(ProxyHost, ProxyPort);
				}

				if (hwRequest.Method == "POST")
				{
					hwRequest.ContentType = "application/x-www-form-urlencoded";
					
					// ASCII encoding turns any non-ASCII character in the form data into '?', so
					// the data should already be URL-encoded.
					ASCIIEncoding encoding = new ASCIIEncoding();
					byte[] postByteArray = encoding.GetBytes(postData);
					// ContentLength must be set before GetRequestStream opens the body stream.
					hwRequest.ContentLength = postByteArray.Length;
					Stream postStream = hwRequest.GetRequestStream();
					postStream.Write(postByteArray, 0, postByteArray.Length);
					postStream.Close();
				}

				HttpWebResponse hwResponse = (HttpWebResponse)hwRequest.GetResponse();

				if (hwResponse.StatusCode == HttpStatusCode.OK)
				{
					Stream streamResponse = hwResponse.GetResponseStream();
					StreamReader streamRead = new StreamReader(streamResponse);
					responseData = streamRead.ReadToEnd();
				}

				hwResponse.Close();
			}
			catch (Exception exc)
			{
				System.Console.WriteLine("An error occurred: " + exc.Message);
				responseData = "";
			}
			
			return responseData;
		}

		public void SetHeaders()
		{
		}

		public void ResetHeaders()
		{
		}

		//method for GET call
		public bool Get(String sUrl, bool bUseSSL)
		{
			
			// Starts false, so an exception caught below also gives false.
			bool bRetVal = false;

			Response = "";
			iSize = 0;

			try
			{
				if (bUseSSL)
				{
					// This sets a static ServicePointManager callback, which applies to all later
					// HTTPS connections in the process, not just this call.
					ServicePointManager.ServerCertificateValidationCallback = new  RemoteCertificateValidationCallback (AcceptValidCertificates);

					sUrl = sUrl.Replace("http://", "https://");
				}
					
				string response = WRequest(sUrl, "GET", "");

				// An empty body counts as failure, and Response then stays "".
				if (String.IsNullOrEmpty(response))
				{
					bRetVal = false;
				}
				else
				{
					bRetVal = true;
					Response = response;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}

			return bRetVal;
		}

		public bool Post(String sUrl, String sPostData, bool bUseSSL)
		{

			bool bRetVal = false;

			Response = "";
			iSize = 0;

			try
			{
				if (bUseSSL)
				{
					ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(AcceptValidCertificates);

					sUrl = sUrl.Replace("http://", "https://");
				}

				// sPostData is sent as the form body.
				string response = WRequest(sUrl, "POST", sPostData);

				if (String.IsNullOrEmpty(response))
				{
					bRetVal = false;
				}
				else
				{
					bRetVal = true;
					Response = response;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}

			return bRetVal;
		}

		public void CleanUp()
		{

		}

		/// <summary>
		/// Returns size * nmemb as the number of bytes handled; for example size 1 and nmemb 512
		/// gives 512, which is also added to iSize.
		/// </summary>
		public int OnWriteData(byte[] buf, int size, int nmemb, object extraData)
		{

			// An empty Response marks the first chunk, so the byte count starts over instead of
			// adding to the previous total.
			if (Response == "")
			{
				Response = System.Text.Encoding.UTF8.GetString(buf);
				iSize = size * nmemb;
			}
			else
			{
				Response = Response + System.Text.Encoding.UTF8.GetString(buf);
				iSize = iSize + (size * nmemb);
			}
			return size * nmemb;
		}


	}
}
