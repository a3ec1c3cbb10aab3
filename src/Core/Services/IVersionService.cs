/*
 * Exposes stable and beta version strings and an optional beta number.
 */
namespace IxlaZa.Core.Services;

public interface IVersionService
{
    string ConnectVersion { get; }
    string ConnectVersionBeta { get; }
    int? BetaVersion { get; }
}
