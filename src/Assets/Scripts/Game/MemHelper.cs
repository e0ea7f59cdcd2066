/*
 * Stores an int as its four bytes, each XOR-ed with one key byte, and reads it back. Add decodes,
 * adds and re-encodes with the same key.
 */
using System;

//an int kept XOR-ed in memory.
public class MemHelper {

	public static byte[] GetBytes(int value, byte xor){
		byte[] bytes = BitConverter.GetBytes(value);
		for(int i=0;i<bytes.Length;i++){
			bytes[i] ^= xor;
		}
		return bytes;
	}

	public static int GetInt(byte[] bytes, byte xor){
		byte[] plain = new byte[bytes.Length];
		for(int i=0;i<bytes.Length;i++){
			plain[i] = (byte)(bytes[i] ^ xor);
		}
		return BitConverter.ToInt32(plain, 0);
	}

	public static void Add(ref byte[] bytes, int value, byte xor){
		bytes = GetBytes(GetInt(bytes, xor) + value, xor);
	}
}
