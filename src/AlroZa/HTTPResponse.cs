/*
 * Holds the outcome of one HTTP exchange (the raw body bytes, a status code and an error text) and
 * hands the body back as bytes, as UTF-8 text, or as a file in the StreamingAssets folder under
 * Unity's data path. Message, in the same file, holds one decoded frame: its type, its total
 * length including the 4-byte header, and the payload after that header. Its constants fix the
 * header layout that the frame decoder and the sender both build on.
 */
using System;
using System.Text;
using System.IO;
using UnityEngine;
namespace AlroZa
{
    public class HTTPResponse
    {
        int statusCode;
        byte[] responseBytes;
        string error;

        public HTTPResponse()
        {
        }

        public HTTPResponse(byte[] content)
        {
            responseBytes = content;
        }

        /// <summary>
        /// Returns null rather than an empty string when no body was ever set.
        /// </summary>
        public string GetResponseText()
        {
            if (responseBytes == null) return null;
            return Encoding.UTF8.GetString(responseBytes);
        }

        public byte[] GetResponseBytes()
        {
            return responseBytes;
        }

        public void SaveResponseToFile(string fileName)
        {
            if (responseBytes == null) return;
            // For fileName "a.bin" the file goes to dataPath + "/StreamingAssets/a.bin", and
            // FileMode.Create overwrites any file already there.
            string path = Path.Combine(Application.dataPath + "/StreamingAssets", fileName);
            FileStream fs = new FileStream(path, FileMode.Create);
            BinaryWriter bw = new BinaryWriter(fs);
            bw.Write(responseBytes);
            bw.Flush();
            bw.Close();
            fs.Close();
        }

        public int StatusCode
        {
            get { return statusCode; }
            set { statusCode = value; }
        }
        public string Error
        {
            get { return error; }
            set { error = value; }
        }
    }

    public class Message
    {
        public Message(int type, int length, byte[] mPayload)
        {
            mType = type;
            mLength = length;
            this.mPayload = mPayload;
        }

        public int Type
        {
            get { return mType; }
        }

        public int Length
        {
            get { return mLength; }
        }

        public byte[] Payload
        {
            get { return mPayload; }
        }

        public const int MsgTypeLen = 2;
        public const int MsgSizeLen = 2;
        /// <summary>
        /// MinMsgLen is 4, made of a 2-byte length followed by a 2-byte type, so a frame of exactly
        /// 4 bytes has an empty payload.
        /// </summary>
        public const int MinMsgLen = MsgTypeLen + MsgSizeLen;
        /// <summary>
        /// 32768 bytes is the capacity of the receive buffer in MessageBuffer.
        /// </summary>
        public const int MaxMsgLen = 1024 * 32;
        private int mType;
        private int mLength;
        private byte[] mPayload;
        private static readonly System.Text.Encoding DefaultEncoding = Encoding.UTF8;
    }
}
