using System.Text;

namespace IxlaZa.Core.Simulator.Services;

/// <summary>
/// Allows easy assembly of messages sent with X-Planes UDP protocol.
/// </summary>
internal class XPlaneMessage
{
    /// <summary>
    /// Bytes are appended in call order. Integers and floats use the host byte order of
    /// BitConverter.
    /// </summary>
    private readonly List<byte> data;

    public XPlaneMessage()
    {
        this.data = [];
    }

    /// <summary>
    /// Appends a string.
    /// </summary>
    /// <param name="value"></param>
    public void Add(string value)
    {
        this.data.AddRange(Encoding.ASCII.GetBytes(value));
        this.data.Add(0); // Null terminated
    }

    /// <summary>
    /// Appends a string padded to a fixed length.
    /// </summary>
    /// <param name="value"></param>
    /// <param name="length">Length to pad to. Unused bytes after the zero termination are filled with 0.</param>
    public void Add(string value, int length)
    {
        // Characters outside ASCII are encoded as '?'.
        var stringData = Encoding.ASCII.GetBytes(value);
        this.data.AddRange(stringData);
        this.data.Add(0); // Null terminated

        var dataLength = stringData.Length;
        // "sim/x" padded to 400 gives 5 + 1 + 394 bytes. A string of length or more bytes gets no
        // padding, and the field grows past length.
        var padding = length - dataLength - 1;
        for (var i = 0; i < padding; i++)
        {
            this.data.Add(0);
        }
    }

    /// <summary>
    /// Appends an integer.
    /// </summary>
    /// <param name="value"></param>
    public void Add(int value)
    {
        this.data.AddRange(BitConverter.GetBytes(value));
    }

    /// <summary>
    /// Appends a float.
    /// </summary>
    /// <param name="value"></param>
    public void Add(float value)
    {
        this.data.AddRange(BitConverter.GetBytes(value));
    }

    /// <summary>
    /// Returns assembled message as a byte array.
    /// </summary>
    /// <returns>bytes</returns>
    public byte[] GetBytes()
    {
        return this.data.ToArray();
    }
}
