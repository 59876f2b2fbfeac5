// Time server stand-in: answers NTP client requests on UDP port 123 of this machine with this machine's
// clock, until stopped.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public class NtpServer : IDisposable
{
	readonly UdpClient socket;

	public NtpServer()
	{
		socket = new UdpClient(new IPEndPoint(IPAddress.Any, 123));
		new Thread(Serve) { IsBackground = true }.Start();
	}

	void Serve()
	{
		try
		{
			while (true)
			{
				IPEndPoint client = null;
				byte[] request = socket.Receive(ref client);
				if (request.Length < 48 || (request[0] & 7) != 3)
					continue;
				byte[] reply = new byte[48];
				reply[0] = 0x1C; // LI = 0, VN = 3, Mode = 4 (server)
				reply[1] = 1; // stratum 1: its own clock
				Array.Copy(request, 40, reply, 24, 8); // originate: the client's transmit timestamp
				WriteTimestamp(reply, 32); // receive
				WriteTimestamp(reply, 40); // transmit
				socket.Send(reply, reply.Length, client);
			}
		}
		catch (SocketException)
		{
		}
		catch (ObjectDisposedException)
		{
		}
	}

	/// <summary>Big-endian seconds since 1900, then the 32-bit fraction of a second.</summary>
	static void WriteTimestamp(byte[] packet, int offset)
	{
		long ticks = (DateTime.UtcNow - new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).Ticks;
		ulong seconds = (ulong)(ticks / TimeSpan.TicksPerSecond);
		ulong fraction = ((ulong)(ticks % TimeSpan.TicksPerSecond) << 32) / TimeSpan.TicksPerSecond;
		for (int i = 0; i < 4; i++)
		{
			packet[offset + i] = (byte)(seconds >> (24 - 8 * i));
			packet[offset + 4 + i] = (byte)(fraction >> (24 - 8 * i));
		}
	}

	public void Dispose()
	{
		socket.Close();
	}

	static void Main()
	{
		new NtpServer();
		Console.WriteLine("NTP server on UDP port 123 of this machine; Ctrl+C stops it.");
		Thread.Sleep(Timeout.Infinite);
	}
}
