/*
 * Exposes a single async entry point that starts the announcement timer.
 */
using System.Threading.Tasks;

namespace IxlaZa.Core.Services;

public interface IAnnouncementService
{
    Task StartTimer();
}
