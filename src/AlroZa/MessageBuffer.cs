/*
 * Cuts received bytes into length-prefixed frames and queues each one as a Message for later
 * polling. A frame starts with a 2-byte total length and a 2-byte type, both high byte first, and
 * the payload follows them. DecodeMsg appends each input to a ByteBuffer that lives on between
 * calls, so the next call completes a frame that was cut short. Callers then drain the queue with
 * HasBufferedMessage and GetBufferedMessage, and both enqueue and dequeue lock the queue's
 * SyncRoot.
 */
using System;
using System.Collections;
using UnityEngine;
namespace AlroZa
{
    public class MessageBuffer
    {
        /// <summary>
        /// The header offsets are bytes 0 and 1 for the length and bytes 2 and 3 for the type, high
        /// byte first in each pair.
        /// </summary>
        private const int MSG_LEN_HIGH = 0;
        private const int MSG_LEN_LOW = 1;
        private const int MSG_TYPE_HIGH = 2;
        private const int MSG_TYPE_LOW = 3;
        private Queue messageQueue = new Queue();

        /// <summary>
        /// Keeps the unread tail of earlier inputs, so its capacity limits how much partial data
        /// can wait for the next call.
        /// </summary>
        readonly ByteBuffer recMsgBuf = new ByteBuffer(Message.MaxMsgLen);
        /// <summary>
        /// 缓冲区里是否有未处理的消息包
        /// </summary>
        /// <returns></returns>
        public bool HasBufferedMessage()
        {
            return messageQueue.Count > 0;
        }

        /// <summary>
        /// Queue.Dequeue throws InvalidOperationException on an empty queue, so callers check
        /// HasBufferedMessage first.
        /// </summary>
        public Message GetBufferedMessage()
        {
            Message msg;
            lock (messageQueue.SyncRoot)
            {
                msg = messageQueue.Dequeue() as Message;
            }
            return msg;
        }

        public short RecognizeMsgLen(byte[] bytes)
        {
            if (bytes.Length < Message.MinMsgLen)
            {
                return -1;
            }
            else
            {
                byte high = bytes[MSG_LEN_HIGH];
                byte low = bytes[MSG_LEN_LOW];
                // For example, bytes 0x01 and 0x0A give (1 << 8) | 10 = 266. A high byte of 0x80
                // or more turns negative through the short cast. When fewer than 4 bytes are
                // given, the method returns -1.
                return (short)((high << 8) | low);
            }
        }

        public short RecognizeMsgType(byte[] bytes)
        {
            if (bytes.Length < Message.MinMsgLen)
            {
                return -1;
            }
            else
            {
                byte high = bytes[MSG_TYPE_HIGH];
                byte low = bytes[MSG_TYPE_LOW];
                return (short)((high << 8) | low);
            }
        }

        /// <summary>
        /// Decodes into this instance's own queue and buffer, and receiveBytes must not be null
        /// because its Length is read.
        /// </summary>
        public void DecodeMsg(byte[] receiveBytes)
        {
            DecodeMsg(receiveBytes, receiveBytes.Length, messageQueue, recMsgBuf);
        }

        public void DecodeMsg(byte[] receiveBytes, int size, Queue msgQueue, ByteBuffer msgBuf)
		{
			UnityEngine.Debug.Log("receiveBytes.Length == " + receiveBytes.Length);
			if (size <= 0)
			{
				return;
			}
			// The bytes are added after what the last call left over, so a frame split across two
			// calls is joined back together.
			msgBuf.Put(receiveBytes, size);
			msgBuf.Flip();

			while (msgBuf.Remaining() >= Message.MinMsgLen)
			{
				long markPos = msgBuf.Position();
				byte[] lengthBytes = new byte[Message.MsgSizeLen];
				msgBuf.Get(lengthBytes);
				// BitConverter reads bytes in machine order, so reversing them lets the big-endian
				// length read correctly on little-endian hardware. For example, 00 0A becomes 10.
				Array.Reverse(lengthBytes);
				Int16 frameLength = BitConverter.ToInt16(lengthBytes, 0);
				// The two length bytes have already been consumed here, so the loop goes on
				// reading two bytes further along.
				if (frameLength <= 0)
				{
					continue;
				}
				// Rewinds so that the copied frame includes its header, because frameLength counts the
				// header too.
				msgBuf.SetPosition(markPos);
				// A frame longer than the remaining bytes stops decoding. The leftover bytes are
				// kept for the next call.
				if (frameLength > msgBuf.Remaining())
				{
					break;
				}
				// For a frameLength of 10, all 10 bytes are copied and the payload gets the last 6
				// of them, starting at offset 4.
				byte[] frame = new byte[frameLength];
				msgBuf.Get(frame);
				try
				{
					short msgType = RecognizeMsgType(frame);
					// A frameLength from 1 to 3 makes this size negative. The exception this
					// throws is logged by the catch, and that frame's bytes are dropped.
					byte[] payload = new byte[frameLength - Message.MinMsgLen];
					Array.Copy(frame, Message.MinMsgLen, payload, 0, payload.Length);
					Message message = new Message(msgType, frameLength, payload);
					if (msgQueue != null)
					{
						lock (msgQueue.SyncRoot)
						{
							msgQueue.Enqueue(message);
						}
					}
				}
				catch (Exception ex)
				{
					GameLog.Log(ex.ToString(), "MessageBuffer");
				}

				if (!msgBuf.HasRemaining())
				{
					msgBuf.Clear();
				}
			}
			// Unread bytes are kept for the next call. Compact is used when some bytes were read;
			// when none were, the position moves to Length() so the next Put appends after the
			// unread bytes.
			if (msgBuf.Position() != 0)
			{
				msgBuf.Compact();
			}
			else
			{
				msgBuf.SetPosition(msgBuf.Length());
			}

		}
	}
}
