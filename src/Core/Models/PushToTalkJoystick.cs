/*
 * Pairs a joystick device name with a list of button names; both default to empty.
 */
using System.Collections.Generic;

namespace IxlaZa.Core.Models
{
    public class PushToTalkJoystick
    {
        public string DeviceName { get; set; } = string.Empty;
        public List<string> Buttons { get; set; } = new();
    }
}
