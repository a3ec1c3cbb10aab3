/*
 * Copies an AlertDto into a domain Alert, with the DTO's Content becoming the alert's Message.
 */
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Api;

namespace IxlaZa.Core.Converters;

public class AlertConverter : IAlertConverter
{
    public Alert ConvertAlert(AlertDto alertDto)
    {
        return new Alert
        {
            Title = alertDto.Title,
            Message = alertDto.Content,
            Type = alertDto.Type,
        };
    }
}
