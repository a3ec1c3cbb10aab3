/*
 * Supplies the current UTC time and starts its timer.
 */
using System;

namespace IxlaZa.Core.Services;

public interface ITimeService
{
    DateTime GetDateTimeNowUtc();

    void StartTimer();
}
