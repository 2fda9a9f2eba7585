/*
 * Reads and writes big-endian 32-bit integers and fixed-width UTF-8 fields in byte buffers. Bytes
 * are reversed on little-endian hosts, so the layout stays in network order on any CPU.
 */
using System;
using System.Linq;
using System.Text;

public static class NetByteConverter
{
	public static Int32 ReadInt32(byte[] array,Int32 index)
	{
		byte[] bigendiantmp=	new byte[4];
        Array.Copy(array,index,bigendiantmp,0,4);   

        if (BitConverter.IsLittleEndian)
            Array.Reverse(bigendiantmp);

        return BitConverter.ToInt32(bigendiantmp,0);
	}

	public static void WriteUTF8 (byte[] array, Int32 index, Int32 size, string val)
	{
		byte[] bytevariant = System.Text.Encoding.UTF8.GetBytes (val);
		// Longer strings are cut to size bytes, possibly mid-character; shorter ones are
		// zero-padded, e.g. "ab" with size 4 becomes 61 62 00 00.
		if (bytevariant.Length >= size)
		{
			Array.Copy (bytevariant, 0, array, index, size);
			return;
		}
		Array.Copy (bytevariant, 0, array, index, bytevariant.Length);
		Array.Clear (array, index + bytevariant.Length, size - bytevariant.Length);
	}

	public static void WriteInt32(byte[] array, Int32 index, Int32 val)
	{
		byte[] bigendiantmp = BitConverter.GetBytes (val);
		if (BitConverter.IsLittleEndian)
            Array.Reverse (bigendiantmp);

		Array.Copy (bigendiantmp, 0, array, index, 4);
	}

}
