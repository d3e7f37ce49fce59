#pragma warning disable 1591

namespace Dax.Optimizer.Client.Licensing.Api
{
    /// <summary>
    /// A response with an unexpected status code; <see cref="Response"/> holds its body.
    /// </summary>
    public class ClientApiException : Exception
    {
        public ClientApiException(string message, int statusCode, string? response, IReadOnlyDictionary<string, IEnumerable<string>> headers, Exception? innerException)
            : base(message + "\n\nStatus: " + statusCode + "\nResponse: \n" + (response == null ? "(null)" : response.Substring(0, response.Length >= 512 ? 512 : response.Length)), innerException)
        {
            StatusCode = statusCode;
            Response = response;
            Headers = headers;
        }

        public int StatusCode { get; }

        public string? Response { get; }

        public IReadOnlyDictionary<string, IEnumerable<string>> Headers { get; }
    }

    /// <summary>
    /// An error response whose body was read as <typeparamref name="TResult"/> (problem details).
    /// </summary>
    public class ApiException<TResult> : ClientApiException
    {
        public ApiException(string message, int statusCode, string? response, IReadOnlyDictionary<string, IEnumerable<string>> headers, TResult result, Exception? innerException)
            : base(message, statusCode, response, headers, innerException)
        {
            Result = result;
        }

        public TResult Result { get; }
    }
}
