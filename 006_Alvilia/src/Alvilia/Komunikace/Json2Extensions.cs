using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Alvilia.Komunikace;


/// <summary>
/// Json2Content class is a subclass of StringContent
/// </summary>
internal partial class Json2Content : StringContent
{

	/// <summary>
	/// Without an encoding the content is built with Encoding.Default rather than UTF-8, unlike the
	/// StringContent bodies built by the methods below.
	/// </summary>
	public Json2Content(string content) : this(content, Encoding.Default) { }
	public Json2Content(string content, Encoding encoding) : base(content, encoding) { }
    
}

/// <summary>
/// Json2Extensions is a set of extension methods to the System.Net.Http.HttpClient
/// class, which add the capability to directly execute v2.0 Json queries.
/// All methods being extended are Async Task<> (return future) methods, so
/// all v2.0 versions must be async too.
/// </summary>
internal static partial class Json2Extensions // extends System.Net.Http.HttpClient (does not have to be inheritance)
{

	/// <summary>
	/// GetJson2Async() sends a v2 GET request with a specified Uri
	/// </summary>
	/// <param name="client">the HTTPClient being extended accessible from C# as a `this` parameter</param>
	/// <param name="requestUri">the string that has to be parsed into a Uri or a uri itself</param>
	/// <param name="content">content to be send</param>
	/// <param name="encoding">encoding of the content</param>
	/// <returns></returns>
	public static Task<HttpResponseMessage> GetJson2Async(this HttpClient client, string requestUri, string content = "", Encoding? encoding = null)
	{
		// Only the GET variant ignores content and encoding, so the request carries no body
		// whatever the caller passes.
		var requestMessage = new HttpRequestMessage(HttpMethod.Get, requestUri) ;
		// Every call reads the token from GSMTasksAPI.ApiKey at send time, so a changed key takes
		// effect on the next request without rebuilding the client.
		requestMessage.Headers.Add("Token", GSMTasksAPI.ApiKey) ;
		// The Accept header carries the API version as a media type parameter; the service is
		// selected by this string, so all four methods must change together.
		requestMessage.Headers.Add("Accept", "application/json;version=2.1.0");
		return client.SendAsync(requestMessage);
	}

	/// <summary>
	/// PostJson2Async() sends a v2 POST request with a specified Uri containing
	/// the string representation of the Content as the message body as an asynchronous
	/// operation.
	/// </summary>
	/// <param name="client">the HTTPClient being extended accessible from C# as a `this` parameter</param>
	/// <param name="requestUri">the string that has to be parsed into a Uri or a uri itself</param>
	/// <param name="content">content to be send</param>
	/// <param name="encoding">encoding of the content</param>
	/// <returns></returns>
	public static  Task<HttpResponseMessage> PostJson2Async(this HttpClient client, string requestUri, string content = "", Encoding? encoding = null)
	{
		var requestMessage = new HttpRequestMessage(HttpMethod.Post, requestUri) ;
		requestMessage.Headers.Add("Token", GSMTasksAPI.ApiKey) ;
		requestMessage.Headers.Add("Accept", "application/json;version=2.1.0");
		// StringContent is given "application/json" as its media type, and a null encoding falls
		// back to UTF-8. An empty content still sends a body with that content type.
		requestMessage.Content = new StringContent(content, encoding ?? Encoding.UTF8, "application/json"); ;
				
		return client.SendAsync(requestMessage);
	}

	/// <summary>
	/// PutJson2Async() sends a v2 PUT request with a specified Uri containing
	/// the string representation of the Content as the message body as an asynchronous
	/// operation.
	/// </summary>
	/// <param name="client">the HTTPClient being extended accessible from C# as a `this` parameter</param>
	/// <param name="requestUri">the string that has to be parsed into a Uri or a uri itself</param>
	/// <param name="content">content to be send</param>
	/// <param name="encoding">encoding of the content</param>
	/// <returns></returns>
	public static Task<HttpResponseMessage> PutJson2Async(this HttpClient client, string requestUri, string content = "", Encoding? encoding = null)
	{
		var requestMessage = new HttpRequestMessage(HttpMethod.Put, requestUri) ;
		requestMessage.Headers.Add("Token", GSMTasksAPI.ApiKey) ;
		requestMessage.Headers.Add("Accept", "application/json;version=2.1.0");
		requestMessage.Content = new StringContent(content, encoding ?? Encoding.UTF8, "application/json"); ;	
		return client.SendAsync(requestMessage);
	}

	/// <summary>
	/// DeleteJson2Async() sends a v2 DELETE request with a specified Uri containing
	/// the string representation of the Content as the message body as an asynchronous
	/// operation.
	/// </summary>
	/// <param name="client"></param>
	/// <param name="requestUri"></param>
	/// <param name="content"></param>
	/// <param name="encoding"></param>
	/// <returns></returns>
	public static Task<HttpResponseMessage> DeleteJson2Async(this HttpClient client, string requestUri, string content = "", Encoding? encoding = null)
	{
		// DELETE is sent with a body here, so the content must be something the service accepts on
		// delete.
		var requestMessage = new HttpRequestMessage(HttpMethod.Delete, requestUri) ;
		requestMessage.Headers.Add("Token", GSMTasksAPI.ApiKey) ;
		requestMessage.Headers.Add("Accept", "application/json;version=2.1.0");
		requestMessage.Content = new StringContent(content, encoding ?? Encoding.UTF8, "application/json"); ;	
		return client.SendAsync(requestMessage);
	}

	/// <summary>
	/// PostJson2AsyncPuvodni() sends a v2 POST request with a specified Uri containing
	/// the string representation of the Content as the message body as an asynchronous
	/// operation.
	/// </summary>
	/// <param name="client">the HTTPClient being extended accessible from C# as a `this` parameter</param>
	/// <param name="requestUri">the string that has to be parsed into a Uri or a uri itself</param>
	/// <param name="content">content to be send</param>
	/// <param name="encoding">encoding of the content</param>
	/// <returns></returns>
	public static Task<HttpResponseMessage> PostJson2AsyncPuvodni(this HttpClient client, string requestUri, string content = "", Encoding? encoding = null)
	{
		// This variant adds no Token or Accept header and uses Json2Content, so the body defaults
		// to Encoding.Default and carries the media type StringContent gives by default.
		return client.PostAsync(requestUri, new Json2Content(content, encoding ?? Encoding.Default));
	}

}
