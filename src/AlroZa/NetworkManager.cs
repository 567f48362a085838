/*
 * Sends framed messages to one server by HTTP POST and feeds the replies into a shared
 * MessageBuffer that Lua code polls. Init must run first, since it stores the URL, creates the
 * buffer and installs the certificate check. SendMessage builds the frame, adds the session header
 * if one is set, and starts the request on a new thread. The reply callback moves work onto
 * Unity's main thread through UnityMainThreadDispatcher before decoding, so decoding and polling
 * both happen there. Error and fault-tolerance handlers are Lua functions kept in static fields
 * and called through instance methods.
 */
using System;
using UnityEngine;
using System.Threading;
using System.Text;
using XLua;
using System.Net.Security;

namespace AlroZa
{
	[XLua.LuaCallCSharp(XLua.GenFlag.No)]
	public class NetworkManager : Manager<NetworkManager>
	{
		static string serverURL = "";
		static string sessionID = "";
		static MessageBuffer messageBuffer = null;
		static LuaFunction errorHandler;
		static LuaFunction fault_ToleranceErrorCallBack;
		public static int MaxFault_Tolerance = 2;
		public static int Fault_Tolerance = 0;

		static Thread thread;

		/// <summary>
		/// Must run before any send or reply handling, because messageBuffer stays null until
		/// then. It also sets the process-wide certificate validation callback.
		/// </summary>
		public static void Init(string serverURL)
		{
			// Replaces the default of 2 with the configured Constant value.
			MaxFault_Tolerance = Constant.MaxFault_Tolerance;
			messageBuffer = new MessageBuffer();
			//使与https服务器通讯时带上证书
			System.Net.ServicePointManager.ServerCertificateValidationCallback = RemoteCertificateValidationCallback;
			NetworkManager.serverURL = serverURL;
			GameLog.Log("##############" + NetworkManager.serverURL, "NetworkManager", null);
		}
		/// <summary>
		/// With no policy errors the method returns true. A name mismatch or a missing certificate
		/// is rejected at once. For any other error, each chain status other than
		/// RevocationStatusUnknown triggers a rebuild of the chain with online revocation checks
		/// over the whole chain, a one-minute URL timeout, and unknown end and CA revocation
		/// ignored. The first failed rebuild rejects the certificate.
		/// </summary>
		public static bool RemoteCertificateValidationCallback(System.Object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
		{
			bool result = true;
			if ((sslPolicyErrors & (SslPolicyErrors.RemoteCertificateNameMismatch | SslPolicyErrors.RemoteCertificateNotAvailable)) != SslPolicyErrors.None)
			{
				return false;
			}
			if (sslPolicyErrors != SslPolicyErrors.None)
			{
				for (int i = 0; i < chain.ChainStatus.Length; i++)
				{
					if (chain.ChainStatus[i].Status == System.Security.Cryptography.X509Certificates.X509ChainStatusFlags.RevocationStatusUnknown)
					{
						continue;
					}
					chain.ChainPolicy.RevocationFlag = System.Security.Cryptography.X509Certificates.X509RevocationFlag.EntireChain;
					chain.ChainPolicy.RevocationMode = System.Security.Cryptography.X509Certificates.X509RevocationMode.Online;
					chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 1, 0);
					chain.ChainPolicy.VerificationFlags = System.Security.Cryptography.X509Certificates.X509VerificationFlags.IgnoreEndRevocationUnknown | System.Security.Cryptography.X509Certificates.X509VerificationFlags.IgnoreCertificateAuthorityRevocationUnknown;
					bool chainIsValid = chain.Build((System.Security.Cryptography.X509Certificates.X509Certificate2)certificate);
					if (!chainIsValid)
					{
						result = false;
						break;
					}
				}
			}
			return result;
		}

		public static void InitErrorHandler(LuaFunction handler)
		{
			errorHandler = handler;
		}

		public static void Fault_ToleranceErrorHandler(LuaFunction fault_ToleranceErrorCallBack)
		{
			NetworkManager.fault_ToleranceErrorCallBack = fault_ToleranceErrorCallBack;
		}

		public static void SetSessionID(string sessionID)
		{
			GameLog.Log("== sessionID set ==", "NetworkManager", null);
			NetworkManager.sessionID = sessionID;
		}

		/// <summary>
		/// Gives a 5000 ms timeout and does not start the request. On the main thread the Lua
		/// callback gets the response first, and then the body is decoded into the shared buffer.
		/// With a null callback neither step happens.
		/// </summary>
		public static HTTPRequest CreateHTTPRequest(string url,string method,LuaFunction callback)
        {
			return new HTTPRequest(url, method, 5000, response =>
			{
				if (callback != null)
				{
					UnityMainThreadDispatcher.Instance().Enqueue(() =>
					{
						callback.Call(response);

						byte[] receiveBytes = response.GetResponseBytes();
						messageBuffer.DecodeMsg(receiveBytes);
					});
				}
			});
		}

		public static void SendMessage(int type, byte[] payload, int timeout = 5000)
		{
			// For a 6-byte payload, length is 10, and the frame is a 2-byte length of 10, a 2-byte
			// type and the 6 payload bytes.
			int length = payload.Length + Message.MinMsgLen;
			ByteBuffer writeBuffer = null;
			if (length > short.MaxValue)
			{
				// With a 40000-byte payload, length goes from 40004 to 40008, which holds a zero
				// short, a 4-byte length reversed to high byte first, a 2-byte type and the
				// payload.
				length = length + 2 * Message.MsgSizeLen;
				writeBuffer = new ByteBuffer(length);
				writeBuffer.PutShort(0);
				byte[] lengthBytes = BitConverter.GetBytes(length);
				Array.Reverse(lengthBytes);
				writeBuffer.Put(lengthBytes);
			}
			else
			{
				writeBuffer = new ByteBuffer(length);
				writeBuffer.PutShort((short)length);
			}
			writeBuffer.PutShort((short)type);
			writeBuffer.Put(payload);
			// Rewinds to the start so that Get copies the whole frame.
			writeBuffer.SetPosition(0);
			byte[] data = new byte[length];
			writeBuffer.Get(data);

			// messageBuffer is read when the reply arrives, so Init must have run by then.
			HTTPRequest request = new HTTPRequest(serverURL, "POST", timeout, response =>
			{
				UnityMainThreadDispatcher.Instance().Enqueue(() =>
				{
					byte[] receiveBytes = response.GetResponseBytes();
					messageBuffer.DecodeMsg(receiveBytes);
				});
			});
			if (!string.IsNullOrEmpty(sessionID))
			{
				request.AddHeader("sessionID", sessionID);
			}
			request.SetPostBytes(data);

			// Each send gets its own thread, which is never joined, so replies can arrive in any
			// order.
			Thread thread = new Thread(request.Start);
			thread.Start();
			
		}

		public static bool HasBufferedMessage() {
			return messageBuffer.HasBufferedMessage();
	    }

	   /// <summary>
	   /// Throws when the queue is empty, so check HasBufferedMessage first.
	   /// </summary>
	   public static Message GetBufferedMessage() {
			return messageBuffer.GetBufferedMessage();
	   }

		/// <summary>
		/// Needs InitErrorHandler to have been called, otherwise errorHandler is null.
		/// </summary>
		public  void ErrorCallBack() {
			errorHandler.Call();
	    }

		/// <summary>
		/// Needs Fault_ToleranceErrorHandler to have been called first.
		/// </summary>
		public void Fault_ToleranceErrorCallBack() {
			fault_ToleranceErrorCallBack.Call();
		}

	}
}
