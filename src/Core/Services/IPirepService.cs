/*
 * Sends a PIREP and returns the resulting continuation offer, or null.
 */
using System.Threading.Tasks;
using IxlaZa.Core.Models;

namespace IxlaZa.Core.Services;

public interface IPirepService
{
    Task<ContinuationOffer?> SendPirep(Pirep pirep);
}
