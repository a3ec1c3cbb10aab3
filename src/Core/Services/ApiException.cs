/*
 * Pairs an exception message with an ApiRequestError category, so callers branch on the failure
 * kind.
 */
using IxlaZa.Core.Models.Enums;

namespace IxlaZa.Core.Services;

public class ApiException : Exception
{
    /// <summary>
    /// The parameterless constructor leaves this at the enum's default value.
    /// </summary>
    public ApiRequestError RequestError { get; set; }

    public ApiException() { }

    public ApiException(string message, ApiRequestError requestError) : base(message)
    {
        RequestError = requestError;
    }

    public ApiException(string message, ApiRequestError requestError, Exception innerException) : base(message,
        innerException)
    {
        RequestError = requestError;
    }
}
