using System.Text;

public class YJStringHelper {

    /// <summary>
    /// The data tables are UTF-8 text.
    /// </summary>
    public static string BytesToString(byte[] bytes, int index, int count)
    {
        return Encoding.UTF8.GetString(bytes, index, count);
    }

    /// <summary>
    /// Reads the 4-byte length header of a TCP frame in network byte order (big-endian): the
    /// bytes 00 00 01 02 give 258.
    /// </summary>
    public static int BytesToInt(byte[] bytes)
    {
        return (bytes[0] << 24) | (bytes[1] << 16) | (bytes[2] << 8) | bytes[3];
    }

}
