/*
 * A fixed-size byte array with a cursor, for building and reading binary data. Every write is
 * bounded by the capacity given at creation, and overruns throw InvalidOperationException.
 */
using System;

/// <summary>
/// 字节缓冲区：position 为读写位置，limit 为数据末尾（新建时为容量，写入时随之后移）。
/// Flip 转为从头读取，Clear 清空，Compact 把未读的数据移到开头；短整型按大端序写入。
/// </summary>
public class ByteBuffer
{
    readonly byte[] buffer;
    int position;
    int limit;

    public ByteBuffer(int capacity)
    {
        buffer = new byte[capacity];
        // Because limit starts at capacity, a new buffer reports Length equal to capacity until
        // Flip or Clear.
        limit = capacity;
    }

    public void PutShort(short value)
    {
        // High byte first: 0x0102 becomes the bytes 01 02.
        Put(new byte[] { (byte)(value >> 8), (byte)value });
    }

    public void Put(byte[] src)
    {
        Put(src, src.Length);
    }

    public void Put(byte[] src, int size)
    {
        // Checked against capacity, not limit; for example, capacity 4, position 3 and size 2
        // throws.
        if (size > buffer.Length - position)
        {
            throw new InvalidOperationException("ByteBuffer overflow");
        }
        Buffer.BlockCopy(src, 0, buffer, position, size);
        position += size;
        // Writing past limit extends it; writing inside older data keeps it.
        limit = Math.Max(limit, position);
    }

    public void Get(byte[] dst)
    {
        if (dst.Length > Remaining())
        {
            throw new InvalidOperationException("ByteBuffer underflow");
        }
        Buffer.BlockCopy(buffer, position, dst, 0, dst.Length);
        position += dst.Length;
    }

    public void Flip()
    {
        limit = position;
        position = 0;
    }

    public void Compact()
    {
        int remaining = Remaining();
        Buffer.BlockCopy(buffer, position, buffer, 0, remaining);
        // Example: limit 10 and position 6 move bytes 6 to 9 into 0 to 3, and position and limit
        // both become 4, ready for more Put calls.
        position = limit = remaining;
    }

    public void Clear()
    {
        position = limit = 0;
    }

    public int Remaining()
    {
        return limit - position;
    }

    public bool HasRemaining()
    {
        return limit > position;
    }

    public int Position()
    {
        return position;
    }

    public void SetPosition(long newPosition)
    {
        if (newPosition < 0 || newPosition > limit)
        {
            throw new ArgumentOutOfRangeException("newPosition");
        }
        position = (int)newPosition;
    }

    /// <summary>
    /// 缓冲区中数据的长度
    /// </summary>
    public int Length()
    {
        return limit;
    }
}
