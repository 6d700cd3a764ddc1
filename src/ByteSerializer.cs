/*
 * Builds and parses a flat binary buffer: the Add overloads append values through BitConverter in
 * machine byte order, and the Get methods read them back from a snapshot taken by BeginRead. No
 * types or boundaries are recorded, so reads must mirror the write sequence exactly.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class ByteSerializer {
	readonly List<byte> _bytes = new List<byte>();
	int _marker;
	byte[] _read;

	public ByteSerializer() {
	}

	public ByteSerializer(byte[] bytes) {
		if (bytes == null)
			return;
		_bytes.AddRange(bytes);
	}

	public byte[] GetBytes() {
		return _bytes.ToArray();
	}

	/// <summary>
	/// Must run before any Get call; bytes added afterwards are not seen until BeginRead is called
	/// again.
	/// </summary>
	public void BeginRead() {
		_read = _bytes.ToArray();
		_marker = 0;
	}

	public void Add(bool value) {
		_bytes.Add((byte)(value ? 1 : 0));
	}

	public void Add(double value) {
		_bytes.AddRange(BitConverter.GetBytes(value));
	}

	public void Add(float value) {
		_bytes.AddRange(BitConverter.GetBytes(value));
	}

	public void Add(int value) {
		_bytes.AddRange(BitConverter.GetBytes(value));
	}

	public void Add(long value) {
		_bytes.AddRange(BitConverter.GetBytes(value));
	}

	/// <summary>
	/// A string is stored as a 4-byte byte count followed by its UTF-8 bytes; e.g. "ab" writes 2
	/// and then two bytes.
	/// </summary>
	public void Add(string value) {
		var buf = Encoding.UTF8.GetBytes(value);
		_bytes.AddRange(BitConverter.GetBytes(buf.Length));
		_bytes.AddRange(buf);
	}

	public void Add(uint value) {
		_bytes.AddRange(BitConverter.GetBytes(value));
	}

	public bool GetBoolean() {
		// Only the byte 1 reads as true; any other byte reads as false.
		var value = _read[_marker] == 1;
		_marker++;
		return value;
	}

	public double GetDouble() {
		var value = BitConverter.ToDouble(_read, _marker);
		_marker += 8;
		return value;
	}

	public float GetFloat() {
		var value = BitConverter.ToSingle(_read, _marker);
		_marker += 4;
		return value;
	}

	public int GetInt() {
		var value = BitConverter.ToInt32(_read, _marker);
		_marker += 4;
		return value;
	}

	public long GetLong() {
		var value = BitConverter.ToInt64(_read, _marker);
		_marker += 8;
		return value;
	}

	public string GetString() {
		var len = BitConverter.ToInt32(_read, _marker);
		_marker += 4;
		var value = Encoding.UTF8.GetString(_read, _marker, len);
		_marker += len;
		return value;
	}
}
