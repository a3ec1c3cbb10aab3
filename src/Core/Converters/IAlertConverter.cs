/*
 * Declares conversion of an alert DTO into the Alert model.
 */
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Api;

namespace IxlaZa.Core.Converters;

public interface IAlertConverter
{
    Alert ConvertAlert(AlertDto alertDto);
}
